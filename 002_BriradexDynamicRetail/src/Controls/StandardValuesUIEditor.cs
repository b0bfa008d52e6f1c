using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Briradex.DynamicRetail.Controls 
{
    internal class StandardValuesUIEditor : UITypeEditor, IDisposable 
    {
        /// <summary>
        /// Creates a drop-down editor that lists the standard values of the given editor.
        /// </summary>
        /// <param name="editor">to set the custom editor per control</param>
        public StandardValuesUIEditor(GenericValueEditor editor)
        {
            this.editor = editor;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // for dropdown controls
            return UITypeEditorEditStyle.DropDown;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // dispose our listbox
            if (this.listbox != null)
                this.listbox.Dispose();
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            if (this.edSvc == null)
                this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (this.edSvc != null)
            {
                if (this.listbox == null)
                {
                    this.listbox = new StandardValuesListBox(this.editor);
                    this.listbox.SelectedIndexChanged += new EventHandler(this.OnListBoxChanged);
                }
                object[] standardValues = this.editor.GetStandardValues();
                this.listbox.Items.Clear();
                int max = 0;
                Font font = this.listbox.Font;
                using (Graphics graphics = this.listbox.CreateGraphics())
                {
                    foreach (object standardValue in standardValues) 
                    {
                        if (!this.listbox.Items.Contains(standardValue)) 
                        {
                            string valueText = this.editor.GetValueAsText(standardValue);
                            if (!this.editor.ShowPreviewOnly)
                                max = (int)Math.Max(max, graphics.MeasureString(valueText, font).Width);
                            this.listbox.Items.Add(standardValue);
                        }
                    }
                }
                if (this.editor.paintValueSupported)
                    max += 0x18;
                Rectangle bounds = this.editor.Bounds;
                this.listbox.SelectedItem = value;
                this.listbox.Height = Math.Max(font.Height + 2, Math.Min(200, this.listbox.PreferredHeight));
                this.listbox.Width = Math.Max(max, bounds.Width);
                this.edSvc.DropDownControl(this.listbox);
                
                if (this.listbox.SelectedItem != null)
                    return this.listbox.SelectedItem;
                return value;
            }
            return value;
        }
        
        private void OnListBoxChanged(object sender, EventArgs e)
        {
            this.edSvc.CloseDropDown();
        }

        #region --- Data Declarations ---
        private GenericValueEditor editor;
        private StandardValuesListBox listbox;
        private IWindowsFormsEditorService edSvc;
        #endregion
    }
}
