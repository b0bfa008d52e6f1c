using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Briradex.DynamicRetail.PosDevices;
namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Interaction logic for ScanBox.xaml
    /// </summary>
    public sealed partial class ScanBox : UserControl
    {
        #region Events

        public event EventHandler<Briradex.DynamicRetail.PosDevices.DataReceivedEventArgs> OnValidate;

        #endregion Events
        #region Constructors

        public ScanBox()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(ScanBox_SizeChanged);
        }
        /// <summary>
        /// The font tracks the box height, so a 40-pixel-high box uses a 26-point font.
        /// </summary>
        private void ScanBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DataEntry.FontSize = DataEntry.ActualHeight * 0.65;
        }
        #endregion Constructors
        /// <summary>
        /// Reacting on key up lets a scanner's trailing Enter arrive after the whole code is in the
        /// box.
        /// </summary>
        private void Entry_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // An empty box raises nothing; the text is not cleared after reporting, which is
                // left to the handler.
                if (!string.IsNullOrEmpty(DataEntry.Text))
                    if (OnValidate != null)
                    {
                        OnValidate(sender, new Briradex.DynamicRetail.PosDevices.DataReceivedEventArgs(-1, DataEntry.Text));
                    }
            }
        }
        public string ScanBoxValue
        {
            get
            {
                return DataEntry.Text;
            }
            set
            {
                DataEntry.Text = value;
            }
        }
        public bool HasFocus
        {
            get
            {
                return DataEntry.IsFocused;
            }
        }
        #region Methods

        /// <summary>
        /// Returns whether the box holds focus afterwards; Focus can fail quietly, for example when
        /// the box is hidden.
        /// </summary>
        public bool Activate()
        {
            try
            {
                if (!DataEntry.IsFocused)
                    DataEntry.Focus();
                return DataEntry.IsFocused;
            }
            catch (Exception ex)
            {
                throw (new Exception("Setting Focus on DataEntry field failed.", ex));
            }
        }

        #endregion Methods

    }
}
