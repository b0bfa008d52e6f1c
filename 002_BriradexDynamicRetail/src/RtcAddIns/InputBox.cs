using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Windows.Forms;
using Briradex.DynamicRetail;


namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Scanner input box that keeps pulling focus to itself.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.InputBox")]
    public class InputBox : StringControlAddInBase
    {
        internal Panel _panel = null;
        internal TextBox _ScanBox;
        System.Windows.Threading.DispatcherTimer ActivationTimer;

        public string LastErrorText { get; private set; }

        protected override System.Windows.Forms.Control CreateControl()
        {
            _panel = new Panel();
            _panel.BackColor = System.Drawing.Color.Transparent;

            _ScanBox = new TextBox();
            _ScanBox.TextAlign = HorizontalAlignment.Left;
            _ScanBox.BackColor = General.ConvertColor(8454143);
            _ScanBox.Parent = _panel;
            _ScanBox.Dock = DockStyle.Fill;
            _ScanBox.CausesValidation = true;

            // A dispatcher timer ticks on the UI thread that created it, so it can touch the
            // WinForms text box directly.
            ActivationTimer = new System.Windows.Threading.DispatcherTimer();
            ActivationTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            ActivationTimer.Tick += new EventHandler(ActivationTimer_Tick);
            ActivationTimer.Start();

            // The panel takes the text box height at creation time.
            _panel.Height = _ScanBox.Height;

            return _panel;
        }

        private void ActivationTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first, then re-armed below only if focus did not land.
                ActivationTimer.Stop();

                _ScanBox.Focus();

                // Keeps retrying every 200 ms until the box has focus; after that it stays stopped
                // until Activate.
                ActivationTimer.IsEnabled = (!_ScanBox.Focused);
            }
            catch (Exception ex)
            {
                // Errors end the retries and are kept in LastErrorText rather than thrown into the
                // host.
                ActivationTimer.Stop();
                LastErrorText = ex.Message;
            }
        }

        public override bool HasValueChanged
        {
            get { return base.Value != _ScanBox.Text; }
        }

        [ApplicationVisible]
        public void ClearValue()
        {
            Value = "";
        }

        public override string Value
        {
            get
            {
                // Returns live typing, which may differ from base.Value until it is stored.
                return _ScanBox.Text;
            }
            set
            {
                // Null is stored as an empty string in both places.
                if (value == null)
                {
                    base.Value = "";
                    _ScanBox.Text = "";
                }
                else
                {
                    _ScanBox.Text = value;
                    base.Value = value;
                }

            }
        }

        [ApplicationVisible]
        public float FontSize
        {
            get
            {
                return _ScanBox.Font.Size;
            }
            set
            {
                // Keeps the font family; the style is reset to regular.
                _ScanBox.Font = new System.Drawing.Font(_ScanBox.Font.FontFamily.Name, value);
            }

        }

        [ApplicationVisible]
        public void Activate()
        {
            // Restarts the focus retries, for example after another control took focus.
            ActivationTimer.Start();
        }

        public override bool AllowCaptionControl
        {
            get { return true; }
        }
    }
}
