namespace NetFtpLibrarySimpleDemo
{
    partial class Demo
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes resources used by the form.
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
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.chkPassive = new System.Windows.Forms.CheckBox();
            this.chkBinary = new System.Windows.Forms.CheckBox();
            this.chkSSL = new System.Windows.Forms.CheckBox();
            this.chkOverWrite = new System.Windows.Forms.CheckBox();
            this.chkReadOnly = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.treeDir = new System.Windows.Forms.TreeView();
            this.status = new System.Windows.Forms.StatusStrip();
            this.Label = new System.Windows.Forms.ToolStripStatusLabel();
            this.FTPCode = new System.Windows.Forms.ToolStripStatusLabel();
            this.treeFiles = new System.Windows.Forms.TreeView();
            this.btnDownloadDir = new System.Windows.Forms.Button();
            this.btnUploadDir = new System.Windows.Forms.Button();
            this.btnUploadFile = new System.Windows.Forms.Button();
            this.btnDownloadFile = new System.Windows.Forms.Button();
            this.btnDeleteDirectory = new System.Windows.Forms.Button();
            this.btnDeleteFile = new System.Windows.Forms.Button();
            this.btnRenameFile = new System.Windows.Forms.Button();
            this.btnCreateDirectory = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtGMT = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.btnCancel = new System.Windows.Forms.Button();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtLogin
            // 
            this.txtLogin.Location = new System.Drawing.Point(41, 30);
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.Size = new System.Drawing.Size(102, 20);
            this.txtLogin.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Login:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Pass:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Host:";
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(41, 3);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(102, 20);
            this.txtHost.TabIndex = 1;
            // 
            // chkPassive
            // 
            this.chkPassive.AutoSize = true;
            this.chkPassive.Checked = true;
            this.chkPassive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPassive.Location = new System.Drawing.Point(152, 33);
            this.chkPassive.Name = "chkPassive";
            this.chkPassive.Size = new System.Drawing.Size(63, 17);
            this.chkPassive.TabIndex = 5;
            this.chkPassive.Text = "Passive";
            this.chkPassive.UseVisualStyleBackColor = true;
            // 
            // chkBinary
            // 
            this.chkBinary.AutoSize = true;
            this.chkBinary.Checked = true;
            this.chkBinary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBinary.Location = new System.Drawing.Point(322, 55);
            this.chkBinary.Name = "chkBinary";
            this.chkBinary.Size = new System.Drawing.Size(55, 17);
            this.chkBinary.TabIndex = 6;
            this.chkBinary.Text = "Binary";
            this.chkBinary.UseVisualStyleBackColor = true;
            // 
            // chkSSL
            // 
            this.chkSSL.AutoSize = true;
            this.chkSSL.Location = new System.Drawing.Point(322, 33);
            this.chkSSL.Name = "chkSSL";
            this.chkSSL.Size = new System.Drawing.Size(46, 17);
            this.chkSSL.TabIndex = 9;
            this.chkSSL.Text = "SSL";
            this.chkSSL.UseVisualStyleBackColor = true;
            // 
            // chkOverWrite
            // 
            this.chkOverWrite.AutoSize = true;
            this.chkOverWrite.Checked = true;
            this.chkOverWrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOverWrite.Location = new System.Drawing.Point(226, 33);
            this.chkOverWrite.Name = "chkOverWrite";
            this.chkOverWrite.Size = new System.Drawing.Size(95, 17);
            this.chkOverWrite.TabIndex = 8;
            this.chkOverWrite.Text = "Overwrite Files";
            this.chkOverWrite.UseVisualStyleBackColor = true;
            // 
            // chkReadOnly
            // 
            this.chkReadOnly.AutoSize = true;
            this.chkReadOnly.Location = new System.Drawing.Point(226, 6);
            this.chkReadOnly.Name = "chkReadOnly";
            this.chkReadOnly.Size = new System.Drawing.Size(148, 17);
            this.chkReadOnly.TabIndex = 7;
            this.chkReadOnly.Text = "Overwrite Read Only Files";
            this.chkReadOnly.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(149, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Port:";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(184, 3);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(30, 20);
            this.txtPort.TabIndex = 4;
            this.txtPort.Text = "21";
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(41, 56);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '*';
            this.txtPass.Size = new System.Drawing.Size(102, 20);
            this.txtPass.TabIndex = 3;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(377, 4);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(109, 72);
            this.btnConnect.TabIndex = 10;
            this.btnConnect.Text = "Go";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // treeDir
            // 
            this.treeDir.Location = new System.Drawing.Point(6, 82);
            this.treeDir.Name = "treeDir";
            this.treeDir.ShowLines = false;
            this.treeDir.ShowNodeToolTips = true;
            this.treeDir.Size = new System.Drawing.Size(275, 114);
            this.treeDir.TabIndex = 17;
            this.treeDir.DoubleClick += new System.EventHandler(this.treeDir_DoubleClick);
            this.treeDir.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeDir_AfterLabelEdit);
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Label,
            this.FTPCode});
            this.status.Location = new System.Drawing.Point(0, 392);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(492, 22);
            this.status.SizingGrip = false;
            this.status.TabIndex = 18;
            this.status.Text = "Not Logged In";
            // 
            // Label
            // 
            this.Label.Name = "Label";
            this.Label.Size = new System.Drawing.Size(0, 17);
            // 
            // FTPCode
            // 
            this.FTPCode.Name = "FTPCode";
            this.FTPCode.Size = new System.Drawing.Size(0, 17);
            // 
            // treeFiles
            // 
            this.treeFiles.Location = new System.Drawing.Point(5, 206);
            this.treeFiles.Name = "treeFiles";
            this.treeFiles.ShowLines = false;
            this.treeFiles.ShowNodeToolTips = true;
            this.treeFiles.Size = new System.Drawing.Size(276, 183);
            this.treeFiles.TabIndex = 19;
            this.treeFiles.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeFiles_AfterLabelEdit);
            // 
            // btnDownloadDir
            // 
            this.btnDownloadDir.Enabled = false;
            this.btnDownloadDir.Location = new System.Drawing.Point(287, 82);
            this.btnDownloadDir.Name = "btnDownloadDir";
            this.btnDownloadDir.Size = new System.Drawing.Size(199, 24);
            this.btnDownloadDir.TabIndex = 20;
            this.btnDownloadDir.Text = "Download Directory";
            this.btnDownloadDir.UseVisualStyleBackColor = true;
            this.btnDownloadDir.Click += new System.EventHandler(this.btnDownloadDir_Click);
            // 
            // btnUploadDir
            // 
            this.btnUploadDir.Enabled = false;
            this.btnUploadDir.Location = new System.Drawing.Point(287, 112);
            this.btnUploadDir.Name = "btnUploadDir";
            this.btnUploadDir.Size = new System.Drawing.Size(199, 24);
            this.btnUploadDir.TabIndex = 21;
            this.btnUploadDir.Text = "Upload Directory";
            this.btnUploadDir.UseVisualStyleBackColor = true;
            this.btnUploadDir.Click += new System.EventHandler(this.btnUploadDir_Click);
            // 
            // btnUploadFile
            // 
            this.btnUploadFile.Enabled = false;
            this.btnUploadFile.Location = new System.Drawing.Point(287, 236);
            this.btnUploadFile.Name = "btnUploadFile";
            this.btnUploadFile.Size = new System.Drawing.Size(199, 24);
            this.btnUploadFile.TabIndex = 23;
            this.btnUploadFile.Text = "Upload File";
            this.btnUploadFile.UseVisualStyleBackColor = true;
            this.btnUploadFile.Click += new System.EventHandler(this.btnUploadFile_Click);
            // 
            // btnDownloadFile
            // 
            this.btnDownloadFile.Enabled = false;
            this.btnDownloadFile.Location = new System.Drawing.Point(287, 206);
            this.btnDownloadFile.Name = "btnDownloadFile";
            this.btnDownloadFile.Size = new System.Drawing.Size(199, 24);
            this.btnDownloadFile.TabIndex = 22;
            this.btnDownloadFile.Text = "Download File";
            this.btnDownloadFile.UseVisualStyleBackColor = true;
            this.btnDownloadFile.Click += new System.EventHandler(this.btnDownloadFile_Click);
            // 
            // btnDeleteDirectory
            // 
            this.btnDeleteDirectory.Enabled = false;
            this.btnDeleteDirectory.Location = new System.Drawing.Point(287, 142);
            this.btnDeleteDirectory.Name = "btnDeleteDirectory";
            this.btnDeleteDirectory.Size = new System.Drawing.Size(199, 24);
            this.btnDeleteDirectory.TabIndex = 24;
            this.btnDeleteDirectory.Text = "Delete Directory";
            this.btnDeleteDirectory.UseVisualStyleBackColor = true;
            this.btnDeleteDirectory.Click += new System.EventHandler(this.btnDeleteDirectory_Click);
            // 
            // btnDeleteFile
            // 
            this.btnDeleteFile.Enabled = false;
            this.btnDeleteFile.Location = new System.Drawing.Point(287, 266);
            this.btnDeleteFile.Name = "btnDeleteFile";
            this.btnDeleteFile.Size = new System.Drawing.Size(199, 24);
            this.btnDeleteFile.TabIndex = 25;
            this.btnDeleteFile.Text = "Delete File";
            this.btnDeleteFile.UseVisualStyleBackColor = true;
            this.btnDeleteFile.Click += new System.EventHandler(this.btnDeleteFile_Click);
            // 
            // btnRenameFile
            // 
            this.btnRenameFile.Enabled = false;
            this.btnRenameFile.Location = new System.Drawing.Point(287, 296);
            this.btnRenameFile.Name = "btnRenameFile";
            this.btnRenameFile.Size = new System.Drawing.Size(199, 24);
            this.btnRenameFile.TabIndex = 26;
            this.btnRenameFile.Text = "Rename File";
            this.btnRenameFile.UseVisualStyleBackColor = true;
            this.btnRenameFile.Click += new System.EventHandler(this.btnRenameFile_Click);
            // 
            // btnCreateDirectory
            // 
            this.btnCreateDirectory.Enabled = false;
            this.btnCreateDirectory.Location = new System.Drawing.Point(287, 172);
            this.btnCreateDirectory.Name = "btnCreateDirectory";
            this.btnCreateDirectory.Size = new System.Drawing.Size(199, 24);
            this.btnCreateDirectory.TabIndex = 27;
            this.btnCreateDirectory.Text = "Create Directory";
            this.btnCreateDirectory.UseVisualStyleBackColor = true;
            this.btnCreateDirectory.Click += new System.EventHandler(this.btnCreateDirectory_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(149, 59);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(34, 13);
            this.label5.TabIndex = 28;
            this.label5.Text = "GMT:";
            // 
            // txtGMT
            // 
            this.txtGMT.Location = new System.Drawing.Point(189, 53);
            this.txtGMT.Name = "txtGMT";
            this.txtGMT.Size = new System.Drawing.Size(102, 20);
            this.txtGMT.TabIndex = 29;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(287, 326);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(199, 24);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // Demo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 414);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtGMT);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnCreateDirectory);
            this.Controls.Add(this.btnRenameFile);
            this.Controls.Add(this.btnDeleteFile);
            this.Controls.Add(this.btnDeleteDirectory);
            this.Controls.Add(this.btnUploadFile);
            this.Controls.Add(this.btnDownloadFile);
            this.Controls.Add(this.btnUploadDir);
            this.Controls.Add(this.btnDownloadDir);
            this.Controls.Add(this.treeFiles);
            this.Controls.Add(this.status);
            this.Controls.Add(this.treeDir);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.chkReadOnly);
            this.Controls.Add(this.chkOverWrite);
            this.Controls.Add(this.chkSSL);
            this.Controls.Add(this.chkBinary);
            this.Controls.Add(this.chkPassive);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtHost);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLogin);
            this.MaximizeBox = false;
            this.Name = "TestTransfer";
            this.Text = "Fernbrook FTP Simple Example";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
