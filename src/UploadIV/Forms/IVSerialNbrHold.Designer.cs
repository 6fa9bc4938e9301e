namespace UploadIV.Forms
{
    partial class IVSerialNbrHold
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
            this.radioButton_24 = new System.Windows.Forms.RadioButton();
            this.radioButton_16 = new System.Windows.Forms.RadioButton();
            this.radioButton_8 = new System.Windows.Forms.RadioButton();
            this.radioButton_23 = new System.Windows.Forms.RadioButton();
            this.radioButton_15 = new System.Windows.Forms.RadioButton();
            this.radioButton_7 = new System.Windows.Forms.RadioButton();
            this.radioButton_22 = new System.Windows.Forms.RadioButton();
            this.radioButton_14 = new System.Windows.Forms.RadioButton();
            this.radioButton_6 = new System.Windows.Forms.RadioButton();
            this.radioButton_21 = new System.Windows.Forms.RadioButton();
            this.radioButton_13 = new System.Windows.Forms.RadioButton();
            this.radioButton_5 = new System.Windows.Forms.RadioButton();
            this.radioButton_20 = new System.Windows.Forms.RadioButton();
            this.radioButton_12 = new System.Windows.Forms.RadioButton();
            this.radioButton_4 = new System.Windows.Forms.RadioButton();
            this.radioButton_19 = new System.Windows.Forms.RadioButton();
            this.radioButton_11 = new System.Windows.Forms.RadioButton();
            this.radioButton_3 = new System.Windows.Forms.RadioButton();
            this.radioButton_18 = new System.Windows.Forms.RadioButton();
            this.radioButton_10 = new System.Windows.Forms.RadioButton();
            this.radioButton_2 = new System.Windows.Forms.RadioButton();
            this.radioButton_17 = new System.Windows.Forms.RadioButton();
            this.radioButton_9 = new System.Windows.Forms.RadioButton();
            this.radioButton_1 = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton_24);
            this.groupBox1.Controls.Add(this.radioButton_16);
            this.groupBox1.Controls.Add(this.radioButton_8);
            this.groupBox1.Controls.Add(this.radioButton_23);
            this.groupBox1.Controls.Add(this.radioButton_15);
            this.groupBox1.Controls.Add(this.radioButton_7);
            this.groupBox1.Controls.Add(this.radioButton_22);
            this.groupBox1.Controls.Add(this.radioButton_14);
            this.groupBox1.Controls.Add(this.radioButton_6);
            this.groupBox1.Controls.Add(this.radioButton_21);
            this.groupBox1.Controls.Add(this.radioButton_13);
            this.groupBox1.Controls.Add(this.radioButton_5);
            this.groupBox1.Controls.Add(this.radioButton_20);
            this.groupBox1.Controls.Add(this.radioButton_12);
            this.groupBox1.Controls.Add(this.radioButton_4);
            this.groupBox1.Controls.Add(this.radioButton_19);
            this.groupBox1.Controls.Add(this.radioButton_11);
            this.groupBox1.Controls.Add(this.radioButton_3);
            this.groupBox1.Controls.Add(this.radioButton_18);
            this.groupBox1.Controls.Add(this.radioButton_10);
            this.groupBox1.Controls.Add(this.radioButton_2);
            this.groupBox1.Controls.Add(this.radioButton_17);
            this.groupBox1.Controls.Add(this.radioButton_9);
            this.groupBox1.Controls.Add(this.radioButton_1);
            this.groupBox1.Location = new System.Drawing.Point(17, 68);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(1244, 210);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "EL不良明细";
            // 
            // radioButton_24
            // 
            this.radioButton_24.AutoSize = true;
            this.radioButton_24.Location = new System.Drawing.Point(972, 149);
            this.radioButton_24.Name = "radioButton_24";
            this.radioButton_24.Size = new System.Drawing.Size(101, 16);
            this.radioButton_24.TabIndex = 47;
            this.radioButton_24.TabStop = true;
            this.radioButton_24.Text = "radioButton13";
            this.radioButton_24.UseVisualStyleBackColor = true;
            // 
            // radioButton_16
            // 
            this.radioButton_16.AutoSize = true;
            this.radioButton_16.Location = new System.Drawing.Point(972, 92);
            this.radioButton_16.Name = "radioButton_16";
            this.radioButton_16.Size = new System.Drawing.Size(101, 16);
            this.radioButton_16.TabIndex = 46;
            this.radioButton_16.TabStop = true;
            this.radioButton_16.Text = "radioButton14";
            this.radioButton_16.UseVisualStyleBackColor = true;
            // 
            // radioButton_8
            // 
            this.radioButton_8.AutoSize = true;
            this.radioButton_8.Location = new System.Drawing.Point(972, 45);
            this.radioButton_8.Name = "radioButton_8";
            this.radioButton_8.Size = new System.Drawing.Size(101, 16);
            this.radioButton_8.TabIndex = 45;
            this.radioButton_8.TabStop = true;
            this.radioButton_8.Text = "radioButton15";
            this.radioButton_8.UseVisualStyleBackColor = true;
            // 
            // radioButton_23
            // 
            this.radioButton_23.AutoSize = true;
            this.radioButton_23.Location = new System.Drawing.Point(838, 149);
            this.radioButton_23.Name = "radioButton_23";
            this.radioButton_23.Size = new System.Drawing.Size(101, 16);
            this.radioButton_23.TabIndex = 44;
            this.radioButton_23.TabStop = true;
            this.radioButton_23.Text = "radioButton16";
            this.radioButton_23.UseVisualStyleBackColor = true;
            // 
            // radioButton_15
            // 
            this.radioButton_15.AutoSize = true;
            this.radioButton_15.Location = new System.Drawing.Point(838, 92);
            this.radioButton_15.Name = "radioButton_15";
            this.radioButton_15.Size = new System.Drawing.Size(101, 16);
            this.radioButton_15.TabIndex = 43;
            this.radioButton_15.TabStop = true;
            this.radioButton_15.Text = "radioButton17";
            this.radioButton_15.UseVisualStyleBackColor = true;
            // 
            // radioButton_7
            // 
            this.radioButton_7.AutoSize = true;
            this.radioButton_7.Location = new System.Drawing.Point(838, 45);
            this.radioButton_7.Name = "radioButton_7";
            this.radioButton_7.Size = new System.Drawing.Size(101, 16);
            this.radioButton_7.TabIndex = 42;
            this.radioButton_7.TabStop = true;
            this.radioButton_7.Text = "radioButton18";
            this.radioButton_7.UseVisualStyleBackColor = true;
            // 
            // radioButton_22
            // 
            this.radioButton_22.AutoSize = true;
            this.radioButton_22.Location = new System.Drawing.Point(699, 149);
            this.radioButton_22.Name = "radioButton_22";
            this.radioButton_22.Size = new System.Drawing.Size(101, 16);
            this.radioButton_22.TabIndex = 41;
            this.radioButton_22.TabStop = true;
            this.radioButton_22.Text = "radioButton19";
            this.radioButton_22.UseVisualStyleBackColor = true;
            // 
            // radioButton_14
            // 
            this.radioButton_14.AutoSize = true;
            this.radioButton_14.Location = new System.Drawing.Point(699, 92);
            this.radioButton_14.Name = "radioButton_14";
            this.radioButton_14.Size = new System.Drawing.Size(101, 16);
            this.radioButton_14.TabIndex = 40;
            this.radioButton_14.TabStop = true;
            this.radioButton_14.Text = "radioButton20";
            this.radioButton_14.UseVisualStyleBackColor = true;
            // 
            // radioButton_6
            // 
            this.radioButton_6.AutoSize = true;
            this.radioButton_6.Location = new System.Drawing.Point(699, 45);
            this.radioButton_6.Name = "radioButton_6";
            this.radioButton_6.Size = new System.Drawing.Size(101, 16);
            this.radioButton_6.TabIndex = 39;
            this.radioButton_6.TabStop = true;
            this.radioButton_6.Text = "radioButton21";
            this.radioButton_6.UseVisualStyleBackColor = true;
            // 
            // radioButton_21
            // 
            this.radioButton_21.AutoSize = true;
            this.radioButton_21.Location = new System.Drawing.Point(565, 149);
            this.radioButton_21.Name = "radioButton_21";
            this.radioButton_21.Size = new System.Drawing.Size(101, 16);
            this.radioButton_21.TabIndex = 38;
            this.radioButton_21.TabStop = true;
            this.radioButton_21.Text = "radioButton22";
            this.radioButton_21.UseVisualStyleBackColor = true;
            // 
            // radioButton_13
            // 
            this.radioButton_13.AutoSize = true;
            this.radioButton_13.Location = new System.Drawing.Point(565, 92);
            this.radioButton_13.Name = "radioButton_13";
            this.radioButton_13.Size = new System.Drawing.Size(101, 16);
            this.radioButton_13.TabIndex = 37;
            this.radioButton_13.TabStop = true;
            this.radioButton_13.Text = "radioButton23";
            this.radioButton_13.UseVisualStyleBackColor = true;
            // 
            // radioButton_5
            // 
            this.radioButton_5.AutoSize = true;
            this.radioButton_5.Location = new System.Drawing.Point(565, 45);
            this.radioButton_5.Name = "radioButton_5";
            this.radioButton_5.Size = new System.Drawing.Size(101, 16);
            this.radioButton_5.TabIndex = 36;
            this.radioButton_5.TabStop = true;
            this.radioButton_5.Text = "radioButton24";
            this.radioButton_5.UseVisualStyleBackColor = true;
            // 
            // radioButton_20
            // 
            this.radioButton_20.AutoSize = true;
            this.radioButton_20.Location = new System.Drawing.Point(435, 149);
            this.radioButton_20.Name = "radioButton_20";
            this.radioButton_20.Size = new System.Drawing.Size(95, 16);
            this.radioButton_20.TabIndex = 35;
            this.radioButton_20.TabStop = true;
            this.radioButton_20.Text = "radioButton7";
            this.radioButton_20.UseVisualStyleBackColor = true;
            // 
            // radioButton_12
            // 
            this.radioButton_12.AutoSize = true;
            this.radioButton_12.Location = new System.Drawing.Point(435, 92);
            this.radioButton_12.Name = "radioButton_12";
            this.radioButton_12.Size = new System.Drawing.Size(95, 16);
            this.radioButton_12.TabIndex = 34;
            this.radioButton_12.TabStop = true;
            this.radioButton_12.Text = "radioButton8";
            this.radioButton_12.UseVisualStyleBackColor = true;
            // 
            // radioButton_4
            // 
            this.radioButton_4.AutoSize = true;
            this.radioButton_4.Location = new System.Drawing.Point(435, 45);
            this.radioButton_4.Name = "radioButton_4";
            this.radioButton_4.Size = new System.Drawing.Size(95, 16);
            this.radioButton_4.TabIndex = 33;
            this.radioButton_4.TabStop = true;
            this.radioButton_4.Text = "radioButton9";
            this.radioButton_4.UseVisualStyleBackColor = true;
            // 
            // radioButton_19
            // 
            this.radioButton_19.AutoSize = true;
            this.radioButton_19.Location = new System.Drawing.Point(301, 149);
            this.radioButton_19.Name = "radioButton_19";
            this.radioButton_19.Size = new System.Drawing.Size(101, 16);
            this.radioButton_19.TabIndex = 32;
            this.radioButton_19.TabStop = true;
            this.radioButton_19.Text = "radioButton10";
            this.radioButton_19.UseVisualStyleBackColor = true;
            // 
            // radioButton_11
            // 
            this.radioButton_11.AutoSize = true;
            this.radioButton_11.Location = new System.Drawing.Point(301, 92);
            this.radioButton_11.Name = "radioButton_11";
            this.radioButton_11.Size = new System.Drawing.Size(101, 16);
            this.radioButton_11.TabIndex = 31;
            this.radioButton_11.TabStop = true;
            this.radioButton_11.Text = "radioButton11";
            this.radioButton_11.UseVisualStyleBackColor = true;
            // 
            // radioButton_3
            // 
            this.radioButton_3.AutoSize = true;
            this.radioButton_3.Location = new System.Drawing.Point(301, 45);
            this.radioButton_3.Name = "radioButton_3";
            this.radioButton_3.Size = new System.Drawing.Size(101, 16);
            this.radioButton_3.TabIndex = 30;
            this.radioButton_3.TabStop = true;
            this.radioButton_3.Text = "radioButton12";
            this.radioButton_3.UseVisualStyleBackColor = true;
            // 
            // radioButton_18
            // 
            this.radioButton_18.AutoSize = true;
            this.radioButton_18.Location = new System.Drawing.Point(162, 149);
            this.radioButton_18.Name = "radioButton_18";
            this.radioButton_18.Size = new System.Drawing.Size(95, 16);
            this.radioButton_18.TabIndex = 29;
            this.radioButton_18.TabStop = true;
            this.radioButton_18.Text = "radioButton4";
            this.radioButton_18.UseVisualStyleBackColor = true;
            // 
            // radioButton_10
            // 
            this.radioButton_10.AutoSize = true;
            this.radioButton_10.Location = new System.Drawing.Point(162, 92);
            this.radioButton_10.Name = "radioButton_10";
            this.radioButton_10.Size = new System.Drawing.Size(95, 16);
            this.radioButton_10.TabIndex = 28;
            this.radioButton_10.TabStop = true;
            this.radioButton_10.Text = "radioButton5";
            this.radioButton_10.UseVisualStyleBackColor = true;
            // 
            // radioButton_2
            // 
            this.radioButton_2.AutoSize = true;
            this.radioButton_2.Location = new System.Drawing.Point(162, 45);
            this.radioButton_2.Name = "radioButton_2";
            this.radioButton_2.Size = new System.Drawing.Size(95, 16);
            this.radioButton_2.TabIndex = 27;
            this.radioButton_2.TabStop = true;
            this.radioButton_2.Text = "radioButton6";
            this.radioButton_2.UseVisualStyleBackColor = true;
            // 
            // radioButton_17
            // 
            this.radioButton_17.AutoSize = true;
            this.radioButton_17.Location = new System.Drawing.Point(28, 149);
            this.radioButton_17.Name = "radioButton_17";
            this.radioButton_17.Size = new System.Drawing.Size(95, 16);
            this.radioButton_17.TabIndex = 26;
            this.radioButton_17.TabStop = true;
            this.radioButton_17.Text = "radioButton3";
            this.radioButton_17.UseVisualStyleBackColor = true;
            // 
            // radioButton_9
            // 
            this.radioButton_9.AutoSize = true;
            this.radioButton_9.Location = new System.Drawing.Point(28, 92);
            this.radioButton_9.Name = "radioButton_9";
            this.radioButton_9.Size = new System.Drawing.Size(95, 16);
            this.radioButton_9.TabIndex = 25;
            this.radioButton_9.TabStop = true;
            this.radioButton_9.Text = "radioButton2";
            this.radioButton_9.UseVisualStyleBackColor = true;
            // 
            // radioButton_1
            // 
            this.radioButton_1.AutoSize = true;
            this.radioButton_1.Location = new System.Drawing.Point(28, 45);
            this.radioButton_1.Name = "radioButton_1";
            this.radioButton_1.Size = new System.Drawing.Size(95, 16);
            this.radioButton_1.TabIndex = 0;
            this.radioButton_1.TabStop = true;
            this.radioButton_1.Text = "radioButton1";
            this.radioButton_1.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(1186, 310);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "扣留";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("宋体", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox1.Location = new System.Drawing.Point(17, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(315, 41);
            this.textBox1.TabIndex = 3;
            this.textBox1.Text = "12345678";
            // 
            // IVSerialNbrHold
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1319, 353);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Name = "IVSerialNbrHold";
            this.Text = "IV扣留";
            this.Load += new System.EventHandler(this.IVSerialNbrHold_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IVSerialNbrHold_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButton_24;
        private System.Windows.Forms.RadioButton radioButton_16;
        private System.Windows.Forms.RadioButton radioButton_8;
        private System.Windows.Forms.RadioButton radioButton_23;
        private System.Windows.Forms.RadioButton radioButton_15;
        private System.Windows.Forms.RadioButton radioButton_7;
        private System.Windows.Forms.RadioButton radioButton_22;
        private System.Windows.Forms.RadioButton radioButton_14;
        private System.Windows.Forms.RadioButton radioButton_6;
        private System.Windows.Forms.RadioButton radioButton_21;
        private System.Windows.Forms.RadioButton radioButton_13;
        private System.Windows.Forms.RadioButton radioButton_5;
        private System.Windows.Forms.RadioButton radioButton_20;
        private System.Windows.Forms.RadioButton radioButton_12;
        private System.Windows.Forms.RadioButton radioButton_4;
        private System.Windows.Forms.RadioButton radioButton_19;
        private System.Windows.Forms.RadioButton radioButton_11;
        private System.Windows.Forms.RadioButton radioButton_3;
        private System.Windows.Forms.RadioButton radioButton_18;
        private System.Windows.Forms.RadioButton radioButton_10;
        private System.Windows.Forms.RadioButton radioButton_2;
        private System.Windows.Forms.RadioButton radioButton_17;
        private System.Windows.Forms.RadioButton radioButton_9;
        private System.Windows.Forms.RadioButton radioButton_1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox1;
    }
}
