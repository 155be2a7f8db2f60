/*
 * The main window puts a browser over the whole form, with a bottom bar holding two buttons. The
 * first button hands the browser's current document to IEClass and runs Found on it. The second
 * button opens the Update dialog modally over this form.
 */
using System;
using System.Windows.Forms;

namespace NorvoVio.Master
{
    public class MainForm : Form
    {
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.Panel panButtons;
        private System.Windows.Forms.Button btnFound;
        private System.Windows.Forms.Button btnUpdate;

        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
        }

        private void btnFound_Click(object sender, EventArgs e)
        {
            IEClass ie = new IEClass();
            ie.webBrowser = webBrowser.Document;
            ie.Found();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            new Update().ShowDialog(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser is added first and the bottom panel second, so WinForms docks the panel
        /// first and the Fill browser takes only the space above it; swapping the two Add calls
        /// would let the panel cover the browser's bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.panButtons = new System.Windows.Forms.Panel();
            this.btnFound = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.panButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.TabIndex = 0;
            this.webBrowser.Url = new System.Uri("about:blank", System.UriKind.Absolute);
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.btnUpdate);
            this.panButtons.Controls.Add(this.btnFound);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(584, 40);
            this.panButtons.TabIndex = 1;
            // 
            // btnFound
            // 
            this.btnFound.Location = new System.Drawing.Point(365, 8);
            this.btnFound.Name = "btnFound";
            this.btnFound.Size = new System.Drawing.Size(100, 23);
            this.btnFound.TabIndex = 0;
            this.btnFound.Text = "检测修复";
            this.btnFound.UseVisualStyleBackColor = true;
            this.btnFound.Click += new System.EventHandler(this.btnFound_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(472, 8);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(100, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "更新升级";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.panButtons);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Master";
            this.panButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
