using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// The designer of a whole touch layout: one tab a page, each a <see cref="TouchPage"/>. A
    /// click selects a button, which is then moved and resized by its adorner; the context menu
    /// inserts, deletes, refreshes and looks up a page or the button under the mouse. Every such
    /// action and every button change is reported through the events.
    /// </summary>
    public class TouchScreenDesigner : UserControl
    {
        private System.Drawing.Size padSize = new System.Drawing.Size(100, 100);
        private TabControl tabs = new TabControl();
        private TouchButtonAdorner _Adorner;
        // The button and cell under the mouse when the context menu opened.
        private TouchButton _MenuButton;
        private Point _MenuCell;

        public event EventHandler<TouchButtonEventArgs> ButtonNavLookup;
        public event EventHandler<TouchButtonEventArgs> DeleteButton;
        public event EventHandler<TouchButtonEventArgs> InsertButton;
        public event EventHandler<TouchButtonEventArgs> ButtonRefresh;
        public event EventHandler<TouchPageEventArgs> PageNavLookup;
        public event EventHandler<TouchPageEventArgs> PageRefresh;
        public event EventHandler<TouchPageEventArgs> InsertPage;
        public event EventHandler<TouchPageEventArgs> DeletePage;
        public event EventHandler<ButtonValidateEventArgs> ValidateButtonProperty;
        public event EventHandler<PageValidateEventArgs> ValidatePageProperty;

        public TouchScreenDesigner()
        {
            // The adorner layer of the selection frame; the add-in's ElementHost has none.
            AdornerDecorator decorator = new AdornerDecorator();
            decorator.Child = tabs;
            this.Content = decorator;
            tabs.PreviewMouseDown += new MouseButtonEventHandler(tabs_PreviewMouseDown);

            // Tag: false = needs a page, true = needs a button under the mouse.
            this.ContextMenu = new ContextMenu();
            AddMenuItem("Insert page", null, InsertPageItem_Click);
            AddMenuItem("Delete page", false, DeletePageItem_Click);
            AddMenuItem("Refresh page", false, RefreshPageItem_Click);
            AddMenuItem("Look up page", false, LookupPageItem_Click);
            AddMenuItem("Page background image...", false, ImagePageItem_Click);
            this.ContextMenu.Items.Add(new Separator());
            AddMenuItem("Insert button", false, InsertButtonItem_Click);
            AddMenuItem("Delete button", true, DeleteButtonItem_Click);
            AddMenuItem("Refresh button", true, RefreshButtonItem_Click);
            AddMenuItem("Look up button", true, LookupButtonItem_Click);
            this.ContextMenuOpening += new ContextMenuEventHandler(TouchScreenDesigner_ContextMenuOpening);
        }

        #region Public Members

        /// <summary>
        /// Adds a page with the bag's index, description, image and buttons, or applies the bag to
        /// the page that already has that index.
        /// </summary>
        public TouchPage CreatePage(TouchPagePropertyBag bag)
        {
            TouchPage page = GetPage(bag.Index);
            if (page == null)
            {
                page = new TouchPage();
                page.SetPadSize(padSize);
                // Drawn at 800x600 and scaled to the tab by the Viewbox.
                page.Width = 800;
                page.Height = 600;
                tabs.Items.Add(new TabItem { Content = new Viewbox { Child = page }, Tag = page });
            }
            LoadPage(page, bag);
            return page;
        }

        /// <summary>
        /// Returns the button with this id on the page with this index, adding the button (and
        /// the page) when missing.
        /// </summary>
        public TouchButton CreateButton(int pageIndex, int buttonId)
        {
            TouchPage page = GetPage(pageIndex) ?? CreatePage(new TouchPagePropertyBag { Index = pageIndex });
            foreach (UIElement child in page.Children)
            {
                TouchButton existing = child as TouchButton;
                if (existing != null && existing.Index == buttonId) return existing;
            }
            TouchButton button = new TouchButton(pageIndex, buttonId);
            button.Focusable = false;
            // The designer's menu applies to buttons as well.
            button.ContextMenu = null;
            button.ValidateProperty += new EventHandler<ButtonValidateEventArgs>(button_ValidateProperty);
            page.Children.Add(button);
            return button;
        }

        /// <summary>
        /// A layout bag of all pages, each with the own bags of its buttons.
        /// </summary>
        public TouchLayoutPropertyBag CreateTouchLayout()
        {
            TouchLayoutPropertyBag layout = new TouchLayoutPropertyBag();
            layout.SetGridSize(padSize.Width, padSize.Height);
            foreach (TouchPage page in Pages) layout.AddPage(page.PropertyBag);
            return layout;
        }

        #endregion

        #region Private Members

        private IEnumerable<TouchPage> Pages
        {
            get { foreach (TabItem tab in tabs.Items) yield return (TouchPage)tab.Tag; }
        }

        private TouchPage ActivePage
        {
            get
            {
                TabItem tab = tabs.SelectedItem as TabItem;
                return (tab == null) ? null : (TouchPage)tab.Tag;
            }
        }

        private TouchPage GetPage(int pageIndex)
        {
            foreach (TouchPage page in Pages)
                if (page.Index == pageIndex) return page;
            return null;
        }

        private TabItem GetTab(TouchPage page)
        {
            foreach (TabItem tab in tabs.Items)
                if (tab.Tag == page) return tab;
            return null;
        }

        /// <summary>
        /// Shows the bag on the page: index, description (the tab's header), image, and its buttons,
        /// which are added or updated.
        /// </summary>
        private void LoadPage(TouchPage page, TouchPagePropertyBag bag)
        {
            page.Index = bag.Index;
            page.Description = bag.Description;
            page.BackgroundImageData = bag.BackgroundImageData;
            GetTab(page).Header = string.IsNullOrEmpty(page.Description)
                ? page.Index.ToString(CultureInfo.InvariantCulture) : page.Description;
            foreach (TouchButtonPropertyBag buttonBag in bag.TouchButtonPropertyBags)
                CreateButton(page.Index, buttonBag.Index).ApplyPropertyBag(buttonBag, false);
        }

        /// <summary>
        /// Moves the selection frame to the button; null clears it.
        /// </summary>
        private void Select(TouchButton button)
        {
            if (_Adorner != null)
            {
                AdornerLayer layer = VisualTreeHelper.GetParent(_Adorner) as AdornerLayer;
                if (layer != null) layer.Remove(_Adorner);
                _Adorner = null;
            }
            AdornerLayer buttonLayer = (button == null) ? null : AdornerLayer.GetAdornerLayer(button);
            if (buttonLayer != null)
            {
                button.BringToFront();
                _Adorner = new TouchButtonAdorner(button);
                buttonLayer.Add(_Adorner);
            }
        }

        private void AddMenuItem(string header, object tag, RoutedEventHandler click)
        {
            MenuItem item = new MenuItem { Header = header, Tag = tag };
            item.Click += click;
            this.ContextMenu.Items.Add(item);
        }

        void tabs_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Select(TouchButton.Find(e.OriginalSource));
        }

        void button_ValidateProperty(object sender, ButtonValidateEventArgs e)
        {
            if (ValidateButtonProperty != null)
                ValidateButtonProperty(sender, e);
        }

        void TouchScreenDesigner_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            TouchPage page = ActivePage;
            _MenuButton = TouchButton.Find(e.OriginalSource);
            _MenuCell = (page == null) ? new Point() : TouchPage.GetMouseGridCell(page);
            foreach (object o in this.ContextMenu.Items)
            {
                MenuItem item = o as MenuItem;
                if (item != null && item.Tag is bool)
                    item.IsEnabled = (bool)item.Tag ? _MenuButton != null : page != null;
            }
        }

        void InsertPageItem_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            foreach (TouchPage other in Pages) index = Math.Max(index, other.Index + 1);
            TouchPage page = CreatePage(new TouchPagePropertyBag { Index = index });
            tabs.SelectedItem = GetTab(page);
            if (InsertPage != null) InsertPage(this, new TouchPageEventArgs(page.PropertyBag, -1));
        }

        void DeletePageItem_Click(object sender, RoutedEventArgs e)
        {
            TouchPage page = ActivePage;
            if (DeletePage != null) DeletePage(this, new TouchPageEventArgs(page.PropertyBag, -1));
            Select(null);
            tabs.Items.Remove(GetTab(page));
        }

        void RefreshPageItem_Click(object sender, RoutedEventArgs e)
        {
            // The host refills the page's own bag; the page then shows it again.
            TouchPagePropertyBag bag = ActivePage.PropertyBag;
            if (PageRefresh != null) PageRefresh(this, new TouchPageEventArgs(bag, -1));
            LoadPage(ActivePage, bag);
        }

        void LookupPageItem_Click(object sender, RoutedEventArgs e)
        {
            TouchPagePropertyBag bag = ActivePage.PropertyBag;
            if (PageNavLookup != null) PageNavLookup(this, new TouchPageEventArgs(bag, -1));
            LoadPage(ActivePage, bag);
        }

        /// <summary>
        /// Loads a picture file as the page's background; a refused or unreadable image leaves the
        /// old one.
        /// </summary>
        void ImagePageItem_Click(object sender, RoutedEventArgs e)
        {
            TouchPage page = ActivePage;
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            if (dialog.ShowDialog() != true) return;
            byte[] oldImage = page.BackgroundImageData;
            try
            {
                page.BackgroundImageData = File.ReadAllBytes(dialog.FileName);
                PageValidateEventArgs args = new PageValidateEventArgs(page.PropertyBag, "BackgroundImageData");
                if (ValidatePageProperty != null) ValidatePageProperty(this, args);
                if (args.Cancel) page.BackgroundImageData = oldImage;
            }
            catch (Exception ex)
            {
                page.BackgroundImageData = oldImage;
                General.ShowMessage(ex);
            }
        }

        void InsertButtonItem_Click(object sender, RoutedEventArgs e)
        {
            TouchPage page = ActivePage;
            int id = 1;
            foreach (UIElement child in page.Children)
            {
                TouchButton other = child as TouchButton;
                if (other != null) id = Math.Max(id, other.Index + 1);
            }
            // A new button is 10 by 10 cells, at the cell where the menu was opened.
            TouchButtonPropertyBag bag = new TouchButtonPropertyBag(page.Index, id);
            bag.XPos = (int)_MenuCell.X;
            bag.YPos = (int)_MenuCell.Y;
            bag.GridWidth = 10;
            bag.GridHeight = 10;
            TouchButton button = CreateButton(page.Index, id);
            button.ApplyPropertyBag(bag, false);
            if (InsertButton != null) InsertButton(this, new TouchButtonEventArgs(button.PropertyBag, -1));
        }

        void DeleteButtonItem_Click(object sender, RoutedEventArgs e)
        {
            TouchButton button = _MenuButton;
            if (DeleteButton != null) DeleteButton(this, new TouchButtonEventArgs(button.PropertyBag, -1));
            Select(null);
            ((Panel)button.Parent).Children.Remove(button);
        }

        void RefreshButtonItem_Click(object sender, RoutedEventArgs e)
        {
            // The host refills the button's own bag; the button then shows it again.
            if (ButtonRefresh != null) ButtonRefresh(this, new TouchButtonEventArgs(_MenuButton.PropertyBag, -1));
            _MenuButton.ApplyPropertyBag(_MenuButton.PropertyBag, false);
        }

        void LookupButtonItem_Click(object sender, RoutedEventArgs e)
        {
            if (ButtonNavLookup != null) ButtonNavLookup(this, new TouchButtonEventArgs(_MenuButton.PropertyBag, -1));
            _MenuButton.ApplyPropertyBag(_MenuButton.PropertyBag, false);
        }

        #endregion
    }
}
