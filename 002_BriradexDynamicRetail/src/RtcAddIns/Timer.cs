using System;
using System.Collections.Generic;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Invisible add-in: the empty control only anchors the load event and the named timers on the
    /// page.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.Timer")]
    public class Timer : WinFormsControlAddInBase
    {
        Control c = new Control();
        DispatcherTimer t = new DispatcherTimer();

        [ApplicationVisible]
        public event RoutedEventHandler LoadFinished;

        protected override Control CreateControl()
        {
            // One-shot 10 ms timer, so LoadFinished fires after the control is created and the
            // dispatcher runs.
            t.Interval = new TimeSpan(0, 0, 0, 0, 10);
            t.Tick+=new EventHandler(t_Tick);
            t.Start();
            return c;
        }

        public override bool AllowCaptionControl
        {
            get { return false; }
        }


        void t_Tick(object sender, EventArgs e)
        {
            // Stopped first so LoadFinished fires once.
            t.Stop();
            if (LoadFinished!=null)
            {
                LoadFinished(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Named timers keyed by name; 5 is only the initial capacity.
        /// </summary>
        Dictionary<string, System.Windows.Forms.Timer> AdditionalTimers = new Dictionary<string, System.Windows.Forms.Timer>(5);

        [ApplicationVisible]
        public bool SetTimer(string name, int milliSeconds, bool enabled)
        {
           // The first call with a name creates its timer; Tag carries the name back through
           // TimerElapsed.
           if(!AdditionalTimers.ContainsKey(name)) 
            {
                AdditionalTimers.Add(name, new System.Windows.Forms.Timer());
                AdditionalTimers[name].Tick += new EventHandler(AdditionalTimer_Tick);
                AdditionalTimers[name].Tag = name;
            }
            
            // Zero or negative keeps the current interval, which for a new timer is the WinForms
            // default of 100 ms.
            if (milliSeconds>0) AdditionalTimers[name].Interval = milliSeconds;
            AdditionalTimers[name].Enabled = enabled;
            // Returns the resulting enabled state.
            return AdditionalTimers[name].Enabled;
        }
        [ApplicationVisible]
        public bool RestartTimer(string name)
        {
            if (AdditionalTimers.ContainsKey(name))
            {
                // Stop and Start restart the countdown only for a running timer; a disabled timer
                // stays off, and an unknown name returns false.
                if (AdditionalTimers[name].Enabled)
                {
                    AdditionalTimers[name].Stop();
                    AdditionalTimers[name].Start();
                }
                return AdditionalTimers[name].Enabled;
            }
            else return false;        
        }

        [ApplicationVisible]
        public event EventHandler<TimerElapsedEventArgs> TimerElapsed;

        private void AdditionalTimer_Tick(object sender, EventArgs e)
        {
            // The sender is always a named timer whose Tag is its name.
            if (TimerElapsed != null) TimerElapsed(sender, new TimerElapsedEventArgs((sender as System.Windows.Forms.Timer).Tag as string));
        }

    }
}
