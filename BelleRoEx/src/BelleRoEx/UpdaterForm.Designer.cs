namespace BelleRoEx
{
    partial class UpdaterForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdaterForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pbMain = new System.Windows.Forms.ProgressBar();
            this.lblDemo = new System.Windows.Forms.Label();
            this.lblTiming = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.bnLogin = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(24, 299);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 28);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Exit";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblInfo.ForeColor = System.Drawing.Color.Azure;
            this.lblInfo.Location = new System.Drawing.Point(24, 192);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(54, 13);
            this.lblInfo.TabIndex = 3;
            this.lblInfo.Text = "Loading...";
            this.lblInfo.Visible = false;
            // 
            // pbMain
            // 
            this.pbMain.Location = new System.Drawing.Point(24, 158);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(317, 23);
            this.pbMain.TabIndex = 4;
            this.pbMain.Visible = false;
            // 
            // lblDemo
            // 
            this.lblDemo.AutoSize = true;
            this.lblDemo.BackColor = System.Drawing.Color.Transparent;
            this.lblDemo.Font = new System.Drawing.Font("Microsoft Sans Serif", 25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDemo.ForeColor = System.Drawing.Color.Red;
            this.lblDemo.Location = new System.Drawing.Point(277, 287);
            this.lblDemo.Name = "lblDemo";
            this.lblDemo.Size = new System.Drawing.Size(112, 39);
            this.lblDemo.TabIndex = 6;
            this.lblDemo.Text = "Demo";
            // 
            // lblTiming
            // 
            this.lblTiming.AutoSize = true;
            this.lblTiming.BackColor = System.Drawing.Color.Transparent;
            this.lblTiming.ForeColor = System.Drawing.Color.Azure;
            this.lblTiming.Location = new System.Drawing.Point(24, 240);
            this.lblTiming.Name = "lblTiming";
            this.lblTiming.Size = new System.Drawing.Size(16, 13);
            this.lblTiming.TabIndex = 7;
            this.lblTiming.Text = "---";
            this.lblTiming.Visible = false;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblProgress.ForeColor = System.Drawing.Color.Azure;
            this.lblProgress.Location = new System.Drawing.Point(24, 216);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(54, 13);
            this.lblProgress.TabIndex = 8;
            this.lblProgress.Text = "Loading...";
            this.lblProgress.Visible = false;
            // 
            // bnLogin
            // 
            this.bnLogin.Location = new System.Drawing.Point(123, 299);
            this.bnLogin.Name = "bnLogin";
            this.bnLogin.Size = new System.Drawing.Size(80, 28);
            this.bnLogin.TabIndex = 9;
            this.bnLogin.Text = "Login";
            this.bnLogin.UseVisualStyleBackColor = true;
            this.bnLogin.Visible = false;
            this.bnLogin.Click += new System.EventHandler(this.bnLogin_Click);
            // 
            // UpdaterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(626, 348);
            this.Controls.Add(this.bnLogin);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblTiming);
            this.Controls.Add(this.lblDemo);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.pbMain);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "UpdaterForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TCS Updater";
            this.Load += new System.EventHandler(this.UpdaterForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ProgressBar pbMain;
        private System.Windows.Forms.Label lblDemo;
        private System.Windows.Forms.Label lblTiming;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Button bnLogin;
    }
}
