using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// Carries a dialog's outcome and chosen colour to listeners; SelectedColor stays null unless
    /// the sender sets it.
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        private DialogResult _dialogResult;
        public DialogResult DialogResult
        {
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }
        private SolidColorBrush _selectedColor;
        public SolidColorBrush SelectedColor
        {
            get { return _selectedColor; }
            set { _selectedColor = value; }
        }
        public DialogEventArgs()
        {
        }
    }
}
