namespace Briradex.DynamicRetail.RtcAddIns
{
    using Briradex.DynamicRetail.Controls;
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System.Windows.Forms;

    /// <summary>
    /// Edits a color and exchanges it with the page as an integer through General.ConvertColor.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.ColorPicker")]
    public class ColorPicker : WinFormsControlAddInBase, IValueControlAddInDefinition<int>
    {
        private GenericValueEditor box = new GenericValueEditor();
        private System.Drawing.Color color;

        protected override Control CreateControl()
        {
            
            box.EditedType = typeof(System.Drawing.Color);
            box.Value = System.Drawing.Color.Transparent;
            box.Dock = DockStyle.Left;

            return box;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        public virtual int Value
        {
            get
            {
                if (box.Value != null)
                    return General.ConvertColor((System.Drawing.Color)box.Value);
                else
                    return -2;
            }
            set
            {
                // The converted color is kept so HasValueChanged can compare against it.
                this.color = General.ConvertColor(value);
                box.Value = this.color;
            }
        }

        public override bool AllowCaptionControl
        {
            get
            {
                // Unlike the other add-ins, the client may show a caption for this field.
                return true;
            }
        }



        public virtual bool HasValueChanged
        {
            get
            {
                // True when the edited color differs from the one last set through Value.
                return (System.Drawing.Color)box.Value != this.color;
            }
        }
    }
}
