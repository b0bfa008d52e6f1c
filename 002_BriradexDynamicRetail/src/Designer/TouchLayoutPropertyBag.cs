using System;
using System.Collections.ObjectModel;
using System.Xml.XPath;

namespace Briradex.DynamicRetail.Designer
{
    [Serializable]
    public class TouchLayoutPropertyBag
    {
        public int PadWidth {get; set;}

        public int PadHeight {get; set;}

        public int StartPage {get; set;}

        public string Description { get; set; }

        public string Usage { get; set; }

        public int DefaultBackColor { get; set; }

        public int DefaultForeColor { get; set; }

        public double DefaultFontSize { get; set; }

        public TouchLayoutPropertyBag()
        {
            TouchPagePropertyBags = new Collection<TouchPagePropertyBag>();
        }

        /// <summary>
        /// Attribute names are matched without regard to case, and unknown attributes are ignored.
        /// If HEIGHT, WIDTH or STARTPAGE is not an integer, the property keeps its current value,
        /// which is 0 for a new bag.
        /// </summary>
        public TouchLayoutPropertyBag(IXPathNavigable touchLayout)
            : this()
        {
            int tempInt = 0;
            XPathNavigator nav = touchLayout.CreateNavigator();

            // get the attributes first way will ignore any that we don't know about
            if (nav.HasAttributes)
            {
                // From here the navigator sits on the attribute nodes, so it must return to the
                // element before the child pages are read.
                nav.MoveToFirstAttribute();
                do
                {
                    switch (nav.Name.ToUpperInvariant())
                    {
                        case "HEIGHT":
                            if (int.TryParse(nav.Value, out tempInt))
                                PadHeight = tempInt;
                            break;
                        case "WIDTH":
                            if (int.TryParse(nav.Value, out tempInt))
                                PadWidth = tempInt;
                            break;
                        case "STARTPAGE":
                            if (int.TryParse(nav.Value, out tempInt))
                                StartPage = tempInt;
                            break;
                        case "DESCRIPTION":
                            Description = nav.Value;
                            break;
                        case "USAGE":
                            Usage = nav.Value;
                            break;
                        case "CODE":
                            Code = nav.Value;
                            break;
                    }
                } while (nav.MoveToNextAttribute());
                nav.MoveToParent();//move back to the layout
            }

            // This checks the layout element only because MoveToParent above put the navigator
            // back on it.
            if (nav.HasChildren)
            {
                // Every child element becomes a page, whatever its name, and pages are added in
                // document order.
                XPathNodeIterator iterator = nav.SelectChildren(XPathNodeType.Element);
                while (iterator.MoveNext())
                {
                    // Each page receives this layout as its parent.
                    TouchPagePropertyBags.Add(new TouchPagePropertyBag(this, iterator.Current));
                }
            }
        }

        /// <summary>
        /// No range check is made, so zero or negative sizes are stored as given.
        /// </summary>
        public void SetGridSize(int width, int height)
        {
            PadWidth = width;
            PadHeight = height;
        }

        public Collection<TouchPagePropertyBag> TouchPagePropertyBags { get; private set; }

        public void ClearPages()
        {
            TouchPagePropertyBags.Clear();
        }

        /// <summary>
        /// The page is always appended, even if another page already uses the same index.
        /// </summary>
        public TouchPagePropertyBag CreatePage(int index)
        {
            TouchPagePropertyBag page = new TouchPagePropertyBag();
            page.Index = index;
            TouchPagePropertyBags.Add(page);
            return page;
        }

        /// <summary>
        /// A page that Contains already finds in the collection is not added a second time.
        /// </summary>
        public void AddPage(TouchPagePropertyBag page)
        {
            if (!TouchPagePropertyBags.Contains(page))
                TouchPagePropertyBags.Add(page);
        }

        public string Code { get; set; }
    }
}
