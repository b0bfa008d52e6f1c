using System;

using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Forms.Integration;
using System.Windows.Forms;

using Briradex.DynamicRetail.Designer;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// RTC control add-in for the touch page designer
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.TouchPageDesigner")]
    public class TouchPageDesigner : StringControlAddInBase
    {
        //Externally visible event definition
        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> InsertButton;

        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> DeleteButton;

        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> ButtonRefresh;

        [ApplicationVisible]
        public event EventHandler<TouchPageEventArgs> InsertPage;

        [ApplicationVisible]
        public event EventHandler<TouchPageEventArgs> DeletePage;

        [ApplicationVisible]
        public event EventHandler<TouchPageEventArgs> PageRefresh;

        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> ButtonNavLookup;

        [ApplicationVisible]
        public event EventHandler<TouchPageEventArgs> PageNavLookup;

        [ApplicationVisible]
        public event EventHandler<ButtonValidateEventArgs> ValidateButtonProperty;

        [ApplicationVisible]
        public event EventHandler<PageValidateEventArgs> ValidatePageProperty;

        /// <summary>
        /// Exposed to the host so it can call the designer directly; a host that assigns this
        /// replaces the instance the events were wired to.
        /// </summary>
        [ApplicationVisible]
        public TouchScreenDesigner Designer
        {
            get
            {
                return _Designer;
            }
            set
            {
                _Designer = value;
            }
        }

        /// <summary>
        /// Creates a page in the designer and hands its property bag back to the host so it can
        /// fill in the record.
        /// </summary>
        [ApplicationVisible]
        public TouchPagePropertyBag CreateNewPage(int pageIndex)
        {
            // Only Index is set here; every other page property keeps the defaults of a new
            // TouchPagePropertyBag.
            TouchPagePropertyBag pageBag = new TouchPagePropertyBag();
            pageBag.Index = pageIndex;
            // Designer is only set inside CreateControl (or by the host), so calling this before
            // the control exists throws a NullReferenceException.
            TouchPage page = Designer.CreatePage(pageBag);
            return page.PropertyBag;
        }

        [ApplicationVisible]
        public TouchButtonPropertyBag CreateNewTouchButton(int pageIndex, int buttonId)
        {
            // Same precondition as CreateNewPage: the designer must already exist. The returned
            // bag belongs to the new button.
            TouchButton button = Designer.CreateButton(pageIndex, buttonId);
            return button.PropertyBag;
        }

        [ApplicationVisible]
        public TouchLayoutPropertyBag CreateNewTouchLayoutPropertyBag()
        {
            return Designer.CreateTouchLayout();
        }

        /// <summary>
        /// Holds the message of the last exception caught in CreateControl or the Value setter; it
        /// is never cleared on success.
        /// </summary>
        string _lastErrorText;

        /// <summary>
        /// Gets the last error message
        /// </summary>
        [ApplicationVisible]
        public string LastErrorText
        {
            get { return _lastErrorText; }
            private set { _lastErrorText = value; }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so Value never returns null.
        /// </summary>
        string _Value = "";

        ElementHost _elementHost = null;
        TouchScreenDesigner _Designer = null;

        /// <summary>
        /// Create an instance of the control.
        /// </summary>
        protected override System.Windows.Forms.Control CreateControl()
        {
            try
            {
                _elementHost = new ElementHost();
                _elementHost.Dock = DockStyle.Fill;
                _elementHost.Name = "Briradex.DynamicRetail.TouchPageDesigner";
                _Designer = new TouchScreenDesigner();
                _elementHost.Child = _Designer;

                // Each designer event is relayed through a handler of the same name; the relay
                // passes the designer's sender and arguments unchanged, so the host sees the
                // designer as sender.
                _Designer.ButtonNavLookup += new EventHandler<TouchButtonEventArgs>(_Designer_ButtonNavLookup);
                _Designer.DeleteButton += new EventHandler<TouchButtonEventArgs>(_Designer_DeleteButton);
                _Designer.InsertButton += new EventHandler<TouchButtonEventArgs>(_Designer_InsertButton);
                _Designer.PageNavLookup += new EventHandler<TouchPageEventArgs>(_Designer_PageNavLookup);
                _Designer.PageRefresh += new EventHandler<TouchPageEventArgs>(_Designer_PageRefresh);
                _Designer.ButtonRefresh += new EventHandler<TouchButtonEventArgs>(_Designer_ButtonRefresh);
                _Designer.InsertPage += new EventHandler<TouchPageEventArgs>(_Designer_InsertPage);
                _Designer.DeletePage += new EventHandler<TouchPageEventArgs>(_Designer_DeletePage);
                _Designer.ValidateButtonProperty += new EventHandler<ButtonValidateEventArgs>(_Designer_ValidateButtonProperty);
                _Designer.ValidatePageProperty += new EventHandler<PageValidateEventArgs>(_Designer_ValidatePageProperty);
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                LastErrorText = ex.Message;
            }
            // Returns null when construction throws, so the client receives no control and the
            // reason is left in LastErrorText.
            return _elementHost;
        }

        /// <summary>
        /// The relays check for a subscriber first, because raising an event with no handlers would
        /// throw a NullReferenceException.
        /// </summary>
        void _Designer_ValidatePageProperty(object sender, PageValidateEventArgs e)
        {
            if (ValidatePageProperty != null)
                ValidatePageProperty(sender, e);
        }

        void _Designer_ValidateButtonProperty(object sender, ButtonValidateEventArgs e)
        {
            if (ValidateButtonProperty != null)
                ValidateButtonProperty(sender, e);
        }

        void _Designer_PageRefresh(object sender, TouchPageEventArgs e)
        {
            if (PageRefresh != null)
                PageRefresh(sender, e);
        }

        void _Designer_ButtonRefresh(object sender, TouchButtonEventArgs e)
        {
            if (ButtonRefresh != null)
                ButtonRefresh(sender, e);
        }

        void _Designer_PageNavLookup(object sender, TouchPageEventArgs e)
        {
            if (PageNavLookup != null)
                PageNavLookup(sender, e);
        }

        void _Designer_InsertPage(object sender, TouchPageEventArgs e)
        {
            if (InsertPage != null)
                InsertPage(sender, e);
        }

        void _Designer_InsertButton(object sender, TouchButtonEventArgs e)
        {
            if (InsertButton != null)
                InsertButton(sender, e);
        }

        void _Designer_DeletePage(object sender, TouchPageEventArgs e)
        {
            if (DeletePage != null)
                DeletePage(sender, e);
        }

        void _Designer_DeleteButton(object sender, TouchButtonEventArgs e)
        {
            if (DeleteButton != null)
                DeleteButton(sender, e);
        }

        void _Designer_ButtonNavLookup(object sender, TouchButtonEventArgs e)
        {
            if (ButtonNavLookup != null)
                ButtonNavLookup(sender, e);
        }

        /// <summary>
        /// Gets a value indicating whether the add-in should be displayed in the caption of a control container that is larger than this control is sized to.
        /// </summary>
        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value of the add-in has been changed since the last access.
        /// </summary>
        public override bool HasValueChanged
        {
            get
            {
                // Always false, so the client never reads a change back from this add-in.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the value of the add-in. 
        /// </summary>
        public override string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // Null or empty input is ignored and the previous value is kept, so the value can
                // never be cleared from the host.
                if (!String.IsNullOrEmpty(value))
                {
                    // Assigning the same string again is a no-op.
                    if (value != _Value)
                    {
                        try
                        {
                            _Value = value;
                        }
                        catch (Exception ex)
                        {
                            General.ShowMessage(ex);
                            LastErrorText = ex.Message;
                        }
                    }
                }
            }
        }
    }
}
