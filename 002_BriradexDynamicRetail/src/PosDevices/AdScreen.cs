using System;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.PosDevices
{ 
    /// <summary>
    /// Shows a full-screen window on a non-primary monitor. Only one window is kept per instance.
    /// </summary>
    public class AdScreen : IDisposable
    {
        private bool Disposed = false;
        Screen _secondaryScreen = null;
        AdScreenForm _adscreenWindow = null;
        bool _adscreenWindowStarted = false;
        bool _adscreenWindowStarting = false;

        public AdScreen()
        {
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
                if (disposing)
                {
                    if (_adscreenWindow != null)
                        _adscreenWindow.Dispose();
                }
                this.Disposed = true;
            }
        }

        public bool OpenScreenWithSlideShow(string slideShowDirectory, int interval)
        {
            if (!_adscreenWindowStarting)
            {
                Screen[] allScreens = Screen.AllScreens;
                // Once a window exists, later calls return true and leave its content unchanged,
                // even when switching between slideshow and browser.
                if (_adscreenWindow != null)
                    return true;

                // With only a primary monitor no window is created, and false is returned; with
                // several, the window goes to the first non-primary one.
                foreach (Screen screen in allScreens)
                {
                    if (!screen.Primary)
                    {
                        _secondaryScreen = screen;

                        _adscreenWindow = new AdScreenForm();
                        _adscreenWindow.BackColor = System.Drawing.Color.Black;
                        _adscreenWindow.Enabled = true;

                        _adscreenWindow.Show();
                        // Bounds is set after Show, so the shown form covers the whole secondary
                        // screen.
                        _adscreenWindow.Bounds = _secondaryScreen.Bounds;
                        _adscreenWindowStarted = true;
                        _adscreenWindow.StartSlideShow(slideShowDirectory, interval);
                        break;
                    }
                }
            }

            return _adscreenWindowStarted;
        }

        public bool OpenScreenWithBrowser(string webAddress, int refreshInterval)
        {
            if (!_adscreenWindowStarting)
            {
                Screen[] allScreens = Screen.AllScreens;
                if (_adscreenWindow != null)
                    return true;

                foreach (Screen screen in allScreens)
                {
                    if (!screen.Primary)
                    {
                        _secondaryScreen = screen;

                        _adscreenWindow = new AdScreenForm();
                        _adscreenWindow.BackColor = System.Drawing.Color.Black;
                        _adscreenWindow.Enabled = true;

                        _adscreenWindow.Show();
                        _adscreenWindow.Bounds = _secondaryScreen.Bounds;
                        _adscreenWindowStarted = true;
                        _adscreenWindow.StartBrowser(webAddress, refreshInterval);
                        break;
                    }
                }
            }

            return _adscreenWindowStarted;
        }

        public void CloseScreen()
        {
            if (_adscreenWindowStarted)
            {
                _adscreenWindow.Close();
                _adscreenWindow.Dispose();
                _adscreenWindow = null;
                _adscreenWindowStarted = false;
            }
        }

        public void ShowLineDisplay(string line1, string line2, string line3, string line4, string base64Image)
        {
            if (_adscreenWindow != null)
            {
                // When all four lines are empty, the overlay is hidden rather than filled with
                // blank lines.
                if(string.IsNullOrEmpty(line1) && string.IsNullOrEmpty(line2) && string.IsNullOrEmpty(line3) && string.IsNullOrEmpty(line4))
                {
                    this.HideLineDisplay();
                }
                else
                {
                    // Every line is padded to the longest one, so the window always receives four
                    // lines of equal length. For example, "Total" and "Sub 12.50" give a width of
                    // 9, so "Total" becomes "Total" plus four spaces. A null line becomes nine
                    // spaces.
                    int maxWidth = 0;
                    string[] lines = new string[] { line1, line2, line3, line4 };
                    foreach (string line in lines)
                        if (line != null && line.Length > maxWidth)
                            maxWidth = line.Length;
                    for (int i = 0; i < lines.GetLength(0); i++)
                    {
                        lines[i] = (lines[i] ?? "").PadRight(maxWidth);
                    }
                    _adscreenWindow.ShowLineDisplay(lines, base64Image);
                }
            }
            return;
        }

        public void HideLineDisplay()
        {
            if (_adscreenWindow != null)
                _adscreenWindow.HideLineDisplay();
        }

    }
}
