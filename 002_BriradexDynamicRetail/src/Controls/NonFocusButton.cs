using System.Windows.Forms;
using System.Drawing;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// A button with no focus
    /// </summary>
    public class NonFocusButton : Button
    {
        /// <summary>
        /// This control can be uniquely identified by an Integer.
        /// </summary>
        public int Id
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// -1 is the value before any caller assigns an identifier, so it can mark a button that
        /// has none yet.
        /// </summary>
        private int _ID = -1;
        private bool _selectable = false;

        public NonFocusButton()
        {
            // Turning off Selectable keeps the button from taking keyboard focus when it is
            // clicked or tabbed to.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackgroundImageLayout = ImageLayout.Stretch;
            TextAlign = ContentAlignment.MiddleCenter;
            FlatAppearance.BorderSize = 0;
        }

        public bool Selectable
        {
            get
            {
                return _selectable;
            }
            set
            {
                _selectable = value;
            }
        }

        /// <summary>
        /// A lone "&amp;" would be read as a mnemonic prefix and not drawn, so it is stored as
        /// "&amp;&amp;" and given back as "&amp;".
        /// </summary>
        new public string Text
        {
            get
            {
                // Only the exact "&&" is mapped back, so longer texts come back as stored.
                if (base.Text == "&&") return "&";
                else return base.Text;
            }
            set
            {
                if (value == "&") base.Text = "&&";
                else base.Text = value;
            }
        }
    }

}
