using Briradex.DynamicRetail;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Resources;
using System.Threading;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// The class name hides System.Windows.Forms.ListView, so the inner control and timer types are
    /// written fully qualified.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.ListView")]
    public class ListView : WinFormsControlAddInBase
    {
        System.Windows.Forms.ListView _ListView = new System.Windows.Forms.ListView();
        System.Windows.Forms.Timer _Timer = null;

        [ApplicationVisible]
        public void AddLine(string text, int color)
        {
            ListViewItem item = new ListViewItem();
            item.Text = text;
            // Only a positive color recolors the line and makes it bold; zero or negative keeps
            // the default look.
            if (color > 0)
            {
                item.ForeColor = General.ConvertColor(color);
                item.Font = new Font(item.Font.FontFamily.Name, item.Font.Size, System.Drawing.FontStyle.Bold);
            }
            _ListView.Items.Add(item);
            // Scrolls so the newest line stays in view.
            _ListView.EnsureVisible(item.Index);
        }

        [ApplicationVisible]
        public void Clear()
        {
            _ListView.Items.Clear();
        }

        protected override Control CreateControl()
        {
            // Details view shows text only through columns, so one headerless column carries every
            // line.
            _ListView.Columns.Add("");
            _ListView.Dock = DockStyle.Fill;
            _ListView.View = System.Windows.Forms.View.Details;
            _ListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
            _ListView.Resize += new EventHandler(_ListView_Resize);
            _ListView.HeaderStyle = ColumnHeaderStyle.None;
            // The upper bounds follow the screen: on a 1920 by 1080 screen, 0.85 and 0.8 give 1632
            // and 864.
            base.ApplySize(new DisplaySize(400, 800, Convert.ToInt32(General.ScreenWidth * 0.85)), new DisplaySize(300, 600, Convert.ToInt32(General.ScreenHeight * 0.8)));
            return _ListView;
        }

        void _ListView_Resize(object sender, EventArgs e)
        {
            // Keeps the single column just narrower than the control, leaving room for the
            // vertical scrollbar so no horizontal one appears.
            _ListView.Columns[0].Width = _ListView.Width - SystemInformation.VerticalScrollBarWidth - 5;
        }

        [ApplicationVisible]
        public void EnableTimer(int milliseconds)
        {
            // A timer from an earlier call is stopped, since DisableTimer reaches only the last one.
            if (_Timer != null) _Timer.Dispose();
            _Timer = new System.Windows.Forms.Timer();
            _Timer.Tick += new EventHandler(_Timer_Tick);
            _Timer.Interval = milliseconds;
            _Timer.Enabled = true;
        }

        void _Timer_Tick(object sender, EventArgs e)
        {
            // Ticks are forwarded only while the host has subscribed to Timer.
            if (this.Timer != null)
            {
                this.Timer(sender, e);
            }
        }

        [ApplicationVisible]
        public void DisableTimer()
        {
            // After this, EnableTimer builds a fresh timer for the next run.
            _Timer.Enabled = false;
            _Timer.Dispose();
        }

        [ApplicationVisible]
        public event EventHandler Timer;

    }
}
