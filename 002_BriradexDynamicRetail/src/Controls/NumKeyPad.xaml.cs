using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;

namespace Briradex.DynamicRetail.Controls
{
    public partial class NumKeyPad : UserControl
    {


        public NumKeyPad()
        {
            InitializeComponent();

            // The decimal button shows the current culture's separator, so the character sent
            // matches what number parsing expects.
            ButtonText(buttonNumDec, System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

            this.MouseLeftButtonUp += new MouseButtonEventHandler(NumKeyPad_MouseLeftButtonUp);
            this.PreviewMouseLeftButtonUp += NumKeyPad_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Button marks its own mouse-up as handled, so the bubbling event seldom reaches this
        /// control. The tunnelling preview sees the release first and forwards the pressed Button
        /// as sender.
        /// </summary>
        void NumKeyPad_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(e.OriginalSource is System.Windows.Controls.Button)
                NumKeyPad_MouseLeftButtonUp(e.OriginalSource, e);
        }

        /// <summary>
        /// Acts only when the sender is a Button; any other sender is ignored.
        /// </summary>
        void NumKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //Must send an event to the control that called us.
            Button b = sender as Button;
            if (b != null)
            {
                // Operator keys are mapped to SendKeys codes because +, ~ and braces have special
                // meanings in SendKeys syntax. Sending a button's text would misfire for them.
                // Here "~" is Enter and {BS} is Backspace.
                switch (b.Name)
                {
                    case "buttonBksp":
                        SendKeys("{BS}");
                        break;
                    case "buttonNumEnter":
                        SendKeys("~");
                        break;
                    case "buttonNumMult":
                        SendKeys("{MULTIPLY}");
                        break;
                    case "buttonNumDiv":
                        SendKeys("{DIVIDE}");
                        break;
                    case "buttonNumMinus":
                        SendKeys("{SUBTRACT}");
                        break;
                    case "buttonNumPlus":
                        SendKeys("{ADD}");
                        break;
                    default:
                        // Digits and the decimal button send their visible label as literal text.
                        SendKeys(ButtonText(b, ""));
                        break;
                }
            }
        }


        private Thread sendkeythread = null;
        public void SendKeys(string key)
        {
            // SendWait blocks until the input is processed. Running it on its own thread keeps the
            // keypad's UI thread free while it waits; each thread waits for the one before, so
            // the keys arrive in order.
            Thread previous = sendkeythread;
            sendkeythread = new Thread(() =>
            {
                if (previous != null) previous.Join();
                System.Windows.Forms.SendKeys.SendWait(key);
            });
            sendkeythread.Start();
        }

        /// <summary>
        /// Reads the label of a button whose content is a Viewbox holding a TextBlock, and returns
        /// null for any other content. A null or empty text only reads; any other text replaces the
        /// label first.
        /// </summary>
        private static string ButtonText(Button btn, string text)
        {
            Viewbox vb = btn.Content as Viewbox;
            if (vb != null)
            {
                TextBlock tb = vb.Child as TextBlock;
                if (tb != null)
                {
                    if (!string.IsNullOrEmpty(text))
                        tb.Text = text;
                    return tb.Text;
                }
            }
            return null;
        }
        private KeyPadStyle _KeypadStyle;
        public KeyPadStyle KeypadStyle
        {
            get
            {
                return _KeypadStyle;
            }
            set
            {
                _KeypadStyle = value;
                // Values not listed here change only the stored field and leave the layout as it
                // is.
                switch (KeypadStyle)
                {
                    case KeyPadStyle.Standard:
                        {
                            buttonNum00.Visibility = System.Windows.Visibility.Hidden;
                            buttonNumPlus.Visibility = buttonNumDiv.Visibility = buttonNumMinus.Visibility = buttonNumMult.Visibility = System.Windows.Visibility.Visible;
                            Grid.SetColumnSpan(buttonNum0, 2);
                            // Enter spans rows 2 and 3 in this layout, while Password stretches it
                            // over rows 0 to 3.
                            Grid.SetRowSpan(buttonNumEnter, 2);
                            Grid.SetRow(buttonNumEnter, 2);
                        }
                        break;
                    case KeyPadStyle.Password:
                        {
                            buttonNum00.Visibility = System.Windows.Visibility.Hidden;
                            buttonNumPlus.Visibility = System.Windows.Visibility.Hidden;
                            buttonNumDiv.Visibility = System.Windows.Visibility.Hidden;
                            buttonNumMinus.Visibility = System.Windows.Visibility.Hidden;
                            buttonNumMult.Visibility = System.Windows.Visibility.Hidden;
                            Grid.SetColumnSpan(buttonNum0, 2);
                            Grid.SetRowSpan(buttonNumEnter, 4);
                            Grid.SetRow(buttonNumEnter, 0);
                        }
                        break;
                    case KeyPadStyle.DoubleZero:
                        {
                            buttonNum00.Visibility = System.Windows.Visibility.Visible;
                            buttonNumPlus.Visibility = buttonNumDiv.Visibility = buttonNumMinus.Visibility = buttonNumMult.Visibility = System.Windows.Visibility.Visible;
                            ButtonText(buttonNum00, "00");
                            // The multi-zero button takes the second column that 0 spans in the
                            // other layouts.
                            Grid.SetColumnSpan(buttonNum0, 1);
                            Grid.SetRowSpan(buttonNumEnter, 2);
                            Grid.SetRow(buttonNumEnter, 2);
                        }
                        break;
                    case KeyPadStyle.TripleZero:
                        {
                            buttonNum00.Visibility = System.Windows.Visibility.Visible;
                            buttonNumPlus.Visibility = buttonNumDiv.Visibility = buttonNumMinus.Visibility = buttonNumMult.Visibility = System.Windows.Visibility.Visible;
                            ButtonText(buttonNum00, "000");
                            Grid.SetColumnSpan(buttonNum0, 1);
                            Grid.SetRowSpan(buttonNumEnter, 2);
                            Grid.SetRow(buttonNumEnter, 2);
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Defaults are black foreground and transparent background.
        /// </summary>
        public static readonly DependencyProperty ButtonForegroundProperty =
            DependencyProperty.Register("ButtonForeground",
            typeof(Brush),
            typeof(NumKeyPad),
            new UIPropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground",
            typeof(Brush),
            typeof(NumKeyPad),
            new UIPropertyMetadata(Brushes.Transparent));

        public Brush ButtonForeground
        {
            get { return (Brush)GetValue(ButtonForegroundProperty); }
            set { SetValue(ButtonForegroundProperty, value); }
        }

        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }
    }
}
