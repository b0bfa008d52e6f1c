using System;
using System.Windows.Forms.Integration;
using Briradex.DynamicRetail.PosForm;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;
using System.Windows.Forms;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Pages bind to the add-in by this export name, so renaming it breaks the binding on every
    /// page that uses it.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.AddIn.PosTableBox")]
    public class PosTableBox : WinFormsControlAddInBase
    {
        [ApplicationVisibleAttribute]
        public void AddTextColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddTextColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddDecimalColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddDecimalColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddBoolColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddBoolColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddDateColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddDateColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddIntegerColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddIntegerColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddButtonColumn(int columnIndex, string headerText, int width)
        {
            tablebox.AddButtonColumn(columnIndex, headerText, width);
        }

        [ApplicationVisibleAttribute]
        public void AddField(int columnIndex, object value)
        {
            tablebox.AddField(columnIndex, value);
        }

        [ApplicationVisibleAttribute]
        public void AddButton(int columnIndex, string text)
        {
            tablebox.AddButton(columnIndex,text);
        }

        [ApplicationVisibleAttribute]
        public int InsertRow()
        {
            return tablebox.InsertRow();
        }

        [ApplicationVisibleAttribute]
        public bool DeleteRow(int index)
        {
            return tablebox.DeleteRow(index);
        }

        [ApplicationVisibleAttribute]
        public bool DeleteAllRows()
        {
            return tablebox.DeleteAllRows();
        }

        [ApplicationVisibleAttribute]
        public bool ClearTable()
        {
            return tablebox.ClearTable();
        }

        [ApplicationVisibleAttribute]
        public int NumberOfRows
        {
            get
            {
                return tablebox.NumberOfRows;
            }
            set
            {
                tablebox.NumberOfRows = value;
            }

        }

        [ApplicationVisibleAttribute]
        public int SelectedIndex
        {
            get
            {
                return tablebox.SelectedIndex;
            }
            set
            {
                tablebox.SelectedIndex = value;
            }
        }

        [ApplicationVisibleAttribute]
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {

                visible = value;
            }
        }

        [ApplicationVisibleAttribute]
        public event EventHandler<Briradex.DynamicRetail.PosForm.ActionButtonEventArgs> OnIndexChanged;

        /// <summary>
        /// Created with the add-in rather than in CreateControl, so column and row calls made
        /// before the control is created still reach the table.
        /// </summary>
        private TableBox tablebox = new Briradex.DynamicRetail.PosForm.TableBox();
        private ElementHost _elementHost = null;

        [ApplicationVisibleAttribute]
        public event System.Windows.RoutedEventHandler LoadFinished;

        private bool visible = false;
        private bool inserting = false;
        private bool deleting = false;

        public bool Inserting
        {
            get
            {
                return inserting;
            }
            set
            {
                inserting = value;
            }
        }

        public bool Deleting
        {
            get
            {
                return deleting;
            }
            set
            {
                deleting = value;
            }
        }

        /// <summary>
        /// Without ApplicationVisible, this overload taking a Type can be called only from .NET
        /// code. Page code must use the typed column methods.
        /// </summary>
        public void AddColumn(int columnIndex, string headerText, int width, Type type)
        {
            tablebox.AddColumn(columnIndex, headerText, width, type);
        }


        /// <summary>
        /// The table is a WPF control, so an ElementHost wraps it for the WinForms host. The
        /// handlers are attached here, once per created control.
        /// </summary>
        protected override System.Windows.Forms.Control CreateControl()
        {
            _elementHost = new ElementHost();
            this._elementHost.SizeChanged += new System.EventHandler(this._elementHost_SizeChanged);
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Name = "Briradex.DynamicRetail_PosTableBox";
            this._elementHost.Child = this.tablebox;

            tablebox.OnSelectionChanged += new EventHandler<Briradex.DynamicRetail.PosForm.ActionButtonEventArgs>(tablebox_OnSelectionChanged);
            
            tablebox.Loaded += new System.Windows.RoutedEventHandler(tablebox_Loaded);
            return _elementHost;
        }

        void tablebox_OnSelectionChanged(object sender, ActionButtonEventArgs e)
        {
            // The check skips raising when nothing is subscribed. The sender passed on is the
            // inner table, not this add-in.
            if (OnIndexChanged != null)
            {
                OnIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Forwards the WPF Loaded event with its original routed arguments. Page code can wait for
        /// this before filling or selecting rows.
        /// </summary>
        void tablebox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (LoadFinished != null)
                LoadFinished(sender, e);
        }

        /// <summary>
        /// Docking fills the host, but the WPF child has its own Height and Width. They are copied
        /// over on every resize so the table follows its container.
        /// </summary>
        private void _elementHost_SizeChanged(object sender, EventArgs e)
        {
            tablebox.Height = _elementHost.Height;
            tablebox.Width = _elementHost.Width;
        }

        public override bool AllowCaptionControl { get { return false; } }

    }
}
