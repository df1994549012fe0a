namespace WatermarkDecoder {
    partial class DecoderForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.btnAttachProcess = new System.Windows.Forms.Button();
            this.btnStartProcess = new System.Windows.Forms.Button();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listProcesses = new System.Windows.Forms.ListView();
            this.colProcess = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colPID = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colPath = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.listWatermarks = new System.Windows.Forms.ListView();
            this.colCount = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colMessage = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label2 = new System.Windows.Forms.Label();
            this.timerProcessRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnAttachProcess
            // 
            this.btnAttachProcess.Location = new System.Drawing.Point(524, 11);
            this.btnAttachProcess.Name = "btnAttachProcess";
            this.btnAttachProcess.Size = new System.Drawing.Size(129, 44);
            this.btnAttachProcess.TabIndex = 1;
            this.btnAttachProcess.Text = "Read process watermark";
            this.btnAttachProcess.UseVisualStyleBackColor = true;
            this.btnAttachProcess.Click += new System.EventHandler(this.btnAttachProcess_Click);
            // 
            // btnStartProcess
            // 
            this.btnStartProcess.Location = new System.Drawing.Point(524, 61);
            this.btnStartProcess.Name = "btnStartProcess";
            this.btnStartProcess.Size = new System.Drawing.Size(129, 44);
            this.btnStartProcess.TabIndex = 2;
            this.btnStartProcess.Text = "Start new process";
            this.btnStartProcess.UseVisualStyleBackColor = true;
            this.btnStartProcess.Click += new System.EventHandler(this.btnStartProcess_Click);
            // 
            // textPassword
            // 
            this.textPassword.BackColor = System.Drawing.SystemColors.Info;
            this.textPassword.Location = new System.Drawing.Point(524, 130);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new System.Drawing.Size(129, 20);
            this.textPassword.TabIndex = 3;
            this.textPassword.TextChanged += new System.EventHandler(this.textPassword_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(521, 114);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Watermark password:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // listProcesses
            // 
            this.listProcesses.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listProcesses.AllowColumnReorder = true;
            this.listProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colProcess,
            this.colPID,
            this.colPath});
            this.listProcesses.FullRowSelect = true;
            this.listProcesses.GridLines = true;
            this.listProcesses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listProcesses.HideSelection = false;
            this.listProcesses.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.listProcesses.Location = new System.Drawing.Point(15, 11);
            this.listProcesses.MultiSelect = false;
            this.listProcesses.Name = "listProcesses";
            this.listProcesses.Size = new System.Drawing.Size(500, 139);
            this.listProcesses.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listProcesses.TabIndex = 5;
            this.listProcesses.UseCompatibleStateImageBehavior = false;
            this.listProcesses.View = System.Windows.Forms.View.Details;
            // 
            // colProcess
            // 
            this.colProcess.Text = "Process";
            this.colProcess.Width = 150;
            // 
            // colPID
            // 
            this.colPID.Text = "PID";
            this.colPID.Width = 50;
            // 
            // colPath
            // 
            this.colPath.Text = "Path";
            this.colPath.Width = 300;
            // 
            // listWatermarks
            // 
            this.listWatermarks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCount,
            this.colMessage});
            this.listWatermarks.Enabled = false;
            this.listWatermarks.Location = new System.Drawing.Point(15, 182);
            this.listWatermarks.Name = "listWatermarks";
            this.listWatermarks.Size = new System.Drawing.Size(637, 71);
            this.listWatermarks.TabIndex = 6;
            this.listWatermarks.UseCompatibleStateImageBehavior = false;
            this.listWatermarks.View = System.Windows.Forms.View.Details;
            // 
            // colCount
            // 
            this.colCount.Text = "Count";
            this.colCount.Width = 47;
            // 
            // colMessage
            // 
            this.colMessage.Text = "Message";
            this.colMessage.Width = 580;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(14, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(181, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Found watermark messages:";
            // 
            // timerProcessRefresh
            // 
            this.timerProcessRefresh.Interval = 800;
            this.timerProcessRefresh.Tick += new System.EventHandler(this.timerProcessRefresh_Tick);
            // 
            // DecoderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 266);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listWatermarks);
            this.Controls.Add(this.listProcesses);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.btnStartProcess);
            this.Controls.Add(this.btnAttachProcess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "DecoderForm";
            this.Text = "Watermark reader";
            this.Load += new System.EventHandler(this.DecoderForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnAttachProcess;
        private System.Windows.Forms.Button btnStartProcess;
        private System.Windows.Forms.TextBox textPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listProcesses;
        private System.Windows.Forms.ColumnHeader colProcess;
        private System.Windows.Forms.ColumnHeader colPID;
        private System.Windows.Forms.ColumnHeader colPath;
        private System.Windows.Forms.ListView listWatermarks;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Timer timerProcessRefresh;
        private System.Windows.Forms.ColumnHeader colCount;
        private System.Windows.Forms.ColumnHeader colMessage;
    }
}
