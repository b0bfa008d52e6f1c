using System.Windows;

namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// PosMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class PosMessageBox : Window
    {
        public PosMessageBox()
        {
            InitializeComponent();
        }
        public void SetLeftButtonContent(string content)
        {
            // A null or empty caption collapses the button, so it takes no space in the button
            // row.
            if (string.IsNullOrEmpty(content)) this.LeftButton.Visibility = Visibility.Collapsed;
            else
            {
                try
                {
                    // Markup that parses becomes the button's visual content; text the parser
                    // rejects falls to the catch and shows as a literal caption.
                    System.Windows.DependencyObject child = System.Windows.Markup.XamlReader.Parse(content) as System.Windows.DependencyObject;
                    this.LeftButton.Content = child;
                }
                catch (System.Windows.Markup.XamlParseException)
                {
                    this.LeftButton.Content = content;
                }

            }
        }
        public void SetRightButtonContent(string content)
        {
            if (string.IsNullOrEmpty(content)) this.RightButton.Visibility = Visibility.Collapsed;
            else
            {
                try
                {
                    System.Windows.DependencyObject child = System.Windows.Markup.XamlReader.Parse(content) as System.Windows.DependencyObject;
                    this.RightButton.Content = child;
                }
                catch (System.Windows.Markup.XamlParseException)
                {
                    this.RightButton.Content = content;
                }

            }
        }
        public void SetMessageContent(string content)
        {
            try
            {
                System.Windows.UIElement child = System.Windows.Markup.XamlReader.Parse(content) as System.Windows.UIElement;
                // Each call appends another child, so calling twice shows both messages.
                this.MessageArea.Children.Add(child);
            }
            catch (System.Windows.Markup.XamlParseException)
            {
                // Wrapping lets long plain messages break onto several lines.
                this.MessageArea.Children.Add(new System.Windows.Controls.TextBlock { Text = content, TextWrapping = TextWrapping.Wrap });
            }
        }

        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult needs the window opened with ShowDialog, which then returns true.
            this.DialogResult = true;
            this.Close();

        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
