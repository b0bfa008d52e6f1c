using System;
using System.Windows.Controls;
using Briradex.DynamicRetail;
using Briradex.DynamicRetail.Controls;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System.Windows;
using System.Windows.Media;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Wraps the WPF ChangeValueControl in an ElementHost so it can sit in the WinForms-based host.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.ChangeValue")]
    public class PosChangeValue : StringControlAddInBase
    {
        protected override System.Windows.Forms.Control CreateControl()
        {
            // Stretching on every axis makes the WPF control fill the host area.
            changeValue.HorizontalAlignment = HorizontalAlignment.Stretch;
            changeValue.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            changeValue.VerticalAlignment = VerticalAlignment.Stretch;
            changeValue.VerticalContentAlignment = VerticalAlignment.Stretch;
            host.Child = changeValue;
            return host;
        }


        private ChangeValueControl changeValue = new ChangeValueControl();
        private System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();


        /// <summary>
        /// Compares the stored value with what is currently typed in the text box.
        /// </summary>
        public override bool HasValueChanged
        {
            get { return base.Value != changeValue.TextBoxValue; }
        }

        public override string Value
        {
            get
            {
                // Returns live typing, which may differ from base.Value until it is stored.
                return changeValue.TextBoxValue;
            }
            set
            {
                // Null or empty stores an empty value but leaves the text box as it is, because
                // the next check is false.
                if (String.IsNullOrEmpty(value))
                {
                    base.Value = "";
                }
                // The text box is written only when the value differs, so setting the same value
                // again does not overwrite typing in progress.
                if ((!String.IsNullOrEmpty(value)) && (value != base.Value))
                {
                    changeValue.TextBoxValue = value;
                    base.Value = value;
                }
                // Event 0 is raised on every set, even when nothing changed.
                base.RaiseControlAddInEvent(0, "");
            }
        }

        public override bool AllowCaptionControl
        {
            get { return false; }
        }

        [ApplicationVisible]
        public void ShowKeypad(int style)
        {
            // The keyboard variant always passes style 0.
            changeValue.SetKeypadVisibility(Controls.KeyboardVisibility.NumKeyPad, style);
        }

        [ApplicationVisible]
        public void ShowKeyboard()
        {
            changeValue.SetKeypadVisibility(Controls.KeyboardVisibility.KeyBoard, 0);
        }

        [ApplicationVisible]
        public string TitleText
        {
            set { changeValue.TitleText = value; }
            get { return changeValue.TitleText; }
        }

        [ApplicationVisible]
        public string Caption
        {
            set { changeValue.Caption = value; }
            get { return changeValue.Caption; }
        }

    }
}
