using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
	/// This is the button that is used to show one of two things:
	/// 1. The standard drop button, or focus rectangle when the drop down is closed.
	/// 2. The dialog button (...) in dialog mode.
	/// </summary>
    internal class EditorButton : Button
	{
		private bool dialog; //are we in dialog mode?
		private bool mouseOverButton;

		public EditorButton()
		{
			SetStyle(ControlStyles.Selectable, true); //we want to be able to be selected
			BackColor = SystemColors.Control; //force this color as the click transparency is off
			ForeColor = SystemColors.ControlText;  //force this color as the click transparency is off
			TabStop = false; //tab stop = false just in case
			IsDefault = false;
			dialog = false;
			// With Opaque set, the background is not erased before painting, so every OnPaint
			// branch must cover the whole client area itself: base painting in dialog mode, and a
			// window fill or combo button otherwise.
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.Cursor = Cursors.Default;
			MouseEnter += EditorButton_MouseEnter;
			MouseLeave += EditorButton_MouseLeave;
			
		}

		/// <summary>
		/// The hover flag decides whether the drop mode draws a bare arrow or a full combo button.
		/// </summary>
		void EditorButton_MouseLeave(object sender, EventArgs e)
		{
			mouseOverButton = false;
		}

		void EditorButton_MouseEnter(object sender, EventArgs e)
		{
			mouseOverButton = true;
		}

		public bool IsDialog
		{
			get
			{
				return dialog;
			}
			set
			{
				dialog = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Repaint on left press and release so the pushed look follows the mouse.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
            if (e == null) throw new ArgumentNullException("e");

			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
            if (e == null) throw new ArgumentNullException("e");

			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				Invalidate();
			}
		}

		//Override the onpaint to only draw the ellipsis
		//Don't call base implementation when just drawing the ellipsis.
		protected override void OnPaint(PaintEventArgs pe)
		{
            if (pe == null) throw new ArgumentNullException("pe");

			Graphics g = pe.Graphics;
			Rectangle r = ClientRectangle;
			// Dots and arrow are centred on a 10-pixel span near the bottom. For a 16x20 client
			// area at the origin, x = 3 and y = 15, giving 2x2 dots at x 3, 7 and 11.
			int x = r.X + r.Width / 2 - 5;
			int y = r.Bottom - 5;
			// Disabled buttons draw their glyph in gray text color.
			Brush textBrush = new SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.GrayText);
			if (dialog)
			{
				base.OnPaint(pe);
				g.FillRectangle(textBrush, x, y, 2, 2);                   //First Dot 
				g.FillRectangle(textBrush, x + 4, y, 2, 2);               //Second Dot 
				g.FillRectangle(textBrush, x + 8, y, 2, 2);               //Third Dot 
			}
			else
			{
				//if the mouse isn't over the button, draw a down arrow with no button around it
				if (!mouseOverButton)
				{
					g.FillRectangle(SystemBrushes.Window, r);
					// Down-pointing triangle 7 pixels wide and 4 high, its tip 2 pixels above the
					// dot row.
					g.FillPolygon(textBrush, 
						new Point[] {new Point(x + 1, y - 6), 
							new Point(x + 8, y - 6), 
							new Point(x + 4, y - 2)},
						System.Drawing.Drawing2D.FillMode.Alternate);
				}
				else //if the mouse is over the button, draw the button
				{
					ControlPaint.DrawComboButton(g, ClientRectangle,
						Enabled ? (mouseOverButton ? ButtonState.Normal : ButtonState.Flat) : ButtonState.Inactive);
					//draw a border here to act as a background
					ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.Window, ButtonBorderStyle.Solid);
				}
			}
			textBrush.Dispose();
		}
	}
}
