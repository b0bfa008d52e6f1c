using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.Controls
{
    public class FlatButton : NonFocusButton
    {
        private bool UseRoundedBorders = false;
        private enum RoundedCorners
        {
            None = 0,
            TopLeft = 2,
            TopRight = 4,
            BottomLeft = 8,
            BottomRight = 16,
            All = 31
        }

        public FlatButton()
        {


            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Opaque skips the background erase, so the transparent fill and hover color blend
            // with the parent.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);

            BackColor = System.Drawing.Color.Transparent;
            FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(128, System.Drawing.Color.White);
            BackgroundImageLayout = ImageLayout.Stretch;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            Rectangle contentRectangle = ClientRectangle;
            // The base draws the face first; the etched border and optional rounded border then go
            // on top.
            base.OnPaint(e);

            // Draw the border
            ControlPaint.DrawBorder3D(e.Graphics, contentRectangle, Border3DStyle.Etched);
            if (UseRoundedBorders)
                DrawRoundedBorder(e.Graphics, SystemColors.ControlDark, contentRectangle, 3, 1,
                    RoundedCorners.All);

        }


        private static void DrawRoundedBorder(Graphics graphics, Color color, Rectangle rec, int radius,
            int borderWidth, RoundedCorners corners)
        {
            Rectangle area = new Rectangle(0, 0, rec.Width, rec.Height);

            using (Bitmap bmp = new Bitmap(rec.Width, rec.Height))
            {
                using (Graphics bmpg = Graphics.FromImage(bmp))
                {
                    // Green acts as the transparency key, so only the ring between the outer and
                    // inner shapes reaches the button.
                    bmpg.Clear(Color.Green);
                    // Draw rounded rect to buffer

                    DrawRoundedRectangle(bmpg, color, area, radius, corners);

                    //Get rounded rect inbounds
                    area.Height -= (borderWidth << 1);
                    area.Width -= (borderWidth << 1);
                    area.X += borderWidth;
                    area.Y += borderWidth;

                    //Clear rounded rect inbounds to erase existing color
                    DrawRoundedRectangle(bmpg, Color.Green, area, radius - borderWidth, corners);

                    ImageAttributes attrib = new ImageAttributes();
                    // Pixels exactly equal to green are skipped when drawing, so the bitmap's fill
                    // never shows.
                    attrib.SetColorKey(Color.Green, Color.Green);
                    graphics.DrawImage(bmp, rec, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, attrib);
                    attrib.Dispose();
                }
            }

        }

        private static void DrawRoundedRectangle(Graphics graphics, Color color, Rectangle rec, int radius, RoundedCorners corners)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                int x = rec.X;
                int y = rec.Y;
                // A negative radius comes from an inner radius smaller than the border width, so
                // it is treated as square corners.
                if (radius < 0)
                    radius = 0;
                int diameter = (radius << 1);
                // Two overlapping strips cover the middle: one full width minus the top and bottom
                // radius bands, one full height minus the side bands. With radius 3 on a 50x20
                // area they are 50x14 and 44x20.
                Rectangle horizontalStrip = new Rectangle(x, y + radius, rec.Width, rec.Height - diameter);
                Rectangle verticalStrip = new Rectangle(x + radius, y, rec.Width - diameter, rec.Height);
                graphics.FillRectangle(brush, horizontalStrip);
                graphics.FillRectangle(brush, verticalStrip);

                if ((corners & RoundedCorners.TopLeft) == RoundedCorners.TopLeft)
                    graphics.FillEllipse(brush, x, y, diameter, diameter);
                else
                    graphics.FillRectangle(brush, x, y, diameter, diameter);
                // The right and bottom corner squares start diameter + 1 in from the edge, so they
                // end one pixel short of it.
                if ((corners & RoundedCorners.TopRight) == RoundedCorners.TopRight)
                    graphics.FillEllipse(brush, x + rec.Width - (diameter + 1), y, diameter, diameter);
                else
                    graphics.FillRectangle(brush, x + rec.Width - (diameter + 1), y, diameter, diameter);
                if ((corners & RoundedCorners.BottomLeft) == RoundedCorners.BottomLeft)
                    graphics.FillEllipse(brush, x, y + rec.Height - (diameter + 1), diameter,
                        diameter);
                else
                    graphics.FillRectangle(brush, x, y + rec.Height - (diameter + 1), diameter, diameter);
                if ((corners & RoundedCorners.BottomRight) == RoundedCorners.BottomRight)
                    graphics.FillEllipse(brush, x + rec.Width - (diameter + 1),
                        y + rec.Height - (diameter + 1), diameter, diameter);
                else
                    graphics.FillRectangle(brush, x + rec.Width - (diameter + 1),
                        y + rec.Height - (diameter + 1), diameter, diameter);
            }
        }

    }
}
