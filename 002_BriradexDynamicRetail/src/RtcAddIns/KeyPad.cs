namespace Briradex.DynamicRetail.RtcAddIns
{
    using Briradex.DynamicRetail.Controls;
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Exposes the numeric keypad control to the client as a control add-in; the page reads Style,
    /// Width and Height and listens for LoadFinished.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.KeyPad")]
    public class KeyPad : WinFormsControlAddInBase
    {
        #region controls
        private NumKeyPadControl _keyPadControl = null;
        #endregion

        #region Properties
        [ApplicationVisible]
        public int Style
        {
            get
            {
                // The style is exchanged as the integer value of KeyPadStyle, so page code must
                // use the enum's numeric values.
                return (int)_keyPadControl.KeypadStyle;
            }
            set
            {
                _keyPadControl.KeypadStyle = (KeyPadStyle)value;
            }
        }

        [ApplicationVisible]
        public int Width
        {
            get
            {
                return base.Control.Width;
            }
            set
            {
                // Changing one dimension reapplies both, keeping the other at its current value.
                base.ApplySize(new DisplaySize(value), new DisplaySize(this.Height));
            }
        }

        [ApplicationVisible]
        public int Height
        {
            get
            {
                return base.Control.Height;
            }
            set
            {
                base.ApplySize(new DisplaySize(this.Width), new DisplaySize(value));
            }
        }
        #endregion

        #region Event handling
        [ApplicationVisible]
        public event System.Windows.RoutedEventHandler LoadFinished;
        #endregion

        #region Overrides
        protected override Control CreateControl()
        {
            _keyPadControl = new NumKeyPadControl((int)KeyPadStyle.Standard, false);
            _keyPadControl.Dock = DockStyle.Fill;

            // LoadFinished waits until the host shows the pad, when it has subscribed.
            _keyPadControl.HandleCreated += new System.EventHandler(_keyPadControl_HandleCreated);

            // Initial sizes: width 400 with bounds 400 to 800, height 300 with bounds 300 to 600.
            base.ApplySize(new DisplaySize(400, 400, 800), new DisplaySize(300, 300, 600));
            return _keyPadControl;
        }

        void _keyPadControl_HandleCreated(object sender, System.EventArgs e)
        {
            _keyPadControl.HandleCreated -= new System.EventHandler(_keyPadControl_HandleCreated);
            if (LoadFinished != null)
                LoadFinished(this, new System.Windows.RoutedEventArgs());
        }

        protected override void OnVisibleChanged(bool visible)
        {
            base.OnVisibleChanged(visible);
        }

        protected override void OnCaptionChanged(string caption)
        {
            base.OnCaptionChanged(caption);
        }

        protected override void OnEditableChanged(bool editable)
        {
            base.OnEditableChanged(editable);
        }

        protected override void OnEnabledChanged(bool enabled)
        {
            base.OnEnabledChanged(enabled);
        }

        protected override void OnStyleChanged(Microsoft.Dynamics.Framework.UI.Extensibility.Style style)
        {
            base.OnStyleChanged(style);
        }

        /// <summary>
        /// Returning false keeps the client from drawing a caption for this add-in.
        /// </summary>
        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
