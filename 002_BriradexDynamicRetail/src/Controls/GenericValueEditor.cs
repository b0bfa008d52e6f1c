using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// Edits one value of the type EditedType: shows the value as text with its painted preview
    /// and lets the user choose one of the type's standard values from a drop-down list.
    /// </summary>
    internal class GenericValueEditor : Control, IServiceProvider, IWindowsFormsEditorService
    {
        private Type editedType;
        private object value;
        private TypeConverter converter;
        private UITypeEditor editor;
        private EditorButton button;
        private StandardValuesUIEditor dropDownEditor;
        private Form dropDown;

        /// <summary>
        /// True when the type's UITypeEditor can paint a preview of a value.
        /// </summary>
        internal bool paintValueSupported;

        public GenericValueEditor()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            // The border is drawn in the one-pixel padding, so the button stays inside it.
            Padding = new Padding(1);
            Size = new Size(121, 21);
            button = new EditorButton();
            button.Dock = DockStyle.Right;
            button.Width = SystemInformation.VerticalScrollBarWidth;
            button.Click += Button_Click;
            Controls.Add(button);
        }

        /// <summary>
        /// The type of the edited value; it decides the converter, painter and standard values.
        /// </summary>
        public Type EditedType
        {
            get
            {
                return editedType;
            }
            set
            {
                editedType = value;
                converter = TypeDescriptor.GetConverter(value);
                editor = (UITypeEditor)TypeDescriptor.GetEditor(value, typeof(UITypeEditor));
                paintValueSupported = editor != null && editor.GetPaintValueSupported();
                Invalidate();
            }
        }

        /// <summary>
        /// The edited value, an instance of EditedType or null.
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The UITypeEditor of EditedType, which paints the previews.
        /// </summary>
        public UITypeEditor Editor
        {
            get
            {
                return editor;
            }
        }

        /// <summary>
        /// True when a value is shown by its preview alone, because the converter gives no text.
        /// </summary>
        public bool ShowPreviewOnly
        {
            get
            {
                return paintValueSupported && !converter.CanConvertTo(typeof(string));
            }
        }

        /// <summary>
        /// The standard values of EditedType, or none when its converter offers none.
        /// </summary>
        public object[] GetStandardValues()
        {
            ICollection values = converter.GetStandardValues();
            object[] result = new object[values == null ? 0 : values.Count];
            if (values != null)
                values.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// The text of a value through the converter of EditedType.
        /// </summary>
        public string GetValueAsText(object value)
        {
            return converter.ConvertToString(value);
        }

        /// <summary>
        /// Opens the list of standard values; the chosen one becomes the value.
        /// </summary>
        void Button_Click(object sender, EventArgs e)
        {
            if (dropDownEditor == null)
                dropDownEditor = new StandardValuesUIEditor(this);
            Value = dropDownEditor.EditValue(null, this, Value);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Shows the control as a drop-down under the editor and returns when CloseDropDown is
        /// called, the user presses Escape or the drop-down loses the focus.
        /// </summary>
        public void DropDownControl(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");
            if (dropDown == null)
            {
                dropDown = new Form();
                dropDown.FormBorderStyle = FormBorderStyle.None;
                dropDown.ShowInTaskbar = false;
                dropDown.StartPosition = FormStartPosition.Manual;
                dropDown.KeyPreview = true;
                dropDown.Deactivate += delegate { CloseDropDown(); };
                dropDown.KeyDown += delegate(object sender, KeyEventArgs e)
                {
                    if (e.KeyCode == Keys.Escape)
                        CloseDropDown();
                };
            }
            dropDown.ClientSize = control.Size;
            control.Dock = DockStyle.Fill;
            dropDown.Controls.Add(control);
            dropDown.Location = PointToScreen(new Point(0, Height));
            dropDown.Owner = FindForm();
            dropDown.Show();
            control.Focus();
            // Modal-like loop: the caller waits for the choice while messages keep flowing.
            while (dropDown.Visible)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            dropDown.Controls.Remove(control);
            Focus();
        }

        /// <summary>
        /// Ends DropDownControl; a call while nothing is shown (the list selecting the current
        /// value before it drops down) does nothing.
        /// </summary>
        public void CloseDropDown()
        {
            if (dropDown != null)
                dropDown.Hide();
        }

        public System.Windows.Forms.DialogResult ShowDialog(Form dialog)
        {
            if (dialog == null) throw new ArgumentNullException("dialog");
            return dialog.ShowDialog(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (converter == null) return;
            // Same layout as the items of StandardValuesListBox, left of the drop-down button.
            Rectangle textRect = new Rectangle(3, 1, r.Width - button.Width - 4, r.Height - 2);
            if (paintValueSupported)
            {
                Rectangle preview = new Rectangle(3, 3, ShowPreviewOnly ? textRect.Width - 3 : 20, r.Height - 7);
                editor.PaintValue(value, e.Graphics, preview);
                using (Pen borderPen = new Pen(ForeColor))
                    e.Graphics.DrawRectangle(borderPen, preview);
                textRect.X += 22;
                textRect.Width -= 22;
            }
            if (!ShowPreviewOnly)
                TextRenderer.DrawText(e.Graphics, GetValueAsText(value), Font, textRect, ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dropDownEditor != null)
                    dropDownEditor.Dispose();
                if (dropDown != null)
                    dropDown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
