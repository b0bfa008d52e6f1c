using System;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Briradex.DynamicRetail.PosDevices;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// The code for .NET add-in control exposed to the Microsoft Dynamics NAV client.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.DocumentTemplatePreview")]
    public class DocumentTemplatePreview : WinFormsControlAddInBase
    {
        // .NET clr controls references
        private StackPanel linesPanel = new StackPanel();
        private Grid grid = new Grid();
        private ElementHost _host = new ElementHost();

        int lastHeight = 0;

        /// <summary>
        /// Occurs when load finished.
        /// </summary>
        [ApplicationVisible]
        public event RoutedEventHandler LoadFinished;
        
        /// <summary>
        /// Create the Control, include event handler when loaded is finished
        /// </summary>
        protected override System.Windows.Forms.Control CreateControl()
        {
            // The panel sits inside a white grid with a 10-unit margin, and the host fills its
            // container at 200 units until the first resize.
            grid.Children.Add(linesPanel);
            grid.Margin = new System.Windows.Thickness(10.0);
            _host.Child = grid;
            _host.Height = 200;
            _host.Dock = System.Windows.Forms.DockStyle.Fill;
            
            grid.Background = System.Windows.Media.Brushes.White;

            linesPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            linesPanel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            linesPanel.Margin = new System.Windows.Thickness(10.0);
            _host.BackColor = System.Drawing.SystemColors.AppWorkspace;
            // LoadFinished waits until the host shows the control, when it has subscribed.
            _host.HandleCreated += new EventHandler(_host_HandleCreated);
            // The handler is attached only after the host is built, so every later change in the
            // panel's height drives the size requested from the client.
            linesPanel.SizeChanged += new SizeChangedEventHandler(linesPanel_SizeChanged);
            return _host;
        }

        void _host_HandleCreated(object sender, EventArgs e)
        {
            _host.HandleCreated -= new EventHandler(_host_HandleCreated);
            if (LoadFinished != null)
                LoadFinished(this, new RoutedEventArgs());
        }

        void linesPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ActualHeight can be NaN before layout; such passes are skipped so no bogus size is
            // requested.
            if (!Double.IsNaN(linesPanel.ActualHeight))
            {
                int panelHeight = Convert.ToInt32(linesPanel.ActualHeight);
                // This adds back the panel's 10-unit margin on top and bottom; e.g. a 180-unit
                // panel requests 200.
                panelHeight = panelHeight + 20;
                // The size is applied only when the rounded height changes, so repeated layout
                // passes do not resend the same request.
                if (lastHeight != panelHeight)
                {
                    lastHeight = panelHeight;
                    ApplySize(null, new DisplaySize(panelHeight, panelHeight, 0));
                }
            }        
        }

        /// <summary>
        /// The client shows no caption next to this add-in.
        /// </summary>
        public override bool AllowCaptionControl
        {
            get
            { 
                return false;
            } 
        }

        /// <summary>
        /// The print job to preview
        /// </summary>
        [ApplicationVisible]
        public Printjob PrintJob
        {
            get
            {
                return new Printjob();
            } 
            set
            {
                // Assigning a job renders it at once; a null job leaves the current preview as it
                // is.
                Preview(value);   
            }
        }

        /// <summary>
        /// Clear the preview
        /// </summary>
        [ApplicationVisible]
        public void Clear()
        {
            linesPanel.Children.Clear();
        }

        /// <summary>
        /// Preview receipt
        /// </summary>
        [ApplicationVisible]
        public void Preview(Printjob job)
        {
            if (job == null)
                return;
            // Each preview replaces the previous lines rather than appending to them.
            Clear();
            foreach (PrintJobLine line in job.PreView)
            {
                TextBlock txt = new TextBlock();
                txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                // A monospace font keeps the receipt's columns aligned as they would print.
                txt.FontFamily = new System.Windows.Media.FontFamily("Lucida Console");
                if (line.Bold)
                {
                    txt.FontWeight = FontWeights.Bold;
                    txt.FontSize = 11.7;
                }
                else
                {
                    txt.FontWeight = FontWeights.Normal;
                    txt.FontSize = 12;
                }
                // Doubling applies after the weight is chosen, so bold lines become 23.4 and
                // normal lines 24.
                if (line.DoubleSize)
                   txt.FontSize = txt.FontSize * 2;
                if (line.Italic)
                    txt.FontStyle = FontStyles.Italic;
                if (line.Underlined)
                {
                    TextDecoration td = new TextDecoration();
                    td.Pen = new System.Windows.Media.Pen(txt.Foreground, 1);
                    // Thickness follows the font's recommendation, so double-size lines get a
                    // heavier underline.
                    td.PenThicknessUnit = TextDecorationUnit.FontRecommended;
                    txt.TextDecorations.Add(td);
                }
                switch (line.Alignment)
                {
                    case 0:
                        txt.TextAlignment = TextAlignment.Left;
                        break;
                    case 1:
                        txt.TextAlignment = TextAlignment.Center;
                        break;
                    case 2:
                        txt.TextAlignment = TextAlignment.Right;
                        break;
                }
                txt.Text = line.Text;
                linesPanel.Children.Add(txt);
            }                
        }
    }
}
