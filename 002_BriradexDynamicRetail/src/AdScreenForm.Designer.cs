namespace Briradex.DynamicRetail
{
    partial class AdScreenForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdScreenForm));
            this.LineDisplay = new System.Windows.Forms.Label();
            this.ImageBox = new System.Windows.Forms.PictureBox();
            this.ItemImageBox = new System.Windows.Forms.PictureBox();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.ImageBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemImageBox)).BeginInit();
            this.SuspendLayout();
            // 
            // LineDisplay
            // 
            this.LineDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LineDisplay.BackColor = System.Drawing.Color.LightGray;
            this.LineDisplay.Cursor = System.Windows.Forms.Cursors.No;
            this.LineDisplay.Enabled = false;
            this.LineDisplay.Font = new System.Drawing.Font("Lucida Console", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LineDisplay.Location = new System.Drawing.Point(12, 12);
            this.LineDisplay.Name = "LineDisplay";
            this.LineDisplay.Size = new System.Drawing.Size(771, 220);
            this.LineDisplay.TabIndex = 0;
            // 
            // ImageBox
            // 
            this.ImageBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImageBox.Location = new System.Drawing.Point(0, 0);
            this.ImageBox.Name = "ImageBox";
            this.ImageBox.Size = new System.Drawing.Size(795, 335);
            this.ImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ImageBox.TabIndex = 1;
            this.ImageBox.TabStop = false;
            // 
            // ItemImageBox
            // 
            this.ItemImageBox.InitialImage = global::Briradex.DynamicRetail.Properties.Resources.White_Ananas;
            this.ItemImageBox.Location = new System.Drawing.Point(479, 140);
            this.ItemImageBox.Name = "ItemImageBox";
            this.ItemImageBox.Size = new System.Drawing.Size(100, 50);
            this.ItemImageBox.TabIndex = 2;
            this.ItemImageBox.TabStop = false;
            this.ItemImageBox.Visible = false;
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(44, 35);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(250, 250);
            this.webBrowser.TabIndex = 3;
            this.webBrowser.Visible = false;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // AdScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(795, 335);
            this.ControlBox = false;
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.ItemImageBox);
            this.Controls.Add(this.ImageBox);
            this.Controls.Add(this.LineDisplay);
            this.Enabled = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AdScreenForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.ImageBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemImageBox)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label LineDisplay;
        private System.Windows.Forms.PictureBox ImageBox;
        private System.Windows.Forms.PictureBox ItemImageBox;
        private System.Windows.Forms.WebBrowser webBrowser;
    }
}
