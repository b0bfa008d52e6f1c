using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// One designer page: a grid of equal cells on which TouchButtons are placed. Index,
    /// Description and BackgroundImageData live in its own <see cref="PropertyBag"/>.
    /// </summary>
    public class TouchPage : Grid
    {
        private TouchPagePropertyBag _PropertyBag = new TouchPagePropertyBag();

        public TouchPage()
        {
            // Also makes the empty cells take the mouse.
            this.Background = _PropertyBag.BackgroundBrush;
        }

        /// <summary>
        /// The page's own bag, with the own bags of the buttons now on the page.
        /// </summary>
        public TouchPagePropertyBag PropertyBag
        {
            get
            {
                _PropertyBag.ApplyTouchPage(this);
                return _PropertyBag;
            }
        }

        public int Index
        {
            get { return _PropertyBag.Index; }
            set { _PropertyBag.Index = value; }
        }

        public string Description
        {
            get { return _PropertyBag.Description; }
            set { _PropertyBag.Description = value; }
        }

        public byte[] BackgroundImageData
        {
            get { return _PropertyBag.BackgroundImageData; }
            set
            {
                _PropertyBag.BackgroundImageData = value;
                this.Background = _PropertyBag.BackgroundBrush;
            }
        }

        /// <summary>
        /// The mouse position relative to this page.
        /// </summary>
        public Point MousePosition
        {
            get { return Mouse.GetPosition(this); }
        }

        /// <summary>
        /// Gives the page padSize.Width equal columns and padSize.Height equal rows.
        /// </summary>
        public void SetPadSize(System.Drawing.Size padSize)
        {
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();
            for (int i = 0; i < padSize.Width; i++) ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < padSize.Height; i++) RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// The cell (X = column, Y = row) under the mouse in any grid.
        /// </summary>
        public static Point GetMouseGridCell(Grid grid)
        {
            return CalculateGridCell(grid, Mouse.GetPosition(grid));
        }

        /// <summary>
        /// The cell (X = column, Y = row) at a point relative to the grid. A point before the first
        /// cell gives 0 and one past the last cell gives the last; a grid without definitions has
        /// the single cell (0,0).
        /// </summary>
        public static Point CalculateGridCell(Grid grid, Point point)
        {
            int column = 0, row = 0;
            double end = 0;
            foreach (ColumnDefinition definition in grid.ColumnDefinitions)
            {
                end += definition.ActualWidth;
                if (point.X < end) break;
                column++;
            }
            end = 0;
            foreach (RowDefinition definition in grid.RowDefinitions)
            {
                end += definition.ActualHeight;
                if (point.Y < end) break;
                row++;
            }
            return new Point(System.Math.Min(column, System.Math.Max(0, grid.ColumnDefinitions.Count - 1)),
                System.Math.Min(row, System.Math.Max(0, grid.RowDefinitions.Count - 1)));
        }
    }
}
