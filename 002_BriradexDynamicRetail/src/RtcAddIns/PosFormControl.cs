using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System.Windows.Forms.Integration;
using Briradex.DynamicRetail.PosForm;
using System.Windows.Controls;
using System.Windows;
using System;
using Briradex.DynamicRetail.PosDevices;
using System.Windows.Threading;
using Briradex.DynamicRetail.Controls;
using System.Windows.Input;
using Briradex.DynamicRetail.Designer;
using System.Collections.Generic;
using System.Windows.Documents;

namespace Briradex.DynamicRetail.RtcAddIns
{
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.PosFormControl")]
    public class PosFormControl : WinFormsControlAddInBase
    {
        private ElementHost _elementHost = null;
        private PosForm.PosFormControl _PosFormControl = null;
        DispatcherTimer t = new DispatcherTimer();
        /// <summary>
        /// Named timers created on demand by SetTimer. The capacity of 5 is only an initial size,
        /// not a limit.
        /// </summary>
        Dictionary<string, System.Windows.Forms.Timer> AdditionalTimers = new Dictionary<string, System.Windows.Forms.Timer>(5);
        /// <summary>
        /// Modifier states kept between key events so that KeyUp can report them to the host.
        /// </summary>
        bool Shift = false;
        bool Ctrl = false;
        bool Alt = false;

        /// <summary>
        /// Raised once, after the host window has been maximized and its surrounding controls
        /// hidden, with this add-in as sender.
        /// </summary>
        [ApplicationVisible]
        public event RoutedEventHandler LoadFinished;
        [ApplicationVisible]
        public event EventHandler<Briradex.DynamicRetail.Controls.KeyboardEventArgs> KeyUp;
        [ApplicationVisible]
        public event EventHandler<ActionButtonEventArgs> ActionButtonClick;
        [ApplicationVisible]
        public event EventHandler<ContextMenuClickEventArgs> ContextMenuClick;
        [ApplicationVisible]
        public event EventHandler<TimerElapsedEventArgs> TimerElapsed;
        
        [ApplicationVisible]
        public string LastErrorText { get; private set; }

        
        /// <summary>
        /// Creates at most one timer per name and reuses it on later calls. The name is stored in
        /// Tag so the shared Tick handler can report which timer fired. A null name throws from the
        /// dictionary, and Windows Forms rejects an interval of zero or less.
        /// </summary>
        [ApplicationVisible]
        public bool SetTimer(string name, int interval, bool enabled)
        {
            if (!AdditionalTimers.ContainsKey(name))
            {
                AdditionalTimers.Add(name, new System.Windows.Forms.Timer());
                AdditionalTimers[name].Tick += new EventHandler(AdditionalTimer_Tick);
                AdditionalTimers[name].Tag = name;
            }

            AdditionalTimers[name].Interval = interval;
            AdditionalTimers[name].Enabled = enabled;

            // Returns the state just set, so the caller can confirm the timer is running.
            return AdditionalTimers[name].Enabled;
        }

        /// <summary>
        /// Stop followed by Start restarts the countdown from the full interval. A disabled timer
        /// is left stopped, and an unknown name returns false without creating anything.
        /// </summary>
        [ApplicationVisible]
        public bool RestartTimer(string name)
        {
            if (AdditionalTimers.ContainsKey(name))
            {
                if (AdditionalTimers[name].Enabled)
                {
                    AdditionalTimers[name].Stop();
                    AdditionalTimers[name].Start();
                }

                return AdditionalTimers[name].Enabled;
            }
            else
                return false;

        }

        void AdditionalTimer_Tick(object sender, EventArgs e)
        {
            if (TimerElapsed != null)
                TimerElapsed(sender, new TimerElapsedEventArgs((sender as System.Windows.Forms.Timer).Tag as string));
        }

