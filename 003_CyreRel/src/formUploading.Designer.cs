namespace CyreRel
{
    partial class formUploading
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
            this.lbUploading = new System.Windows.Forms.ListBox();
            this.cbUploading = new System.Windows.Forms.CheckBox();
            this.lbProcess = new System.Windows.Forms.ListBox();
            this.cbProcessing = new System.Windows.Forms.CheckBox();
            this.lbB2c = new System.Windows.Forms.ListBox();
            this.lbCompanyDetails = new System.Windows.Forms.ListBox();
            this.lbDefaults = new System.Windows.Forms.ListBox();
            this.lbFromTable = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbUploading
            // 
            this.lbUploading.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbUploading.FormattingEnabled = true;
            this.lbUploading.ItemHeight = 31;
            this.lbUploading.Location = new System.Drawing.Point(381, 29);
            this.lbUploading.Name = "lbUploading";
            this.lbUploading.Size = new System.Drawing.Size(354, 252);
            this.lbUploading.TabIndex = 0;
            // 
            // cbUploading
            // 
            this.cbUploading.AutoSize = true;
            this.cbUploading.Checked = true;
            this.cbUploading.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUploading.Location = new System.Drawing.Point(1034, 654);
            this.cbUploading.Name = "cbUploading";
            this.cbUploading.Size = new System.Drawing.Size(78, 17);
            this.cbUploading.TabIndex = 1;
            this.cbUploading.Text = "updaloding";
            this.cbUploading.UseVisualStyleBackColor = true;
            // 
            // lbProcess
            // 
            this.lbProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbProcess.FormattingEnabled = true;
            this.lbProcess.ItemHeight = 31;
            this.lbProcess.Location = new System.Drawing.Point(30, 29);
            this.lbProcess.Name = "lbProcess";
            this.lbProcess.Size = new System.Drawing.Size(326, 252);
            this.lbProcess.TabIndex = 2;
            // 
            // cbProcessing
            // 
            this.cbProcessing.AutoSize = true;
            this.cbProcessing.Checked = true;
            this.cbProcessing.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProcessing.Location = new System.Drawing.Point(1034, 631);
            this.cbProcessing.Name = "cbProcessing";
            this.cbProcessing.Size = new System.Drawing.Size(78, 17);
            this.cbProcessing.TabIndex = 1;
            this.cbProcessing.Text = "Processing";
            this.cbProcessing.UseVisualStyleBackColor = true;
            // 
            // lbB2c
            // 
            this.lbB2c.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbB2c.FormattingEnabled = true;
            this.lbB2c.ItemHeight = 31;
            this.lbB2c.Location = new System.Drawing.Point(758, 29);
            this.lbB2c.Name = "lbB2c";
            this.lbB2c.Size = new System.Drawing.Size(354, 252);
            this.lbB2c.TabIndex = 0;
            // 
            // lbCompanyDetails
            // 
            this.lbCompanyDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbCompanyDetails.FormattingEnabled = true;
            this.lbCompanyDetails.ItemHeight = 31;
            this.lbCompanyDetails.Location = new System.Drawing.Point(30, 322);
            this.lbCompanyDetails.Name = "lbCompanyDetails";
            this.lbCompanyDetails.Size = new System.Drawing.Size(326, 252);
            this.lbCompanyDetails.TabIndex = 0;
            // 
            // lbDefaults
            // 
            this.lbDefaults.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbDefaults.FormattingEnabled = true;
            this.lbDefaults.ItemHeight = 31;
            this.lbDefaults.Location = new System.Drawing.Point(381, 322);
            this.lbDefaults.Name = "lbDefaults";
            this.lbDefaults.Size = new System.Drawing.Size(354, 252);
            this.lbDefaults.TabIndex = 3;
            // 
            // lbFromTable
            // 
            this.lbFromTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.lbFromTable.FormattingEnabled = true;
            this.lbFromTable.ItemHeight = 31;
            this.lbFromTable.Location = new System.Drawing.Point(758, 322);
            this.lbFromTable.Name = "lbFromTable";
            this.lbFromTable.Size = new System.Drawing.Size(354, 252);
            this.lbFromTable.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(25, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 25);
            this.label1.TabIndex = 5;
            this.label1.Text = "Prosses";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new System.Drawing.Point(376, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 25);
            this.label2.TabIndex = 5;
            this.label2.Text = "Full Update";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label3.Location = new System.Drawing.Point(753, 1);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 25);
            this.label3.TabIndex = 5;
            this.label3.Text = "B2C Update";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label4.Location = new System.Drawing.Point(25, 294);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(229, 25);
            this.label4.TabIndex = 5;
            this.label4.Text = "Company Details Update";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label5.Location = new System.Drawing.Point(376, 294);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(202, 25);
            this.label5.TabIndex = 5;
            this.label5.Text = "Scan Defaults Update";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label6.Location = new System.Drawing.Point(753, 294);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 25);
            this.label6.TabIndex = 5;
            this.label6.Text = "Table Update";
            // 
            // formUploading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1124, 737);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbB2c);
            this.Controls.Add(this.lbUploading);
            this.Controls.Add(this.lbProcess);
            this.Controls.Add(this.cbProcessing);
            this.Controls.Add(this.cbUploading);
            this.Controls.Add(this.lbFromTable);
            this.Controls.Add(this.lbDefaults);
            this.Controls.Add(this.lbCompanyDetails);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formUploading";
            this.Text = "formUploading";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formUploading_FormClosing);
            this.Load += new System.EventHandler(this.formUploading_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lbUploading;
        private System.Windows.Forms.CheckBox cbUploading;
        private System.Windows.Forms.ListBox lbProcess;
        private System.Windows.Forms.CheckBox cbProcessing;
        private System.Windows.Forms.ListBox lbB2c;
        private System.Windows.Forms.ListBox lbCompanyDetails;
        private System.Windows.Forms.ListBox lbDefaults;
        private System.Windows.Forms.ListBox lbFromTable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
    }
}
