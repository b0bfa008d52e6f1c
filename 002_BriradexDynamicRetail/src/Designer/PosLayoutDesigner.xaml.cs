using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Media.Animation;
using Briradex.DynamicRetail.Controls;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// Interaction logic for PosLayoutDesigner.xaml
    /// </summary>
    public sealed partial class PosLayoutDesigner : UserControl
    {
        System.Drawing.Size padSize = new System.Drawing.Size(400, 300);
        private AdornerLayer _AdornerLayer;
        private TouchButtonAdorner _Adorner;
        private SplashControl splash;
        private FrameworkElement _ActiveElement = null;
        private ObservableCollection<TouchButton> _TouchPagebuttons = new ObservableCollection<TouchButton>();
        public TouchButtonPropertyBag ClipBoardPropertyBag { get; set; }
        public event EventHandler<ButtonValidateEventArgs> ValidateButtonProperty;
        #region Constructors

        public PosLayoutDesigner()
        {
            InitializeComponent();
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            ActivePage.PreviewMouseDown += new MouseButtonEventHandler(ActivePage_PreviewMouseDown);
            ActivePage.PreviewMouseUp += new MouseButtonEventHandler(ActivePage_PreviewMouseUp);
            // The commands of the buttons' context menus (TouchBaseButton.CreateContextMenu).
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, ButtonCommand_Executed));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, ButtonCommand_Executed));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, ButtonCommand_Executed, PasteCommand_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, ButtonCommand_Executed));
            // Sized before SetPadSize, so this first fit uses the 400x300 default pad.
            SetPanelSize(400, 300);
            SetPadSize(100, 100);
        }

        #endregion


        #region Private Fields

        Point _SizingOriginCell;

        #endregion

        #region Public Members

        public FrameworkElement ActiveButton
        {
            get { return _ActiveElement; }
            set
            {
                // Removes every adorner from the previous element before switching, so at most one
                // selection frame is on the page; with no layer yet, there is nothing to remove.
                if (_AdornerLayer != null)
                {
                    if (_ActiveElement != null)
                    {
                        Adorner[] adorners = _AdornerLayer.GetAdorners(_ActiveElement);
                        if (adorners != null) foreach (Adorner a in adorners) _AdornerLayer.Remove(a);
                    }
                }

                _ActiveElement = value;
                if (ActiveButton != null)
                {
                    TouchButton btn = _ActiveElement as TouchButton;
                    if (btn != null)
                    {
                        // Raising the button first keeps its adorner and drag handles above
                        // overlapping buttons.
                        btn.BringToFront();
                        _AdornerLayer = AdornerLayer.GetAdornerLayer(btn);
                        _Adorner = new TouchButtonAdorner(btn);
                        _AdornerLayer.Add(_Adorner);
                        // The adorner covers the button, so it opens the button's menu.
                        _Adorner.ContextMenu = btn.ContextMenu;
                        // Each new adorner gets its own handler, so grid position and sizing
                        // readouts follow the mouse only while it is over the current selection.
                        _Adorner.PreviewMouseMove += new MouseEventHandler(_Adorner_PreviewMouseMove);
                        // A release over the adorner does not pass the page, so the adorner passes
                        // it on and the press's held-back change events are released.
                        _Adorner.PreviewMouseUp += new MouseButtonEventHandler(ActivePage_PreviewMouseUp);
                    }
                }
            }
        }

        void _Adorner_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point cell = TouchPage.GetMouseGridCell(ActivePage);


            if (ActivePage != null)
                StatusGridPos.Text = cell.ToString();
            else
                StatusGridPos.Text = "";

            // Sizing readouts only show while the left button is held over a selection adorner and
            // the status bar is on screen; otherwise they are blanked so stale values never
            // linger.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _Adorner != null && statusBar.IsVisible)
            {
                // Offset in grid cells from the cell recorded on the last mouse down or up to the
                // cell now under the mouse; pressing in cell (2,3) and dragging to (5,4) shows
                // "3:1".
                double X = cell.X - _SizingOriginCell.X;
                double Y = cell.Y - _SizingOriginCell.Y;

                // Invariant culture keeps the decimal separator fixed whatever the user's regional
                // settings.
                SizingDistance.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", X, Y);
                SizingMode.Text = _Adorner.SizingMode.ToString();
            }
            else
            {
                SizingDistance.Text = "";
                SizingMode.Text = "";
            }
        }

        public void LoadStart(string information)
        {
            splash = new SplashControl(information);
            splash.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            splash.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            GridPanel.Children.Add(splash);
            // Hidden rather than Collapsed keeps the page's layout size, so the splash appearing
            // does not reflow the panel.
            ActivePage.Visibility = System.Windows.Visibility.Hidden;
            Grid.SetColumn(splash, 0);
            Grid.SetRow(splash, 0);
            // Pumps the message loop so the splash paints before the caller starts blocking work
            // on the UI thread; without it the screen stays frozen until loading ends.
            System.Windows.Forms.Application.DoEvents();
        }

        public void LoadFinished()
        {
            GridPanel.Children.Remove(splash);
            ActivePage.Visibility = System.Windows.Visibility.Visible;
            splash = null;
        }

        public void SetLoadProgressPercent(double percent, string progressText)
        {
            // Calls before LoadStart or after LoadFinished are ignored.
            if (splash != null)
            {
                splash.UpdatePropgressBar(percent, progressText);
                // Same pump as in LoadStart, so each progress step is drawn while the load keeps
                // the thread busy.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void ActivateElement(FrameworkElement element)
        {
            if (ActiveButton != element)
                ActiveButton = element;
        }

        public bool Visible
        {
            set { this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; }
            get { return this.Visibility == System.Windows.Visibility.Visible; }
        }

        void ActivePage_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Records the cell under the mouse as the origin for the sizing distance shown while
            // dragging.
            _SizingOriginCell = TouchPage.GetMouseGridCell(ActivePage);
            TouchButton button = TouchButton.Find(e.OriginalSource);
            if (button != null)
            {
                // Button change events are held back for the whole press and released on mouse up,
                // so a drag raises changes once it ends instead of on every step.
                button.ButtonChangedEventEnabled = false;
                ActivateElement(button);
            }
            // Left unhandled so the button and its adorner still get the mouse for selection and
            // dragging.
            e.Handled = false;
        }

        void ActivePage_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _SizingOriginCell = TouchPage.GetMouseGridCell(ActivePage);
            TouchButton button = TouchButton.Find(e.OriginalSource);
            if (button != null)
            {
                button.ButtonChangedEventEnabled = true;
                ActivateElement(button);
            }
            e.Handled = false;
        }

        /// <summary>
        /// Copy and Cut keep a copy of the button's bag in ClipBoardPropertyBag, Cut and Delete take
        /// the button off the page, and Paste gives the button the held settings on its own cells.
        /// </summary>
        void ButtonCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TouchButton button = TouchButton.Find(e.OriginalSource);
            if (button == null) return;
            if (e.Command == ApplicationCommands.Paste)
            {
                ClipBoardPropertyBag.XPos = button.XPos;
                ClipBoardPropertyBag.YPos = button.YPos;
                ClipBoardPropertyBag.GridWidth = button.GridWidth;
                ClipBoardPropertyBag.GridHeight = button.GridHeight;
                button.ApplyPropertyBag(ClipBoardPropertyBag, false);
                return;
            }
            if (e.Command != ApplicationCommands.Delete)
                ClipBoardPropertyBag = new TouchButtonPropertyBag(button);
            if (e.Command != ApplicationCommands.Copy)
            {
                ActiveButton = null;
                ActivePage.Children.Remove(button);
            }
        }

        void PasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ClipBoardPropertyBag != null;
        }

        public void SetPadSize(Int32 gridWidth, Int32 gridHeight)
        {
            padSize = new System.Drawing.Size(gridWidth, gridHeight);
            ActivePage.SetPadSize(padSize);
        }

        /// <summary>
        /// Reuses an existing button with the same page index and id, so calling twice never adds a
        /// duplicate; any failure is shown to the user and gives null.
        /// </summary>
        public TouchButton CreateButton(int pageIndex, int buttonId)
        {
            try
            {
                TouchButton newButton = GetButton(pageIndex, buttonId);
                if (newButton == null)
                {
                    newButton = new TouchButton(pageIndex, buttonId);
                    ActivePage.Children.Add(newButton);
                    newButton.IsVisibleChanged += new DependencyPropertyChangedEventHandler(btn_IsVisibleChanged);
                    newButton.ValidateProperty += new EventHandler<ButtonValidateEventArgs>(btn_ValidateProperty);
                    newButton.Focusable = false;
                    // Starting hidden and then showing makes IsVisibleChanged fire, which
                    // registers the button in _TouchPagebuttons.
                    newButton.Visible = false;
                }
                newButton.Visible = true;
                return newButton;
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                return null;
            }
        }

        void btn_ValidateProperty(object sender, ButtonValidateEventArgs e)
        {
            if (this.ValidateButtonProperty != null)
                ValidateButtonProperty(sender, e);
        }

        public TouchButton CreateButton(TouchButtonPropertyBag bag)
        {
            // CreateButton gives null on a failure it has already shown; so does this one then.
            if (bag == null) throw new ArgumentNullException("bag");
            TouchButton button = CreateButton(bag.PageIndex, bag.Index);
            if (button != null)
                button.ApplyPropertyBag(bag, false);
            return button;
        }

        /// <summary>
        /// Keeps _TouchPagebuttons equal to the set of visible buttons, without duplicates.
        /// </summary>
        void btn_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TouchButton tButton = sender as TouchButton;
            if (tButton != null)
            {
                if (tButton.IsVisible)
                {
                    if (!_TouchPagebuttons.Contains(tButton))
                        _TouchPagebuttons.Add(tButton);
                }
                else
                {
                    if (_TouchPagebuttons.Contains(tButton))
                        _TouchPagebuttons.Remove(tButton);
                }
            }
        }

        /// <summary>
        /// Linear search over the page children; returns null when no button matches or there is no
        /// page.
        /// </summary>
        public TouchButton GetButton(Int32 pageIndex, Int32 buttonId)
        {
            if (ActivePage != null)
            {
                foreach (FrameworkElement child in ActivePage.Children)
                {
                    TouchButton tButton = child as TouchButton;
                    if (tButton != null)
                    {
                        if (tButton.PageIndex == pageIndex && tButton.Index == buttonId)
                            return tButton;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fits the Viewbox in the given area while keeping the pad's aspect ratio. The longer pad
        /// side is matched first, and then either side is reduced if it still overflows. With pad
        /// 100x100 and area 400x300, height 300 gives width 300.
        /// </summary>
        public void SetPanelSize(Double newWidth, Double newHeight)
        {
            if (padSize.Width > padSize.Height)
            {
                vb.Width = newWidth;
                // A pad width or height of zero makes this division yield Infinity or NaN.
                vb.Height = (vb.Width / padSize.Width) * padSize.Height;
            }
            else
            {
                vb.Height = newHeight;
                vb.Width = (vb.Height / padSize.Height) * padSize.Width;
            }
            if (vb.Width > newWidth)
            {
                vb.Width = newWidth;
                vb.Height = (vb.Width / padSize.Width) * padSize.Height;
            }
            if (vb.Height > newHeight)
            {
                vb.Height = newHeight;
                vb.Width = (vb.Height / padSize.Height) * padSize.Width;
            }
            if (ActivePage != null)
            {
                ActivePage.Height = vb.Height;
                ActivePage.Width = vb.Width;
            }
            vb.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        }

        public Int32 ActiveButtonIndex
        {
            get
            {
                TouchButton tButton = ActiveButton as TouchButton;
                if (tButton != null) return tButton.Index;
                // Also 0 when nothing is selected or the selection is not a TouchButton.
                return 0;
            }
            set
            {
                // Only searches page index 0; when nothing matches, the selection is left
                // unchanged.
                TouchButton tButton = GetButton(0, value);
                if (tButton != null) ActiveButton = tButton;
            }
        }
        #endregion
    }

    [Serializable()]
    public class TouchButtonEventArgs : EventArgs
    {
        public TouchButtonPropertyBag PropertyBag { get; private set; }
        public Int32 FieldId { get; private set; }
        public Int32 PageIndex { get; private set; }
        public Int32 ButtonIndex { get; private set; }

        /// <summary>
        /// propertyBag must not be null; the page and button indexes are copied from it here, once.
        /// </summary>
        public TouchButtonEventArgs(TouchButtonPropertyBag propertyBag, Int32 fieldId)
        {
            this.PropertyBag = propertyBag;
            this.PageIndex = propertyBag.PageIndex;
            this.ButtonIndex = propertyBag.Index;
            this.FieldId = fieldId;
        }
    }

    [Serializable()]
    public class TouchPageEventArgs : EventArgs
    {
        public TouchPagePropertyBag PropertyBag { get; private set; }
        public Int32 FieldId { get; private set; }
        public Int32 PageIndex { get; private set; }

        public TouchPageEventArgs(TouchPagePropertyBag propertyBag, Int32 fieldId)
        {
            this.PropertyBag = propertyBag;
            this.PageIndex = propertyBag.Index;
            this.FieldId = fieldId;
        }
    }
}
