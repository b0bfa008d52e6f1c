using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// A small panel shown while a layout loads: the information text, a progress bar and the
    /// text of the current step.
    /// </summary>
    public class SplashControl : Border
    {
        private ProgressBar progressBar = new ProgressBar();
        private TextBlock progressText = new TextBlock();

        public SplashControl(string information)
        {
            this.Background = Brushes.White;
            this.BorderBrush = Brushes.Gray;
            this.BorderThickness = new Thickness(1);
            this.Padding = new Thickness(10);
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = information, FontWeight = FontWeights.Bold });
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Width = 250;
            progressBar.Height = 16;
            progressBar.Margin = new Thickness(0, 8, 0, 4);
            panel.Children.Add(progressBar);
            panel.Children.Add(progressText);
            this.Child = panel;
        }

        /// <summary>
        /// Shows the progress, a percentage from 0 to 100, and the text of the current step.
        /// </summary>
        public void UpdatePropgressBar(double percent, string progressText)
        {
            progressBar.Value = percent;
            this.progressText.Text = progressText;
        }
    }
}
