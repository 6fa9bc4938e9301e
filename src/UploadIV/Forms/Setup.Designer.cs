namespace UploadIV.Forms
{
    partial class Setup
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_change_test_count = new System.Windows.Forms.Button();
            this.tbx_new_count = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbx_current_count = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_change_test_count);
            this.groupBox1.Controls.Add(this.tbx_new_count);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbx_current_count);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(162, 109);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "修改计数";
            // 
            // btn_change_test_count
            // 
            this.btn_change_test_count.Location = new System.Drawing.Point(68, 77);
            this.btn_change_test_count.Name = "btn_change_test_count";
            this.btn_change_test_count.Size = new System.Drawing.Size(75, 23);
            this.btn_change_test_count.TabIndex = 4;
            this.btn_change_test_count.Text = "修改";
            this.btn_change_test_count.UseVisualStyleBackColor = true;
            this.btn_change_test_count.Click += new System.EventHandler(this.btn_change_test_count_Click);
            // 
            // tbx_new_count
            // 
            this.tbx_new_count.Location = new System.Drawing.Point(65, 50);
            this.tbx_new_count.Name = "tbx_new_count";
            this.tbx_new_count.Size = new System.Drawing.Size(78, 21);
            this.tbx_new_count.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "新计数";
            // 
            // tbx_current_count
            // 
            this.tbx_current_count.Location = new System.Drawing.Point(65, 23);
            this.tbx_current_count.Name = "tbx_current_count";
            this.tbx_current_count.ReadOnly = true;
            this.tbx_current_count.Size = new System.Drawing.Size(78, 21);
            this.tbx_current_count.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "当前计数";
            // 
            // Setup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(467, 288);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Setup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setup";
            this.Activated += new System.EventHandler(this.Setup_Activated);
            this.Load += new System.EventHandler(this.Setup_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbx_new_count;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbx_current_count;
        private System.Windows.Forms.Button btn_change_test_count;
    }
}
