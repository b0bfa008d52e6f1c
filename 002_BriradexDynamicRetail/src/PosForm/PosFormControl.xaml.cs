#pragma warning disable 1591

namespace Briradex.DynamicRetail.PosForm
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing.Design;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml;
    using System.Xml.XPath;
    using Briradex.DynamicRetail.Designer;
    using Briradex.DynamicRetail.PosDevices;
    using Briradex.DynamicRetail.Properties;

    /// <summary>
    /// Interaction logic for PosFormControl.xaml
    /// </summary>
    public partial class PosFormControl : UserControl, IDisposable
    {
        /// <summary>
        /// Occurs when [pos button click].
        /// </summary>
        public event EventHandler<TouchButtonEventArgs> PosButtonClick;

        /// <summary>
        /// Occurs when [table box selection changed].
        /// </summary>
        public event EventHandler<ActionButtonEventArgs> TableBoxSelectionChanged;

        /// <summary>
        /// Occurs when [on action button clicked].
        /// </summary>
        public event EventHandler<ActionButtonEventArgs> OnActionButtonClicked;

        /// <summary>
        /// Occurs when [click message button].
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> ClickMessageButton;

        /// <summary>
        /// Occurs when [validate message field].
        /// </summary>
        public event EventHandler<ValidateFieldEventArgs> ValidateMessageField;

        /// <summary>
        /// Occurs when [context menu clicked].
        /// </summary>
        public event EventHandler<ContextMenuClickEventArgs> ContextMenuClicked;

        private void AddContextMenu(int target, int menuItemId, string menuItemText)
        {
        }

        public bool ContextMenuAllowed
        {
            get { return _ContextMenuAllowed; }
            set
            {
                // Enabling only replaces menus that already exist on TouchArea and on buttons; it
                // does not add menus to elements without one. Disabling clears the TouchArea menu
                // and the menus of PosButtons directly inside TouchArea.
                if (value)
                {
                    if (TouchArea != null)
                    {
                        if (TouchArea.ContextMenu != null)
                            TouchArea.ContextMenu = CreateTouchAreaMenu();

                        // Every TouchArea child must be a PosTouchPanel and every panel child a
                        // PosTouchPage, or the casts throw.
                        foreach (PosTouchPanel panel in TouchArea.Children)
                        {
                            foreach (PosTouchPage page in panel.Children)
                            {
                                foreach (Control control in page.Children)
                                {
                                    PosButton button = control as PosButton;
                                    if (button != null)
                                    {
                                        if (button.ContextMenu != null)
                                            button.ContextMenu = CreateButtonMenu();
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    TouchArea.ContextMenu = null;
                    foreach (FrameworkElement control in TouchArea.Children)
                    {
                        if (control as PosButton != null)
                        {
                            control.ContextMenu = null;
                        }
                    }
                }

                _ContextMenuAllowed = value;
            }
        }

        private ContextMenu CreateButtonMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem menuItemCopy =
                new MenuItem
                    {
                        Command = ApplicationCommands.Copy,
                        Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.CopyHS) },
                        CommandTarget = this
                    };
            menu.Items.Add(menuItemCopy);

            MenuItem menuItemCut =
                new MenuItem
                {
                    Command = ApplicationCommands.Cut,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.CutHS) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemCut);

            MenuItem menuItemPaste =
                new MenuItem
                {
                    Command = ApplicationCommands.Paste,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.PasteHS) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemPaste);

            MenuItem menuItemDelete =
                new MenuItem
                {
                    Command = ApplicationCommands.Delete,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.DeleteHS) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemDelete);

            MenuItem menuItemProperties =
                new MenuItem
                {
                    Command = ApplicationCommands.Properties,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.Properties) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemProperties);

            return menu;
        }

        private ContextMenu CreateTouchAreaMenu()
        {
            ContextMenu menu = new ContextMenu();
            MenuItem menuItemNew =
                new MenuItem
                {
                    Command = ApplicationCommands.New,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.NewButton) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemNew);

            MenuItem menuItemPaste =
                new MenuItem
                {
                    Command = ApplicationCommands.Paste,
                    Icon = new Image { Source = Briradex.DynamicRetail.General.FromDrawingImage(Briradex.DynamicRetail.Properties.Resources.PasteHS) },
                    CommandTarget = this
                };
            menu.Items.Add(menuItemPaste);


            return menu;
        }

        private void ContextMenuItem_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // Paste is offered only when the clipboard holds a TouchButtonPropertyBag under its
            // full type name, the format written by CopyUIElementToClipboard.
            if (e.Command == ApplicationCommands.Paste)
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null)
                {
                    e.CanExecute = data.GetDataPresent(typeof(TouchButtonPropertyBag).FullName);
                }
                else
                    e.CanExecute = false;
            }

            // Copy, Cut and Properties act on the PosButton that ContextMenuItem_Executed takes
            // from the source.
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Properties)
            {
                e.CanExecute = e.OriginalSource is PosButton;
            }

            if (e.Command == ApplicationCommands.Delete)
            {
                // As written this is always true, so Delete is always offered.
                e.CanExecute = e.OriginalSource is TouchButton || e.Command == ApplicationCommands.Delete;
            }

            if (e.Command == ApplicationCommands.New)
            {
                e.CanExecute = true;
            }
        }

        public static void CopyUIElementToClipboard(FrameworkElement element)
        {
            DataObject dataObject = new DataObject();

            double width = element.ActualWidth;
            double height = element.ActualHeight;

            // The bitmap is the element's rounded size at 96 DPI. For example, 120.4 x 79.6 gives
            // 120 x 80 pixels. The element must already be laid out with a non-zero size.
            RenderTargetBitmap bmpCopied =
                new RenderTargetBitmap
                    (Convert.ToInt32(Math.Round(width, 0)),
                     Convert.ToInt32(Math.Round(height, 0)),
                     96, 96, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(element);
                dc.DrawRectangle(vb, null, new Rect(new Point(0, 0), new Size(width, height)));
            }
            bmpCopied.Render(dv);
            dataObject.SetData(DataFormats.Bitmap, bmpCopied, true);

            PosButton button = element as PosButton;
            if (button != null)
            {
                // SetData(object) stores the bag under its full type name, which is the format
                // Paste checks for.
                dataObject.SetData(button.PropertyBag);
            }

            // The copy flag keeps the data on the clipboard after this application exits.
            Clipboard.SetDataObject(dataObject, true);
        }

        public Point GetMouseGridCell
        {
            get
            {
                return Briradex.DynamicRetail.Designer.TouchPage.CalculateGridCell(TouchArea, Mouse.GetPosition(this));
            }
        }

        private void ContextMenuItem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PosButton button = e.OriginalSource as PosButton;
            if (button != null || e.OriginalSource is PosFormControl)
            {
                if (e.Command == ApplicationCommands.Copy)
                {
                    CopyUIElementToClipboard(button);
                }
                if (e.Command == ApplicationCommands.Cut)
                {
                    // Cut, Properties and Delete do not change the page here. They store the bag
                    // and tell the host through ContextMenuClicked, giving the action and the
                    // button index.
                    ClipBoardPropertyBag = button.PropertyBag;
                    PosFormControl.CopyUIElementToClipboard(button);
                    if (ContextMenuClicked != null) ContextMenuClicked(button, new ContextMenuClickEventArgs((int)PosButtonActions.CutButton, button.Index, 0, 0));
                    button = null;
                }
                if (e.Command == ApplicationCommands.Properties)
                {
                    ClipBoardPropertyBag = button.PropertyBag;
                    PosFormControl.CopyUIElementToClipboard(button);
                    if (ContextMenuClicked != null) ContextMenuClicked(button, new ContextMenuClickEventArgs((int)PosButtonActions.Properties, button.Index, 0, 0));
                    button = null;
                }
                if (e.Command == ApplicationCommands.Delete)
                {
                    ClipBoardPropertyBag = button.PropertyBag;
                    if (ContextMenuClicked != null) ContextMenuClicked(button, new ContextMenuClickEventArgs((int)PosButtonActions.DeleteButton, button.Index, 0, 0));
                    button = null;
                }
                if (e.Command == ApplicationCommands.Paste)
                {
                    IDataObject data = Clipboard.GetDataObject();
                    if (data != null)
                    {
                        if (data.GetDataPresent(typeof(TouchButtonPropertyBag).FullName))
                        {
                            ClipBoardPropertyBag =
                                Clipboard.GetData(typeof (TouchButtonPropertyBag).FullName) as TouchButtonPropertyBag;

                            // The pasted button is placed at the grid cell under the mouse. Index
                            // -1 marks it as not yet on a page.
                            Point point = TouchPage.GetMouseGridCell(TouchArea);
                            ClipBoardPropertyBag.XPos = Convert.ToInt32(point.X);
                            ClipBoardPropertyBag.YPos = Convert.ToInt32(point.Y);

                            if (ContextMenuClicked != null) ContextMenuClicked(ClipBoardPropertyBag, new ContextMenuClickEventArgs((int)PosButtonActions.PasteButton, -1, 0, 0));
                        }
                    }
                }

                if (e.Command == ApplicationCommands.New)
                {
                    // New is handled only when the command comes from a TouchButton.
                    if (e.OriginalSource is TouchButton)
                    {
                        ClipBoardPropertyBag = new TouchButtonPropertyBag(0, 0);
                        Point point = TouchPage.GetMouseGridCell(TouchArea);
                        ClipBoardPropertyBag.XPos = Convert.ToInt32(point.X);
                        ClipBoardPropertyBag.YPos = Convert.ToInt32(point.Y);
                        // A new button starts 10 cells wide and 11 high at the cell under the
                        // mouse.
                        ClipBoardPropertyBag.GridWidth = 10;
                        ClipBoardPropertyBag.GridHeight = 11;

                        if (ContextMenuClicked != null) ContextMenuClicked(ClipBoardPropertyBag, new ContextMenuClickEventArgs((int)PosButtonActions.NewButton, -1, 0, 0));


                    }
                }
            }
        }

        /// <summary>
        /// Alpha 192 of 255 gives about 75% opacity for the shading shown behind messages.
        /// </summary>
        Brush _AdornerBrush = new SolidColorBrush(Color.FromArgb(192, 0, 0, 0));
        Thickness Offset = new Thickness(5);
        readonly ManualResetEvent mre = new ManualResetEvent(true);
        bool _yesButtonClicked = false;
        bool _WaitingForButtonClick = false;
        DispatcherTimer ScreenLockTimer = new DispatcherTimer();
        ContextMenu buttonContextMenu = new ContextMenu();
        ContextMenu pageContextMenu = new ContextMenu();
        Dictionary<string, BitmapImage> Images = new Dictionary<string, BitmapImage>(3);
        TouchButtonPropertyBag ClipBoardPropertyBag = null;
        private System.Xml.XmlDocument PosLayoutXmlDocument = new System.Xml.XmlDocument();
        private System.Windows.Media.Brush LayoutForeground = System.Windows.Media.Brushes.Black;
        private System.Windows.Media.Brush LayoutBackground = System.Windows.Media.Brushes.Transparent;
        private double LayoutFontSize = 18;
        private bool hasBackgroundImage = false;
        private bool _ContextMenuAllowed;
        private bool Disposed;
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PosFormControl"/> class.
        /// </summary>
        public PosFormControl()
        {
            InitializeComponent();

            this.TableBox.OnSelectionChanged += TableBox_OnSelectionChanged;
            this.TableBox.OnActionButtonClicked += TableBox_OnActionButtonClicked;
            MessageFactBox.FieldValidate += MessageFactBox_FieldValidate;

            //Menu
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, ContextMenuItem_Executed, ContextMenuItem_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, ContextMenuItem_Executed, ContextMenuItem_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, ContextMenuItem_Executed, ContextMenuItem_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, ContextMenuItem_Executed, ContextMenuItem_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.New, ContextMenuItem_Executed, ContextMenuItem_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, ContextMenuItem_Executed, ContextMenuItem_CanExecute));


            // The same 5-unit Offset is used as margin and padding here and inside
            // SetElementBounds.
            Message_LeftButton.Margin = Offset;
            Message_LeftButton.Padding = Offset;
            Message_RightButton.Margin = Offset;
            Message_RightButton.Padding = Offset;
            MessageArea.Margin = Offset;
            MessageButtonArea.Margin = Offset;
            MessageFactBox.Margin = Offset;
            ScreenLockTimer.Tick += ScreenLockTimer_Tick;

            // GetAdornerLayer finds the layer of the AdornerDecorator in the XAML. Each FormPanel
            // child (the status bar and MainPanel) gets a BackgroundAdorner with the brush at
            // alpha 192, about 75% opaque. EnableForm toggles the whole layer.
            adornerLayer = AdornerLayer.GetAdornerLayer(PosPanel);
            foreach (FrameworkElement control in FormPanel.Children)
            {
                adornerLayer.Add(new BackgroundAdorner(control, _AdornerBrush));
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with 
        /// freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        ///     <c>true</c> to release both managed and unmanaged resources; 
        ///     <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    // The wait event is disposed and the screen lock timer stopped; the event
                    // handlers are left as they are.
                    mre.Dispose();
                    ScreenLockTimer.Stop();
                }
                Disposed = true;
            }
        }

        void MessageFactBox_FieldValidate(object sender, ValidateFieldEventArgs e)
        {
            if(this.ValidateMessageField != null) this.ValidateMessageField(sender, e);
        }

        public void CancelMessage()
        {
            CancelAllThreads();
        }

        private void CancelAllThreads()
        {
            // Clearing _yesButtonClicked here makes a cancelled wait return false.
            _yesButtonClicked = false;
            _WaitingForButtonClick = false;
            EnableForm(true);
        }

        public bool IsWaitingForMessageClick { get { return _WaitingForButtonClick; } }

        void TableBox_OnActionButtonClicked(object sender, ActionButtonEventArgs e)
        {
            if (OnActionButtonClicked != null) OnActionButtonClicked(sender, e);
        }

        void TableBox_OnSelectionChanged(object sender, ActionButtonEventArgs e)
        {
            if (TableBoxSelectionChanged != null) TableBoxSelectionChanged(sender, e);
        }

        void PosFormControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ApplyLayout(PosLayoutXmlDocument);
        }

        public void LoadXmlLayout(string xmlLayout)
        {
            PosLayoutXmlDocument.LoadXml(xmlLayout);
            ApplyLayout(PosLayoutXmlDocument);
            // Positions are percentages of ActualWidth and ActualHeight, so the layout is
            // re-applied on every resize. The handler is attached after the first apply, and again
            // on every call.
            this.SizeChanged += PosFormControl_SizeChanged;
        }

        private void ApplyLayout(XmlDocument doc)
        {
            // Uses TouchArea's width before this pass resizes it, so on the first load it can
            // still be 0.
            this.Message_LeftButton.MinWidth = this.TouchArea.ActualWidth / 3;
            this.Message_RightButton.MinWidth = this.TouchArea.ActualWidth / 3;
            // Each child is cast to XmlElement, so the document root may contain only elements. A
            // comment node would fail the cast. Only POSLAYOUT children are read.
            foreach (XmlElement mainElement in doc.DocumentElement.ChildNodes)
            {
                switch (mainElement.Name.ToUpperInvariant())
                {
                    case "POSLAYOUT":
                        double d;
                        int i;
                        // Attributes are handled before child elements, so these colours and the
                        // font size are in place before the boxes are sized.
                        foreach (XmlAttribute attribute in mainElement.Attributes)
                        {
                            switch (attribute.Name.ToUpperInvariant())
                            {
                                case "FORECOLOR":
                                    if (Int32.TryParse(attribute.Value, out i))
                                    {
                                        LayoutForeground = General.ConvertToBrush(i);
                                        Message_LeftButton.Foreground = LayoutForeground;
                                        Message_RightButton.Foreground = LayoutForeground;
                                        MessageFactBox.Foreground = LayoutForeground;
                                    }
                                    break;
                                case "BACKCOLOR":
                                    if (Int32.TryParse(attribute.Value, out i))
                                    {
                                        LayoutBackground = General.ConvertToBrush(i);
                                        Message_LeftButton.Background = LayoutBackground;
                                        Message_RightButton.Background = LayoutBackground;
                                        MessageFactBox.Background = LayoutBackground;
                                        this.TableBox.BackgroundBrush = LayoutBackground;
                                    }
                                    break;
                                case "FONTSIZE":
                                    // Only positive sizes are taken; zero, negative or unparsable
                                    // values keep the previous size.
                                    if (Double.TryParse(attribute.Value, out d))
                                        if (d > 0)
                                        {
                                            LayoutFontSize = d;
                                            Message_LeftButton.FontSize = LayoutFontSize;
                                            Message_RightButton.FontSize = LayoutFontSize;
                                            MessageFactBox.FontSize = LayoutFontSize;
                                        }
                                    break;
                                    case "COMPANYNAME":
                                    this.StatusBar.CompanyName.Content = attribute.Value;
                                    break;
                            }
                        }

                        // Children are handled in document order. FACTBOXBACKGROUNDIMAGE must come
                        // before the fact boxes and table box for hasBackgroundImage to be set
                        // when they are sized.
                        foreach (XmlElement child in mainElement.ChildNodes)
                        {
                            switch (child.Name.ToUpperInvariant())
                            {
                                case "FACTBOXBACKGROUNDIMAGE":
                                    {
                                        // Invalid base64 throws FormatException; empty content
                                        // gives a zero-length array, which is skipped.
                                        byte[] imageData = Convert.FromBase64String(child.InnerXml);
                                        if (imageData != null)
                                            if (imageData.GetLength(0) > 0)
                                            {
                                                BitmapImage image = new BitmapImage();
                                                image.BeginInit();
                                                image.StreamSource = new System.IO.MemoryStream(imageData);
                                                image.EndInit();
                                                LayoutBackground = new ImageBrush(image);
                                                Message_LeftButton.Background = LayoutBackground;
                                                Message_RightButton.Background = LayoutBackground;
                                                MessageFactBox.Background = LayoutBackground;
                                                HeaderFactBox.Background = LayoutBackground;
                                                LineFactBox.Background = LayoutBackground;
                                                TotalFactBox.Background = LayoutBackground;
                                                this.TableBox.BackgroundBrush = LayoutBackground;
                                                hasBackgroundImage = true;
                                            }
                                    }
                                    break;
                                case "ITEMIMAGE":
                                    SetElementSize(ItemImage, child, Offset, false);
                                    break;
                                case "LOGO":
                                    {
                                        SetElementSize(Logo, child, Offset, false);
                                        if (!string.IsNullOrEmpty(child.InnerXml))
                                        {
                                            byte[] imageData = Convert.FromBase64String(child.InnerXml);
                                            if (imageData != null)
                                                if (imageData.GetLength(0) > 0)
                                                {

                                                    BitmapImage image = new BitmapImage();
                                                    image.BeginInit();
                                                    image.StreamSource = new System.IO.MemoryStream(imageData);
                                                    image.EndInit();
                                                    Logo.Source = image;
                                                }
                                        }
                                    }
                                    break;
                                case "HEADERFACTBOX":
                                    SetElementSize(HeaderFactBox, child, Offset, hasBackgroundImage);
                                    break;
                                case "LINEFACTBOX":
                                    SetElementSize(LineFactBox, child, Offset, hasBackgroundImage);
                                    break;
                                case "SCANBOX":
                                    SetElementSize(ScanBox, child, Offset, false);
                                    break;
                                case "TOTALFACTBOX":
                                    SetElementSize(TotalFactBox, child, Offset, hasBackgroundImage);
                                    break;
                                case "TABLEBOX":
                                    {
                                        SetElementSize(TableBox, child, Offset, hasBackgroundImage);
                                        // Columns are built only once. Resize passes re-size the
                                        // table but keep its columns.
                                        if (!TableBox.HasColumns)
                                        {
                                            foreach (XmlElement columns in child.ChildNodes)
                                            {
                                                switch (columns.Name.ToUpperInvariant())
                                                {
                                                    case "COLUMNS":
                                                        LoadColumnsFromXml(columns);
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "TOUCHPANEL":
                                    // The touch area gets no offset, unlike the other elements.
                                    SetElementSize(this.TouchArea, child, new Thickness(0, 0, 0, 0), false);
                                    // One eighth of the touch area width just set. For example,
                                    // 480 wide gives 60 high buttons.
                                    MessageButtonArea.Height = TouchArea.Width / 8;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        public void LoadTouchPanel(PosTouchPanel panel, XmlDocument layout)
        {
            // Only the first child of the root is read, and every child of LAYOUTS must be an
            // element.
            XmlNode node = layout.DocumentElement.FirstChild;
            foreach (XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name.ToUpperInvariant())
                {
                    case "LAYOUTS":
                        foreach (XmlElement xElement in childNode.ChildNodes)
                        {
                            switch (xElement.Name.ToUpperInvariant())
                            {
                                case "LAYOUT":
                                    Briradex.DynamicRetail.Designer.TouchLayoutPropertyBag bag = new Briradex.DynamicRetail.Designer.TouchLayoutPropertyBag(xElement);
                                    // Each layout is registered under its own Code.
                                    panel.AddTouchLayoutPropertyBag(bag.Code, bag);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        public void LoadTouchPanel(PosTouchPanel panel, string xmlLayout)
        {
            // A null or empty layout leaves the panel unchanged.
            if (!string.IsNullOrEmpty(xmlLayout))
            {
                XmlDocument layout = new XmlDocument();
                layout.LoadXml(xmlLayout);
                LoadTouchPanel(panel, layout);
            }
        }

        private void EnableForm(bool enable)
        {
            // Every call ends a pending WaitForMessageButtonClick, whether enabling or disabling.
            _WaitingForButtonClick = false;
            var alwaysEnabled = new[] { "MessageFactBox", "MessageButtonArea", "TouchArea", "MessageArea" };

            // Only visible children are changed; collapsed ones keep their previous IsEnabled.
            // When disabling, the message parts and the touch area stay enabled.
            foreach (FrameworkElement control in PosPanel.Children)
            {
                if (control.Visibility == Visibility.Visible)
                {
                    if (enable)
                        control.IsEnabled = true;
                    else
                        control.IsEnabled = Array.IndexOf(alwaysEnabled, control.Name) >= 0;
                }
            }

            if (enable)
            {
                adornerLayer.Visibility = Visibility.Collapsed;
                PosPanel.Background = Brushes.Transparent;
                MessageArea.Visibility = Visibility.Collapsed;
                
                Panel.SetZIndex(MessageArea, 1);
                Panel.SetZIndex(PosPanel, 2);
            }
            else
            {
                // Shows the shading adorners and centres the message over the middle half of
                // MainPanel. For example, an 800-high panel gives top 200 and height 400. The
                // ZIndex swap lifts MessageArea above PosPanel; enabling restores the XAML order
                // (PosPanel 2, MessageArea 1).
                adornerLayer.Visibility = Visibility.Visible;
                MessageArea.Visibility = Visibility.Visible;
                Canvas.SetLeft(MessageArea, 0);
                MessageArea.Width = MainPanel.ActualWidth;
                Canvas.SetTop(MessageArea, MainPanel.ActualHeight / 4);
                MessageArea.Height = MainPanel.ActualHeight / 2;
               
                Panel.SetZIndex(MessageArea, 2);
                Panel.SetZIndex(PosPanel, 1);
            }
        }

        public void ShowMessage(string content, string yesButtonContent, string noButtonContent)
        {
            EnableForm(false);
            MessageFactBox.InitializeFactBox(content);
            int buttonCount = 0;
            if (!string.IsNullOrEmpty(yesButtonContent))
            {
                Message_LeftButton.Visibility = Visibility.Visible;
                Message_LeftButtonContent.Text = yesButtonContent;
                Message_LeftButton.IsDefault = true;
                buttonCount++;
            }
            else
            {
                // Hidden, not Collapsed, so the remaining button keeps its own half of the
                // two-column grid.
                Message_LeftButton.Visibility = Visibility.Hidden;
                Message_LeftButton.IsDefault = false;
            }

            if (!string.IsNullOrEmpty(noButtonContent))
            {
                Message_RightButton.Visibility = Visibility.Visible;
                Message_RightButtonContent.Text = noButtonContent;
                // The right button becomes the default only when there is no left button.
                Message_RightButton.IsDefault = !Message_LeftButton.IsDefault;
                buttonCount++;
            }
            else
            {
                Message_RightButton.Visibility = Visibility.Hidden;
                Message_RightButton.IsDefault = false;
            }
            MessageButtonArea.Visibility =
                buttonCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows nothing itself; call it after ShowMessage, because ShowMessage runs EnableForm,
        /// which clears the wait flag. This runs a nested message pump on the UI thread: DoEvents
        /// handles pending input, then MsgWaitForMultipleObjects with no handles sleeps up to 250
        /// ms or until input arrives. The loop ends only when _WaitingForButtonClick is cleared by
        /// a message button click, CancelMessage, or any EnableForm call (for example from
        /// LoadPage). A cancel or EnableForm call leaves _yesButtonClicked false.
        /// </summary>
        public bool WaitForMessageButtonClick()
        {
            _WaitingForButtonClick = true;
            // Any code that clears the flag ends the wait, including handlers that run inside
            // DoEvents during this loop.
            while (_WaitingForButtonClick)
            {
                System.Windows.Forms.Application.DoEvents();
                NativeMethods.MsgWaitForMultipleObjects(0, IntPtr.Zero, true, 250, 255);
            }
            _WaitingForButtonClick = false;
            return _yesButtonClicked;
        }

        public bool Confirm(string content, string yesButtonContent, string noButtonContent)
        {
            bool waitForButtonClick = (!string.IsNullOrEmpty(yesButtonContent) || !string.IsNullOrEmpty(noButtonContent));
            return Confirm(content, yesButtonContent, noButtonContent, waitForButtonClick);
        }

        public bool Message(string content, string okButtonContent)
        {
            // The OK text goes on the right button with the left one empty. A click therefore
            // returns false, and only a missing OK text returns true.
            return Confirm(content, "", okButtonContent, !string.IsNullOrEmpty(okButtonContent));
        }

        /// <summary>
        /// When no wait is requested, the message stays up and the form stays disabled until
        /// CancelMessage, EnableForm(true) or LoadPage is called. The result is then always true.
        /// </summary>
        private bool Confirm(string content, string yesButtonContent, string noButtonContent, bool waitForButtonClick)
        {
            ShowMessage(content, yesButtonContent, noButtonContent);

            if (waitForButtonClick)
            {
                bool result = WaitForMessageButtonClick();

                // Runs after the answer is read, because CancelAllThreads resets
                // _yesButtonClicked.
                CancelMessage();
                return result;
            }
            else
                return true;
        }

        /// <summary>
        /// Always waits, even when both texts are empty and no button is shown; then only
        /// CancelMessage or EnableForm ends the wait. Returns MessageFactBox.SelectedOption on the
        /// left button and 0 on the right button or a cancel.
        /// </summary>
        public int StrMenu(string content, string yesButtonContent, string noButtonContent)
        {
            ShowMessage(content, yesButtonContent, noButtonContent);

            bool result = WaitForMessageButtonClick();

            CancelMessage();

            if (result)
            {
                return MessageFactBox.SelectedOption;
            }
            else
                return 0;
        }

        private void MessageButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // While a caller is waiting, the click only records the answer and ends the wait.
            // Otherwise it is passed to the host through ClickMessageButton with id -1 and the
            // button's caption (the text of its TextBlock), or the button name when the content is
            // null.
            if (_WaitingForButtonClick)
            {
                // Only the left button counts as "yes", so a lone right-hand button (as Message
                // uses) always yields false.
                _yesButtonClicked = button.Name == "Message_LeftButton";
                _WaitingForButtonClick = false;
                mre.Set();
            }
            else
            {
                if (ClickMessageButton != null)
                {
                    string content = "";
                    if (button.Content != null)
                        content = (button.Content is TextBlock) ? ((TextBlock)button.Content).Text : button.Content.ToString();
                    else
                        content = button.Name;
                    ClickMessageButton(sender, new DataReceivedEventArgs(-1, content));
                }
            }
        }

        public bool LoadPage(PosTouchPanel panel, string layout, int pageIndex)
        {
            // Closes any open message first, which also ends a pending wait with false.
            EnableForm(true);
            // The layout is checked as given, while pages are matched and created under its
            // upper-case form.
            if (!panel.TouchLayoutPropertyBags.ContainsKey(layout))
                return false;
            // Shows only the panel whose name matches case-insensitively. Every TouchArea child
            // must be a PosTouchPanel for the cast.
            foreach (PosTouchPanel touchPanel in this.TouchArea.Children)
            {
                touchPanel.Visibility = (touchPanel.Name.ToUpperInvariant() == panel.Name.ToUpperInvariant()) ? Visibility.Visible : Visibility.Collapsed;
            }
            layout = layout.ToUpperInvariant();
            bool pageShown = false;
            // Every child of the panel must be a PosTouchPage. Existing pages are only shown or
            // collapsed.
            foreach (UIElement control in panel.Children)
            {
                PosTouchPage page = (PosTouchPage)control;
                if ((page.TouchLayout.ToUpperInvariant() == layout) && (page.PageIndex == pageIndex))
                {
                    page.Visibility = Visibility.Visible;
                    page.HorizontalAlignment = HorizontalAlignment.Stretch;
                    page.VerticalAlignment = VerticalAlignment.Stretch;
                    pageShown = true;
                }
                else
                {
                    page.Visibility = Visibility.Collapsed;
                }
            }
            // Pages are built on first request. The grid is padded to PadWidth columns and
            // PadHeight rows, and the page is stored with the upper-cased layout name so later
            // calls find it.
            if (!pageShown)
            {
                TouchLayoutPropertyBag bag = panel.TouchLayoutPropertyBags[layout];
                foreach (TouchPagePropertyBag pageBag in bag.TouchPagePropertyBags)
                {
                    if (pageBag.Index == pageIndex)
                    {
                        PosTouchPage page = new PosTouchPage(pageBag, this.Offset);
                        while (page.ColumnDefinitions.Count < bag.PadWidth)
                        {
                            page.ColumnDefinitions.Add(new ColumnDefinition());
                        }
                        while (page.RowDefinitions.Count < bag.PadHeight)
                        {
                            page.RowDefinitions.Add(new RowDefinition());
                        }
                        page.VerticalAlignment = VerticalAlignment.Stretch;
                        page.HorizontalAlignment = HorizontalAlignment.Stretch;
                        page.TouchLayout = layout;
                        page.Visibility = Visibility.Visible;
                        page.PosButtonClick += page_PosButtonClick;
                        panel.Children.Add(page);
                        pageShown = true;
                    }
                }
            }
            return pageShown;
        }

        void page_PosButtonClick(object sender, TouchButtonEventArgs e)
        {
            if (this.PosButtonClick != null) this.PosButtonClick(sender, e);
        }

        public PosButton SetButtonVisibility(PosTouchPanel panel, string layout, int pageIndex, int buttonIndex, bool visibility)
        {
            foreach (UIElement control in panel.Children)
            {
                PosTouchPage page = control as PosTouchPage;
                // TouchLayout is compared case-sensitively. Pages created by LoadPage store it
                // upper-cased, so callers must pass the upper-case name.
                if ((page.TouchLayout == layout) && (page.PageIndex == pageIndex))
                {
                    foreach (object o in page.Children)
                    {
                        PosButton button = o as PosButton;
                        if (button != null)
                        {
                            if (button.Index == buttonIndex)
                            {
                                // Hidden, not Collapsed, so the button keeps its cell in the page
                                // grid.
                                button.Visibility = visibility ? Visibility.Visible : Visibility.Hidden;
                                return button;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public PosButton SetButtonContent(PosTouchPanel panel, string layout, int pageIndex, int buttonIndex, string xamlContent)
        {
            foreach (UIElement control in panel.Children)
            {
                PosTouchPage page = control as PosTouchPage;
                if ((page.TouchLayout == layout) && (page.PageIndex == pageIndex))
                {
                    foreach (object o in page.Children)
                    {
                        PosButton button = o as PosButton;
                        if (button != null)
                        {
                            if (button.Index == buttonIndex)
                            {
                                UIElement element = null;
                                // Content starting with "<" is parsed as XAML; anything else is
                                // shown as plain text scaled in a Viewbox. The string must not be
                                // empty, or Substring throws.
                                if (xamlContent.Substring(0, 1) == "<")
                                {
                                    try
                                    {
                                        element = System.Windows.Markup.XamlReader.Parse(xamlContent) as UIElement;
                                        // The three default images are loaded the first time any
                                        // image dictionary lookup is needed.
                                        if (this.Images.Count == 0)
                                        {
                                            this.Images.Add("SERVE", General.LoadBitmapFromResource(@"Resources/Occupations_Waitress_Female_Dark_icon"));
                                            this.Images.Add("PAY", General.LoadBitmapFromResource(@"Resources/coins_icon"));
                                            this.Images.Add("ATTENTION", General.LoadBitmapFromResource(@"Resources/Apps_clock_icon"));
                                        }
                                        // Create a Dictionary to store the elements' names and values, and
                                        // a FrameworkElement Dictionary to store the elements themselves.
                                        Dictionary<string, string> elementDictionary = new Dictionary<string, string>(5);
                                        Dictionary<string, FrameworkElement> frameworkDictionary = new Dictionary<string, FrameworkElement>(5);

                                        // Call AddControlsToDictionary.
                                        General.AddControlsToDictionary(ref elementDictionary, ref frameworkDictionary, element);
                                        foreach (FrameworkElement e in frameworkDictionary.Values)
                                        {
                                            Image image = e as Image;
                                            if (image != null)
                                            {
                                                // An Image whose Tag matches a key gets that bitmap.
                                                // Keys are upper-case and the match is
                                                // case-sensitive.
                                                string tag = image.Tag as string;
                                                if (tag != null)
                                                    if (Images.ContainsKey(tag))
                                                    {
                                                        image.Source = Images[tag];
                                                    }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Viewbox viewbox = new Viewbox();
                                        TextBlock textblock = new TextBlock();
                                        textblock.Text = ex.Message;
                                        viewbox.Child = textblock;
                                        element = viewbox;
                                    }
                                }
                                else
                                {
                                    Viewbox viewbox = new Viewbox();
                                    TextBlock textblock = new TextBlock();
                                    textblock.Margin = new Thickness(10);
                                    textblock.Text = xamlContent;
                                    viewbox.Child = textblock;
                                    element = viewbox;
                                }

                                button.Content = element;
                                return button;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public void LoadColumnsFromXml(XmlElement columnsElement)
        {
            this.TableBox.RemoveAllColumns();
            if(columnsElement.HasChildNodes)
                foreach (XmlElement child in columnsElement)
                {
                    string caption = "";
                    int width = 50;
                    int index = 0;
                    int j = 0;
                    string type = "System.String";

                    switch (child.Name.ToUpperInvariant())
                    {
                        case "BUTTON":
                            foreach (XmlAttribute attribute in child.Attributes)
                            {
                                switch (attribute.Name.ToUpperInvariant())
                                {
                                    case "WIDTH":
                                        if (int.TryParse(attribute.Value, out j))
                                            width = j;
                                        break;
                                    case "ACTION":
                                        break;
                                    case "CAPTION":
                                        caption = attribute.Value;
                                        break;
                                    case "INDEX":
                                        if (int.TryParse(attribute.Value, out j))
                                            index = j;
                                        break;
                                }
                            }
                            this.TableBox.AddButtonColumn(index, caption, width);
                            break;
                        case "COLUMN":
                            foreach (XmlAttribute attribute in child.Attributes)
                            {
                                switch (attribute.Name.ToUpperInvariant())
                                {
                                    case "WIDTH":
                                        if (int.TryParse(attribute.Value, out j))
                                            width = j;
                                        break;
                                    case "TYPE":
                                        switch (attribute.Value.ToUpperInvariant())
                                        {
                                            case "BOOLEAN":
                                                type = "System.Boolean";
                                                break;
                                            case "DECIMAL":
                                                type = "System.Decimal";
                                                break;
                                            case "INTEGER":
                                                type = "System.Int32";
                                                break;
                                            case "BIGINT":
                                                type = "System.Int64";
                                                break;
                                            case "DATE":
                                            case "DATETIME":
                                                type = "System.DateTime";
                                                break;
                                            default:
                                                type = "System.String";
                                                break;
                                        }
                                        break;
                                    case "CAPTION":
                                        caption = attribute.Value;
                                        break;
                                    case "INDEX":
                                        if (int.TryParse(attribute.Value, out j))
                                            index = j;
                                        break;
                                }
                            }

                            this.TableBox.AddColumn(index, caption, width, Type.GetType(type));
                            break;
                    }
                }
        }

        public void UpdateLogoImage(string base64Image)
        {
            UpdateImage(this.Logo, base64Image);
        }

        public void UpdateItemImage(string base64Image)
        {
            UpdateImage(this.ItemImage, base64Image);
        }

        public static void UpdateImage(Image imageControl, string base64Image)
        {
            // A null or empty string clears the image.
            if (!string.IsNullOrEmpty(base64Image))
            {
                byte[] imageData = Convert.FromBase64String(base64Image);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new System.IO.MemoryStream(imageData);
                image.EndInit();
                imageControl.Source = image;
            }
            else
                imageControl.Source = null;
        }

        public void UpdateImageDictionary(string imageName, string base64Image)
        {
            // Names are stored upper-case, so any case from the caller replaces the same entry.
            imageName = imageName.ToUpperInvariant();

            // Seeds the defaults but skips the one being set, so a caller can replace a default on
            // first use without a duplicate key.
            if (this.Images.Count == 0)
            {
                if (imageName != "SERVE")
                    this.Images.Add("SERVE", General.LoadBitmapFromResource(@"Resources/Occupations_Waitress_Female_Dark_icon"));
                if (imageName != "PAY")
                    this.Images.Add("PAY", General.LoadBitmapFromResource(@"Resources/coins_icon"));
                if (imageName != "ATTENTION")
                    this.Images.Add("ATTENTION", General.LoadBitmapFromResource(@"Resources/Apps_clock_icon"));
            }

            if (!this.Images.ContainsKey(imageName))
                this.Images.Add(imageName, null);

            BitmapImage image = new BitmapImage();
            // base64Image must be valid base64; invalid text throws FormatException.
            byte[] imageData = Convert.FromBase64String(base64Image);
            image.BeginInit();
            image.StreamSource = new System.IO.MemoryStream(imageData);
            image.EndInit();
            this.Images[imageName] = image;
        }

        public void SetElementSize(FrameworkElement element, double left, double top, double width, double height, int foregroundcolor, int backgroundcolor, bool hasBackgroundImage)
        {
            SetElementAppearance(element, left, top, width, height, Offset, foregroundcolor, backgroundcolor, hasBackgroundImage);
        }

        public void SetElementColor(UIElement element, int foregroundcolor, int backgroundcolor)
        {
            Panel panel = element as Panel;
            // Panels get only a background; other Controls get both colours.
            if (panel != null)
            {
                panel.Background = Briradex.DynamicRetail.General.ConvertToBrush(backgroundcolor);
            }
            else
            {
                Control control = element as Control;
                if (control != null)
                {
                    control.Foreground = Briradex.DynamicRetail.General.ConvertToBrush(foregroundcolor);
                    control.Background = Briradex.DynamicRetail.General.ConvertToBrush(backgroundcolor);
                }
                else
                {
                    UserControl uc = element as UserControl;
                    if (uc != null)
                    {
                        uc.Foreground = Briradex.DynamicRetail.General.ConvertToBrush(foregroundcolor);
                        uc.Background = Briradex.DynamicRetail.General.ConvertToBrush(backgroundcolor);
                    }
                }
            }
        }

        public void SetElementFontStyle(UIElement element, string fontName, double fontSize, bool bold, bool italic)
        {
            Control control = element as Control;
            if (control != null)
            {
                // An empty font name or a size of zero or less keeps the current value, while bold
                // and italic are always set.
                if (!string.IsNullOrEmpty(fontName)) control.FontFamily = new FontFamily(fontName);
                // Font size must be positive to take effect.
                if (fontSize > 0) control.FontSize = fontSize;
                control.FontStyle = italic ? FontStyles.Italic : FontStyles.Normal;
                control.FontWeight = bold ? FontWeights.Bold : FontWeights.Normal;
            }
            else
            {
                UserControl uc = element as UserControl;
                if (uc != null)
                {
                    if (!string.IsNullOrEmpty(fontName)) control.FontFamily = new FontFamily(fontName);
                    if (fontSize > 0) control.FontSize = fontSize;
                    control.FontStyle = italic ? FontStyles.Italic : FontStyles.Normal;
                    control.FontWeight = bold ? FontWeights.Bold : FontWeights.Normal;
                }
            }
        }

        public void SetElementAppearance(FrameworkElement element, double left, double top, double width, double height, Thickness offset, int foregroundcolor, int backgroundcolor, bool hasBackgroundImage)
        {
            if (element != null)
            {
                // Negative sizes also collapse the element; colours and bounds are applied only to
                // visible elements.
                element.Visibility = (width > 0 && height > 0) ? Visibility.Visible : Visibility.Collapsed;
                if (element.Visibility == Visibility.Visible)
                {
                    // A background image set by FACTBOXBACKGROUNDIMAGE is kept; only the
                    // foreground colour is applied then.
                    if (!hasBackgroundImage)
                        SetElementColor(element, foregroundcolor, backgroundcolor);
                    else if (element is Control)
                        ((Control)element).Foreground = Briradex.DynamicRetail.General.ConvertToBrush(foregroundcolor);
                    SetElementBounds(element, left, top, width, height);
                }
            }
        }

        public void SetElementBounds(FrameworkElement element, double left, double top, double width, double height)
        {
            if (element != null)
            {
                // A zero width or height collapses the element and leaves its position unchanged.
                if (width == 0 || height == 0)
                    element.Visibility = Visibility.Collapsed;
                else
                {
                    // Inputs are percentages of this control's size, and the Offset moves the
                    // element in and shrinks it. For example, left 10 and width 50 on an 800-wide
                    // control give left 80 + 5 = 85 and width 400 - 10 = 390.
                    Canvas.SetLeft(element, left * this.ActualWidth / 100 + Offset.Left);
                    Canvas.SetTop(element, top * this.ActualHeight / 100 + Offset.Top);

                    element.Width = width * this.ActualWidth / 100;
                    element.Height = height * this.ActualHeight / 100;

                    // The element is shrunk only when larger than the combined margins, so tiny
                    // elements keep their computed size. Height uses the left and right margins,
                    // which equal top and bottom while Offset is uniform.
                    if (element.Width > Offset.Left + Offset.Right) element.Width = element.Width - (Offset.Left + Offset.Right);
                    if (element.Height > Offset.Left + Offset.Right) element.Height = element.Height - (Offset.Left + Offset.Right);

                    element.Visibility = Visibility.Visible;
                }
            }
        }

        public void LockScreen(string name, string link)
        {
            FormPanel.Visibility = Visibility.Collapsed;
            ScreenLock.Visibility = Visibility.Visible;
            ScreenLockImage.Source = Logo.Source;
            ScreenLockName.Text = name;
            ScreenLockLink.Text = link;
            MoveLockScreenLogoAround();
            // The logo moves every 10 seconds while the screen is locked.
            ScreenLockTimer.Interval = new TimeSpan(0, 0, 10);
            ScreenLockTimer.Start();
        }

        public void UnlockScreen()
        {
            ScreenLockTimer.Stop();
            ScreenLock.Visibility = Visibility.Collapsed;
            FormPanel.Visibility = Visibility.Visible;
        }

        void ScreenLockTimer_Tick(object sender, EventArgs e)
        {
            MoveLockScreenLogoAround();
        }

        private void MoveLockScreenLogoAround()
        {
            // Places the logo at a random point that keeps it inside the control. For example,
            // width 1024 and a 200-wide logo give a left value from 0 up to 824.
            Random random = new Random();
            Canvas.SetLeft(ScreenLockLogo, random.NextDouble() * (this.ActualWidth - ScreenLockLogo.ActualWidth));
            Canvas.SetTop(ScreenLockLogo, random.NextDouble() * (this.ActualHeight - ScreenLockLogo.ActualHeight));
        }

        private void SetElementSize(FrameworkElement element, XmlElement xmlElement, Thickness offset, bool hasBackgroundImage)
        {
            if (element != null)
            {
                double d = 0;
                int i = 0;
                int foreground = 0xff00ff;
                int background = 0x000000;
                double left = 0;
                double top = 0;
                double right = 0;
                double bottom = 0;
                double width = 0;
                double height = 0;
                // Unparsable numbers keep the defaults above; unknown attributes are ignored.
                foreach (XmlAttribute attribute in xmlElement.Attributes)
                {
                    switch (attribute.Name.ToUpperInvariant())
                    {
                        case "LEFT":
                            if (double.TryParse(attribute.Value, out d)) left = d;
                            break;
                        case "TOP":
                            if (double.TryParse(attribute.Value, out d)) top = d;
                            break;
                        case "RIGHT":
                            if (double.TryParse(attribute.Value, out d)) right = d;
                            break;
                        case "BOTTOM":
                            if (double.TryParse(attribute.Value, out d)) bottom = d;
                            break;
                        case "WIDTH":
                            if (double.TryParse(attribute.Value, out d)) width = d;
                            break;
                        case "HEIGHT":
                            if (double.TryParse(attribute.Value, out d)) height = d;
                            break;
                        case "FORECOLOR":
                            if (int.TryParse(attribute.Value, out i)) foreground = i;
                            break;
                        case "BACKCOLOR":
                            if (int.TryParse(attribute.Value, out i)) background = i;
                            break;
                    }
                }
                // RIGHT and BOTTOM are used only when WIDTH or HEIGHT is missing or zero. For
                // example, LEFT 10 and RIGHT 60 give width 50, all in percent.
                if (right > 0 && width == 0)
                    width = right - left;

                if (bottom > 0 && height == 0)
                    height = bottom - top;

                SetElementAppearance(element, left, top, width, height, offset, foreground, background, hasBackgroundImage);
            }
        }

        public PosTouchPanel AddTouchPanel(string name)
        {
            return AddTouchPanel(name, "");
        }

        public PosTouchPanel AddTouchPanel(string name, string xmlLayout)
        {
            PosTouchPanel panel = new PosTouchPanel();
            panel.VerticalAlignment = VerticalAlignment.Stretch;
            panel.HorizontalAlignment = HorizontalAlignment.Stretch;

            panel.Name = name;
            // The panel is added to TouchArea even without layout XML; it then has no layouts
            // until LoadTouchPanel is called.
            if (!string.IsNullOrEmpty(xmlLayout))
            {
                XmlDocument layout = new XmlDocument();
                layout.LoadXml(xmlLayout);
                LoadTouchPanel(panel, layout);
            }

            TouchArea.Children.Add(panel);
            return panel;
        }


        public void SetTouchPanelVisibility(Grid touchPanel, bool visible)
        {
            touchPanel.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ScreenLock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A tap on the lock screen reaches the host through PosButtonClick, with an empty
            // property bag and index 0.
            this.page_PosButtonClick(sender, new TouchButtonEventArgs(new TouchButtonPropertyBag(0,0), 0));
        }

        private void ScreenLock_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            this.page_PosButtonClick(sender, new TouchButtonEventArgs(new TouchButtonPropertyBag(0, 0), 0));
        }
    }
}

#pragma warning restore 1591
