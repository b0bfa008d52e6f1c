using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Briradex.DynamicRetail.Controls;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class KeyPadTests
    {
        [DllImport("libX11")]
        static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11")]
        static extern int XCloseDisplay(IntPtr display);

        [Fact]
        public void NumKeyPadTypesIntoFocusedTextBox()
        {
            NumKeyPadControl pad = new NumKeyPadControl((int)KeyPadStyle.Standard, false);
            Assert.Equal("79", TypeInto(pad, "buttonNum7", "buttonNum8", "buttonBksp", "buttonNum9"));
        }

        [Fact]
        public void KeyboardTypesIntoFocusedTextBoxWithOneShotShift()
        {
            // Only Control members are public; the keys are found by their labels ("" is space).
            Control keyboard = (Control)Activator.CreateInstance(typeof(NumKeyPadControl).Assembly.GetType("Briradex.DynamicRetail.Controls.KeyboardControl", true), true);
            Assert.Equal("Ab ", TypeInto(keyboard, "Shift", "A", "b", "", "c", "Bksp"));
        }

        [Fact]
        public void PasswordToStandardBringsOperatorKeysBack()
        {
            NumKeyPadControl pad = new NumKeyPadControl((int)KeyPadStyle.Password, false);
            string[] operators = { "buttonNumPlus", "buttonNumMinus", "buttonNumDiv", "buttonQty" };
            using (Form form = new Form())
            {
                form.Controls.Add(pad);
                form.Show();
                foreach (string name in operators)
                    Assert.False(pad.Controls[name].Visible, name);
                pad.KeypadStyle = KeyPadStyle.Standard;
                foreach (string name in operators)
                    Assert.True(pad.Controls[name].Visible, name);
            }
        }

        [Fact]
        public void ButtonForeColorRecoloursTheKeysOnTheNextDispatcherPass()
        {
            NumKeyPadControl pad = new NumKeyPadControl((int)KeyPadStyle.Standard, false);
            using (Form form = new Form())
            {
                form.Controls.Add(pad);
                form.Show();
                pad.ButtonForeColor = System.Drawing.Color.Red;
                // The recolour runs on a DispatcherTimer, which the host's message loop pumps.
                Stopwatch watch = Stopwatch.StartNew();
                DeviceTests.PumpUntil(() => watch.ElapsedMilliseconds >= 2000);
                foreach (string name in new[] { "buttonBksp", "buttonEnter", "buttonNum0" })
                    Assert.Equal(System.Drawing.Color.Red, pad.Controls[name].ForeColor);
            }
        }

        /// <summary>
        /// Shows the keys on a form with a focused text box, clicks the keys found by name or
        /// label, and returns what the box holds once the sent keys have been processed.
        /// </summary>
        static string TypeInto(Control keys, params string[] presses)
        {
            using (Form form = new Form())
            {
                TextBox box = new TextBox { Dock = DockStyle.Top };
                keys.Dock = DockStyle.Fill;
                form.Controls.Add(keys);
                form.Controls.Add(box);
                form.Show();
                Pump(200);
                // Mono's SendKeys types into the active form, which it reads from the window
                // manager or else from the X input focus. Xvfb has no window manager, so the
                // form is given the X input focus here.
                form.Activate();
                try
                {
                    IntPtr display = XOpenDisplay(IntPtr.Zero);
                    XSetInputFocus(display, form.Handle, 2, IntPtr.Zero);
                    XCloseDisplay(display);
                }
                catch (DllNotFoundException) { }
                box.Focus();
                Pump(200);
                MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (string press in presses)
                {
                    Control key = keys.Controls[press];
                    if (key == null)
                        foreach (Control c in keys.Controls)
                            if (c.Text == press) key = c;
                    Assert.True(key != null, "no key " + press);
                    // NonFocusButton is not selectable, so PerformClick would do nothing.
                    onClick.Invoke(key, new object[] { EventArgs.Empty });
                    Pump(50);
                }
                Pump(1000);
                return box.Text;
            }
        }

        static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
