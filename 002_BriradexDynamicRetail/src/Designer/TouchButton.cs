using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// The designer's touch button. Its settings live in its own <see cref="PropertyBag"/>, so
    /// the bag is always current and changes made to the bag are seen by the button. The grid
    /// cells it covers are XPos, YPos, GridWidth and GridHeight of its <see cref="TouchPage"/>.
    /// A setting's field id, passed with ValidateProperty and NavLookup, is its 1-based position
    /// in <see cref="Settings"/>.
    /// </summary>
    public class TouchButton : TouchBaseButton
    {
        /// <summary>
        /// The settings in the order of TouchButtonPropertyBag.ApplyTouchButton.
        /// </summary>
        private static readonly string[] Settings = { "XPos", "YPos", "GridHeight", "GridWidth",
            "Caption", "CaptionML", "UseDefaultAppearance", "TextFontSize", "ForegroundColorValue",
            "BackgroundColorValue", "ShowCaption", "ShortCutKey", "ShowKeyInCaption", "VisibleFilter",
            "LoadPage", "PushAction", "RunObject", "ObjectLink", "Parameter", "LookupTable", "TableLink",
            "AssignReasonCode", "RequiredSecurityLevel", "PushActionList", "TenderTypeList", "TenderType",
            "TenderSubType", "CurrencyCode", "Amount", "RoundingMethod", "AttributeAction",
            "AttributeActionList", "AttributeCode", "AttributeValueCode", "ResetAfterExecution",
            "TableLocationCode", "TableNumber" };

        private TextBlock text = new TextBlock();
        // The cells last accepted by the host, restored when it refuses a change.
        private Rect _Bounds;

        /// <summary>
        /// Raised after a setting has changed, with the bag already holding the new value; a
        /// handler that sets Cancel gets the old value back.
        /// </summary>
        public event EventHandler<ButtonValidateEventArgs> ValidateProperty;

        /// <summary>
        /// Raised by the "..." button of a code setting in a property grid; the handler may write
        /// the chosen value into e.PropertyBag.
        /// </summary>
        public event EventHandler<TouchButtonEventArgs> NavLookup;

        public TouchButton(int pageIndex, int buttonId)
        {
            PropertyBag = new TouchButtonPropertyBag(pageIndex, buttonId);
            ButtonChangedEventEnabled = true;
            text.TextWrapping = TextWrapping.WrapWithOverflow;
            text.TextAlignment = TextAlignment.Center;
            this.Content = text;
            CreateContextMenu();
            _Bounds = GridRect;
            UpdateButton();
        }

        #region Public Members

        /// <summary>
        /// The button's own bag, not a copy.
        /// </summary>
        [Browsable(false)]
        public TouchButtonPropertyBag PropertyBag { get; private set; }

        [Browsable(false)]
        public int PageIndex { get { return PropertyBag.PageIndex; } }

        [Browsable(false)]
        public int Index { get { return PropertyBag.Index; } }

        /// <summary>
        /// While false, changed settings raise no ValidateProperty and are kept unchecked.
        /// </summary>
        [Browsable(false)]
        public bool ButtonChangedEventEnabled { get; set; }

        [Browsable(false)]
        public bool Visible
        {
            get { return this.Visibility == Visibility.Visible; }
            set { this.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The covered cells: Left/Top are XPos/YPos, Width/Height are GridWidth/GridHeight.
        /// </summary>
        [Browsable(false)]
        public Rect GridRect
        {
            get { return new Rect(XPos, YPos, GridWidth, GridHeight); }
        }

        [Browsable(false)]
        public byte[] BackgroundImageData { get { return PropertyBag.BackgroundImageData; } }

        /// <summary>
        /// Copies every setting and the image of the bag into this button without raising
        /// ValidateProperty; with applyIndex the page index and button id are taken as well.
        /// </summary>
        public void ApplyPropertyBag(TouchButtonPropertyBag bag, bool applyIndex)
        {
            if (applyIndex)
            {
                PropertyBag.PageIndex = bag.PageIndex;
                PropertyBag.Index = bag.Index;
            }
            foreach (string name in Settings)
            {
                PropertyInfo property = BagProperty(name);
                property.SetValue(PropertyBag, property.GetValue(bag, null), null);
            }
            PropertyBag.ButtonIsKeypad = bag.ButtonIsKeypad;
            PropertyBag.LoadBackgroundImageData(bag.BackgroundImageData);
            _Bounds = GridRect;
            UpdateButton();
        }

        /// <summary>
        /// Raises ValidateProperty for a change already made (e.g. "Bounds", -99 after a drag),
        /// unless ButtonChangedEventEnabled is false. A refused change puts the button back on the
        /// cells last accepted.
        /// </summary>
        public void CallButtonChanged(string propertyName, int fieldId)
        {
            Validate(propertyName, fieldId);
        }

        /// <summary>
        /// Puts the button above all its siblings on the page.
        /// </summary>
        public void BringToFront()
        {
            Panel page = this.Parent as Panel;
            if (page == null) return;
            int zIndex = 0;
            foreach (UIElement child in page.Children)
                zIndex = Math.Max(zIndex, Panel.GetZIndex(child));
            Panel.SetZIndex(this, zIndex + 1);
        }

        #endregion

        #region Settings (stored in PropertyBag; TextFontSize is the bag's FontSize)

        [Category("Layout")]
        public int XPos { get { return PropertyBag.XPos; } set { SetSetting(value); } }
        [Category("Layout")]
        public int YPos { get { return PropertyBag.YPos; } set { SetSetting(value); } }
        [Category("Layout")]
        public int GridWidth { get { return PropertyBag.GridWidth; } set { SetSetting(value); } }
        [Category("Layout")]
        public int GridHeight { get { return PropertyBag.GridHeight; } set { SetSetting(value); } }

        [Category("Appearance")]
        public string Caption { get { return PropertyBag.Caption; } set { SetSetting(value); } }
        [Category("Appearance")]
        public string CaptionML { get { return PropertyBag.CaptionML; } set { SetSetting(value); } }
        [Category("Appearance")]
        public bool UseDefaultAppearance { get { return PropertyBag.UseDefaultAppearance; } set { SetSetting(value); } }
        [Category("Appearance")]
        public double TextFontSize { get { return PropertyBag.FontSize; } set { SetSetting(value); } }
        [Category("Appearance")]
        public int ForegroundColorValue { get { return PropertyBag.ForegroundColorValue; } set { SetSetting(value); } }
        [Category("Appearance")]
        public int BackgroundColorValue { get { return PropertyBag.BackgroundColorValue; } set { SetSetting(value); } }
        [Category("Appearance")]
        public bool ShowCaption { get { return PropertyBag.ShowCaption; } set { SetSetting(value); } }
        [Category("Appearance")]
        public string ShortCutKey { get { return PropertyBag.ShortCutKey; } set { SetSetting(value); } }
        [Category("Appearance")]
        public bool ShowKeyInCaption { get { return PropertyBag.ShowKeyInCaption; } set { SetSetting(value); } }
        [Category("Appearance")]
        public string VisibleFilter { get { return PropertyBag.VisibleFilter; } set { SetSetting(value); } }

        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string LoadPage { get { return PropertyBag.LoadPage; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string PushAction { get { return PropertyBag.PushAction; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string RunObject { get { return PropertyBag.RunObject; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string ObjectLink { get { return PropertyBag.ObjectLink; } set { SetSetting(value); } }
        [Category("Action")]
        public string Parameter { get { return PropertyBag.Parameter; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string LookupTable { get { return PropertyBag.LookupTable; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string TableLink { get { return PropertyBag.TableLink; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string AssignReasonCode { get { return PropertyBag.AssignReasonCode; } set { SetSetting(value); } }
        [Category("Action"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string RequiredSecurityLevel { get { return PropertyBag.RequiredSecurityLevel; } set { SetSetting(value); } }
        [Category("Action")]
        public string PushActionList { get { return PropertyBag.PushActionList; } set { SetSetting(value); } }
        [Category("Action")]
        public bool ResetAfterExecution { get { return PropertyBag.ResetAfterExecution; } set { SetSetting(value); } }

        [Category("Tender")]
        public string TenderTypeList { get { return PropertyBag.TenderTypeList; } set { SetSetting(value); } }
        [Category("Tender"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string TenderType { get { return PropertyBag.TenderType; } set { SetSetting(value); } }
        [Category("Tender"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string TenderSubType { get { return PropertyBag.TenderSubType; } set { SetSetting(value); } }
        [Category("Tender"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string CurrencyCode { get { return PropertyBag.CurrencyCode; } set { SetSetting(value); } }
        [Category("Tender")]
        public decimal Amount { get { return PropertyBag.Amount; } set { SetSetting(value); } }
        [Category("Tender"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string RoundingMethod { get { return PropertyBag.RoundingMethod; } set { SetSetting(value); } }

        [Category("Attribute"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string AttributeAction { get { return PropertyBag.AttributeAction; } set { SetSetting(value); } }
        [Category("Attribute")]
        public string AttributeActionList { get { return PropertyBag.AttributeActionList; } set { SetSetting(value); } }
        [Category("Attribute"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string AttributeCode { get { return PropertyBag.AttributeCode; } set { SetSetting(value); } }
        [Category("Attribute"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string AttributeValueCode { get { return PropertyBag.AttributeValueCode; } set { SetSetting(value); } }

        [Category("Table"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string TableLocationCode { get { return PropertyBag.TableLocationCode; } set { SetSetting(value); } }
        [Category("Table"), Editor(typeof(NavLookupEditor), typeof(UITypeEditor))]
        public string TableNumber { get { return PropertyBag.TableNumber; } set { SetSetting(value); } }

        #endregion

        #region Private Members

        private static PropertyInfo BagProperty(string name)
        {
            return typeof(TouchButtonPropertyBag).GetProperty(name == "TextFontSize" ? "FontSize" : name);
        }

        /// <summary>
        /// Stores a changed setting in the bag and validates it; a refused value is taken back.
        /// </summary>
        private void SetSetting(object value, [CallerMemberName] string name = null)
        {
            PropertyInfo property = BagProperty(name);
            object oldValue = property.GetValue(PropertyBag, null);
            if (object.Equals(oldValue, value)) return;
            property.SetValue(PropertyBag, value, null);
            if (!Validate(name, Array.IndexOf(Settings, name) + 1))
                property.SetValue(PropertyBag, oldValue, null);
            UpdateButton();
        }

        /// <summary>
        /// Returns false when the host refused the change.
        /// </summary>
        private bool Validate(string propertyName, int fieldId)
        {
            if (!ButtonChangedEventEnabled) return true;
            ButtonValidateEventArgs e = new ButtonValidateEventArgs(PropertyBag, propertyName, fieldId);
            if (ValidateProperty != null) ValidateProperty(this, e);
            if (e.Cancel)
            {
                PropertyBag.XPos = (int)_Bounds.X;
                PropertyBag.YPos = (int)_Bounds.Y;
                PropertyBag.GridWidth = (int)_Bounds.Width;
                PropertyBag.GridHeight = (int)_Bounds.Height;
            }
            _Bounds = GridRect;
            UpdateButton();
            return !e.Cancel;
        }

        /// <summary>
        /// Raises NavLookup for a setting and returns its value afterwards.
        /// </summary>
        internal object Lookup(string propertyName)
        {
            if (NavLookup != null)
                NavLookup(this, new TouchButtonEventArgs(PropertyBag, Array.IndexOf(Settings, propertyName) + 1));
            UpdateButton();
            return GetType().GetProperty(propertyName).GetValue(this, null);
        }

        /// <summary>
        /// Shows the settings: grid cells, font, colours (unless the default appearance is used)
        /// and the caption, where a backslash starts a new line, as on PosButton.
        /// </summary>
        private void UpdateButton()
        {
            Grid.SetColumn(this, XPos);
            Grid.SetRow(this, YPos);
            Grid.SetColumnSpan(this, GridWidth);
            Grid.SetRowSpan(this, GridHeight);
            if (TextFontSize > 0) this.FontSize = TextFontSize;
            if (UseDefaultAppearance)
            {
                ClearValue(BackgroundProperty);
                ClearValue(ForegroundProperty);
            }
            else
            {
                this.Background = PropertyBag.BackgroundBrush;
                this.Foreground = PropertyBag.ForegroundBrush;
            }
            text.Text = (ShowCaption && Caption != null) ? Caption.Replace('\\', '\n') : "";
            if (ShowKeyInCaption) text.Text += "\n" + ShortCutKey;
        }

        /// <summary>
        /// Returns the TouchButton that a mouse or menu event source is part of (a part of its
        /// template or content, or its selection adorner), or null.
        /// </summary>
        internal static TouchButton Find(object source)
        {
            DependencyObject element = source as DependencyObject;
            while (element != null && !(element is TouchButton))
            {
                if (element is System.Windows.Documents.Adorner)
                    element = ((System.Windows.Documents.Adorner)element).AdornedElement;
                else if (element is System.Windows.Media.Visual)
                    element = System.Windows.Media.VisualTreeHelper.GetParent(element);
                else
                    element = LogicalTreeHelper.GetParent(element);
            }
            return element as TouchButton;
        }

        #endregion
    }

    /// <summary>
    /// The "..." button of a code setting in a property grid: asks the host through the button's
    /// NavLookup.
    /// </summary>
    internal class NavLookupEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TouchButton button = (context == null) ? null : context.Instance as TouchButton;
            return (button == null) ? value : button.Lookup(context.PropertyDescriptor.Name);
        }
    }
}
