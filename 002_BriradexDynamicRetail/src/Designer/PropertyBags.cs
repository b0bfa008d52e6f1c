namespace Briradex.DynamicRetail.Designer
{
    using System;
    using System.ComponentModel;
    using System.Xml.XPath;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Media;
    using System.IO;
    using Point = System.Drawing.Point;
    using Size = System.Drawing.Size;
    using Color = System.Drawing.Color;
    using Brush = System.Windows.Media.Brush;
    using Brushes = System.Windows.Media.Brushes;

    /// <summary>
    /// Represents one button within a <see cref="TouchPagePropertyBag"/> object.
    /// </summary>
    [Serializable]
    public class TouchButtonPropertyBag
    {
        private byte[] _BackgroundImageData;
        // this holds the parent, it can not be written because object identity is important
        private TouchPagePropertyBag _ParentTouchPage;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="buttonId"></param>
        public TouchButtonPropertyBag(int pageIndex, int buttonId)
        {
            // ButtonIsKeypad and UseDefaultAppearance are not set here, so they start as false.
            PageIndex = pageIndex;
            Index = buttonId;
            XPos = 0;
            YPos = 0;
            GridHeight = 1;
            GridWidth = 1;
            Caption = "";
            CaptionML = "";
            FontSize = 12;
            ForegroundColorValue = 0;
            // Because this is -1, a new button has no background colour, and BackgroundBrush
            // returns transparent until a colour of zero or more or an image is set.
            BackgroundColorValue = -1;
            _BackgroundImageData = null;
            ShowCaption = true;
            ShortCutKey = "";
            ShowKeyInCaption = false;
            VisibleFilter = "";
            // The default "0" is also what a non-numeric LOADPAGE attribute leaves in place.
            LoadPage = "0";
            PushAction = "";
            RunObject = "";
            ObjectLink = "";
            Parameter = "";
            LookupTable = "";
            TableLink = "";
            AssignReasonCode = "";
            RequiredSecurityLevel = "";
            PushActionList = "";
            TenderTypeList = "";
            TenderType = "";
            TenderSubType = "";
            CurrencyCode = "";
            Amount = 0m;
            RoundingMethod = "";
            AttributeAction = "";
            AttributeActionList = "";
            AttributeCode = "";
            AttributeValueCode = "";
            ResetAfterExecution = false;
            TableLocationCode = "";
            TableNumber = "";
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="btn"></param>
        public TouchButtonPropertyBag(TouchButton btn)
            : this(btn.PageIndex, btn.Index)
        {
            // The chained constructor has already set the defaults. ApplyTouchButton then replaces
            // them all. ParentTouchPage stays null for bags created from a screen button.
            ApplyTouchButton(btn);
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="pagePropertyBag"></param>
        /// <param name="button"></param>
        public TouchButtonPropertyBag(TouchPagePropertyBag pagePropertyBag, IXPathNavigable button)
            : this(pagePropertyBag.Index, 0)
        {
            // Only the attributes listed in the switch are read, and their names are matched
            // case-insensitively. Unknown attributes are ignored. Values that fail to parse keep
            // the defaults set by the chained constructor.
            XPathNavigator nav = button.CreateNavigator();
            int iv = 0;
            double fv = 0;
            // This is the only place that sets the parent page. Bags created from a TouchButton or
            // by CreateButton keep a null parent.
            ParentTouchPage = pagePropertyBag;
            if (nav.HasAttributes)
            {
                nav.MoveToFirstAttribute();
                do
                {
                    switch (nav.Name.ToUpperInvariant())
                    {
                        case "BUTTONINDEX":
                            if (int.TryParse(nav.Value, out iv)) Index = iv;
                            break;
                        case "XPOS":
                            if (int.TryParse(nav.Value, out iv)) XPos = iv;
                            break;
                        case "YPOS":
                            if (int.TryParse(nav.Value, out iv)) YPos = iv;
                            break;
                        case "WIDTH":
                            if (int.TryParse(nav.Value, out iv)) GridWidth = iv;
                            break;
                        case "HEIGHT":
                            if (int.TryParse(nav.Value, out iv)) GridHeight = iv;
                            break;
                        case "FONTSIZE":
                            // double.TryParse uses the current culture, so the decimal separator
                            // in the file must match the machine's number format for fractional
                            // sizes to be read.
                            if (double.TryParse(nav.Value, out fv)) FontSize = fv;
                            break;
                        case "FORECOLOR":
                            if (int.TryParse(nav.Value, out iv)) ForegroundColorValue = iv;
                            break;
                        case "BACKCOLOR":
                            if (int.TryParse(nav.Value, out iv)) BackgroundColorValue = iv;
                            break;
                        case "LOADPAGE":
                            // Stores the attribute text unchanged, but only when it parses as an
                            // integer. For example "3" gives LoadPage "3", while "abc" or an empty
                            // value leaves the default "0".
                            if (int.TryParse(nav.Value, out iv)) LoadPage = nav.Value;
                            break;
                        case "PUSHACTION":
                            PushAction = nav.Value;
                            break;
                        case "CAPTION":
                            Caption = nav.Value;
                            break;
                        case "BUTTONISKEYPAD":
                            // Any value other than "false", in any letter case, gives true. That
                            // includes "0", "no" and an empty string. When the attribute is absent
                            // the property keeps its default of false.
                            ButtonIsKeypad = (nav.Value.ToUpperInvariant() != "FALSE");
                            break;
                        case "USEDEFAULTAPPEARANCE":
                            UseDefaultAppearance = (nav.Value.ToUpperInvariant() != "FALSE");
                            break;
                    }
                } while (nav.MoveToNextAttribute());
                // Returns the navigator from the last attribute to the element. Without this,
                // HasChildren below would be asked of an attribute node, and the IMAGE child would
                // never be read.
                nav.MoveToParent();
            }

            // Let's check our child nodes as well.
            if (nav.HasChildren)
            {
                // MoveToNext visits every sibling node, including text nodes. Nodes whose names do
                // not match a case are ignored by the default branch.
                nav.MoveToFirstChild();
                do
                {
                    switch (nav.Name.ToUpperInvariant())
                    {
                        case "IMAGE":
                            // The element's inner text must be valid base64.
                            // Convert.FromBase64String throws FormatException otherwise, and
                            // nothing here catches it, so the whole constructor fails. If there
                            // are several IMAGE elements, the last one wins.
                            _BackgroundImageData = System.Convert.FromBase64String(nav.InnerXml);
                            break;
                        default:
                            break;
                    }
                } while (nav.MoveToNext());
            }
        }

        /// <summary>
        /// Applies the values included in the passed main class.
        /// </summary>
        /// <param name="btn"></param>
        public void ApplyTouchButton(TouchButton btn)
        {
            // Overwrites every saved setting from the button, including PageIndex and Index.
            // ButtonIsKeypad, ParentTouchPage, GridRect, Location, Size and LastErrorText are not
            // touched and keep their current values.
            PageIndex = btn.PageIndex;
            Index = btn.Index;
            XPos = btn.XPos;
            YPos = btn.YPos;
            GridHeight = btn.GridHeight;
            GridWidth = btn.GridWidth;
            Caption = btn.Caption;
            CaptionML = btn.CaptionML;
            UseDefaultAppearance = btn.UseDefaultAppearance;
            FontSize = btn.TextFontSize;
            ForegroundColorValue = btn.ForegroundColorValue;
            BackgroundColorValue = btn.BackgroundColorValue;
            // Stores whatever array btn.BackgroundImageData returns, without making a copy here.
            // This differs from LoadBackgroundImageData, which copies.
            _BackgroundImageData = btn.BackgroundImageData;
            ShowCaption = btn.ShowCaption;
            ShortCutKey = btn.ShortCutKey;
            ShowKeyInCaption = btn.ShowKeyInCaption;
            VisibleFilter = btn.VisibleFilter;
            LoadPage = btn.LoadPage;
            PushAction = btn.PushAction;
            RunObject = btn.RunObject;
            ObjectLink = btn.ObjectLink;
            Parameter = btn.Parameter;
            LookupTable = btn.LookupTable;
            TableLink = btn.TableLink;
            AssignReasonCode = btn.AssignReasonCode;
            RequiredSecurityLevel = btn.RequiredSecurityLevel;
            PushActionList = btn.PushActionList;
            TenderTypeList = btn.TenderTypeList;
            TenderType = btn.TenderType;
            TenderSubType = btn.TenderSubType;
            CurrencyCode = btn.CurrencyCode;
            Amount = btn.Amount;
            RoundingMethod = btn.RoundingMethod;
            AttributeAction = btn.AttributeAction;
            AttributeActionList = btn.AttributeActionList;
            AttributeCode = btn.AttributeCode;
            AttributeValueCode = btn.AttributeValueCode;
            ResetAfterExecution = btn.ResetAfterExecution;
            TableLocationCode = btn.TableLocationCode;
            TableNumber = btn.TableNumber;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// True when the button acts as a keypad button.
        /// </summary>
        [Browsable(false)]
        public bool ButtonIsKeypad { get; set; }

        /// <summary>
        /// Gets / sets the parent touch page for events.
        /// </summary>
        public TouchPagePropertyBag ParentTouchPage
        {
            get { return _ParentTouchPage; }
            private set { _ParentTouchPage = value; }
        }

        /// <summary>
        /// Gets / sets the page index related to ParentTouchPage.
        /// </summary>
        [Browsable(false)]
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets / sets the index of the button within its page.
        /// </summary>
        [Browsable(false)]
        public int Index { get; set; }

        /// <summary>
        /// Gets / sets the grid container rectagle related to the touch button.
        /// </summary>
        public Rect GridRect { get; set; }

        /// <summary>
        /// Gets / sets the current touchObject location.
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// Gets / sets the size related to the button to be used.
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// Gets / sets the X position of the touchobject.
        /// </summary>
        public int XPos { get; set; }

        /// <summary>
        /// Gets / sets the Y position of the touchobject.
        /// </summary>
        public int YPos { get; set; }

        /// <summary>
        /// Gets / sets the grid width of the touchobject.
        /// </summary>
        public int GridWidth { get; set; }

        /// <summary>
        /// Gets / sets the grid height of the touchobject.
        /// </summary>
        public int GridHeight { get; set; }

        /// <summary>
        /// Gets / sets the caption displayed on the touchobject.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Get / sets the localized captions for ML.
        /// </summary>
        public string CaptionML { get; set; }

        /// <summary>
        /// Gets / sets the available push actions for this touch button.
        /// </summary>
        public string PushActionList { get; set; }

        /// <summary>
        /// Gets / sets the tender types available for this touch button.
        /// </summary>
        public string TenderTypeList { get; set; }

        /// <summary>
        /// Gets / sets the current tender type.
        /// </summary>
        public string TenderType { get; set; }

        /// <summary>
        /// Gets / sets the current tender sub type.
        /// </summary>
        public string TenderSubType { get; set; }

        /// <summary>
        /// Gets / sets the currency code.
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets / sets the amount associated with the button.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets / sets the rounding method to use for it.
        /// </summary>
        public string RoundingMethod { get; set; }


        /// <summary>
        /// Gets / sets internal error properties.
        /// </summary>
        public string LastErrorText { get; private set; }

        /// <summary>
        /// True if the button will use the default lookandfeel skined button.
        /// </summary>
        public bool UseDefaultAppearance { get; set; }

        /// <summary>
        /// Gets / sets the font size for the button.
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Gets / sets the forecolor value as an integer.
        /// </summary>
        public int ForegroundColorValue { get; set; }

        /// <summary>
        /// Gets / sets the integer backcolor.
        /// </summary>
        public int BackgroundColorValue { get; set; }

        /// <summary>
        /// Gets the background image data, if any.
        /// </summary>
        public byte[] BackgroundImageData
        {
            get
            {
                return _BackgroundImageData;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether or not we have image data.
        /// </summary>
        public bool HasBackgroundImageData
        {
            get
            {
                // Both a null array and a zero-length array count as no image.
                if (_BackgroundImageData == null) return false;
                return (_BackgroundImageData.GetLength(0) > 0);
            }
        }


        /// <summary>
        /// Called from the exterior, this method takes the current image (passed in as an object so the caller doesn't need to know about the data format) and loads
        /// it into the tempData for saving back to the report button.
        /// </summary>
        /// <param name="image"></param>
        public void LoadBackgroundImageData(object image)
        {
            // The image is cleared first. A null argument, or one that is not a byte[], therefore
            // leaves no image rather than keeping the previous one. The failed cast is caught,
            // shown, and recorded in LastErrorText.
            this._BackgroundImageData = null;
            try
            {
                if (image != null)
                {
                    byte[] inData = (byte[])image;
                    // The bytes are copied into a new array. Later changes to the caller's array
                    // then do not alter the stored image. For a one-dimensional array,
                    // GetLength(0) is the same as Length.
                    byte[] outData = new byte[inData.GetLength(0)];
                    Buffer.BlockCopy(inData, 0, outData, 0, inData.GetLength(0));
                    _BackgroundImageData = outData;
                }
            }
            catch (Exception x)
            {
                General.ShowMessage(x);
                this.LastErrorText = x.Message;
            }

        }

        /// <summary>
        /// Gets the current forecolor to be used as a brush.
        /// </summary>
        public Brush ForegroundBrush
        {
            get { return General.ConvertToBrush(this.ForegroundColorValue); }
        }

        /// <summary>
        /// Gets the current backcolor to be used as a brush.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                // The order of precedence is a non-empty image, then a non-negative colour value,
                // then transparent. The image is decoded again and a new brush is built on every
                // read of this property.
                if (this.BackgroundImageData != null && this.BackgroundImageData.GetLength(0) > 0)
                {
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(this.BackgroundImageData);
                    bi.EndInit();
                    ImageBrush br = new ImageBrush();
                    br.ImageSource = bi;
                    return br;
                }
                else if (this.BackgroundColorValue >= 0)
                {
                    return General.ConvertToBrush(this.BackgroundColorValue);
                }
                else
                {
                    return Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Gets the current backcolor to be used as a Color structure.
        /// </summary>
        public Color BackgroundColor
        {
            // Unlike BackgroundBrush, this passes negative values, including the default -1,
            // straight to General.ConvertColor with no check.
            get { return General.ConvertColor(this.BackgroundColorValue); }
        }

        /// <summary>
        /// Gets the current forecolor to be used as a Color structure.
        /// </summary>
        public Color ForegroundColor
        {
            get { return General.ConvertColor(this.ForegroundColorValue); }
        }

        /// <summary>
        /// When true, the caption of the button will be shown.
        /// </summary>
        public bool ShowCaption { get; set; }

        /// <summary>
        /// The associated short cut key for this button.
        /// </summary>
        public string ShortCutKey { get; set; }

        /// <summary>
        /// When true, the associated shortcut key will be shown on the touchbutton.
        /// </summary>
        public bool ShowKeyInCaption { get; set; }

        /// <summary>
        /// Gets / sets the visible filter for the button show as a string.
        /// </summary>
        public string VisibleFilter { get; set; }

        /// <summary>
        /// Gets / sets the 0 based or 1 base page index that should be shown when clicked.  Only
        /// used in the navigation type of button.
        /// </summary>
        public string LoadPage { get; set; }

        /// <summary>
        /// Gets / sets the button action.
        /// </summary>
        public string PushAction { get; set; }

        /// <summary>
        /// Gets / sets the run object when used the RunCommand of push action.
        /// </summary>
        public string RunObject { get; set; }

        /// <summary>
        /// Gets / sets the object link.
        /// </summary>
        public string ObjectLink { get; set; }

        /// <summary>
        /// Gets / sets the parameter used for feed operation.
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// Gets / sets the name of the lookup table used for lookup attribute options push action type.
        /// </summary>
        public string LookupTable { get; set; }

        /// <summary>
        /// Gets / sets the link table for attribute options related to table fields.
        /// </summary>
        public string TableLink { get; set; }

        /// <summary>
        /// Gets / sets the reason code.
        /// </summary>
        public string AssignReasonCode { get; set; }

        /// <summary>
        /// Gets / sets the required security level.
        /// </summary>
        public string RequiredSecurityLevel { get; set; }

        /// <summary>
        /// Gets / sets the attribute action.
        /// </summary>
        public string AttributeAction { get; set; }

        /// <summary>
        /// The list of available attribute actions for this button.
        /// </summary>
        public string AttributeActionList { get; set; }

        /// <summary>
        /// Gets / sets the attribute code.
        /// </summary>
        public string AttributeCode { get; set; }

        /// <summary>
        /// Gets / sets the attribute value code.
        /// </summary>
        public string AttributeValueCode { get; set; }

        /// <summary>
        /// True if the retailtouchdesigner needs to reset the related attributes after posting them to the POS.
        /// </summary>
        public bool ResetAfterExecution { get; set; }

        /// <summary>
        /// Gets / sets the current location code.
        /// </summary>
        public string TableLocationCode { get; set; }

        /// <summary>
        /// Gets / sets the current table number.
        /// </summary>
        public string TableNumber { get; set; }
        #endregion Properties
    }

    /// <summary>
    /// Represents one page within a <see cref="TouchLayoutPropertyBag"/> object.
    /// </summary>
    [Serializable]
    public class TouchPagePropertyBag
    {
        private byte[] _BackgroundImageData;
        private TouchLayoutPropertyBag _ParentTouchLayout;

        #region Properties

        /// <summary>
        /// Gets / sets the parent touch layout for reference purposes.
        /// </summary>
        public TouchLayoutPropertyBag ParentTouchLayout
        {
            get { return _ParentTouchLayout; }
            private set { _ParentTouchLayout = value; }
        }
        /// <summary>
        /// Gets / sets the last error text related to the touch page.
        /// </summary>
        public string LastErrorText { get; private set; }

        /// <summary>
        /// Parameterless constructor for serialization purposes.
        /// </summary>
        public TouchPagePropertyBag()
        {
            // Every other constructor chains here. The button list is therefore never null after
            // construction, and its setter is private.
            this.TouchButtonPropertyBags = new System.Collections.ObjectModel.Collection<TouchButtonPropertyBag>();
        }
     
        /// <summary>
        /// A page has no colour fallback. Any image array with at least one byte becomes an
        /// ImageBrush, and anything else draws as transparent.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                if (this.BackgroundImageData != null && this.BackgroundImageData.GetLength(0) > 0)
                {
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(this.BackgroundImageData);
                    bi.EndInit();
                    ImageBrush br = new ImageBrush();
                    br.ImageSource = bi;
                    return br;
                }
                else
                    return Brushes.Transparent;
            }
        }
 
 
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="page">The main page object from the screen.</param>
        public TouchPagePropertyBag(TouchPage page)
            : this()
        {
            ApplyTouchPage(page);
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="layout">The parent layout that is creating this bag.</param>
        /// <param name="page">The <see cref="IXPathNavigable"/> object related to the page as saved in the XML store.</param>
        public TouchPagePropertyBag(TouchLayoutPropertyBag layout, IXPathNavigable page)
            : this()
        {
            int iv = 0;

            // The parent layout is assigned before any child buttons are read.
            ParentTouchLayout = layout;

            XPathNavigator nav = page.CreateNavigator();
            if (nav.HasAttributes)
            {
                nav.MoveToFirstAttribute();
                do
                {
                    switch (nav.Name.ToUpperInvariant())
                    {
                        case "PAGEINDEX":
                            if (int.TryParse(nav.Value, out iv)) Index = iv;
                            break;
                        case "DESCRIPTION":
                            Description = nav.Value;
                            break;
                    }
                } while (nav.MoveToNextAttribute());
                // Returns from the attribute axis to the page element, so that the HasChildren
                // check and the BUTTONS and IMAGE children below are read from the element itself.
                nav.MoveToParent();
            }

            // Let's check our child nodes as well.
            if (nav.HasChildren)
            {
                XPathNodeIterator iter;
                nav.MoveToFirstChild();
                do
                {
                    switch (nav.Name.ToUpperInvariant())
                    {
                        case "BUTTONS":
                            // Every element child of BUTTONS becomes a button, whatever its name.
                            // Text and comment nodes are skipped because only element nodes are
                            // selected.
                            iter = nav.SelectChildren(XPathNodeType.Element);
                            while (iter.MoveNext())
                            {
                                // Each button bag copies this page's Index as its PageIndex while
                                // it is built. The attribute loop above runs before this child
                                // loop, so a PAGEINDEX attribute is already applied to Index
                                // before any button is created.
                                TouchButtonPropertyBags.Add(new TouchButtonPropertyBag(this, iter.Current));
                            }
                            break;
                        case "IMAGE":
                            // Same rule as for buttons: the inner text must be base64, and a
                            // FormatException ends construction of the page. The array is stored
                            // without a length check, so an empty IMAGE element gives a
                            // zero-length array.
                            BackgroundImageData = System.Convert.FromBase64String(nav.InnerXml);
                            break;
                        default:
                            break;
                    }
                } while (nav.MoveToNext());
            }

        }

        /// <summary>
        /// Applies the values from a main object to this property bag.
        /// </summary>
        /// <param name="page"></param>
        public void ApplyTouchPage(TouchPage page)
        {
            Index = page.Index;
            Description = page.Description;
            BackgroundImageData = page.BackgroundImageData;

            // The list is cleared first so that applying the same page again does not add its
            // buttons twice.
            TouchButtonPropertyBags.Clear();
            // The foreach casts each child to FrameworkElement, so a child of any other type
            // raises InvalidCastException. Children that are FrameworkElements but not
            // TouchButtons are skipped.
            foreach (FrameworkElement child in page.Children)
            {
                TouchButton btn = child as TouchButton;
                // Adds the button's own PropertyBag object, not a copy. Changes made through this
                // list are therefore seen by that button. The bag's ParentTouchPage is not set by
                // this path.
                if (btn != null) TouchButtonPropertyBags.Add(btn.PropertyBag);
            }
        }

        /// <summary>
        /// Gets / sets the integer page index this bag represents.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets / sets the background image for this page in binary data format.
        /// </summary>
        public byte[] BackgroundImageData
        {
            get
            {
                return _BackgroundImageData;
            }
            set
            {
                _BackgroundImageData = value;
            }
        }

        /// <summary>
        /// Gets the boolean flag indicating whether or not the background image has any data in it.
        /// </summary>
        public bool HasBackgroundImageData
        {
            get
            {
                // As in the button bag, a zero-length array counts as no image.
                if (_BackgroundImageData == null) return false;
                return (_BackgroundImageData.GetLength(0) > 0);
            }
        }

        /// <summary>
        /// Called from the exterior, this method takes the current image (passed in as an object so the caller doesn't need to know about the data format) and loads
        /// it into the tempData for saving back to the report button.
        /// </summary>
        /// <param name="image"></param>
        public void LoadBackgroundImageData(object image)
        {
            // Same rules as the button version: cleared first, copied on success, and a non-byte[]
            // argument leaves the image null and sets LastErrorText.
            this._BackgroundImageData = null;
            try
            {
                if (image != null)
                {
                    byte[] inData = (byte[])image;
                    byte[] outData = new byte[inData.GetLength(0)];
                    Buffer.BlockCopy(inData, 0, outData, 0, inData.GetLength(0));
                    _BackgroundImageData = outData;
                }
            }
            catch (Exception x)
            {
                General.ShowMessage(x);
                this.LastErrorText = x.Message;
            }

        }

        /// <summary>
        /// Gets / sets the current description for this page.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets / sets the current button collection for this bag.
        /// </summary>
        public System.Collections.ObjectModel.Collection<TouchButtonPropertyBag> TouchButtonPropertyBags { get; private set; }
 
        #endregion Properties

        #region Methods

        /// <summary>
        /// Clears all buttons from this collection.
        /// </summary>
        public void ClearButtons()
        {
            TouchButtonPropertyBags.Clear();
        }

        /// <summary>
        /// Adds an existing button bag to this collection.
        /// </summary>
        /// <param name="btn"></param>
        public void AddButton(TouchButtonPropertyBag btn)
        {
            // Prevent duplicates in the collection.
            if (!this.TouchButtonPropertyBags.Contains(btn))
                this.TouchButtonPropertyBags.Add(btn);
        }

        /// <summary>
        /// Creates a new button in this collection.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="buttonId"></param>
        /// <returns></returns>
        public TouchButtonPropertyBag CreateButton(int pageIndex, int buttonId)
        {
            // The pageIndex is stored as given and is not compared with this page's Index. Button
            // ids are not checked for duplicates, and the new bag's ParentTouchPage stays null.
            TouchButtonPropertyBag bag = new TouchButtonPropertyBag(pageIndex, buttonId);
            TouchButtonPropertyBags.Add(bag);
            return bag;
        }

        #endregion Methods
    }
}