        protected override System.Windows.Forms.Control CreateControl()
        {
            _elementHost = new ElementHost();
            _elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            _PosFormControl = new PosForm.PosFormControl();
            _elementHost.Child = _PosFormControl;

            _PosFormControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _PosFormControl.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            _PosFormControl.KeyUp += new System.Windows.Input.KeyEventHandler(_PosFormControl_KeyUp);
            _PosFormControl.KeyDown += new System.Windows.Input.KeyEventHandler(_PosFormControl_KeyDown);
            // Stays hidden until InitializeForm has loaded a layout. Hidden, unlike Collapsed,
            // still reserves the control's layout space.
            _PosFormControl.Visibility = Visibility.Hidden;
            _PosFormControl.PosButtonClick += new EventHandler<TouchButtonEventArgs>(_PosFormControl_PosButtonClick);
            _PosFormControl.TableBoxSelectionChanged += new EventHandler<ActionButtonEventArgs>(_PosFormControl_TableBoxSelectionChanged);
            _PosFormControl.OnActionButtonClicked += new EventHandler<ActionButtonEventArgs>(_PosFormControl_OnActionButtonClicked);

            // A 10 ms interval so the window styling in t_Tick is applied almost as soon as the
            // host form becomes active.
            t.Interval = new TimeSpan(0, 0, 0, 0, 10);
            t.Tick += new EventHandler(t_Tick);
            t.Start();

            return _elementHost;
        }

        void _PosFormControl_OnActionButtonClicked(object sender, ActionButtonEventArgs e)
        {
            if (ActionButtonClick != null)
                ActionButtonClick(sender, e);
        }

        void _PosFormControl_TableBoxSelectionChanged(object sender, ActionButtonEventArgs e)
        {
            if (TableBoxSelectionChanged != null)
                TableBoxSelectionChanged(sender, e);
        }

        void _PosFormControl_PosButtonClick(object sender, TouchButtonEventArgs e)
        {
            if (ClickButton != null)
            {
                ClickButton(sender, e);
            }
        }

