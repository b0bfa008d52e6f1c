using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Briradex.DynamicRetail.Controls
{
    internal class StandardValuesListBox : ListBox
    {
        private GenericValueEditor editor;

        /// <summary>
        /// The editor must not be null, because drawing reads its flags and painter for every item.
        /// </summary>
        public StandardValuesListBox(GenericValueEditor control)
            : base()
        {
            editor = control;
            BorderStyle = BorderStyle.None;
            IntegralHeight = false;
            // Variable owner draw makes the list call OnMeasureItem for every item.
            DrawMode = DrawMode.OwnerDrawVariable;
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= this.Items.Count) return; //visual studio designer bug
            object v = this.Items[e.Index];
            Rectangle textRect = e.Bounds;

            //if supported, draw the value
            if (editor.paintValueSupported)
            {
                Pen borderPen = new Pen(ForeColor);
                try
                {
                    Rectangle r = e.Bounds;
                    // DrawRectangle covers Width+1 by Height+1 pixels, so one row is removed to
                    // keep the bottom border inside the item.
                    r.Height -= 1;
                    if (editor.ShowPreviewOnly)
                    {
                        // one indentation level with no text
                        r.X += 2;
                        // Leaves a 2-pixel left margin. For a 100-pixel item, the swatch spans
                        // offsets 2 to 97 and its border reaches 98.
                        r.Width -= 5;
                    }
                    else
                    {
                        // The swatch spans offsets 2 to 22, so the text starts at 22 and loses the
                        // same width.
                        r.Width = 20; // a small square
                        r.X += 2;
                        textRect.X += 22; //text position follows
                        textRect.Width -= 22;
                    }

                    editor.Editor.PaintValue(v, e.Graphics, r);
                    e.Graphics.DrawRectangle(borderPen, r);
                }
                finally
                {
                    borderPen.Dispose();
                }
            }

            //don't draw text if in preview mod
            if (!editor.ShowPreviewOnly
                || !editor.paintValueSupported)
            {


                Brush b = new SolidBrush(e.ForeColor);
                StringFormat format = new StringFormat();

                try
                {
                    //draw the text for the value
                    e.Graphics.DrawString(editor.GetValueAsText(v), this.Font, b, textRect, format);
                }
                finally
                {
                    b.Dispose();
                    format.Dispose();
                }
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            // The extra pixel per item balances the swatch being drawn one pixel shorter than its
            // bounds.
            e.ItemHeight += 1; //add some padding below the text of the listbox
        }
    }
}
