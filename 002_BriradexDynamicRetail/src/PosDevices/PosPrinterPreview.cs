using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// Shows a print job's receipt lines as they will print. PrintBtn raises OnPrint and closes the
    /// window.
    /// </summary>
    public class PosPrinterPreview : Window
    {
        public event EventHandler<EventArgs> OnPrint;

        public Button PrintBtn { get; private set; }

        public PosPrinterPreview(Printjob job)
        {
            StackPanel lines = new StackPanel();
            lines.Margin = new Thickness(10.0);
            foreach (PrintJobLine line in job.PreView)
            {
                // Monospaced and sized as in the DocumentTemplatePreview add-in.
                TextBlock txt = new TextBlock();
                txt.FontFamily = new FontFamily("Lucida Console");
                txt.FontSize = line.Bold ? 11.7 : 12;
                if (line.Bold)
                    txt.FontWeight = FontWeights.Bold;
                if (line.DoubleSize)
                    txt.FontSize = txt.FontSize * 2;
                if (line.Italic)
                    txt.FontStyle = FontStyles.Italic;
                if (line.Underlined)
                    txt.TextDecorations = TextDecorations.Underline;
                // Alignment 1 centres and 2 right-aligns; 0 and any other value fall back to left.
                txt.TextAlignment = line.Alignment == 1 ? TextAlignment.Center : line.Alignment == 2 ? TextAlignment.Right : TextAlignment.Left;
                txt.Text = line.Text;
                lines.Children.Add(txt);
            }

            ScrollViewer paper = new ScrollViewer();
            paper.Background = Brushes.White;
            paper.Content = lines;

            PrintBtn = new Button();
            PrintBtn.Content = "Print";
            PrintBtn.MinWidth = 100;
            PrintBtn.Margin = new Thickness(10.0);
            PrintBtn.HorizontalAlignment = HorizontalAlignment.Right;
            PrintBtn.Click += new RoutedEventHandler(PrintBtn_Click);

            DockPanel panel = new DockPanel();
            // The button is docked and added before the paper, so the paper, as the last child,
            // fills the rest of the window.
            DockPanel.SetDock(PrintBtn, Dock.Bottom);
            panel.Children.Add(PrintBtn);
            panel.Children.Add(paper);

            Content = panel;
            Width = 420;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void PrintBtn_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run before Close; if one throws, the window stays open.
            if (OnPrint != null)
                OnPrint(this, EventArgs.Empty);
            Close();
        }
    }
}
