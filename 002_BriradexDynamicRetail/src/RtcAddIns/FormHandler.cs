namespace Briradex.DynamicRetail.RtcAddIns
{
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System;
    using System.Windows.Forms;
    using System.Windows.Threading;

    /// <summary>
    /// Gives page code control over the hosting window's state, border, size and position once the
    /// form is found.
    /// </summary>
    [ControlAddInExportAttribute("Briradex.DynamicRetail.AddIn.FormHandler")]
    public class FormHandler : Microsoft.Dynamics.Framework.UI.Extensibility.WinForms.WinFormsControlAddInBase
    {
        #region controls
        private System.Windows.Forms.Control _control = new System.Windows.Forms.Control();
        private DispatcherTimer _timer = new DispatcherTimer();
        private System.Windows.Forms.Form _form;
        #endregion

        #region Properties
        public string LastErrorText { get; private set; }
        #endregion

        #region Event handling
        [ApplicationVisible]
        public event System.Windows.RoutedEventHandler LoadFinished;
        #endregion

        #region Overrides
        protected override Control CreateControl()
        {
            // The placeholder control is not on a form at creation time, so the form is polled
            // every 10 ms.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
            return _control;
        }

        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        #endregion

        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                 _form = _control.FindForm();
                // Polling stops on the first tick that finds a form; LoadFinished marks the point
                // after which the window methods below can be used.
                if (_form != null)
                {
                    _timer.Stop();
                    if (LoadFinished != null) LoadFinished(this, new System.Windows.RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and kept in LastErrorText instead of escaping the timer tick.
                General.ShowMessage(ex);
                this.LastErrorText = ex.Message;
            }
        }

        [ApplicationVisible]
        public void HideActions(Boolean hideCommandButtons)
        {
            // Needs _form, so it must run after LoadFinished; the first child of the form is taken
            // as the page's root container.
            Control rootContainer = this._form.Controls[0];
            if (rootContainer != null)
            {
                
                foreach (Control layoutPlaceholder in rootContainer.Controls)
                {
                    // Matches client-internal types by full name, so a change to those type names
                    // disables hiding without any error.
                    if (layoutPlaceholder.GetType().ToString() == "Microsoft.Dynamics.Framework.UI.WinForms.LayoutPlaceholder")
                    {
                        foreach (Control container in layoutPlaceholder.Controls)
                        {
                            string controlType = container.GetType().ToString();
                            if (controlType != "Microsoft.Dynamics.Framework.UI.WinForms.LayoutPlaceholder")
                            {                                
                                // Hides every non-placeholder container; the ActionBar stays
                                // visible only when hideCommandButtons is false.
                                if (hideCommandButtons || !hideCommandButtons && controlType != "Microsoft.Dynamics.Framework.UI.WinForms.ActionBar")
                                    container.Visible = false;
                            }
                        }
                    }
                }
            }

        }

        [ApplicationVisible]
        public void FitToContent()
        {
            // GrowOnly lets the window expand to fit its content but never shrink below its
            // current size.
            this._form.AutoSizeMode = AutoSizeMode.GrowOnly;
            this._form.AutoSize = true;
        }

        [ApplicationVisible]
        public FormWindowState Maximize()
        {
            this._form.WindowState = FormWindowState.Maximized;
            return this._form.WindowState;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderFixed3D()
        {
            this._form.FormBorderStyle = FormBorderStyle.Fixed3D;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderFixedDialog()
        {
            this._form.FormBorderStyle = FormBorderStyle.FixedDialog;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderFixedSingle()
        {
            this._form.FormBorderStyle = FormBorderStyle.FixedSingle;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderFixedToolWindow()
        {
            this._form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderNone()
        {
            this._form.FormBorderStyle = FormBorderStyle.None;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderSizable()
        {
            this._form.FormBorderStyle = FormBorderStyle.Sizable;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormBorderStyle SetBorderSizableToolWindow()
        {
            this._form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            return this._form.FormBorderStyle;
        }

        [ApplicationVisible]
        public FormWindowState Minimize()
        {
            this._form.WindowState = FormWindowState.Minimized;
            return this._form.WindowState;
        }

        [ApplicationVisible]
        public FormWindowState Normalize()
        {
            this._form.WindowState = FormWindowState.Normal;
            return this._form.WindowState;
        }

        [ApplicationVisible]
        public void SetSize(Int32 width, Int32 height)
        {
            this._form.Width = width;
            this._form.Height = height;
        }

        [ApplicationVisible]
        public void SetPosition(Int32 left, Int32 top)
        {
            this._form.Left = left;
            this._form.Top = top;
        }

        [ApplicationVisible]
        public void CenterScreen()
        {
            // Centers on the screen size from General, not the working area of the monitor that
            // holds the form.
            this._form.Left = (General.ScreenWidth - this._form.Width) / 2;
            this._form.Top = (General.ScreenHeight - this._form.Height) / 2;
        }

        [ApplicationVisible]
        public int MaxScreenWidth
        {
            get
            {
                // -1 is returned when the screen cannot be determined, for example before the form
                // is found.
                Int32 width = -1;
                try
                {
                    width = System.Windows.Forms.Screen.FromControl(this._form).WorkingArea.Width;
                }
                catch
                {
                }
                return width;

            }
        }

        [ApplicationVisible]
        public int MaxScreenHeight
        {
            get
            {
                Int32 height = -1;
                try
                {
                    height = System.Windows.Forms.Screen.FromControl(this._form).WorkingArea.Height;
                }
                catch
                {
                }
                return height;
            }
        }

        [ApplicationVisible]
        public Form Form
        {
            get
            {
                return _form;
            }
        }
        
    }
}
