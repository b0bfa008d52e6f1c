using System;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.PosDevices
{
    [ControlAddInExport("Briradex.DynamicRetail.PosDevices.PosLineDisplayControl")]
    public class PosLineDisplayControl : WinFormsControlAddInBase
    {
        private PosLineDisplay _LineDisplay;
        private Control c = null;

        /// <summary>
        /// ApplicationIdle priority makes the tick wait until the host's UI queue is idle.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.ApplicationIdle);

        [ApplicationVisible]
        public event EventHandler LoadFinished;


        protected override Control CreateControl()
        {
            c = new Control();
            // TimeSpan(50) is 50 ticks, i.e. 5 microseconds, so the tick fires at the first idle
            // moment.
            timer.Interval = new TimeSpan(50);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
            return c;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so LoadFinished is raised only once.
            timer.Stop();
            if (LoadFinished != null)
                LoadFinished(sender, e);
        }

        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Always returns true; the result of opening the device is not checked.
        /// </summary>
        [ApplicationVisible]
        public bool OpenLineDisplay (string deviceName)
        {
            // Lazily created here and in LineDisplay so any entry point works first.
            if (_LineDisplay == null)
                _LineDisplay = new PosLineDisplay();
            _LineDisplay.OpenDevice(deviceName);
            return true;
        }

        /// <summary>
        /// Both ad-screen methods also return true regardless of outcome.
        /// </summary>
        [ApplicationVisible]
        public bool OpenAdScreenWithSlideShow(string slideShowDirectory, int interval)
        {
            if (_LineDisplay == null)
                _LineDisplay = new PosLineDisplay();
            _LineDisplay.OpenAdScreenWithSlideShow(slideShowDirectory, interval);
            return true;
        }
        [ApplicationVisible]
        public bool OpenAdScreenWithBrowser(string webAddress, int refreshInterval)
        {
            if (_LineDisplay == null)
                _LineDisplay = new PosLineDisplay();
            _LineDisplay.OpenAdScreenWithBrowser(webAddress, refreshInterval);
            return true;
        }

        [ApplicationVisible]
        public PosLineDisplay LineDisplay
        {
            get
            {
                if (_LineDisplay == null)
                    _LineDisplay = new PosLineDisplay();
                return _LineDisplay;
            }
        }
    }
}
