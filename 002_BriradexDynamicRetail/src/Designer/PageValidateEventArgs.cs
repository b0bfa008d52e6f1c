using System;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// Asks the host to check a changed page setting. PropertyBag already holds the new value;
    /// a handler that sets Cancel refuses it, and the page then keeps its old value.
    /// </summary>
    [Serializable()]
    public class PageValidateEventArgs : EventArgs
    {
        public TouchPagePropertyBag PropertyBag { get; private set; }
        public string PropertyName { get; private set; }
        public bool Cancel { get; set; }

        public PageValidateEventArgs(TouchPagePropertyBag propertyBag, string propertyName)
        {
            this.PropertyBag = propertyBag;
            this.PropertyName = propertyName;
        }
    }
}