        /// <summary>
        /// Runs every 10 ms from CreateControl until Form.ActiveForm is non-null. An exception
        /// thrown before t.Stop leaves the timer running, so the whole attempt repeats on the next
        /// tick and the message is shown again.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Form frm = System.Windows.Forms.Form.ActiveForm;
                if (frm != null)
                {
                    // Polling stops only once an active form exists, so this styling and
                    // LoadFinished happen once, after the host window has appeared.
                    frm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    frm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                    // Indexing an empty Controls collection throws, which lands in the catch below
                    // and is retried on the next tick.
                    System.Windows.Forms.Control rootContainer = frm.Controls[0];
                    if (rootContainer != null)
                    {
                        foreach (System.Windows.Forms.Control placeholder in rootContainer.Controls)
                            if (placeholder.GetType().ToString() == "Microsoft.Dynamics.Framework.UI.WinForms.LayoutPlaceholder")
                            {
                                placeholder.BackColor = System.Drawing.Color.Black;
                                foreach (System.Windows.Forms.Control child in placeholder.Controls)
                                    if (child.GetType().ToString() != "Microsoft.Dynamics.Framework.UI.WinForms.LayoutPlaceholder")
                                    {
                                        // Hides every non-placeholder child of each placeholder,
                                        // which leaves only the nested placeholders, including the
                                        // one holding this add-in.
                                        child.Visible = false;
                                    }
                            }
                    }
                    t.Stop();
                    if (LoadFinished != null)
                        LoadFinished(this, new RoutedEventArgs());
                }
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                LastErrorText = ex.Message;
            }
        }

        void _PosFormControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (KeyUp != null)
            {
                // Modifier flags are read before SetKeyStates updates them. Releasing Shift
                // therefore reports Shift = true, and the next key up after it reports false.
                Briradex.DynamicRetail.Controls.KeyboardEventArgs args = new Briradex.DynamicRetail.Controls.KeyboardEventArgs(e.Key.ToString(), Shift, Ctrl, Alt);
                KeyUp(sender, args);
            }
            SetKeyStates(e);
        }

        void _PosFormControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            SetKeyStates(e);
        }

        /// <summary>
        /// Tracks modifiers from key events on this control only. A modifier released while focus
        /// is elsewhere keeps its last state until it is pressed again here.
        /// </summary>
        void SetKeyStates(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                Shift = e.IsDown;

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                Ctrl = e.IsDown;

            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
                Alt = e.IsDown;
        }

        [ApplicationVisible]
        public event EventHandler PosClosed;
        [ApplicationVisible]
        public event EventHandler<ActionButtonEventArgs> TableBoxSelectionChanged;
        [ApplicationVisible]
        public event EventHandler<TouchButtonEventArgs> ClickButton;
        [ApplicationVisible]
        public event EventHandler LinkLabelClicked;
        [ApplicationVisible]
        public event EventHandler<ValidateFieldEventArgs> ValidateMessageField;
        [ApplicationVisible]
        public event EventHandler<DataReceivedEventArgs> ScanBoxValidate;

        /// <summary>
        /// The FactBox, ScanBox and message events below are attached only here, so they do not
        /// fire before a layout is loaded. Each further call attaches the handlers again, and every
        /// event is then raised once per call.
        /// </summary>
        [ApplicationVisible]
        public void InitializeForm(string xmlLayout)
        {
            // The fact boxes and scan box used below come from the loaded layout, so they are read
            // only after this call.
            _PosFormControl.LoadXmlLayout(xmlLayout);
            _PosFormControl.Visibility = Visibility.Visible;

            // Attach FactBox events
            this.HeaderFactBox.LinkLabelClicked += new RoutedEventHandler(FactBox_LinkLabelClicked);
            this.LineFactBox.LinkLabelClicked += new RoutedEventHandler(FactBox_LinkLabelClicked);
            this.TotalFactBox.LinkLabelClicked += new RoutedEventHandler(FactBox_LinkLabelClicked);

            // Atach scanbox events
            this.ScanBox.OnValidate += new EventHandler<DataReceivedEventArgs>(ScanBox_OnValidate);

            // Attach Yes/No dialog event
            this._PosFormControl.ClickMessageButton += new EventHandler<DataReceivedEventArgs>(_PosFormControl_ClickMessageButton);

            // Attach MessageFactBox events
            this._PosFormControl.MessageFactBox.FieldValidate += new EventHandler<ValidateFieldEventArgs>(MessageFactBox_FieldValidate);

            this._PosFormControl.ContextMenuClicked += new EventHandler<ContextMenuClickEventArgs>(_PosFormControl_ContextMenuClick);
        }

        void _PosFormControl_ContextMenuClick(object sender, ContextMenuClickEventArgs e)
        {
            if (ContextMenuClick != null)
                ContextMenuClick(sender, e);
        }

        void MessageFactBox_FieldValidate(object sender, ValidateFieldEventArgs e)
        {
            if (ValidateMessageField != null)
                ValidateMessageField(sender, e);
        }

        void _PosFormControl_ClickMessageButton(object sender, DataReceivedEventArgs e)
        {
            if (ClickMessageButton != null)
                ClickMessageButton(sender, e);
        }

        void ScanBox_OnValidate(object sender, DataReceivedEventArgs e)
        {
            if (ScanBoxValidate != null)
                ScanBoxValidate(sender, e);
        }

        /// <summary>
        /// The host receives the hyperlink's Name as sender instead of the control. Clicks from any
        /// other element type are dropped.
        /// </summary>
        void FactBox_LinkLabelClicked(object sender, RoutedEventArgs e)
        {
            if (LinkLabelClicked != null)
            {
                Hyperlink hyperlink = sender as Hyperlink;
                if (hyperlink != null)
                {
                    LinkLabelClicked(hyperlink.Name, e);
                }
            }
        }

        /// <summary>
        /// Returning false keeps the host from drawing a caption for this add-in.
        /// </summary>
        public override bool AllowCaptionControl { get { return false; } }


        /// <summary>
        /// Throws if the layout has not produced a scan box or its entry box. Otherwise it returns
        /// whether keyboard focus actually moved to the entry box.
        /// </summary>
        [ApplicationVisible]
        public bool ActivateScanBox()
        {
            if (this.ScanBox == null) throw new NullReferenceException("Scanbox is not initialized");

            System.Windows.Controls.TextBox txtBox = this.ScanBox.DataEntry;
            if (txtBox == null) throw new NullReferenceException("DataEntryBox is not initialized");

            return txtBox.Focus();
        }


        [ApplicationVisible]
        public bool LoadPage(PosTouchPanel panel, string layout, int pageIndex)
        {
            return _PosFormControl.LoadPage(panel, layout, pageIndex);
        }

        [ApplicationVisible]
        public PosButton SetButtonVisibility(PosTouchPanel panel, string layout, int pageIndex, int buttonIndex, bool visibility)
        {
            return _PosFormControl.SetButtonVisibility(panel, layout, pageIndex, buttonIndex, visibility);
        }

        [ApplicationVisible]
        public bool Confirm(string content, string yesButtonContent, string noButtonContent)
        {
            return _PosFormControl.Confirm(content, yesButtonContent, noButtonContent);
        }

        [ApplicationVisible]
        public bool Message(string content, string okButtonContent)
        {
            return _PosFormControl.Message(content, okButtonContent);
        }

        [ApplicationVisible]
        public event EventHandler<DataReceivedEventArgs> ClickMessageButton;

        [ApplicationVisible]
        public void CancelMessage()
        {
            _PosFormControl.CancelMessage();
        }

        /// <summary>
        /// Dismisses any open message through CancelMessage.
        /// </summary>
        [ApplicationVisible]
        public void ClosePosWindow()
        {
            CancelMessage();
        }



        [ApplicationVisible]
        public FactBox HeaderFactBox
        {
            get
            {
                return _PosFormControl.HeaderFactBox;
            }
        }

        [ApplicationVisible]
        public ScanBox ScanBox
        {
            get
            {
                return _PosFormControl.ScanBox;
            }
        }

        [ApplicationVisible]
        public Grid TouchArea
        {
            get
            {
                return _PosFormControl.TouchArea;
            }
        }

        [ApplicationVisible]
        public bool InitializeHeaderFactBox(string xamlContent)
        {
            // The fact box Initialize and Update methods require InitializeForm to have run first,
            // since the boxes come from the loaded layout.
            return HeaderFactBox.InitializeFactBox(xamlContent);
        }

        [ApplicationVisible]
        public bool UpdateHeaderFactBoxField(string fieldName, object value)
        {
            return HeaderFactBox.UpdateField(fieldName, value);
        }

        [ApplicationVisible]
        public FactBox LineFactBox
        {
            get
            {
                return _PosFormControl.LineFactBox;
            }
        }

        [ApplicationVisible]
        public bool InitializeLineFactBox(string xamlContent)
        {
            return LineFactBox.InitializeFactBox(xamlContent);
        }

        [ApplicationVisible]
        public FactBox TotalFactBox
        {
            get
            {
                return _PosFormControl.TotalFactBox;
            }
        }

        [ApplicationVisible]
        public bool InitializeTotalFactBox(string xamlContent)
        {
            return TotalFactBox.InitializeFactBox(xamlContent);
        }

        [ApplicationVisible]
        public StatusBarControl StatusBar
        {
            get
            {
                return _PosFormControl.StatusBar;
            }
        }

        [ApplicationVisible]
        public TableBox ListView
        {
            get
            {
                return _PosFormControl.TableBox;
            }
        }

        [ApplicationVisible]
        public PosForm.PosFormControl PosForm
        {
            get
            {
                return _PosFormControl;
            }
        }

        [ApplicationVisible]
        public void UpdateItemImage(string base64Image)
        {
            _PosFormControl.UpdateItemImage(base64Image);
        }

        [ApplicationVisible]
        public void UpdateLogo(string base64Image)
        {
            _PosFormControl.UpdateLogoImage(base64Image);
        }
    }
}
