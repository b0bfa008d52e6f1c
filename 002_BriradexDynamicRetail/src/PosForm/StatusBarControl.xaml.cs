using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Interaction logic for StatusBarControl.xaml
    /// </summary>
    public sealed partial class StatusBarControl : UserControl
    {
        /// <summary>
        /// ApplicationIdle priority lets clock updates wait behind input and rendering.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);

        public StatusBarControl()
        {
            InitializeComponent();
            timer.Tick += new EventHandler(timer_Tick);
            // The first tick comes after one second; each later interval is realigned to the next
            // minute.
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            UpdateTimeControl();
            // At 12:00:42 the next tick is 18 seconds away, so the shown minute changes close to
            // the clock change.
            timer.Interval = new TimeSpan(0, 0, 60 - System.DateTime.Now.Second);
        }
        private void UpdateTimeControl()
        {
            System.DateTime dt = System.DateTime.Now;
            // The "f" format shows the date and the time to the minute, so a minute update is
            // enough.
            this.DateTime.Content = dt.ToString("f", System.Globalization.CultureInfo.CurrentCulture);
        }
        public void UpdateDocumentType(string documentType)
        {
            DocumentType.Content = documentType;
        }
        public void UpdateDocumentNumber(string documentNumber)
        {
            DocumentNumber.Content = documentNumber;
        }
        public void UpdateCustomer(string customer)
        {
            Customer.Content = customer;
        }
        public void UpdateCashier(string cashier)
        {
            Cashier.Content = cashier;
        }
        /// <summary>
        /// Items are inserted before the last item, which keeps the right-aligned item at the end.
        /// </summary>
        public Label AddLabel(string labelName)
        {
            Separator sep = new Separator();
            this.StatusBar.Items.Insert(this.StatusBar.Items.Count - 1, sep);
            Label label = new Label();
            label.Name = labelName;
            label.MinWidth = 60;
            this.StatusBar.Items.Insert(this.StatusBar.Items.Count - 1, label);
            return (label);
        }
        /// <summary>
        /// Only labels directly in the status bar are searched; the first with a matching name is
        /// updated, and a name that matches none changes nothing.
        /// </summary>
        public void UpdateLabel(string labelName, object content)
        {
            foreach (object obj in this.StatusBar.Items)
            {
                Label label = obj as Label;
                if (label != null)
                {
                    if (label.Name == labelName)
                    {
                        label.Content = content;
                        break;
                    }
                }
            }
        }
    }
}
