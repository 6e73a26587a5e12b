namespace PririNex
{
    partial class FrmMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.label1 = new System.Windows.Forms.Label();
            this.txtExportPath = new System.Windows.Forms.TextBox();
            this.btnSelectExportPath = new System.Windows.Forms.Button();
            this.fbdExportPath = new System.Windows.Forms.FolderBrowserDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSpaceRequired = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblSpaceAvailable = new System.Windows.Forms.Label();
            this.btnGenerateReports = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pbGenerateReport = new System.Windows.Forms.ProgressBar();
            this.lblProgressPercent = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblSummary = new System.Windows.Forms.Label();
            this.lblProcessed = new System.Windows.Forms.Label();
            this.lblTimeElapsed = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Export Path:";
            // 
            // txtExportPath
            // 
            this.txtExportPath.Enabled = false;
            this.txtExportPath.Location = new System.Drawing.Point(111, 18);
            this.txtExportPath.Name = "txtExportPath";
            this.txtExportPath.Size = new System.Drawing.Size(219, 20);
            this.txtExportPath.TabIndex = 1;
            this.txtExportPath.Text = "C:\\TCSClient";
            this.txtExportPath.TextChanged += new System.EventHandler(this.txtExportPath_TextChanged);
            // 
            // btnSelectExportPath
            // 
            this.btnSelectExportPath.Enabled = false;
            this.btnSelectExportPath.Location = new System.Drawing.Point(336, 16);
            this.btnSelectExportPath.Name = "btnSelectExportPath";
            this.btnSelectExportPath.Size = new System.Drawing.Size(71, 23);
            this.btnSelectExportPath.TabIndex = 2;
            this.btnSelectExportPath.Text = "Select Path";
            this.btnSelectExportPath.UseVisualStyleBackColor = true;
            this.btnSelectExportPath.Click += new System.EventHandler(this.btnSelectExportPath_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(429, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Space Required:";
            // 
            // lblSpaceRequired
            // 
            this.lblSpaceRequired.Location = new System.Drawing.Point(516, 18);
            this.lblSpaceRequired.Name = "lblSpaceRequired";
            this.lblSpaceRequired.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblSpaceRequired.Size = new System.Drawing.Size(90, 20);
            this.lblSpaceRequired.TabIndex = 4;
            this.lblSpaceRequired.Text = "0 MB";
            this.lblSpaceRequired.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(429, 56);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Space Available:";
            // 
            // lblSpaceAvailable
            // 
            this.lblSpaceAvailable.Location = new System.Drawing.Point(516, 53);
            this.lblSpaceAvailable.Name = "lblSpaceAvailable";
            this.lblSpaceAvailable.Size = new System.Drawing.Size(90, 20);
            this.lblSpaceAvailable.TabIndex = 6;
            this.lblSpaceAvailable.Text = "10 MB";
            this.lblSpaceAvailable.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnGenerateReports
            // 
            this.btnGenerateReports.Enabled = false;
            this.btnGenerateReports.Location = new System.Drawing.Point(34, 51);
            this.btnGenerateReports.Name = "btnGenerateReports";
            this.btnGenerateReports.Size = new System.Drawing.Size(373, 23);
            this.btnGenerateReports.TabIndex = 7;
            this.btnGenerateReports.Text = "Generate Reports";
            this.btnGenerateReports.UseVisualStyleBackColor = true;
            this.btnGenerateReports.Click += new System.EventHandler(this.btnGenerateReports_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = System.Drawing.Color.ForestGreen;
            this.label11.Location = new System.Drawing.Point(628, 57);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(55, 12);
            this.label11.TabIndex = 25;
            this.label11.Text = "Client Tool";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.ForestGreen;
            this.label10.Location = new System.Drawing.Point(621, 15);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(71, 37);
            this.label10.TabIndex = 26;
            this.label10.Text = "ALVATIX";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(34, 97);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 27;
            this.label3.Text = "Progress:";
            // 
            // pbGenerateReport
            // 
            this.pbGenerateReport.Location = new System.Drawing.Point(34, 113);
            this.pbGenerateReport.MarqueeAnimationSpeed = 100000000;
            this.pbGenerateReport.Name = "pbGenerateReport";
            this.pbGenerateReport.Size = new System.Drawing.Size(655, 19);
            this.pbGenerateReport.TabIndex = 28;
            // 
            // lblProgressPercent
            // 
            this.lblProgressPercent.AutoSize = true;
            this.lblProgressPercent.Location = new System.Drawing.Point(83, 97);
            this.lblProgressPercent.Name = "lblProgressPercent";
            this.lblProgressPercent.Size = new System.Drawing.Size(21, 13);
            this.lblProgressPercent.TabIndex = 29;
            this.lblProgressPercent.Text = "0%";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(34, 158);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 30;
            this.label5.Text = "Notes:";
            // 
            // lblSummary
            // 
            this.lblSummary.BackColor = System.Drawing.Color.White;
            this.lblSummary.Location = new System.Drawing.Point(34, 184);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(655, 81);
            this.lblSummary.TabIndex = 31;
            // 
            // lblProcessed
            // 
            this.lblProcessed.Location = new System.Drawing.Point(572, 97);
            this.lblProcessed.Name = "lblProcessed";
            this.lblProcessed.Size = new System.Drawing.Size(108, 13);
            this.lblProcessed.TabIndex = 32;
            this.lblProcessed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTimeElapsed
            // 
            this.lblTimeElapsed.Location = new System.Drawing.Point(250, 97);
            this.lblTimeElapsed.Name = "lblTimeElapsed";
            this.lblTimeElapsed.Size = new System.Drawing.Size(300, 13);
            this.lblTimeElapsed.TabIndex = 33;
            this.lblTimeElapsed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(724, 285);
            this.Controls.Add(this.lblTimeElapsed);
            this.Controls.Add(this.lblProcessed);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblProgressPercent);
            this.Controls.Add(this.pbGenerateReport);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.btnGenerateReports);
            this.Controls.Add(this.lblSpaceAvailable);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblSpaceRequired);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnSelectExportPath);
            this.Controls.Add(this.txtExportPath);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TCS Patient Scan Report Generator 3.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtExportPath;
        private System.Windows.Forms.Button btnSelectExportPath;
        private System.Windows.Forms.FolderBrowserDialog fbdExportPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblSpaceRequired;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblSpaceAvailable;
        private System.Windows.Forms.Button btnGenerateReports;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ProgressBar pbGenerateReport;
        private System.Windows.Forms.Label lblProgressPercent;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.Label lblProcessed;
        private System.Windows.Forms.Label lblTimeElapsed;
    }
}
