using System;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.PosDevices
{
    public class PosLineDisplay : IDisposable
    {
        /// <summary>
        /// Static, so every PosLineDisplay instance shares one device object. Opening a device on
        /// any instance replaces the device used by all of them.
        /// </summary>
        private static POS.Devices.OPOSLineDisplay _LineDisplay;
        private string _DeviceName = "";
        private AdScreen _AdScreen;
        private bool Disposed = false;
        
        public PosLineDisplay()
        {
        }

        ~PosLineDisplay()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                // Only the ad screen is released here. The line display is shut down by
                // CloseDevice.
                if (disposing)
                {
                    if (_AdScreen != null)
                        _AdScreen.Dispose();
                }
                this.Disposed = true;
            }
        }

        public bool OpenAdScreenWithSlideShow(string slideShowDirectory, int interval)
        {
            if (_AdScreen != null)
                _AdScreen.CloseScreen();
            _AdScreen = new AdScreen();
            return _AdScreen.OpenScreenWithSlideShow(slideShowDirectory, interval);
        }

        public bool OpenAdScreenWithBrowser(string webAddress, int refreshInterval)
        {
            if (_AdScreen != null)
                _AdScreen.CloseScreen();
            _AdScreen = new AdScreen();
            return _AdScreen.OpenScreenWithBrowser(webAddress, refreshInterval);
        }

        public bool OpenDevice(string deviceName)
        {
            // An existing device object is kept, so that OpenLineDisplay releases and closes it.
            if (_LineDisplay == null)
                _LineDisplay = new POS.Devices.OPOSLineDisplay();
            _DeviceName = deviceName;
            return OpenLineDisplay(deviceName);
        }
        
        private bool OpenLineDisplay(string deviceName)
        {
            _DeviceName = deviceName;
            if (_LineDisplay == null)
                _LineDisplay = new POS.Devices.OPOSLineDisplay();
            else
            {
                try
                {
                    if (_LineDisplay.Claimed)
                        _LineDisplay.ReleaseDevice();
                    _LineDisplay.Close();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                    _LineDisplay = new POS.Devices.OPOSLineDisplay();
                }
            }
            int resultCode = _LineDisplay.Open(deviceName);
            if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
            {
                // The claim waits up to 100 ms. Its result code is not checked because the return
                // value below is judged from Claimed and DeviceEnabled.
                resultCode = _LineDisplay.ClaimDevice(100);
                _LineDisplay.DeviceEnabled = true;
            }

            // True only when the device is both claimed and enabled. A failed Open leaves both
            // false.
            return _LineDisplay.Claimed == true && _LineDisplay.DeviceEnabled == true;
        }

        string lastErrorText;
        public string LastErrorText
        {
            get { return lastErrorText; }
            private set { lastErrorText = value; }
        }

        public bool CloseDevice()
        {
            // The device is touched only after OpenDevice has stored a name.
            if (!string.IsNullOrEmpty(this._DeviceName))
                if (_LineDisplay != null)
                {
                    try
                    {
                        // The order is disable, then release, then close. On an exception the
                        // message is kept in LastErrorText and _LineDisplay stays set.
                        if (_LineDisplay.DeviceEnabled)
                            _LineDisplay.DeviceEnabled = false;
                        if (_LineDisplay.Claimed)
                            _LineDisplay.ReleaseDevice();
                        _LineDisplay.Close();
                        _LineDisplay = null;
                    }
                    catch (Exception ex)
                    {
                        LastErrorText = ex.Message;
                    }
            }
            if(_AdScreen != null)
            {
                _AdScreen.CloseScreen();
                _AdScreen = null;
            }
            // Returns true even if closing failed, so callers must read LastErrorText to see
            // errors.
            return true;
        }

        public bool Display(string line1, string line2, string line3, string line4, string base64Image)
        {
            if (_LineDisplay != null)
            {
                // Rows are 0-based. Rows beyond DeviceRows are skipped, and a null or empty line
                // leaves that row's earlier text on the pole display.
                if (!string.IsNullOrEmpty(line1) && _LineDisplay.DeviceRows >= 1)
                    _LineDisplay.DisplayTextAt(0, 0, line1, 0);
                if (!string.IsNullOrEmpty(line2) && _LineDisplay.DeviceRows >= 2)
                    _LineDisplay.DisplayTextAt(1, 0, line2, 0);
                if (!string.IsNullOrEmpty(line3) && _LineDisplay.DeviceRows >= 3)
                    _LineDisplay.DisplayTextAt(2, 0, line3, 0);
                if (!string.IsNullOrEmpty(line4) && _LineDisplay.DeviceRows >= 4)
                    _LineDisplay.DisplayTextAt(3, 0, line4, 0);
            }
            if (_AdScreen != null)
            {
                // The ad screen gets all four lines even when no pole display is open.
                _AdScreen.ShowLineDisplay(line1, line2, line3, line4, base64Image);
            }
            return true;
        }

        public bool ClearLineDisplay()
        {
            if (_LineDisplay != null)
                _LineDisplay.ClearText();
            if (_AdScreen != null)
                _AdScreen.HideLineDisplay();
            return true;
        }

    }
}
