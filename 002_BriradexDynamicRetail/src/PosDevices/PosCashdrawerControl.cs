using System;
using System.Windows.Forms;
using System.Windows.Threading;
using POS.Devices;
using Briradex.DynamicRetail.Properties;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;

namespace Briradex.DynamicRetail.PosDevices
{
    [ControlAddInExport("Briradex.DynamicRetail.PosDevices.PosCashdrawerControl")]
    public class PosCashdrawerControl : WinFormsControlAddInBase
    {
        System.Windows.Threading.DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        Control c = null;

        [ApplicationVisible]
        public event EventHandler LoadFinished;

        [ApplicationVisible]
        public string LastErrorText { get; set; }

        /// <summary>
        /// Returns an empty control; the timer raises LoadFinished once the host goes idle.
        /// TimeSpan(50) is 50 ticks, 5 microseconds.
        /// </summary>
        protected override Control CreateControl()
        {
            c = new Control();
            timer.Interval = new TimeSpan(50);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            return c;
        }
        void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the event fires only once.
            timer.Stop();
            try
            {
                if (LoadFinished != null)
                    LoadFinished(sender, e);
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
            }
        }
        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        [ApplicationVisible]
        public bool CashDrawerStart(string deviceName)
        {
            if (_cashdrawer == null) _cashdrawer = new PosCashDrawer();
            _cashdrawer.OpenDevice(deviceName);
            _cashdrawer.CloseDevice();
            return true;
        }

        private PosCashDrawer _cashdrawer;
        [ApplicationVisible]
        public PosCashDrawer CashDrawer { get { return _cashdrawer; } }

        /// <summary>
        /// Requires CashDrawerStart first, otherwise _cashdrawer is null. Opens the drawer without
        /// waiting for it to close.
        /// </summary>
        [ApplicationVisible]
        public bool KickOut()
        {
            return _cashdrawer.KickOut(false);
        }

        [ApplicationVisible]
        public void WaitForDrawerClosed()
        {
            _cashdrawer.WaitForDrawerClosed();
        }
    }
}
