namespace cyreria
{
    partial class NewMainWindow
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
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlNav = new System.Windows.Forms.Panel();
            this.btnScan = new System.Windows.Forms.Button();
            this.btnMyScans = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.pnlContent.SuspendLayout();
            this.pnlNav.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(160, 60);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(1120, 740);
            this.pnlContent.TabIndex = 0;
            // 
            // pnlNav
            // 
            this.pnlNav.Controls.Add(this.btnScan);
            this.pnlNav.Controls.Add(this.btnMyScans);
            this.pnlNav.Controls.Add(this.btnSettings);
            this.pnlNav.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(86)))), ((int)(((byte)(126)))));
            this.pnlNav.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlNav.Location = new System.Drawing.Point(0, 60);
            this.pnlNav.Name = "pnlNav";
            this.pnlNav.Size = new System.Drawing.Size(160, 740);
            this.pnlNav.TabIndex = 1;
            // 
            // btnMyScans
            // 
            this.btnMyScans.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMyScans.ForeColor = System.Drawing.Color.White;
            this.btnMyScans.Location = new System.Drawing.Point(10, 70);
            this.btnMyScans.Name = "btnMyScans";
            this.btnMyScans.Size = new System.Drawing.Size(140, 40);
            this.btnMyScans.TabIndex = 2;
            this.btnMyScans.Text = "My Scans";
            this.btnMyScans.UseVisualStyleBackColor = true;
            this.btnMyScans.Click += new System.EventHandler(this.btnMyScans_Click);
            // 
            // btnScan
            // 
            this.btnScan.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnScan.ForeColor = System.Drawing.Color.White;
            this.btnScan.Location = new System.Drawing.Point(10, 20);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(140, 40);
            this.btnScan.TabIndex = 1;
            this.btnScan.Text = "Scan";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.ForeColor = System.Drawing.Color.White;
            this.btnSettings.Location = new System.Drawing.Point(10, 120);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(140, 40);
            this.btnSettings.TabIndex = 3;
            this.btnSettings.Text = "Settings";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pbLogo);
            this.pnlTop.BackColor = System.Drawing.Color.White;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1280, 60);
            this.pnlTop.TabIndex = 4;
            // 
            // pbLogo
            // 
            this.pbLogo.Image = global::cyreria.Properties.Resources.logomainscreen;
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.Location = new System.Drawing.Point(10, 5);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(200, 50);
            this.pbLogo.TabIndex = 5;
            // 
            // NewMainWindow
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlNav);
            this.Controls.Add(this.pnlTop);
            this.Name = "NewMainWindow";
            this.Text = "GalroDor - Sell Your Diamonds Faster";
            this.Shown += new System.EventHandler(this.NewMainWindow_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewMainWindow_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlNav.ResumeLayout(false);
            this.pnlNav.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Panel pnlNav;
        private System.Windows.Forms.Button btnScan;
        private System.Windows.Forms.Button btnMyScans;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.PictureBox pbLogo;
    }
}
