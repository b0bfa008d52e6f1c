using Briradex.DynamicRetail.Properties;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// RTC control add-in for the POS message area
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.PosMessageArea")]
    public class PosMessageArea : StringControlAddInBase
    {
        Panel _panel = null;
        PictureBox _logo = null;
        Label _Text;
        
        /// <summary>
        /// ApplicationIdle priority makes the tick wait until the dispatcher has no higher-priority
        /// work, so the sizing runs after the client has laid out the control.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);

        /// <summary>
        /// Create an instance of the control.
        /// </summary>
        /// <remarks>
        /// This method is called by the client when showing the add-in. A panel or similar container
        /// is handed in and should be populated by this method.
        /// </remarks>
        protected override Control CreateControl()
        {
            _panel = new Panel();
            _panel.SizeChanged += new EventHandler(_panel_SizeChanged);
            _panel.BackColor = System.Drawing.Color.Transparent;
            _panel.Dock = DockStyle.Fill;
            _panel.Name = "Briradex.DynamicRetail_PosMessageArea";

            _Text = new Label();
            _Text.TextAlign = ContentAlignment.MiddleLeft;
            _Text.Font = new Font(_Text.Font.FontFamily.Name, 14f, FontStyle.Bold);
            _Text.Top = 10;
            _Text.Parent = _panel;

            _logo = new PictureBox();
            // The logo comes from the assembly's embedded resources.
            _logo.Image = Resources.White_Ananas_small;
            _logo.SizeMode = PictureBoxSizeMode.Zoom;
            // The logo is 60 by 60 and starts 10 pixels from the left, level with the text top.
            _logo.Size = new Size(60, 60);
            _logo.Left = 10;
            _logo.Top = _Text.Top;
            _logo.Parent = _panel;

            // Initial size before ApplySize takes over; setting it also raises SizeChanged, which
            // positions the label.
            _panel.Width = 180;
            _panel.Height = 50;

            // 10 milliseconds is only the minimum delay; the idle priority decides when it
            // actually fires.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();

            return _panel;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped before resizing so the size is applied only once per CreateControl.
            timer.Stop();
            ApplySize(new DisplaySize(240, 480, 640), new DisplaySize(60, 120, 240));
        }

        private void _panel_SizeChanged(object sender, EventArgs e)
        {
            // The label sits right of the logo with a 10 pixel gap on each side: with a 180 pixel
            // panel and 60 pixel logo it is 100 wide starting at 70.
            _Text.Height = _logo.Height;
            _Text.Width = _panel.Width - _logo.Width - 20;
            _Text.Left = _logo.Width + 10;
        }

        /// <summary>
        /// Gets a value indicating whether the value of the add-in has been changed since the last access.
        /// </summary>
        public override bool HasValueChanged
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the value of the add-in. 
        /// </summary>
        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // A backslash in the value becomes a line break, letting the host send multi-line
                // text in one string. A null value leaves the stored value as it was.
                if (value != null)
                    base.Value = value.Replace('\\', '\n');
                // Refreshed even for null input, so the label always shows the stored value.
                _Text.Text = base.Value;                
            }
        }

        /// <summary>
        /// Gets a value indicating whether the add-in should be displayed in the caption of a control container that is larger than this control is sized to.
        /// </summary>
        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }

    }
}
