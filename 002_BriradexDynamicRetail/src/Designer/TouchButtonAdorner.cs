using System;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// Class for handling selected TouchButtons.
    /// </summary>
    class TouchButtonAdorner : Adorner
    {
        /// <summary>
        /// Corner and edge handles, each created only once by BuildAdornerThumb and sized 10 by 10.
        /// </summary>
        private Thumb topLeft;
        private Thumb topRight;
        private Thumb bottomLeft;
        private Thumb bottomRight;
        private Thumb Left, Right, Top, Bottom;
        private Thumb Move;
        private Rectangle rect;
        
        VisualCollection visualChildren;

        #region Adorner Modes

        public enum SizingModes
        {
            Move,
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            Bottom,
            BottomLeft,
            Left
        }


        /// <summary>
        /// Records the handle used by the last drag delta. The compound handlers overwrite the
        /// value set by the single-edge handlers they call.
        /// </summary>
        public SizingModes SizingMode;

        #endregion Adorner Modes
    
        /// <summary>
        /// Child order sets the z-order. The move thumb goes in first so the resize handles above
        /// it receive hits near the edges.
        /// </summary>
        public TouchButtonAdorner(TouchButton adornedElement)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);

            // This gets added first. We want it to be beneath other handles.
            BuildAdornerRect(ref Move, ref rect, Cursors.SizeAll);

            BuildAdornerThumb(ref topLeft, Cursors.SizeNWSE);
            BuildAdornerThumb(ref topRight, Cursors.SizeNESW);
            BuildAdornerThumb(ref bottomLeft, Cursors.SizeNESW);
            BuildAdornerThumb(ref bottomRight, Cursors.SizeNWSE);

            BuildAdornerThumb(ref Left, Cursors.SizeWE);
            BuildAdornerThumb(ref Right, Cursors.SizeWE);
            BuildAdornerThumb(ref Top, Cursors.SizeNS);
            BuildAdornerThumb(ref Bottom, Cursors.SizeNS);

            // Add handlers for resizing.
            bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            bottomLeft.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            bottomRight.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            topLeft.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);
            topRight.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            Left.DragDelta += new DragDeltaEventHandler(HandleLeft);
            Left.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            Right.DragDelta += new DragDeltaEventHandler(HandleRight);
            Right.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            Top.DragDelta += new DragDeltaEventHandler(HandleTop);
            Top.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            Bottom.DragDelta += new DragDeltaEventHandler(HandleBottom);
            Bottom.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);

            Move.DragDelta += new DragDeltaEventHandler(HandleMove);
            Move.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
        }


        /// <summary>
        /// Reports "Bounds" once per drag. The per-delta handlers mute the change event while they
        /// edit, so this is the only notification a drag produces.
        /// </summary>
        private void Thumb_DragCompleted(object sender, 
            System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;

            touchButton.CallButtonChanged("Bounds", -99);
        }


        private void HandleMove(object sender, 
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;
            
            // The move delta comes from cells, not pixels. The mouse point less the drag change
            // gives the cell where this delta began, and the current mouse cell gives where it
            // ends. Moving from cell (3,1) to (5,2) shifts the button by (+2,+1).
            TouchPage page = touchButton.Parent as TouchPage;
            Point startPoint = page.MousePosition;
            startPoint.Offset(-e.HorizontalChange, -e.VerticalChange);
            Point startCell = TouchPage.CalculateGridCell(page, startPoint);
            Point endCell = TouchPage.GetMouseGridCell(page);
            // Keep the caller's setting and restore it afterwards, so a button with the event
            // already off is not switched on by a drag.
            bool eventEnabled = touchButton.ButtonChangedEventEnabled;
            touchButton.ButtonChangedEventEnabled = false;
            touchButton.XPos = Convert.ToInt32(touchButton.XPos + (endCell.X - startCell.X));
            touchButton.YPos = Convert.ToInt32(touchButton.YPos + (endCell.Y - startCell.Y));
            touchButton.ButtonChangedEventEnabled = eventEnabled;
            // This is set after the position change, so it holds the mode of the delta just
            // applied.
            SizingMode = SizingModes.Move;
        }


        private void HandleBottom(object sender, 
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;
            
            TouchPage page = touchButton.Parent as TouchPage;
            var cell = TouchPage.GetMouseGridCell(page);
            Rect rect = touchButton.GridRect;
            bool eventEnabled = touchButton.ButtonChangedEventEnabled;
            touchButton.ButtonChangedEventEnabled = false;

            // A height of 2 cells is the minimum. With Top at 4 and the mouse in row 5, the
            // difference is 1, so the height clamps to 2. With the mouse in row 9 the height
            // becomes 5.
            if ((cell.Y - rect.Top) > 2)
                touchButton.GridHeight = Convert.ToInt32(cell.Y - rect.Top);
            else
                touchButton.GridHeight = 2;

            touchButton.ButtonChangedEventEnabled = eventEnabled;
            SizingMode = SizingModes.Bottom;
        }


        private void HandleTop(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;
            
            TouchPage page = touchButton.Parent as TouchPage;
            var cell = TouchPage.GetMouseGridCell(page);
            // This is the bottom edge in cells, and it stays fixed while the top moves. The top is
            // capped at bottom minus 2. With YPos 3 and height 4 the bottom is 7, so the top can
            // reach row 5 at most and the height never drops below 2.
            int bottom = touchButton.GridHeight + touchButton.YPos;
            int top = Convert.ToInt32(Math.Min(bottom - 2, cell.Y));
            bool eventEnabled = touchButton.ButtonChangedEventEnabled;
            touchButton.ButtonChangedEventEnabled = false;
            // The height is set before YPos, and both are derived from the same fixed bottom.
            // Setting them in either order gives the same final rectangle.
            touchButton.GridHeight = bottom - top;
            touchButton.YPos = top;
            touchButton.ButtonChangedEventEnabled = eventEnabled;
            SizingMode = SizingModes.Top;
        }


        private void HandleRight(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;
            
            TouchPage page = touchButton.Parent as TouchPage;
            var cell = TouchPage.GetMouseGridCell(page);
            Rect rect = touchButton.GridRect;
            bool eventEnabled = touchButton.ButtonChangedEventEnabled;
            touchButton.ButtonChangedEventEnabled = false;

            // Same 2-cell minimum as the bottom edge, measured from the current grid left edge.
            if ((cell.X - rect.Left) > 2)
                touchButton.GridWidth = Convert.ToInt32(cell.X - rect.Left);
            else
                touchButton.GridWidth = 2;    

            touchButton.ButtonChangedEventEnabled = eventEnabled;
            SizingMode = SizingModes.Right;
        }


        private void HandleLeft(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            TouchButton touchButton = this.AdornedElement as TouchButton;
            System.Windows.Controls.Primitives.Thumb thumb = 
                sender as System.Windows.Controls.Primitives.Thumb;

            if (touchButton == null || thumb == null)
                return;
            
            TouchPage page = touchButton.Parent as TouchPage;
            var cell = TouchPage.GetMouseGridCell(page);
            // This is the right edge in cells, and it stays fixed. The left is capped at right
            // minus 2. With XPos 2 and width 6 the right is 8, so the left can reach column 6 at
            // most.
            int right = touchButton.GridWidth + touchButton.XPos;
            int left = Convert.ToInt32(
                Math.Min(right - 2, cell.X));
            bool eventEnabled = touchButton.ButtonChangedEventEnabled;
            touchButton.ButtonChangedEventEnabled = false;
            touchButton.GridWidth = right - left;
            touchButton.XPos = left;
            touchButton.ButtonChangedEventEnabled = eventEnabled;
            SizingMode = SizingModes.Left;
        }


        private void HandleBottomRight(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs args)
        {
            // A corner drag applies the vertical edge first, then the horizontal one. Each call
            // mutes and restores the change event separately and sets its own SizingMode. The
            // corner mode is assigned last so it wins.
            HandleBottom(sender, args);
            HandleRight(sender, args);
            SizingMode = SizingModes.BottomRight;
        }


        private void HandleTopRight(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs args)
        {
            HandleTop(sender, args);
            HandleRight(sender, args);
            SizingMode = SizingModes.TopRight;
        }


        private void HandleTopLeft(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs args)
        {
            HandleTop(sender, args);
            HandleLeft(sender, args);
            SizingMode = SizingModes.TopLeft;
        }


        private void HandleBottomLeft(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs args)
        {
            HandleBottom(sender, args);
            HandleLeft(sender, args);
            SizingMode = SizingModes.BottomLeft;
        }


        // Arrange the Adorners.
        protected override Size ArrangeOverride(Size finalSize)
        {
            // desiredWidth and desiredHeight are the width and height of the element that's being adorned.
            // These will be used to place the handles at the corners of the adorned element.
            double desiredWidth = AdornedElement.RenderSize.Width;
            double desiredHeight = AdornedElement.RenderSize.Height;
            // The handle size is taken from the adorner's own render size. Each handle is centred
            // on a corner or edge midpoint by offsetting half its size, so it straddles the
            // border.
            double cornerWidth = this.RenderSize.Width;
            double cornerHeight = this.RenderSize.Height;

            // The dashed selection box and the transparent move thumb both cover exactly the
            // adorned button's area.
            rect.Width = desiredWidth;
            rect.Height = desiredHeight;
            rect.Arrange(new Rect(0, 0, desiredWidth, desiredHeight));

            topLeft.Arrange(new Rect(-cornerWidth / 2, 
                -cornerHeight / 2, cornerWidth, cornerHeight));
            Top.Arrange(new Rect((desiredWidth - cornerWidth) / 2, 
                -cornerHeight / 2, cornerWidth, cornerHeight));
            topRight.Arrange(new Rect(desiredWidth - cornerWidth / 2, 
                -cornerHeight / 2, cornerWidth, cornerHeight));
            Right.Arrange(new Rect(desiredWidth - cornerWidth / 2, 
                (desiredHeight - cornerHeight) / 2, cornerWidth, cornerHeight));
            bottomRight.Arrange(new Rect(desiredWidth - cornerWidth / 2, 
                desiredHeight - cornerHeight / 2, cornerWidth, cornerHeight));
            Bottom.Arrange(new Rect((desiredWidth - cornerWidth) / 2, 
                desiredHeight - cornerHeight / 2, cornerWidth, cornerHeight));
            bottomLeft.Arrange(new Rect(-cornerWidth / 2, desiredHeight - cornerHeight / 2, 
                cornerWidth, cornerHeight));
            Left.Arrange(new Rect(-cornerWidth / 2, (desiredHeight - cornerHeight) / 2, 
                cornerWidth, cornerHeight));

            Move.Width = desiredWidth;
            Move.Height = desiredHeight;
            Move.Arrange(new Rect(0, 0, desiredWidth, desiredHeight));

            return finalSize;
        }

        // Helper method to instantiate the corner Thumbs, set the Cursor property, 
        // set some appearance properties, and add the elements to the visual tree.
        private void BuildAdornerThumb(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            // Returns early if the thumb already exists, so a repeated build adds no duplicate
            // visual child.
            if (cornerThumb != null)
                return;

            cornerThumb = new Thumb();

            // Set some arbitrary visual characteristics.
            cornerThumb.Cursor = customizedCursor;
            cornerThumb.Height = cornerThumb.Width = 10;
            cornerThumb.Opacity = 0.4;
            cornerThumb.Background = new SolidColorBrush(Colors.Black);

            visualChildren.Add(cornerThumb);
        }

        /// <summary>
        /// Draw selection box.
        /// 
        /// Actually add all of the constituent parts to the visual tree.
        /// </summary>
        /// <param name="move">Thumb that will serve as the move handle.</param>
        /// <param name="forRect">Rectangle that will draw the selection box</param>
        /// <param name="customizedCursor"></param>
        private void BuildAdornerRect(
            ref Thumb move, 
            ref Rectangle forRect, 
            Cursor customizedCursor)
        {
            // Returns early if the rectangle already exists. In that case the move thumb is not
            // created here either.
            if (forRect != null)
                return;

            forRect = new Rectangle();

            // Set some arbitrary visual characteristics.
            forRect.Cursor = customizedCursor;
            forRect.Height = forRect.Width = 10;
            forRect.StrokeThickness = 2;
            forRect.Stroke = Brushes.Black;
            forRect.StrokeDashArray = new DoubleCollection() {2,1};

            // The move thumb is added to the visual children before the rectangle. Its transparent
            // background still lets it receive hits across the whole button area.
            BuildAdornerThumb(ref move, customizedCursor);
            move.Background = Brushes.Transparent;

            // The rectangle is added after the move thumb, which puts it above the move thumb in
            // the hit order.
            visualChildren.Add(forRect);
        }


        // Override the VisualChildrenCount and GetVisualChild properties to interface with 
        // the adorner's visual collection.
        protected override int VisualChildrenCount
        {
            get
            {
                return visualChildren.Count;
            }
        }


        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }
    }
}
