namespace AutoUpgradeLib
{
    partial class UpdateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.labelUpdate = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.button_NoUpdate = new System.Windows.Forms.Button();
            this.button_close = new System.Windows.Forms.Button();
            this.buttonSkip = new System.Windows.Forms.Button();
            this.buttonNoUpdate_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelUpdate
            // 
            resources.ApplyResources(this.labelUpdate, "labelUpdate");
            this.labelUpdate.BackColor = System.Drawing.Color.Transparent;
            this.labelUpdate.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelUpdate.Name = "labelUpdate";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.labelDescription.Name = "labelDescription";
            // 
            // button_NoUpdate
            // 
            this.button_NoUpdate.BackColor = System.Drawing.Color.Transparent;
            this.button_NoUpdate.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.button_ok_nomal;
            resources.ApplyResources(this.button_NoUpdate, "button_NoUpdate");
            this.button_NoUpdate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_NoUpdate.FlatAppearance.BorderSize = 0;
            this.button_NoUpdate.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.button_NoUpdate.Name = "button_NoUpdate";
            this.button_NoUpdate.TabStop = false;
            this.button_NoUpdate.UseVisualStyleBackColor = false;
            this.button_NoUpdate.Click += new System.EventHandler(this.ButtonRemindLaterClick);
            this.button_NoUpdate.Click += new System.EventHandler(this.button_NoUpdate_Click);
            this.button_NoUpdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_NoUpdate_MouseDown);
            this.button_NoUpdate.MouseEnter += new System.EventHandler(this.button_NoUpdate_MouseEnter);
            this.button_NoUpdate.MouseLeave += new System.EventHandler(this.button_NoUpdate_MouseLeave);
            // 
            // button_close
            // 
            this.button_close.BackColor = System.Drawing.Color.Transparent;
            this.button_close.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.Close_button_normal1;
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
            // buttonSkip
            // 
            this.buttonSkip.DialogResult = System.Windows.Forms.DialogResult.Abort;
            resources.ApplyResources(this.buttonSkip, "buttonSkip");
            this.buttonSkip.Image = global::AutoUpgradeLib.Properties.Resources.hand_point;
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.TabStop = false;
            this.buttonSkip.UseVisualStyleBackColor = true;
            this.buttonSkip.Click += new System.EventHandler(this.ButtonSkipClick);
            // 
            // buttonNoUpdate_ok
            // 
            this.buttonNoUpdate_ok.BackColor = System.Drawing.Color.Transparent;
            this.buttonNoUpdate_ok.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.button_ok_nomal;
            resources.ApplyResources(this.buttonNoUpdate_ok, "buttonNoUpdate_ok");
            this.buttonNoUpdate_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonNoUpdate_ok.FlatAppearance.BorderSize = 0;
            this.buttonNoUpdate_ok.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.buttonNoUpdate_ok.Name = "buttonNoUpdate_ok";
            this.buttonNoUpdate_ok.TabStop = false;
            this.buttonNoUpdate_ok.UseVisualStyleBackColor = false;
            this.buttonNoUpdate_ok.Click += new System.EventHandler(this.ButtonUpdateClick);
            this.buttonNoUpdate_ok.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonNoUpdate_ok_MouseDown);
            this.buttonNoUpdate_ok.MouseEnter += new System.EventHandler(this.buttonNoUpdate_ok_MouseEnter);
            this.buttonNoUpdate_ok.MouseLeave += new System.EventHandler(this.buttonNoUpdate_ok_MouseLeave);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(21)))), ((int)(((byte)(21)))));
            this.BackgroundImage = global::AutoUpgradeLib.Properties.Resources.NewUpdateFound_background;
            this.Controls.Add(this.buttonNoUpdate_ok);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.button_NoUpdate);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelUpdate);
            this.Controls.Add(this.buttonSkip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.ShowIcon = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdateForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label labelUpdate;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Button button_NoUpdate;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Button buttonSkip;
        private System.Windows.Forms.Button buttonNoUpdate_ok;
    }
}
