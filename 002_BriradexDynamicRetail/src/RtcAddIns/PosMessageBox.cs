using System;
namespace Briradex.DynamicRetail.RtcAddIns
{
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System.Windows.Forms;
    using System.Windows;
    using System.Collections.Generic;
    using Briradex.DynamicRetail.PosForm;
    /// <summary>
    /// Offers modal confirmation and message dialogs; both methods are static and need no created
    /// control.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.PosMessageBox")]
    public class PosMessageBox : Microsoft.Dynamics.Framework.UI.Extensibility.WinForms.WinFormsControlAddInBase

    {

        #region Overrides
        private System.Windows.Forms.Control _control = new System.Windows.Forms.Control();
        protected override Control CreateControl()
        {
            return _control;
        }

        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        #endregion

        [ApplicationVisible]
        public static Boolean Confirm(string content, string yesButtonContent, string noButtonContent)
        {
            Briradex.DynamicRetail.PosForm.PosMessageBox messageBox = new Briradex.DynamicRetail.PosForm.PosMessageBox();
            messageBox.SetLeftButtonContent(yesButtonContent);
            messageBox.SetRightButtonContent(noButtonContent);
            messageBox.SetMessageContent(content);
            // ShowDialog returns a nullable result; a closed dialog with no choice counts as
            // false.
            return messageBox.ShowDialog() == true;
        }
        [ApplicationVisible]
        public static void Message(string content, string okButtonContent)
        {
            Briradex.DynamicRetail.PosForm.PosMessageBox messageBox = new Briradex.DynamicRetail.PosForm.PosMessageBox();
            messageBox.SetLeftButtonContent(okButtonContent);
            // An empty right caption is passed so the message dialog has only an OK button.
            messageBox.SetRightButtonContent("");
            messageBox.SetMessageContent(content);
            messageBox.ShowDialog();
        }
        
    }
}
