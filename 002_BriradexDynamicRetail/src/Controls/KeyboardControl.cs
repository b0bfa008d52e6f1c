using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// Full on-screen keyboard: digits, letters, punctuation, space, backspace, enter and shift
    /// on NonFocusButtons, so pressing a key types into whatever has the focus without taking it.
    /// The keys sit on a grid 14 units wide and 5 rows high, which fills the 762x254 (3:1) size
    /// with roughly square keys.
    /// </summary>
    internal class KeyboardControl : System.Windows.Forms.Control
    {
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int WS_EX_TOPMOST = 0x00000008;

        /// <summary>
        /// The character keys of the first four rows, as pairs of plain and shifted character,
        /// and the grid column where each row starts.
        /// </summary>
        private static readonly string[] CharRows = { "1!2@3#4$5%6^7&8*9(0)-_=+", "qQwWeErRtTyYuUiIoOpP[{]}\\|", "aAsSdDfFgGhHjJkKlL;:'\"", "zZxXcCvVbBnNmM,<.>/?" };
        private static readonly float[] RowStart = { 0f, 0.5f, 1f, 2f };

        private readonly Dictionary<NonFocusButton, string> charKeys = new Dictionary<NonFocusButton, string>();
        private bool shift = false;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // As in NumKeyPadControl: clicks do not take activation from the target
                // application, and the keyboard stays above it.
                createParams.ExStyle |= WS_EX_NOACTIVATE | WS_EX_TOPMOST;
                return createParams;
            }
        }

        public KeyboardControl()
        {
            SetStyle(ControlStyles.Selectable, false);
            for (int row = 0; row < CharRows.Length; row++)
                for (int i = 0; i < CharRows[row].Length; i += 2)
                    charKeys.Add(AddKey(RowStart[row] + i / 2, row, 1f, CharKey_Click), CharRows[row].Substring(i, 2));
            AddKey(12f, 0, 2f, delegate { CallSendKeys("{BS}"); }).Text = "Bksp";
            AddKey(12f, 2, 2f, delegate { CallSendKeys("{ENTER}"); }).Text = "Enter";
            AddKey(0f, 3, 2f, ShiftKey_Click).Text = "Shift";
            AddKey(12f, 3, 2f, ShiftKey_Click).Text = "Shift";
            AddKey(3f, 4, 8f, delegate { CallSendKeys(" "); });
            ShowLabels();
            this.Resize += new EventHandler(KeyboardControl_Resize);
            this.Size = new Size(762, 254);
        }

        /// <summary>
        /// Adds a key whose place on the grid (column, row, width in columns) is kept in Tag.
        /// </summary>
        private NonFocusButton AddKey(float column, int row, float width, EventHandler click)
        {
            NonFocusButton key = new NonFocusButton();
            key.TabStop = false;
            key.BackColor = Color.White;
            key.Tag = new RectangleF(column, row, width, 1f);
            key.Click += click;
            Controls.Add(key);
            return key;
        }

        /// <summary>
        /// Character keys show the plain or the shifted character of their pair.
        /// </summary>
        private void ShowLabels()
        {
            foreach (KeyValuePair<NonFocusButton, string> key in charKeys)
                key.Key.Text = key.Value[shift ? 1 : 0].ToString();
        }

        void KeyboardControl_Resize(object sender, EventArgs e)
        {
            float w = this.ClientSize.Width / 14f;
            float h = this.ClientSize.Height / 5f;
            this.SuspendLayout();
            this.Font = new Font("Tahoma", Math.Max(1f, h * 0.4f), FontStyle.Bold, GraphicsUnit.Pixel);
            // Every key is shrunk by 2 px on each side to leave a 4 px gap, as in NumKeyPadControl.
            foreach (Control c in Controls)
            {
                RectangleF cell = (RectangleF)c.Tag;
                Rectangle bounds = Rectangle.Round(new RectangleF(cell.X * w, cell.Y * h, cell.Width * w, h));
                bounds.Inflate(-2, -2);
                c.Bounds = bounds;
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Shift applies to the next character key only; pressing it again cancels it.
        /// </summary>
        private void ShiftKey_Click(object sender, EventArgs e)
        {
            shift = !shift;
            ShowLabels();
        }

        private void CharKey_Click(object sender, EventArgs e)
        {
            string key = charKeys[(NonFocusButton)sender][shift ? 1 : 0].ToString();
            if (shift)
            {
                shift = false;
                ShowLabels();
            }
            // SendKeys special characters are wrapped in braces so they are typed literally.
            CallSendKeys("+^%~()[]{}".Contains(key) ? "{" + key + "}" : key);
        }

        /// <summary>
        /// As NumKeyPadControl.CallSendKeys: SendKeys runs on its own short-lived thread and the
        /// UI thread waits at most 300 ms for it. Failures are swallowed, so a key that could not
        /// be sent is lost.
        /// </summary>
        private static void CallSendKeys(string keys)
        {
            Thread sendKeyThread = new Thread(delegate()
            {
                try
                {
                    SendKeys.SendWait(keys);
                }
                catch { }
            });
            sendKeyThread.Start();
            sendKeyThread.Join(300);
        }
    }
}
