using Briradex.DynamicRetail.Controls;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Briradex.DynamicRetail.RtcAddIns 
{
    /// <summary>
    /// Stores the editor's XAML bytes as plain base64, with none of the length prefix NoteEditor
    /// uses.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.XamlEditor")]
    public class XamlEditor : NoteEditor
    {

        public override string Value
        {
            get
            {               
                return Convert.ToBase64String(_Editor.XamlText);
            }
            set
            {
                // Errors are shown rather than thrown; a malformed base64 string fails before
                // assignment, so the editor keeps its content.
                try
                {
                    _Editor.XamlText = Convert.FromBase64String(value);
                }
                catch (Exception ex)
                {
                    General.ShowError(ex.Message);
                }
            }
        }
    }
}
