// Stand-in for the host client that loads the control add-ins: not the host's own code, only the
// members that Briradex.DynamicRetail uses, so that the add-ins build and run without the host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Dynamics.Framework.UI.Extensibility.WinForms
{
    /// <summary>The arguments of an event that an add-in raises towards the host.</summary>
    public class ControlAddInEventArgs : EventArgs
    {
        public ControlAddInEventArgs(int index, string data)
        {
            Index = index;
            Data = data;
        }

        public int Index { get; private set; }

        public string Data { get; private set; }
    }

    /// <summary>A Windows Forms add-in: the host asks it once for its control and shows that.</summary>
    public abstract class WinFormsControlAddInBase
    {
        private Control control;
        private DisplaySize width;
        private DisplaySize height;

        /// <summary>Raised by RaiseControlAddInEvent; the host hooks it.</summary>
        public event EventHandler<ControlAddInEventArgs> ControlAddInEvent;

        /// <summary>The add-in's control, created through CreateControl on first use.</summary>
        public Control Control
        {
            get
            {
                if (control == null)
                {
                    control = CreateControl();
                    ApplySizes();
                    OnInitialize();
                }
                return control;
            }
        }

        public virtual bool AllowCaptionControl
        {
            get { return true; }
        }

        protected abstract Control CreateControl();

        /// <summary>Sets the control's size and bounds; a null dimension stays as it is.</summary>
        protected void ApplySize(DisplaySize width, DisplaySize height)
        {
            if (width != null)
                this.width = width;
            if (height != null)
                this.height = height;
            ApplySizes();
        }

        private void ApplySizes()
        {
            if (control == null)
                return;
            if (width != null)
            {
                control.MinimumSize = new Size(width.Minimum, control.MinimumSize.Height);
                control.MaximumSize = new Size(width.Maximum, control.MaximumSize.Height);
                control.Width = width.Desired;
            }
            if (height != null)
            {
                control.MinimumSize = new Size(control.MinimumSize.Width, height.Minimum);
                control.MaximumSize = new Size(control.MaximumSize.Width, height.Maximum);
                control.Height = height.Desired;
            }
        }

        protected void RaiseControlAddInEvent(int index, string data)
        {
            if (ControlAddInEvent != null)
                ControlAddInEvent(this, new ControlAddInEventArgs(index, data));
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnVisibleChanged(bool visible)
        {
        }

        protected virtual void OnCaptionChanged(string caption)
        {
        }

        protected virtual void OnEditableChanged(bool editable)
        {
        }

        protected virtual void OnEnabledChanged(bool enabled)
        {
        }

        protected virtual void OnStyleChanged(Style style)
        {
        }
    }

    /// <summary>An add-in whose field value is a string.</summary>
    public abstract class StringControlAddInBase : WinFormsControlAddInBase, IValueControlAddInDefinition<string>
    {
        private string value;

        public virtual string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public virtual bool HasValueChanged
        {
            get { return false; }
        }
    }
}
