namespace LanConfiguratorControlApplication
{
    partial class SettingsDlg
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Free any used resources
        /// </summary>
        /// <param name="disposing">
        /// true if the managed resources should be disposed; otherwise, false
        /// </param>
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
            this.lblNetworkCard = new System.Windows.Forms.Label();
            this.lstNetworkCards = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNetworkCard
            // 
            this.lblNetworkCard.AutoSize = true;
            this.lblNetworkCard.Location = new System.Drawing.Point(12, 9);
            this.lblNetworkCard.Name = "lblNetworkCard";
            this.lblNetworkCard.Size = new System.Drawing.Size(120, 13);
            this.lblNetworkCard.TabIndex = 0;
            this.lblNetworkCard.Text = "Network interface:";
            // 
            // lstNetworkCards
            // 
            this.lstNetworkCards.FormattingEnabled = true;
            this.lstNetworkCards.Location = new System.Drawing.Point(15, 28);
            this.lstNetworkCards.Name = "lstNetworkCards";
            this.lstNetworkCards.Size = new System.Drawing.Size(257, 134);
            this.lstNetworkCards.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(116, 172);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SettingsDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 207);
            this.Controls.Add(this.lblNetworkCard);
            this.Controls.Add(this.lstNetworkCards);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label lblNetworkCard;
        private System.Windows.Forms.ListBox lstNetworkCards;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
