using Briradex.DynamicRetail.Controls;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;


namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Base note editor; this class stores plain text with a length prefix, while derived editors
    /// replace Value with other formats.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.NoteEditor")]
    public class NoteEditor : StringControlAddInBase
    {

        Form f;

        public string LastErrorText { get; private set; }

        [ApplicationVisible]
        public event RoutedEventHandler LoadFinished;

        [ApplicationVisible]
        public Controls.RtfEditor Editor
        {
            get
            {
                return _Editor;
            }
        }

        private ElementHost _elementHost = null;
        /// <summary>
        /// Polls every 10 ms until the host form exists; sizing and LoadFinished wait for it.
        /// </summary>
        DispatcherTimer t = new DispatcherTimer();
        internal Controls.RtfEditor _Editor = null;
        protected override System.Windows.Forms.Control CreateControl()
        {
            _elementHost = new ElementHost();
            _Editor = new Controls.RtfEditor();
            _elementHost.Child = _Editor;
            _Editor.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _Editor.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            t.Interval = new TimeSpan(0, 0, 0, 0, 10);
            t.Tick += new EventHandler(t_Tick);
            t.Start();
            return _elementHost;
        }

        public override bool AllowCaptionControl
        {
            get { return true; }
        }

        void t_Tick(object sender, EventArgs e)
        {
            try
            {
                // FindForm returns null until the element host has been placed on a form.
                f = _elementHost.FindForm();
                if (f != null)
                {
                    t.Stop();

                    int width = 600;
                    int height = 300;

                    // Each bound is a value and three times that value: widths 600 to 1800,
                    // heights 300 to 900.
                    base.ApplySize(new DisplaySize(width, width, width * 3), new DisplaySize(height, height, height * 3));

                    // Fires at most once, since the timer was stopped above.
                    if (this.LoadFinished != null)
                    {
                        this.LoadFinished(this, new RoutedEventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and kept in LastErrorText; the timer keeps polling.
                General.ShowMessage(ex);
                LastErrorText = ex.Message;
            }
        }

        public override bool HasValueChanged
        {
            // Value re-encodes the current text, so both sides are compared in the same base64
            // form.
            get { return base.Value != Value; }
        }

        public override string Value
        {
            get
            {
                // Line breaks are stripped before encoding and are not kept.
                string s = _Editor.Text;
                s = s.Replace("\r", "");
                s = s.Replace("\n", "");

                if (s.Length <= 255)
                {
                    char length = (char)s.Length;
                    s = string.Format("{0}{1}", length, s);
                    byte[] buf = General.String2ByteArray(s);
                    s = Convert.ToBase64String(buf);
                }
                else
                {
                    // Longer text gets two prefix characters: for 300 characters, 300 - 256 = 44
                    // gives code 128 + 44 = 172 and count 2 + 0 = 2; for 400, code 144 and count
                    // 3.
                    char PrefixCode = (char)(128 + (s.Length - 256) % 128);
                    char PrefixCount = (char)(2 + (s.Length - 256) / 128);
                    s = Convert.ToBase64String(General.String2ByteArray(string.Format("{0}{1}{2}", PrefixCode, PrefixCount, s)));
                }



                return s;
            }
            set
            {
                // Null or empty clears both the stored value and the editor.
                if (string.IsNullOrEmpty(value))
                {
                    base.Value = "";
                    _Editor.ClearEditor();
                }
                else
                {
                    byte[] inbuf = Convert.FromBase64String(value);
                    var length = inbuf.Length;
                    byte textLength;
                    byte[] buffer;

                    // A decoded buffer of up to 256 bytes is read as a one-byte length followed by
                    // the text; bytes past that length are dropped.
                    if (length <= 256)
                    {
                        textLength = inbuf[0];
                        if (inbuf.Length >= textLength + 1)
                        {
                            buffer = new byte[textLength];
                            System.Buffer.BlockCopy(inbuf, 1, buffer, 0, textLength);
                            inbuf = buffer;
                        }
                    }
                    else
                    {
                        // Longer buffers are read as a two-byte prefix.
                        var PrefixCode = inbuf[0];
                        var PrefixCount = inbuf[1];

                        var lowerValue = PrefixCode - 128;
                        var upperValue = (PrefixCount - 2) * 128 + 256;
                        var extendedLength = upperValue + lowerValue;

                        if (inbuf.Length >= extendedLength + 2)
                        {
                            buffer = new byte[extendedLength];
                            System.Buffer.BlockCopy(inbuf, 2, buffer, 0, extendedLength);
                            inbuf = buffer;
                        }
                    }

                    // If the length checks fail, the whole decoded buffer, prefix included,
                    // reaches the editor.
                    _Editor.AnsiText = inbuf;
                    // The stored value keeps the encoded string exactly as given.
                    base.Value = value;
                }
            }
        }
    }
}
