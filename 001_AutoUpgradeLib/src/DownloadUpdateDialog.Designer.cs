using System.ComponentModel;
using System.Windows.Forms;

namespace AutoUpgradeLib
{
    partial class DownloadUpdateDialog
    {
        private IContainer components = null;

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelInformation;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Panel panel_ProgressBar_background;
        private System.Windows.Forms.Panel panel_prgrassbar_current;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadUpdateDialog));
            progressBar = new System.Windows.Forms.ProgressBar();
            labelInformation = new System.Windows.Forms.Label();
            button_close = new System.Windows.Forms.Button();
            panel_ProgressBar_background = new System.Windows.Forms.Panel();
            panel_prgrassbar_current = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // progressBar
            //
            //위치 크기조정
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(175, 168, 152);
            resources.ApplyResources(this.progressBar, "progressBar");

            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.Value = 50;
            //
            // labelInformation
            //
            resources.ApplyResources(this.labelInformation, "labelInformation");
            this.labelInformation.BackColor = System.Drawing.Color.Transparent;
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            // button_close
            //
            this.button_close.BackColor = System.Drawing.Color.Transparent;
            button_close.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.Close_button_normal1;
            resources.ApplyResources(this.button_close, "button_close");
            this.button_close.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_close.FlatAppearance.BorderSize = 0;
            this.button_close.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_close.Name = "button_close";
            this.button_close.TabStop = false;
            this.button_close.UseVisualStyleBackColor = false;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            this.button_close.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_close_MouseDown);
            this.button_close.MouseEnter += new System.EventHandler(this.button_close_MouseEnter);
            this.button_close.MouseLeave += new System.EventHandler(this.button_close_MouseLeave);
            // 
            // panel_ProgressBar_background
            // 
            this.panel_ProgressBar_background.BackColor = System.Drawing.Color.Transparent;
            this.panel_ProgressBar_background.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.Downloading_background_bar;
            resources.ApplyResources(this.panel_ProgressBar_background, "panel_ProgressBar_background");
            this.panel_ProgressBar_background.Name = "panel_ProgressBar_background";
            // 
            // panel_prgrassbar_current
            // 
            this.panel_prgrassbar_current.BackColor = System.Drawing.Color.Transparent;
            this.panel_prgrassbar_current.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.Downloading_bar;
            resources.ApplyResources(this.panel_prgrassbar_current, "panel_prgrassbar_current");
            this.panel_prgrassbar_current.Name = "panel_prgrassbar_current";
            //
            // DownloadUpdateDialog
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(21, 21, 21);
            this.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.Downloading_background;
            this.Controls.Add(panel_prgrassbar_current);
            this.Controls.Add(panel_ProgressBar_background);
            this.Controls.Add(button_close);
            this.Controls.Add(this.labelInformation);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadUpdateDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadUpdateDialog_FormClosing);
            Load += new System.EventHandler(this.DownloadUpdateDialogLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
