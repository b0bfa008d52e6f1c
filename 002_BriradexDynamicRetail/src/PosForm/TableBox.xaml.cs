using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

using System.Data;

using System.Windows.Data;
using System.Globalization;

namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Interaction logic for TableBox.xaml
    /// </summary>
    public partial class TableBox : UserControl, IDisposable
    {
        /// <summary>
        /// This is raised for both a selection change (last argument false) and a double-click
        /// (last argument true), with -1 in the column slot.
        /// </summary>
        public event EventHandler<ActionButtonEventArgs> OnSelectionChanged;

        public Brush BackgroundBrush
        {
            get { return this.Resources["BackgroundBrush"] as Brush; }
            set { this.Resources["BackgroundBrush"] = value; }
        }

        private bool Disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                // Only the backing DataTable is released.
                if (disposing)
                {
                    // Release the managed resources you added in
                    // this derived class here.
                    table.Dispose();
                }
                Disposed = true;
            }
        }

        public int NumberOfRows 
        {
            get
            {
                    return _NumberOfRows;
            }
            set
            {
                // Setting the row count immediately resizes the rows to fit it.
                _NumberOfRows = value;
                UpdateHeight(NumberOfRows);
                
            }
        }

    
            protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (e.Key == Key.Escape)
            {
                /* Stop processing */
            }
            else
            {
                if (e.Handled == false)
                {
                }
            }
        }

        DataTable table = new DataTable();        
        /// <summary>
        /// This is the row being built by AddField and AddButton. It is not in the table until
        /// InsertRow adds it.
        /// </summary>
        DataRow row = null;
        List<object> itemArray = null;
        ScrollViewer scrollview = null;

        int _NumberOfRows = 0;

        Visibility horizontalVisibility = Visibility.Collapsed;

        GridView gridview = new GridView();
        public TableBox()
        {
            InitializeComponent();

            listView1.View = gridview;
            listView1.FontSize = 12.0;
            listView1.Foreground = new SolidColorBrush(Colors.Black);
            listView1.FontWeight = FontWeights.Bold;
            listView1.ItemsSource = table.DefaultView;
            table.Locale = System.Globalization.CultureInfo.InvariantCulture;

            // The ScrollViewer exists only once the list has its template.
            listView1.Loaded += delegate { FindScrollViewer(); };
        }

        private void FindScrollViewer()
        {
            if (scrollview == null)
            {
                scrollview = this.FindVisualChild<ScrollViewer>(listView1);
                if (scrollview != null)
                {
                    scrollview.LayoutUpdated += new EventHandler(scrollview_LayoutUpdated);
                }
            }
        }

        bool updating = false;
        /// <summary>
        /// UpdateHeight forces a layout pass, so the flag keeps this handler from starting another
        /// resize while one is already running.
        /// </summary>
        void scrollview_LayoutUpdated(object sender, EventArgs e)
        {
            if (scrollview == null)
                FindScrollViewer();


            Visibility newValue = scrollview.ComputedHorizontalScrollBarVisibility;
            if (horizontalVisibility != newValue)
            {
                horizontalVisibility = newValue;
            }
            if (!updating)
            {
                updating = true;
                UpdateHeight(NumberOfRows);
                updating = false;
            }
        }

        /// <summary>
        /// The rows share the visible height. For example, with ActualHeight 400 and 5 rows: 400 -
        /// 45 = 355, and 355 / 5 = 71 per row. If the horizontal scrollbar shows: 400 - 50 - 45 =
        /// 305, and 305 / 5 = 61. Nothing happens for zero or negative counts or when no
        /// ScrollViewer has been found.
        /// </summary>
        public void UpdateHeight(int numberOfRows)
        {
            if (numberOfRows > 0 && scrollview != null)
            {

                Visibility horizontalVisibility = scrollview.ComputedHorizontalScrollBarVisibility;
                double totalHeight = listView1.ActualHeight;
                if (horizontalVisibility == Visibility.Visible)
                {
                    // room for scrollbar is needed at all times, because otherwise it will
                    // screw up the row layout
                    totalHeight -= 50.0;
                }

                // from experience - the effective height for the list wont be this
                totalHeight -= 45.0;
                
                totalHeight /= numberOfRows;

                // modify the row height:
                Style itemContainerStyle = new Style(typeof(ListViewItem), listView1.ItemContainerStyle);
                itemContainerStyle.Setters.Add(new Setter(ListViewItem.HeightProperty, totalHeight));
                listView1.ItemContainerStyle = itemContainerStyle;
                // The layout is forced now so the new height applies before the next render.
                listView1.UpdateLayout();
            }
        }

        /// <summary>
        /// The search is depth-first and returns the first match. It returns null when the tree
        /// holds none, for example before the template has been applied.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    childItem item = child as childItem;
                    if (item != null)
                        return item;
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }



        public void ClickButton(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            // Selecting the row bound to this button makes SelectedIndex give its row number.
            listView1.SelectedItem = button.DataContext;
            int rowNo = listView1.SelectedIndex;

            // The column is 0 when the button has no CommandParameter and -1 when the parameter
            // isn't an integer.
            int columnNo = 0;
            if(button.CommandParameter!=null)
                if(!int.TryParse(button.CommandParameter.ToString(),out columnNo))
                    columnNo=-1;

            if (OnActionButtonClicked != null)
                OnActionButtonClicked(sender, new ActionButtonEventArgs(rowNo,columnNo,false));
            // The click stays unhandled so it keeps bubbling to outer elements.
            e.Handled = false;

        }

        public bool HasColumns
        {
            get
            {
                return (gridview.Columns.Count > 0);
            }
        }

        public void RemoveAllColumns()
        {
            table.Clear();
            gridview.Columns.Clear();
        }

        /// <summary>
        /// The type string chooses the cell template. Types not listed fall back to left-aligned
        /// wrapping text.
        /// </summary>
        bool AddColumn(string headerText, int width, string type, string fieldName,int columnNo)
        {
            GridViewColumn gcol = new GridViewColumn();
            DataTemplate cellTemplate = new DataTemplate();
            FrameworkElementFactory cellFactory = null;
            TextAlignment textAlignment = TextAlignment.Left;
            Style headerStyle = listView1.Resources["GridViewColumnHeader"] as Style;
            switch (type)
            {
                case "System.Boolean":
                    cellFactory = new FrameworkElementFactory(typeof(CheckBox));
                    cellFactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    cellFactory.SetValue(CheckBox.NameProperty, fieldName);
                    cellFactory.SetValue(CheckBox.IsThreeStateProperty, false);
                    cellFactory.SetBinding(CheckBox.IsCheckedProperty, new Binding(fieldName));
                    cellFactory.SetValue(CheckBox.MarginProperty, new Thickness(5));
                   
                    textAlignment = TextAlignment.Center;
                    headerStyle = listView1.Resources["CenteredGridViewColumnHeader"] as Style;
                    break;
                case "System.DateTime":
                    cellFactory = new FrameworkElementFactory(typeof(Label));
                    cellFactory.SetValue(Label.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    cellFactory.SetValue(Label.NameProperty, fieldName);
                    cellFactory.SetBinding(Label.ContentProperty, new Binding(fieldName) {Converter = new DateConverter()});
                    cellFactory.SetValue(Label.MarginProperty, new Thickness(5));
                    headerStyle = listView1.Resources["LeftAlignedGridViewColumnHeader"] as Style;
                    textAlignment = TextAlignment.Left;
                    break;
                case "System.Decimal":
                case "System.Int32":
                case "System.Int64":
                    cellFactory = new FrameworkElementFactory(typeof(TextBlock));
                    cellFactory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
                    cellFactory.SetValue(TextBlock.NameProperty, fieldName);
                    cellFactory.SetBinding(TextBlock.TextProperty, new Binding(fieldName) {Converter=new BlankZeroConverter()});
                    cellFactory.SetValue(TextBlock.MarginProperty, new Thickness(5));
                    headerStyle = listView1.Resources["RightAlignedGridViewColumnHeader"] as Style;
                    textAlignment = TextAlignment.Right;
                    break;
                case "System.Windows.Controls.Button":
                    cellFactory = new FrameworkElementFactory(typeof(Button));
                    cellFactory.SetValue(Button.NameProperty, fieldName);
                    cellFactory.SetBinding(Button.ContentProperty, new Binding(fieldName));
                    // Every button built from this template routes its clicks to ClickButton.
                    cellFactory.AddHandler(Button.ClickEvent, new RoutedEventHandler(ClickButton));
                    cellFactory.SetValue(Button.MarginProperty, new Thickness(2));
                    cellFactory.SetValue(Button.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    cellFactory.SetValue(Button.HorizontalContentAlignmentProperty, HorizontalAlignment.Center);
                    // The column number is written with the invariant culture so that int.TryParse
                    // in ClickButton reads it back.
                    cellFactory.SetValue(Button.CommandParameterProperty, columnNo.ToString(CultureInfo.InvariantCulture));
                    textAlignment = TextAlignment.Center;
                    headerStyle = listView1.Resources["CenteredGridViewColumnHeader"] as Style;
                    break;
                default:
                    cellFactory = new FrameworkElementFactory(typeof(TextBlock));
                    cellFactory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Left);
                    cellFactory.SetValue(TextBlock.NameProperty, fieldName);
                    cellFactory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                    cellFactory.SetBinding(TextBlock.TextProperty, new Binding(fieldName));
                    cellFactory.SetValue(TextBlock.MarginProperty, new Thickness(5));
                    textAlignment = TextAlignment.Left;
                    headerStyle = listView1.Resources["LeftAlignedGridViewColumnHeader"] as Style;
                    break;
            }
            cellTemplate.VisualTree = cellFactory;
            gcol.Header = headerText;
            gcol.CellTemplate = cellTemplate;
            gcol.Width = width;
            gcol.HeaderContainerStyle = headerStyle;

            gridview.Columns.Add(gcol);
            return true;
        }

        public int AddRow(ListViewItem item)
        {
            return listView1.Items.Add(item);
        }

        /// <summary>
        /// SelectedIndex is -1 when the selection has been cleared.
        /// </summary>
        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(sender, new ActionButtonEventArgs(listView1.SelectedIndex, /*column*/ -1, /*return*/ false));
            }
        }

        public void AddTextColumn(int columnIndex, string headerText, int width)
        {
            AddColumn(columnIndex, headerText, width, Type.GetType("System.String"));
           
        }

        public void AddDecimalColumn(int columnIndex, string headerText, int width)
        {
            AddColumn(columnIndex, headerText, width, Type.GetType("System.Decimal"));
        }

        public void AddBoolColumn(int columnIndex, string headerText, int width)
        {
            AddColumn(columnIndex, headerText, width, Type.GetType("System.Boolean"));
        }

        public void AddDateColumn(int columnIndex, string headerText, int width)
        {
            AddColumn(columnIndex, headerText, width, Type.GetType("System.DateTime"));
        }

        /// <summary>
        /// Integer columns use the Int64 type string, which picks the right-aligned numeric
        /// template.
        /// </summary>
        public void AddIntegerColumn(int columnIndex, string headerText, int width)
        {
            AddColumn(columnIndex, headerText, width, Type.GetType("System.Int64"));
        }

      

        public void AddButtonColumn(int columnIndex, string headerText, int width)
        {
            // This name must match the binding path in the cell template. For example, index 3
            // gives "Column3".
            string fieldName = string.Format("Column{0}", columnIndex);

            table.Columns.Add(fieldName);

            AddColumn(headerText, width, "System.Windows.Controls.Button", fieldName,columnIndex);
        }

        /// <summary>
        /// A backslash in text becomes a line break, so "Qty\Total" shows on two lines. columnIndex
        /// is a position in the table's columns, so it matches ColumnN only when columns were added
        /// in index order from zero.
        /// </summary>
        public void AddField(int columnIndex, object value)
        {
            string text = value as string;
            if(text!=null)
                 value = text.Replace('\\', '\n');
            // The pending row is created on the first field and reused until InsertRow.
            if (row == null)
                row = table.NewRow();
            row[columnIndex] = value;
            if (itemArray == null)
            {
                //First time we need to add objects
                itemArray = new List<object>();
            }
            itemArray.Add(value);
        }

        /// <summary>
        /// text must not be null.
        /// </summary>
        public void AddButton(int columnIndex, string text)
        {
            text = text.Replace('\\', '\n');
            if (row == null)
                row = table.NewRow();

            Button btn = new Button(); 
            btn.Content = text;
            btn.Click += new RoutedEventHandler(btn_Click);

            // The column holds the text; the button column's cell template builds the button.
            row[columnIndex] = btn.Content;
            if (itemArray == null)
            {
                //First time we need to add objects
                itemArray = new List<object>();
            }
            itemArray.Add(btn);

        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            
        }


        /// <summary>
        /// This needs a pending row from AddField or AddButton. Clearing row afterwards makes the
        /// next field start a new row.
        /// </summary>
        public int InsertRow()
        {
            table.Rows.Add(row);
            int actualIndex = table.Rows.IndexOf(row);
            row = null;
            return actualIndex;
        }

        public bool DeleteRow(int index)
        {
            // Deleting stays true while the row is removed. An index out of range throws, and in
            // that case Deleting is left true.
            Deleting = true;
            table.Rows.RemoveAt(index);
            Deleting = false;
            return true;
        }

        public bool DeleteAllRows()
        {
            Deleting = true;
            table.Rows.Clear();
            Deleting = false;
            return true;
        }

        public bool ClearTable()
        {
            Deleting = true;
            table.Clear();
            Deleting = false;
            return true;
        }

        public bool ChangeValue(int rowIndex, int colIndex, object newValue)
        {

            // Backslashes become line breaks here as in AddField. Both indices are positional and
            // throw when out of range.
            string text = newValue as string;
            if (text != null)
                newValue = text.Replace('\\', '\n');
            table.Rows[rowIndex][colIndex] = newValue;
            return true;
        }


        public int SelectedIndex
        {
            get
            {
                return listView1.SelectedIndex;
            }
            set
            {
                // Errors from selecting or scrolling are not rethrown. Their message goes into
                // LastErrorText instead.
                try{
                    listView1.SelectedIndex = value;
                    listView1.ScrollIntoView(listView1.SelectedItem);
                }
                catch(Exception x)
                {
                    LastErrorText = x.Message;
                }
            }
            
        }

        public string LastErrorText { get; private set; }

        public event EventHandler<ActionButtonEventArgs> OnActionButtonClicked;

        public bool Inserting { get; set; }

        public bool Deleting { get; set; }

        /// <summary>
        /// Each listed character becomes an underscore, so "Unit Price (ex.)" gives
        /// "Unit_Price__ex__". A null name throws.
        /// </summary>
        public static string NormalizeFieldName(string fieldName)
        {
            fieldName = fieldName.Replace(":", "_");
            fieldName = fieldName.Replace(".", "_");
            fieldName = fieldName.Replace(" ", "_");
            fieldName = fieldName.Replace("/", "_");
            fieldName = fieldName.Replace("\\", "_");
            fieldName = fieldName.Replace(",", "_");
            fieldName = fieldName.Replace("'", "_");
            fieldName = fieldName.Replace("\"", "_");
            fieldName = fieldName.Replace("(", "_");
            fieldName = fieldName.Replace(")", "_");
            fieldName = fieldName.Replace("-", "_");
            fieldName = fieldName.Replace("&", "_");
            fieldName = fieldName.Replace("[", "_");
            fieldName = fieldName.Replace("]", "_");
            fieldName = fieldName.Replace("{", "_");
            fieldName = fieldName.Replace("}", "_");
            fieldName = fieldName.Replace("?", "_");
            fieldName = fieldName.Replace("%", "_");
            fieldName = fieldName.Replace("!", "_");
            fieldName = fieldName.Replace("<", "_");
            fieldName = fieldName.Replace(">", "_");

            return fieldName;
        }

        public void AddColumn(int columnIndex, string headerText, int width, Type type)
        {
            // The table column is always a string column named ColumnN. The type only selects the
            // cell template. Reusing an index throws DuplicateNameException.
            string fieldName = string.Format("Column{0}", columnIndex);

            DataColumn column = new DataColumn(headerText, type);
            column.ColumnName = columnIndex.ToString(CultureInfo.InvariantCulture);
            column.Caption = headerText;

            table.Columns.Add(fieldName);
            AddColumn(headerText, width, type.ToString(), fieldName, columnIndex);
        }

        private void listView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (OnSelectionChanged != null)
            {
                // The double-clicked row is reported with true in the last argument.
                OnSelectionChanged(sender, new ActionButtonEventArgs(listView1.SelectedIndex, /*column*/ -1, /*return*/ true));
            }
        }
    }
}
