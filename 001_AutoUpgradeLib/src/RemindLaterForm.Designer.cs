namespace AutoUpgradeLib
{
    partial class RemindLaterForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelRemindLater = new System.Windows.Forms.Label();
            this.comboBoxRemindLater = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonUpdateNow = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelRemindLater
            // 
            this.labelRemindLater.Location = new System.Drawing.Point(20, 20);
            this.labelRemindLater.Size = new System.Drawing.Size(340, 20);
            this.labelRemindLater.Name = "labelRemindLater";
            this.labelRemindLater.Text = "Remind me about this update again:";
            // 
            // comboBoxRemindLater
            // 
            this.comboBoxRemindLater.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRemindLater.Items.AddRange(new object[] {
            "after 30 minutes", "after 1 hour", "after 12 hours", "after 1 day", "after 2 days", "after 1 week"});
            this.comboBoxRemindLater.Location = new System.Drawing.Point(20, 45);
            this.comboBoxRemindLater.Size = new System.Drawing.Size(340, 21);
            this.comboBoxRemindLater.Name = "comboBoxRemindLater";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(20, 85);
            this.buttonOK.Size = new System.Drawing.Size(105, 28);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonUpdateNow
            // 
            this.buttonUpdateNow.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonUpdateNow.Location = new System.Drawing.Point(137, 85);
            this.buttonUpdateNow.Size = new System.Drawing.Size(105, 28);
            this.buttonUpdateNow.Name = "buttonUpdateNow";
            this.buttonUpdateNow.Text = "Update now";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(255, 85);
            this.buttonCancel.Size = new System.Drawing.Size(105, 28);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            // 
            // RemindLaterForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(380, 130);
            this.Controls.Add(this.labelRemindLater);
            this.Controls.Add(this.comboBoxRemindLater);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonUpdateNow);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemindLaterForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Remind me later";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelRemindLater;
        private System.Windows.Forms.ComboBox comboBoxRemindLater;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonUpdateNow;
        private System.Windows.Forms.Button buttonCancel;
    }
}
