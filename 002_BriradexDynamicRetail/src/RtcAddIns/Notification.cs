namespace Briradex.DynamicRetail.RtcAddIns
{
    using Microsoft.Dynamics.Framework.UI.Extensibility;
    using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
    using System;
    using System.Windows.Forms;
    using System.Windows.Threading;

    /// <summary>
    /// Relays messages between user sessions; all instances share one static Notificator.
    /// </summary>
    [ControlAddInExportAttribute("Briradex.DynamicRetail.AddIn.Notification")]
    public class Notification : WinFormsControlAddInBase
    {
        #region controls
        private System.Windows.Forms.Control _control = new System.Windows.Forms.Control();
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Static, so every add-in instance in the client process uses the same registrations.
        /// </summary>
        private static Notificator _notificator = new Notificator();
        #endregion

        #region Properties
        [ApplicationVisible]
        public string LastErrorText { get; private set; }
        #endregion

        #region Event handling
        [ApplicationVisible]
        public event System.Windows.RoutedEventHandler LoadFinished;

        [ApplicationVisible]
        public event EventHandler<MessageEventArgs> MessageReceived;
        #endregion

        #region Overrides
        protected override Control CreateControl()
        {
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
            // Each created control adds a handler to the shared notificator and none is removed
            // here.
            _notificator.MessageEvent += new EventHandler<MessageEventArgs>(_notificator_MessageEvent);
            return _control;
        }
        #endregion

        #region Notification
        void _notificator_MessageEvent(object sender, MessageEventArgs e)
        {
            if (MessageReceived != null)
            {
                try
                {
                    // Handler exceptions are shown and stored so they do not reach the
                    // notificator.
                    MessageReceived(sender, e);
                }
                catch (Exception ex)
                {
                    General.ShowMessage(ex);
                    this.LastErrorText = ex.Message;
                }
            }

        }

        
        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region timer

        private void _timer_Tick(object sender, EventArgs e)
        {

            // Stops after the first tick, so LoadFinished fires once about 10 ms after creation.
            _timer.Stop();
            if (LoadFinished != null) LoadFinished(this, new System.Windows.RoutedEventArgs());
        }
        #endregion
        #region methods

        [ApplicationVisible]
        public int RegisterEvent(int sessionId)
        {
            // 0 is returned when there is no control; the id from the notificator is returned
            // otherwise.
            if (this._control != null)
                return _notificator.RegisterEvent(sessionId);
            else
                return 0;
        }

        [ApplicationVisible]
        public void UnregisterEvent(int sessionId)
        {
            if (this._control != null)
                _notificator.UnregisterEvent(sessionId);
        }

        [ApplicationVisible]
        public void Notify(int sessionId, string messageText)
        {
            if (this._control != null)
                _notificator.Notify(sessionId, messageText);
        }
        
        #endregion

    }
}
