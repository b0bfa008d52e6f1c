using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Text;
using System.IO;
using Microsoft.Win32;
using Briradex.DynamicRetail.Properties;
using System.Windows.Threading;

namespace Briradex.DynamicRetail
{
    public partial class AdScreenForm : Form
    {
        const int WS_EX_NOACTIVATE = 0x08000000;
        const int WS_EX_TOPMOST = 0x00000008;

        const int WM_MOUSEACTIVATE = 0x0021;
        const int WM_ACTIVATE = 0x0006;
        const int MA_NOACTIVATE = 3;
        const int WM_MOVING = 0x0216;
        const int WM_SIZING = 0x0214;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams result = base.CreateParams;
                // WS_EX_NOACTIVATE keeps the window from taking focus when shown or clicked, so
                // the register window keeps keyboard input. WS_EX_TOPMOST keeps it above other
                // windows.
                result.ExStyle |= WS_EX_NOACTIVATE | WS_EX_TOPMOST;
                return result;
            }
        }
        protected override void WndProc(ref Message m)
        {
            // Activation messages are answered with MA_NOACTIVATE and never reach the base class,
            // so clicks on the customer screen do not activate it.
            switch (m.Msg)
            {
                case WM_ACTIVATE:
                case WM_MOUSEACTIVATE:
                    m.Result = (IntPtr)MA_NOACTIVATE;
                    break;

                default:
                    // all other messages use the default windows behavior
                    base.WndProc(ref m);
                    break;
            }

        }

        /// <summary>
        /// ApplicationIdle ticks run on the UI thread only when the dispatcher is idle, so handlers
        /// may touch controls directly.
        /// </summary>
        System.Windows.Threading.DispatcherTimer RefreshTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        string _slideShowPath = "";
        TimeSpan RefreshTimerInterval = new TimeSpan(0, 0, 10);
        System.Random _slideShowRandomizer = null;
        bool _lineDisplayVisible = false;

        internal enum DisplayMode { None, Slideshow, Image, Video, Browser };
        DisplayMode _displaymode = DisplayMode.None;

        public AdScreenForm()
        {
            InitializeComponent();
            RefreshTimer.Tick += new EventHandler(RefreshTimer_Tick);
            _slideShowRandomizer = new Random();
            ImageBox.Bounds = this.Bounds;
            ImageBox.SizeMode = PictureBoxSizeMode.StretchImage;
            webBrowser.Bounds = this.Bounds;
            webBrowser.Dock = DockStyle.Fill;

            Graphics g = LineDisplay.CreateGraphics();
            SizeF bestsize = new SizeF();
            // Fits one "a" into the label's designer size, between 5 and 50 points. The label is
            // then shrunk to that extent, centered horizontally, and made 3.8 text lines high; a
            // 20 px line gives 76 px. AppropriateFont disposes the designer font.
            LineDisplay.Font = AppropriateFont(g, 5, 50, LineDisplay.Size, "a", LineDisplay.Font, out bestsize);
            LineDisplay.Size = bestsize.ToSize();
            LineDisplay.Location = new Point((this.Width - LineDisplay.Width)/2, LineDisplay.Location.Y);
            LineDisplay.Height = Convert.ToInt32(bestsize.Height * 3.8);
            g.Dispose();
        }
        public void ShowLineDisplay(string[] lines, string base64Image)
        {
            // A null array leaves the display as it is. Each line, including the last, ends with
            // "\n".
            if (lines == null) return;
            _lineDisplayVisible = true;

            StringBuilder b = new StringBuilder();
            foreach (var l in lines) b.Append(l + "\n");
            
            LineDisplay.Text = b.ToString();

            if (!string.IsNullOrEmpty(base64Image))
            {
                // A malformed base64 string throws FormatException to the caller. The picture is
                // copied, as a Bitmap needs the stream it was read from; the one shown before is
                // disposed.
                MemoryStream m = new MemoryStream(Convert.FromBase64String(base64Image));
                Bitmap read = new Bitmap(m);
                Image image = new Bitmap(read);
                read.Dispose();
                m.Dispose();
                Image shown = ItemImageBox.Image;
                ItemImageBox.Image = image;
                if (shown != null)
                    shown.Dispose();
                Rectangle ItemRect = new Rectangle();
                // The picture gets three quarters of the height below the label, keeps its aspect
                // ratio, and is centered in that area. With a form 335 high, a label bottom of 87
                // and a 400x300 image: height 186, width 248, Y 118. Integer division drops
                // fractions.
                ItemRect.Height = (this.Height - LineDisplay.Bottom) * 3 / 4 ;
                ItemRect.Width = ItemRect.Height * ItemImageBox.Image.Size.Width / ItemImageBox.Image.Size.Height;
                ItemRect.Y = (this.Height - LineDisplay.Bottom - ItemRect.Height) / 2 + LineDisplay.Bottom;
                ItemRect.X = (this.Width - ItemRect.Width) / 2 ;
                ItemImageBox.Bounds = ItemRect;
                ItemImageBox.SizeMode = PictureBoxSizeMode.StretchImage;
                ItemImageBox.Visible = true;
            }
            else
                ItemImageBox.Visible = false;

            RefreshForm();
        }
        public void HideLineDisplay()
        {
            _lineDisplayVisible = false;
            ItemImageBox.Visible = false;
            RefreshForm();
        }
        private void RefreshForm()
        {
            // Only Slideshow, Image and Browser modes switch the background control; other modes
            // leave visibility as it is. The line display and item picture are raised last so they
            // stay in front.
            switch (_displaymode)
            {
                case DisplayMode.Slideshow:
                case DisplayMode.Image:
                    ImageBox.Visible = true;
                    ImageBox.BringToFront();
                    webBrowser.Visible = false;
                    break;

                case DisplayMode.Browser:
                    ImageBox.Visible = false;
                    webBrowser.Visible = true;
                    webBrowser.BringToFront();
                    break;
            }
            LineDisplay.Visible = _lineDisplayVisible;
            if (_lineDisplayVisible)
            {
                LineDisplay.BringToFront();
                if (ItemImageBox.Visible)
                    ItemImageBox.BringToFront();
            }
        }

        private static Font AppropriateFont(Graphics graphics, float minFontSize, float maxFontSize,
            Size layoutSize, string text, Font font, out SizeF extent)
        {
            extent = SizeF.Empty;
            // Null inputs return null with an empty extent. When max <= min the font is measured
            // but not scaled.
            if (graphics == null || font == null || text == null)
                return null;
            // Spaces are replaced so they measure like a visible character.
            text = text.Replace(" ", "a");

            if (maxFontSize == minFontSize)
                font = new Font(font.FontFamily, minFontSize, font.Style);

            extent = graphics.MeasureString(text, font);
            if (maxFontSize <= minFontSize)
                return font;

            // Scaling by the smaller ratio makes the text fit both ways before clamping. A 771x220
            // layout with a 15x25 extent at 15.75 pt gives ratio 8.8, about 139 pt, clamped to 50.
            float hRatio = layoutSize.Height / extent.Height;
            float wRatio = layoutSize.Width / extent.Width;
            float ratio = (hRatio < wRatio) ? hRatio : wRatio;

            float newSize = font.Size * ratio;
            if (newSize < minFontSize)
                newSize = minFontSize;
            else if (newSize > maxFontSize)
                newSize = maxFontSize;

            Font bestFont = new Font(font.FontFamily, newSize, font.Style);
            extent = graphics.MeasureString(text, bestFont);
            // The passed font is disposed, so callers must not use it afterwards.
            font.Dispose();
            return bestFont;
        }
        public bool StartSlideShow(string imagePath, int seconds)
        {
            try
            {
                if (seconds < 0) seconds = 0;
                // A second start during a slideshow returns false and keeps the current folder and
                // interval. Negative seconds become 0.
                if (_displaymode == DisplayMode.Slideshow)
                {
                    return false;
                }
                else
                    _displaymode = DisplayMode.Slideshow;

                ImageBox.BringToFront();

                _slideShowPath = imagePath;
                // int times long is computed as long; 10 seconds gives 100,000,000 ticks.
                RefreshTimerInterval = new TimeSpan(seconds * TimeSpan.TicksPerSecond);
                RefreshTimer.Interval = RefreshTimerInterval;
                RefreshTimer.Start();
                if (StartSlideShow())
                    return true;

                // A folder that cannot be read or holds no file ends the slideshow again.
                RefreshTimer.Stop();
                _displaymode = DisplayMode.None;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
            }
            return false;
        }

        private string lastErrorText = "";
        public string LastErrorText
        {
            get { return lastErrorText; }
            private set { lastErrorText = value; }
        }
        public void StartBrowser(string webAddress, int refreshInterval)
        {
            // A malformed address throws UriFormatException here, outside the overload's try
            // block.
            StartBrowser(new Uri(webAddress), refreshInterval);
        }
        public bool StartBrowser(Uri uri, int refreshInterval)
        {
            try
            {
                if (_displaymode == DisplayMode.Browser)
                {
                    return false;
                }
                else
                    _displaymode = DisplayMode.Browser;

                webBrowser.Url = uri;
                webBrowser.BringToFront();
                // A zero or negative interval stops the timer, so the page loads once and is not
                // reloaded.
                if (refreshInterval > 0)
                {
                    RefreshTimerInterval = new TimeSpan(refreshInterval * TimeSpan.TicksPerSecond);
                    RefreshTimer.Interval = RefreshTimerInterval;
                    RefreshTimer.Start();
                }
                else
                    RefreshTimer.Stop();
                RefreshForm();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
            }
            return false;
        }
        private void LoadImage(string imageFileName)
        {
            ImageBox.Load(imageFileName);
            RefreshForm();
        }
        private bool StartSlideShow()
        {
            try
            {
                // Shows the first picture at once instead of waiting a full interval.
                RefreshTimer_Tick(RefreshTimer, new EventArgs());
                RefreshForm();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
            }
            return false;
        }
        void RefreshTimer_Tick(object sender, EventArgs e)
        {
            switch (_displaymode)
            {
                case DisplayMode.Slideshow:
                    string[] filenames = Directory.GetFiles(_slideShowPath);
                    // The timer stays stopped while a file is chosen and starts again after it.
                    // Any other file type than an image waits for the next tick to draw another
                    // random file.
                    int index = _slideShowRandomizer.Next(filenames.GetLength(0));
                    RefreshTimer.Stop();
                    // ArgumentException and derived types, including ArgumentOutOfRangeException
                    // from Substring on a content type shorter than five characters, and the
                    // OutOfMemoryException that Mono's GDI+ gives for a file it cannot read as a
                    // picture are kept in LastErrorText, and the timer goes on.
                    try
                    {
                        string mime = GetMimeType(filenames[index]).ToUpperInvariant();
                        // The first five letters of the upper-cased content type pick the branch;
                        // the fallback "application/unknown" goes to default.
                        switch (mime.Substring(0, 5))
                        {
                            case "IMAGE":
                                LoadImage(filenames[index]);
                                RefreshTimer.Start();
                                break;

                            case "VIDEO":
                                RefreshTimer.Start();
                                break;

                            default:
                                RefreshTimer.Start();
                                break;
                        }
                        
                    }
                    catch (Exception ex) when (ex is ArgumentException || ex is OutOfMemoryException)
                    {
                        LastErrorText = ex.Message;
                        RefreshTimer.Start();
                    }
                    break;

                case DisplayMode.Browser:
                    webBrowser.Refresh(WebBrowserRefreshOption.Completely);
                    break;

            }
        }
        private static string GetMimeType(string fileName)
        {
            // The type comes from the extension's "Content Type" value under HKEY_CLASSES_ROOT;
            // without it "application/unknown" is returned.
            string mimeType = "application/unknown";
            string ext = Path.GetExtension(fileName);
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(ext);
            if (regKey != null && regKey.GetValue("Content Type") != null)
                mimeType = regKey.GetValue("Content Type").ToString();
            if (regKey != null)
                regKey.Close();
            return mimeType;
        }
    }
}
