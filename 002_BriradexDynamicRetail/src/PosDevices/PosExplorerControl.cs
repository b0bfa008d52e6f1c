using System;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// Exported under this name; the host looks the add-in up by it.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.PosDevices.PosExplorerControl")]
    public class PosExplorerControl : WinFormsControlAddInBase
    {
        private PosExplorer _Explorer;
        private Control c = null;
        [ApplicationVisible]
        public event EventHandler LoadFinished;

        protected override Control CreateControl()
        {
            _Explorer = new PosExplorer();
            // An empty control whose handle creation tells the host the add-in is ready to be
            // called.
            c = new Control();
            c.HandleCreated += new EventHandler(c_HandleCreated);
            return c;
        }

        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Raised once per handle creation, so recreating the handle raises LoadFinished again.
        /// </summary>
        void c_HandleCreated(object sender, EventArgs e)
        {
            if (LoadFinished != null)
                LoadFinished(sender, e);
        }

        [ApplicationVisible]
        public PosExplorer Explorer
        {
            get
            {
                return _Explorer;
            }
        }
    }
}
