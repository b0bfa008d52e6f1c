using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using Briradex.DynamicRetail.Designer;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// The code for .NET add-in control exposed to the Microsoft Dynamics NAV client.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.TouchButtonPropertyGrid")]
    public class TouchButtonPropertyGrid : WinFormsControlAddInBase
    {
        /// <summary>
        /// Occurs when load finished.
        /// </summary>
        [ApplicationVisible]
        public event RoutedEventHandler LoadFinished;

        /// <summary>
        /// Occurs when a property value is validate.
        /// </summary>
        [ApplicationVisible]
        public event EventHandler<ButtonValidateEventArgs> ValidateProperty;

        /// <summary>
        /// Occurs when a property value is navlookup.
        /// </summary>
        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> ButtonNavLookup;

        // .NET clr controls references
        private System.Windows.Forms.PropertyGrid _ButtonProperties = new System.Windows.Forms.PropertyGrid();
        private Briradex.DynamicRetail.Designer.TouchButton _TouchButton = new Briradex.DynamicRetail.Designer.TouchButton(0,0);
        /// <summary>
        /// Create the Control, include event handler on each button
        /// </summary>
        protected override System.Windows.Forms.Control CreateControl()
        {
            // The grid edits the internal button directly; the host exchanges values only through
            // the property bag.
            _ButtonProperties.SelectedObject = _TouchButton;
            _ButtonProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            _ButtonProperties.PropertySortChanged +=
                new EventHandler(_ButtonProperties_PropertySortChanged);
            _ButtonProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            // The button's lookup and validation requests are relayed to the host through this
            // add-in's events.
            _TouchButton.NavLookup += new EventHandler<TouchButtonEventArgs>(_TouchButton_NavLookup);
            _TouchButton.ValidateProperty += new EventHandler<ButtonValidateEventArgs>(_TouchButton_ValidateProperty);
            // LoadFinished waits until the host shows the grid, when it has subscribed.
            _ButtonProperties.HandleCreated += new EventHandler(_ButtonProperties_HandleCreated);
            return _ButtonProperties;
        }

        private void _ButtonProperties_HandleCreated(object sender, EventArgs e)
        {
            _ButtonProperties.HandleCreated -= new EventHandler(_ButtonProperties_HandleCreated);
            if (LoadFinished != null)
                LoadFinished(this, new RoutedEventArgs());
        }

        /// <summary>
        /// This keeps the grid grouped by category. Switching to categorized-alphabetical, to
        /// alphabetical or to no sort is turned back to categorized.
        /// </summary>
        private void _ButtonProperties_PropertySortChanged(object sender, EventArgs e)
        {
            if (_ButtonProperties.PropertySort == System.Windows.Forms.PropertySort.CategorizedAlphabetical)
                _ButtonProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            if (_ButtonProperties.PropertySort == System.Windows.Forms.PropertySort.Alphabetical)
                _ButtonProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            if (_ButtonProperties.PropertySort == System.Windows.Forms.PropertySort.NoSort)
                _ButtonProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
        }

        private void _TouchButton_ValidateProperty(object sender, ButtonValidateEventArgs e)
        {
            // With no host subscriber, the request is dropped and the event arguments come back
            // unchanged.
            if (ValidateProperty != null)
            {
                ValidateProperty(sender, e);
            }
        }

        private void _TouchButton_NavLookup(object sender, TouchButtonEventArgs e)
        {
            // With no host subscriber, the lookup request is ignored.
            if (ButtonNavLookup != null)
                ButtonNavLookup(sender, e);
        }

        public override bool AllowCaptionControl
        {
            get
            { 
                return false;
            } 
        }

        /// <summary>
        /// The touchbutton property bag
        /// </summary>
        [ApplicationVisible]
        public TouchButtonPropertyBag TouchButtonPropertyBag
        {
            get
            {
                return _TouchButton.PropertyBag;
            } 
            set
            {

                // The incoming bag is applied to the existing button. The grid is then given the
                // object again and refreshed so it shows the new values, not cached ones.
                _TouchButton.ApplyPropertyBag(value, true);
                _ButtonProperties.SelectedObject = _TouchButton;
                _ButtonProperties.Refresh();   
            }
        }
    }
}
