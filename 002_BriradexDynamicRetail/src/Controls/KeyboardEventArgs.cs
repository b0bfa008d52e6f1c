using System;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// Carries a released key and the Shift, Ctrl and Alt states that went with it to the host.
    /// </summary>
    [Serializable]
    public class KeyboardEventArgs : EventArgs
    {
        /// <summary>Gets the name of the key.</summary>
        public string Key { get; private set; }

        /// <summary>Gets whether Shift was down.</summary>
        public bool Shift { get; private set; }

        /// <summary>Gets whether Ctrl was down.</summary>
        public bool Ctrl { get; private set; }

        /// <summary>Gets whether Alt was down.</summary>
        public bool Alt { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="KeyboardEventArgs" /> class.</summary>
        public KeyboardEventArgs(string key, bool shift, bool ctrl, bool alt)
        {
            this.Key = key;
            this.Shift = shift;
            this.Ctrl = ctrl;
            this.Alt = alt;
        }
    }
}
