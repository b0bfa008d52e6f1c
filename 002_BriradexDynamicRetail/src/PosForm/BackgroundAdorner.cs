using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Paints a filled rectangle behind the adorned element using a single brush for fill and
    /// outline.
    /// </summary>
    public class BackgroundAdorner : System.Windows.Documents.Adorner
    {
        Brush _AdornerBrush;
        /// <summary>
        /// Construct the Adorner class
        /// </summary>
        /// <param name="adornedElement">The FrameworkElement rendered by and Adorned by this Adorner</param>
        public BackgroundAdorner(UIElement adornedElement, Brush adornerBrush)
            : base(adornedElement)
        {
            _AdornerBrush = adornerBrush;
            // The shade only shows that the form is disabled; clicks pass through it.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// This is called when the Adorner is drawn to the screen.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle starts at -5,-5 and is 20 larger, so it reaches 5 past the left and
            // top edges and 15 past the right and bottom ones.
            Size adornerSize = new Size(this.DesiredSize.Width + 20, this.DesiredSize.Height + 20);
            if (drawingContext == null)
            {
                throw new System.ArgumentNullException("drawingContext");
            }

            // A pen width of 0 means only the fill is drawn.
            drawingContext.DrawRectangle(_AdornerBrush, new Pen(_AdornerBrush, 0), new Rect(new Point(-5, -5), adornerSize));
            base.OnRender(drawingContext);
        }
    }
}
