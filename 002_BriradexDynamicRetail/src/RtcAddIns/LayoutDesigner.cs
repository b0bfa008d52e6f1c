using System;
namespace Briradex.DynamicRetail.RtcAddIns
{
    using Briradex.DynamicRetail.Designer;
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Hosts the WPF touch-button layout designer inside a Windows Forms element host.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.LayoutDesigner")]
    public class LayoutDesigner : WinFormsControlAddInBase
    {
        #region controls
        private System.Windows.Forms.Integration.ElementHost _elementHost = null;
        private PosLayoutDesigner _Designer = null;
        #endregion

        #region Event handling
        [ApplicationVisible]
        public event System.Windows.RoutedEventHandler LoadFinished;
        #endregion

        #region Properties
        [ApplicationVisible]
        public string LastErrorText { get; private set; }
        #endregion

        #region Overrides
        protected override Control CreateControl()
        {
            try
            {
                this._elementHost = new System.Windows.Forms.Integration.ElementHost();
                this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
                this._elementHost.Name = "Briradex.DynamicRetail.LayoutDesigner";
                this._elementHost.Width = 400;
                this._elementHost.Height = 300;

                this._Designer = new PosLayoutDesigner();
                // The designer is made the host's child before its alignment and pad size are set.
                this._elementHost.Child = _Designer;
                this._Designer.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this._Designer.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this._Designer.SetPadSize(100, 100);
                this._Designer.ValidateButtonProperty += new EventHandler<ButtonValidateEventArgs>(_Designer_ValidateButtonProperty);
                // LoadFinished is raised inside the try, so a missing subscriber is reported
                // through LastErrorText.
                LoadFinished(this, new System.Windows.RoutedEventArgs());
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                this.LastErrorText = ex.Message;
            }
            // On failure the host may be null or partly set up, and it is still returned.
            return _elementHost;
        }

        void _Designer_ValidateButtonProperty(object sender, ButtonValidateEventArgs e)
        {
            // Forwards validation from the designer so the page can check or change button
            // properties.
            if (ValidateButtonProperty != null)
                ValidateButtonProperty(sender, e);
        }

        [ApplicationVisible]
        public event EventHandler<ButtonValidateEventArgs> ValidateButtonProperty;

        [ApplicationVisible]
        public TouchButtonPropertyBag GetNewTouchButton(Int32 pageIndex, Int32 buttonId)
        {
             // Fails if the designer was not created in CreateControl.
             TouchButton button = this._Designer.CreateButton(pageIndex, buttonId);
            // A failure the designer has already shown gives null.
            return button == null ? null : button.PropertyBag;
        }

        [ApplicationVisible]
        public void ApplyButton(TouchButtonPropertyBag touchButtonBag)
        {
            this._Designer.CreateButton(touchButtonBag);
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
