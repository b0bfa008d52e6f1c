using System;

namespace Briradex.DynamicRetail.Designer
{
    /// <summary>
    /// Asks the host to check a changed button setting. PropertyBag already holds the new value;
    /// a handler that sets Cancel refuses it, and the button then keeps its old value.
    /// </summary>
    [Serializable()]
    public class ButtonValidateEventArgs : EventArgs
    {
        public TouchButtonPropertyBag PropertyBag { get; private set; }
        public string PropertyName { get; private set; }
        /// <summary>
        /// The setting's field id (see <see cref="TouchButton"/>); -99 for a drag ("Bounds").
        /// </summary>
        public Int32 FieldId { get; private set; }
        public bool Cancel { get; set; }

        public ButtonValidateEventArgs(TouchButtonPropertyBag propertyBag, string propertyName, Int32 fieldId)
        {
            this.PropertyBag = propertyBag;
            this.PropertyName = propertyName;
            this.FieldId = fieldId;
        }
    }
}
