using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Shows content the host sends as XAML and puts values into its named elements. Text in the
    /// content that sets no colour or size of its own takes this box's Foreground and FontSize.
    /// </summary>
    public class FactBox : UserControl
    {
        /// <summary>
        /// Raised with the TextBox as sender when the user presses Enter in a single-line TextBox
        /// of the content; the default button of a message still gets the Enter afterwards.
        /// </summary>
        public event EventHandler<ValidateFieldEventArgs> FieldValidate;

        /// <summary>
        /// Raised with the Hyperlink as sender when a link of the content is clicked.
        /// </summary>
        public event RoutedEventHandler LinkLabelClicked;

        public FactBox()
        {
            AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(Hyperlink_Click));
        }

        /// <summary>
        /// Replaces the content. Text starting with "&lt;" is parsed as XAML; other text, such as a
        /// plain message, is shown wrapped with each backslash as a line break. Markup that fails
        /// to parse shows the error text and returns false.
        /// </summary>
        public bool InitializeFactBox(string xamlContent)
        {
            if (string.IsNullOrEmpty(xamlContent))
            {
                Content = null;
                return true;
            }
            if (!xamlContent.TrimStart().StartsWith("<", StringComparison.Ordinal))
            {
                Content = new TextBlock { Text = xamlContent.Replace('\\', '\n'), TextWrapping = TextWrapping.Wrap };
                return true;
            }
            try
            {
                Content = XamlReader.Parse(xamlContent);
                return true;
            }
            catch (Exception ex)
            {
                Content = new TextBlock { Text = ex.Message, TextWrapping = TextWrapping.Wrap };
                return false;
            }
        }

        /// <summary>
        /// Puts the value, as text in the current culture, into the content element with this
        /// name: the text of a TextBox, TextBlock, Run or Span (such as a Hyperlink), or the
        /// content of a Label or other ContentControl. Returns false when no such element is found.
        /// </summary>
        public bool UpdateField(string fieldName, object value)
        {
            DependencyObject root = Content as DependencyObject;
            if (root == null || string.IsNullOrEmpty(fieldName))
                return false;

            DependencyObject field = LogicalTreeHelper.FindLogicalNode(root, fieldName);
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            if (field is TextBox)
                ((TextBox)field).Text = text;
            else if (field is TextBlock)
                ((TextBlock)field).Text = text;
            else if (field is Run)
                ((Run)field).Text = text;
            else if (field is Span)
            {
                ((Span)field).Inlines.Clear();
                ((Span)field).Inlines.Add(new Run(text));
            }
            else if (field is ContentControl)
                ((ContentControl)field).Content = text;
            else
                return false;
            return true;
        }

        /// <summary>
        /// Gets the option the user picked, counted from 1: the selected item of the first list
        /// (ListBox, ComboBox) with a selection, or the checked RadioButton counted over all
        /// RadioButtons in document order. 0 when nothing is picked.
        /// </summary>
        public int SelectedOption
        {
            get
            {
                int radioButtons = 0;
                return FindOption(Content as DependencyObject, ref radioButtons);
            }
        }

        private static int FindOption(DependencyObject node, ref int radioButtons)
        {
            if (node == null)
                return 0;
            Selector list = node as Selector;
            if (list != null)
                return list.SelectedIndex + 1;
            RadioButton option = node as RadioButton;
            if (option != null)
            {
                radioButtons++;
                if (option.IsChecked == true)
                    return radioButtons;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(node))
            {
                int selected = FindOption(child as DependencyObject, ref radioButtons);
                if (selected > 0)
                    return selected;
            }
            return 0;
        }

        /// <summary>
        /// A TextBox that accepts returns handles Enter itself, so it never gets here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            TextBox field = e.OriginalSource as TextBox;
            if (e.Key == Key.Enter && field != null && FieldValidate != null)
                FieldValidate(field, new ValidateFieldEventArgs(field.Name, field.Text));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (LinkLabelClicked != null)
                LinkLabelClicked(e.OriginalSource, e);
        }
    }
}
