using Briradex.DynamicRetail;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows;
using Briradex.DynamicRetail.Controls;

namespace Briradex.DynamicRetail.RtcAddIns 
{
    /// <summary>
    /// Stores the editor's RTF bytes as plain base64, with none of the length prefix NoteEditor
    /// uses.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.RtfEditor")]
    public class RtfEditor : NoteEditor
    {

        public override string Value
        {
            get
            {
                return Convert.ToBase64String(_Editor.RtfText);
            }
            set
            {
                // A malformed base64 string throws straight to the caller here.
                _Editor.RtfText = Convert.FromBase64String(value);                
            }
        }
    }
}
