using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Briradex.DynamicRetail.Designer;
namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Holds touch layout settings per key; the panel itself places no children from them.
    /// </summary>
    public class PosTouchPanel : Grid
    {
        Dictionary<string, TouchLayoutPropertyBag> _TouchLayoutPropertyBags = new Dictionary<string, TouchLayoutPropertyBag>(4);

        public void AddTouchLayoutPropertyBag(string key, TouchLayoutPropertyBag bag)
        {
            // A repeated key replaces the stored bag instead of throwing, so adding is idempotent
            // per key.
            if (!_TouchLayoutPropertyBags.ContainsKey(key))
                _TouchLayoutPropertyBags.Add(key, bag);
            else
                _TouchLayoutPropertyBags[key] = bag;
        }
        public Dictionary<string, TouchLayoutPropertyBag> TouchLayoutPropertyBags
        {
            get
            {
                return _TouchLayoutPropertyBags;
            }
        }
        /// <summary>
        /// The key is not used, and the new bag is not stored; call AddTouchLayoutPropertyBag to
        /// keep it.
        /// </summary>
        public TouchLayoutPropertyBag CreateTouchLayoutPropertyBag(string key)
        {
            return new TouchLayoutPropertyBag();
        }
    }

    /// <summary>
    /// One page of touch buttons; each child is placed on this grid by the column, row and span
    /// from its property bag.
    /// </summary>
    public class PosTouchPage : Grid
    {
        #region Events

        public event EventHandler<TouchButtonEventArgs> PosButtonClick;

        #endregion Events
        #region Properties

        public Dictionary<int, UIElement> Buttons
        {
            get;
            private set;
        }

        public string TouchLayout
        {
            get;
            set;
        }
        public int PageIndex { get; set; }
        #endregion Properties
        #region Constructors

        /// <summary>
        /// The offset becomes both the margin and the padding of every ordinary button, so a
        /// uniform offset of 4 leaves 8 between neighbours.
        /// </summary>
        public PosTouchPage(TouchPagePropertyBag propertyBag, Thickness offset)
        {
            if (propertyBag == null)
            {
                throw (new System.ArgumentNullException("propertyBag"));
            }

            // Only ordinary buttons are registered here, keyed by their bag index; a duplicate
            // index throws from Add while the page is being built.
            Buttons = new Dictionary<int, UIElement>(20);
            ApplyPropertyBag(propertyBag);
            this.Focusable = false;
            foreach (TouchButtonPropertyBag buttonBag in propertyBag.TouchButtonPropertyBags)
            {
                // A keypad bag yields a numeric keypad in the bag's grid cells instead of a
                // button, and raises no PosButtonClick.
                if (buttonBag.ButtonIsKeypad == true)
                {
                    Briradex.DynamicRetail.Controls.NumKeyPad keyPad = new Briradex.DynamicRetail.Controls.NumKeyPad();
                    keyPad.KeypadStyle = Controls.KeyPadStyle.Standard;
                    Grid.SetColumn(keyPad, buttonBag.XPos);
                    Grid.SetRow(keyPad, buttonBag.YPos);
                    Grid.SetColumnSpan(keyPad, buttonBag.GridWidth);
                    Grid.SetRowSpan(keyPad, buttonBag.GridHeight);
                    // This sets the dock on the page, not the keypad, so it only matters if the
                    // page sits in a DockPanel.
                    DockPanel.SetDock(this, Dock.Right);
                    keyPad.ButtonBackground = buttonBag.BackgroundBrush;
                    keyPad.ButtonForeground = buttonBag.ForegroundBrush;
                    this.Children.Add(keyPad);
                }
                else
                {
                    PosButton btn = new PosButton(buttonBag);
                    // Button clicks are relayed through the page so one handler on the page covers
                    // all its buttons.
                    btn.PosButtonClick += new EventHandler<TouchButtonEventArgs>(this.FireClick);
                    btn.Margin = offset;
                    btn.Padding = offset;
                    this.Children.Add(btn);
                    Buttons.Add(buttonBag.Index, btn);
                }
            }
        }
        #endregion Constructors
        /// <summary>
        /// The original button stays the sender, so handlers can read its LoadPage, Index and
        /// PageIndex.
        /// </summary>
        private void FireClick(object sender, TouchButtonEventArgs e)
        {
            if (PosButtonClick != null)
            {
                PosButtonClick(sender, e);
            }
        }
        public void ApplyPropertyBag(TouchPagePropertyBag propertyBag)
        {
            if (propertyBag == null)
                throw (new ArgumentNullException("propertyBag"));
            // An empty or missing image leaves the current background unchanged.
            if ((propertyBag.BackgroundImageData != null) && (propertyBag.BackgroundImageData.GetLength(0)>0))
            {
                // background image
                System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage();
                img.BeginInit();
                // The stream is not closed here because the bitmap reads it lazily.
                img.StreamSource = new System.IO.MemoryStream(propertyBag.BackgroundImageData);
                img.EndInit();
                this.Background = new ImageBrush(img);
            }
            PageIndex = propertyBag.Index;
        }
    }

    /// <summary>
    /// A touch button whose caption, colours and grid cell all come from a property bag.
    /// </summary>
    public class PosButton : Button
    {
        #region Events

        public event EventHandler<TouchButtonEventArgs> PosButtonClick;

        #endregion Events
        #region Properties
        public int LoadPage
        {
            get;
            private set;
        }
        public int Index
        {
            get;
            private set;
        }
        public int PageIndex
        {
            get;
            private set;
        }
        #endregion Properties
        /// <summary>
        /// The caption goes into a TextBlock so it can wrap and centre within the button.
        /// </summary>
        TextBlock tb = new TextBlock();
        TouchButtonPropertyBag _PropertyBag = null;

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="propertyBag">Can be null for dummy buttons that are only used to offset another object.</param>
        public PosButton(TouchButtonPropertyBag propertyBag)
        {
            this.Content = tb;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.TextWrapping = TextWrapping.WrapWithOverflow;
            tb.TextAlignment = TextAlignment.Center;
            PropertyBag = propertyBag;
            // Not focusable, so touching a button does not take focus from the entry box.
            this.Focusable = false;
            
            this.BorderThickness = new Thickness(0);
            this.Margin = new Thickness(0);
            this.Click += new RoutedEventHandler(PosButton_Click); 
        }

        private void PosButton_Click(object sender, RoutedEventArgs e)
        {
            PosButton pbtn = sender as PosButton;
            if (pbtn != null)
                if (PosButtonClick != null) PosButtonClick(pbtn, new TouchButtonEventArgs(pbtn.PropertyBag, -1));
        }
        public TouchButtonPropertyBag PropertyBag
        {
            get
            {
                return _PropertyBag;
            }
            // Setting null keeps the previous layout, caption and index values; only the stored
            // bag changes.
            set
            {
                _PropertyBag = value;
                if (value != null)
                {
                    this.Index = _PropertyBag.Index;
                    this.PageIndex = _PropertyBag.PageIndex;

                    Grid.SetColumn(this, _PropertyBag.XPos);
                    Grid.SetRow(this, _PropertyBag.YPos);
                    Grid.SetColumnSpan(this, _PropertyBag.GridWidth);
                    Grid.SetRowSpan(this, _PropertyBag.GridHeight);

                    // A size of zero or less keeps the inherited font size.
                    if (_PropertyBag.FontSize>0) this.FontSize = _PropertyBag.FontSize;
                    this.Foreground = _PropertyBag.ForegroundBrush;
                    this.Background = _PropertyBag.BackgroundBrush;

                    // A backslash in the caption starts a new line, so "Void\\Item" shows on two
                    // lines.
                    if (_PropertyBag.ShowCaption == true)
                        tb.Text = _PropertyBag.Caption.Replace('\\', '\n');
                    else
                        tb.Text = "";
                    // The shortcut key is appended on its own line, after the caption if one was
                    // shown.
                    if (_PropertyBag.ShowKeyInCaption == true)
                        tb.Text += "\n" + _PropertyBag.ShortCutKey;
                    int loadPage = 0;
                    // A LoadPage that is not an integer, such as empty text, becomes 0.
                    if (int.TryParse(_PropertyBag.LoadPage, out loadPage))
                        this.LoadPage = loadPage;
                    else
                        this.LoadPage = 0;
                }
            }
        }
    }
}
