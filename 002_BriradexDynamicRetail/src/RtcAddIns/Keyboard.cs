using System;
namespace Briradex.DynamicRetail.RtcAddIns
{
    using Briradex.DynamicRetail.Controls;
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Exposes the on-screen keyboard as a control add-in sized to the screen width.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.Keyboard")]
    public class Keyboard : WinFormsControlAddInBase
    {
        #region controls
        private KeyboardControl _keyboardControl = null;
        #endregion

        #region Properties
        [ApplicationVisible]
        public int Width
        {
            get
            {
                return base.Control.Width;
            }
            set
            {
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
            _keyboardControl = new KeyboardControl();
            _keyboardControl.Dock = DockStyle.Fill;

            // LoadFinished waits until the host shows the keyboard, when it has subscribed.
            _keyboardControl.HandleCreated += new EventHandler(_keyboardControl_HandleCreated);

            // Width starts at 800 and may grow up to General.ScreenWidth; height stays between 300
            // and 600.
            base.ApplySize(new DisplaySize(800, 800, General.ScreenWidth), new DisplaySize(300, 300, 600));

            _keyboardControl.Resize += new EventHandler(_keyboardControl_Resize);
            return _keyboardControl;
        }

        void _keyboardControl_HandleCreated(object sender, EventArgs e)
        {
            _keyboardControl.HandleCreated -= new EventHandler(_keyboardControl_HandleCreated);
            if (LoadFinished != null)
                LoadFinished(this, new System.Windows.RoutedEventArgs());
        }

        void _keyboardControl_Resize(object sender, System.EventArgs e)
        {
            try
            {
                // Minimum height keeps the 762:254 (3:1) width-to-height ratio, e.g. a width of
                // 1524 gives 508, while the minimum width follows the parent.
                _keyboardControl.MinimumSize = new System.Drawing.Size(
                        base.Control.Parent.Width,
                        Convert.ToInt32((double)this.Width / 762 * 254)
                       );
            }
            catch (NullReferenceException)
            {
            }
        }

        protected override void OnStyleChanged(Microsoft.Dynamics.Framework.UI.Extensibility.Style style)
        {
            base.OnStyleChanged(style);
        }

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
