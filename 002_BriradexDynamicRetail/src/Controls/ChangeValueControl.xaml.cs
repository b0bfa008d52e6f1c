using System;
using System.Windows;
using System.Windows.Controls;
using Briradex.DynamicRetail.Controls;

namespace Briradex.DynamicRetail.Controls
{
    public partial class ChangeValueControl : UserControl, IDisposable
    {
        private Boolean Disposed;
        NumKeyPadControl numkeypad = null;
        KeyboardControl keyboard = null;

        public ChangeValueControl()
        {
            InitializeComponent();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The Disposed flag makes repeated calls do nothing. Only the pad or keyboard still
        /// referenced is disposed here; SetKeypadVisibility disposes the one it drops.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    if (numkeypad != null)
                        numkeypad.Dispose();
                    if (keyboard != null)
                        keyboard.Dispose();
                };
                Disposed = true;
            };
        }
        public String TextBoxValue
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }
        public String TitleText
        {
            get { return TitleTextLbl.Text; }
            set { TitleTextLbl.Text = value; }
        }
        public String Caption
        {
            get { return CaptionLbl.Text; }
            set { CaptionLbl.Text = value; }
        }
        /// <summary>
        /// After each call at most one of numkeypad and keyboard is referenced, and that one is the
        /// control placed in Host.
        /// </summary>
        public void SetKeypadVisibility(KeyboardVisibility visibility, int style)
        {
            switch (visibility)
            {
                case KeyboardVisibility.None:
                    if (numkeypad != null)
                    {
                        Host.Child = null;
                        numkeypad.Dispose();
                        numkeypad = null;
                    }
                    if (keyboard != null)
                    {
                        Host.Child = null;
                        keyboard.Dispose();
                        keyboard = null;
                    }
                    break;
                case KeyboardVisibility.NumKeyPad:
                    if (keyboard != null)
                    {
                        Host.Child = null;
                        keyboard.Dispose();
                        keyboard = null;
                    }
                    if (numkeypad == null)
                    {
                        // style reaches the pad only here, so a later call with a different style
                        // keeps the existing pad.
                        numkeypad = new NumKeyPadControl(style, false);
                        numkeypad.Dock = System.Windows.Forms.DockStyle.Fill;
                        Host.Child = numkeypad;
                    };
                    // Size is reapplied on every call, and Host copies the same numbers, giving a
                    // 300 by 300 host.
                    numkeypad.Size = new System.Drawing.Size(300, 300);
                    Host.Width = numkeypad.Width;
                    Host.Height = numkeypad.Height;
                    break;
                case KeyboardVisibility.KeyBoard:
                    if (numkeypad != null)
                    {
                        Host.Child = null;
                        numkeypad.Dispose();
                        numkeypad = null;
                    }
                    if (keyboard == null)
                    {
                        keyboard = new KeyboardControl();
                        keyboard.Dock = System.Windows.Forms.DockStyle.Fill;
                        Host.Child = keyboard;
                    };
                    // Host copies these numbers too, giving a 600 by 200 host.
                    keyboard.Size = new System.Drawing.Size(600, 200);
                    Host.Width = keyboard.Width;
                    Host.Height = keyboard.Height;
                    break;
            }
        }
    }
}
