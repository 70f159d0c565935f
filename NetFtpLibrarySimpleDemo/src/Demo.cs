/*
 * Implements a Windows Forms FTP client around a single FTP object from the library. The object is
 * created and its progress and completion events are wired up in the Load handler. The Go button
 * copies the connection fields onto that object, connects, and lists the current remote directory
 * into two trees: folders in treeDir and files in treeFiles. The command buttons then call the
 * library directly, or start async transfers whose completion event reloads the listing and
 * re-enables the buttons. Every handler that catches an exception shows its message and then exits
 * the whole application, so there is no partial-failure recovery path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TortaliaSoftware.NetFtpLibrary;
using System.IO;

namespace NetFtpLibrarySimpleDemo
{
    public partial class Demo : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared connection object used by every handler; it is null until Form1_Load runs, so no
        /// handler may touch it before the form has loaded.
        /// </summary>
        private FTP _ftp;
        /// <summary>
        /// Holds the entries from the most recent listing; loadDirectory replaces it on every
        /// reload.
        /// </summary>
        private List<FTPFileInfo> files;

        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.CheckBox chkPassive;
        private System.Windows.Forms.CheckBox chkBinary;
        private System.Windows.Forms.CheckBox chkSSL;
        private System.Windows.Forms.CheckBox chkOverWrite;
        private System.Windows.Forms.CheckBox chkReadOnly;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.TreeView treeDir;
        private System.Windows.Forms.StatusStrip status;
        /// <summary>
        /// setStatus and SetCode look status items up by the Name strings "Label" and "FTPCode" set
        /// in the designer, so renaming these items there breaks those lookups.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel Label;
        private System.Windows.Forms.TreeView treeFiles;
        private System.Windows.Forms.Button btnDownloadDir;
        private System.Windows.Forms.Button btnUploadDir;
        private System.Windows.Forms.Button btnUploadFile;
        private System.Windows.Forms.Button btnDownloadFile;
        private System.Windows.Forms.Button btnDeleteDirectory;
        private System.Windows.Forms.Button btnDeleteFile;
        private System.Windows.Forms.Button btnRenameFile;
        private System.Windows.Forms.Button btnCreateDirectory;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtGMT;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private System.Windows.Forms.ToolStripStatusLabel FTPCode;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Builds the controls only; the FTP object is created later in Form1_Load.
        /// </summary>
        public Demo()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows only the exception's Message, not its type or stack.
        /// </summary>
        private void ShowError(Exception myException)
        {
            MessageBox.Show(myException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The library raises this when an async upload or download finishes; reloading with an
        /// empty name relists the current directory without changing into another one.
        /// </summary>
        private void ftp_TransferCompleted(object sender, TransferCompletedEventArgs e)
        {
            setStatus("File transfer completed...");
            loadDirectory(string.Empty);
            setCommandGUI(true);
        }

        /// <summary>
        /// Wired to both the overall and the per-file progress events, so both kinds of progress
        /// overwrite the same status text, e.g. "Transfer [a.txt in /pub]: 50% (512 of 1024
        /// bytes)".
        /// </summary>
        private void ftp_TransferProgressChangedEvent(object sender, TransferProgressChangedEventArgs e)
        {
            try
            {
                setStatus("Transfer [" + _ftp.CurrentFileBeingTransferred + " in " + _ftp.CurrentDirectoryBeingTransferred +
                    "]: " + e.ProgressPercentage + "% (" + e.BytesTransferred + " of " + e.TotalBytesToTransfer + " bytes)");
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Runs once when the form loads: it creates the FTP object and attaches handlers before
        /// any connection exists, so async transfers started later already report progress and
        /// completion.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                _ftp = new FTP();
                _ftp.OverallProgressEvent += ftp_TransferProgressChangedEvent;
                _ftp.FileProgressEvent += ftp_TransferProgressChangedEvent;
                _ftp.TransferCompleteEvent += ftp_TransferCompleted;

                // Shows the library's HourDifference value; Go hands the box back to it.
                txtGMT.Text = _ftp.HourDifference.ToString();
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        #region "Utilities"
        /// <summary>
        /// Only toggles the connection inputs; it does no thread marshalling, so it must be called
        /// from the UI thread, as btnConnect_Click does.
        /// </summary>
        private void setConnectGUI(bool enabled)
        {
            txtHost.Enabled = enabled;
            txtLogin.Enabled = enabled;
            txtPass.Enabled = enabled;
            txtPort.Enabled = enabled;
            txtGMT.Enabled = enabled;
            chkBinary.Enabled = enabled;
            chkOverWrite.Enabled = enabled;
            chkPassive.Enabled = enabled;
            chkReadOnly.Enabled = enabled;
            chkSSL.Enabled = enabled;
        }

        /// <summary>
        /// Delegate used to re-enter setCommandGUI on the UI thread.
        /// </summary>
        delegate void setCommandGUIDelegate(bool enabled);
        /// <summary>
        /// Can be called from the completion event, which may fire off the UI thread; in that case
        /// it re-invokes itself synchronously through Invoke so the buttons are only changed on the
        /// thread that owns them.
        /// </summary>
        private void setCommandGUI(bool enabled)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new setCommandGUIDelegate(setCommandGUI), new object[] { enabled });
            }
            else
            {
                btnCreateDirectory.Enabled = enabled;
                btnDeleteDirectory.Enabled = enabled;
                btnDownloadDir.Enabled = enabled;
                btnUploadDir.Enabled = enabled;
                btnDownloadFile.Enabled = enabled;
                btnUploadFile.Enabled = enabled;
                btnDeleteFile.Enabled = enabled;
                btnRenameFile.Enabled = enabled;
            }
        }

        /// <summary>
        /// Delegate used to re-enter setStatus on the UI thread.
        /// </summary>
        delegate void setStatusDelegate(string text);
        /// <summary>
        /// Marshals to the status strip's thread when needed, then writes the text and forces an
        /// immediate repaint so the message shows during blocking calls such as Connect.
        /// </summary>
        private void setStatus(string s)
        {
            if (status.InvokeRequired)
            {
                status.Invoke(new setStatusDelegate(setStatus), new object[] { s });
            }
            else
            {
                status.Items["Label"].Text = s;
                status.Refresh();
            }
        }


        /// <summary>
        /// Writes the text of the library's last server response; unlike setStatus it does not
        /// marshal, so it is only called from UI-thread handlers.
        /// </summary>
        private void SetCode(FtpResponse response)
        {
            status.Items["FTPCode"].Text = "FTP Status: " + response.Text;
            status.Refresh();
        }

        /// <summary>
        /// Delegate used to re-enter loadDirectory on the UI thread.
        /// </summary>
        delegate void loadDirectoryDelegate(string path);
        /// <summary>
        /// An empty dirName relists the current remote directory; a non-empty one is appended to
        /// CurrentDirectory first, so "pub" turns "/home" into "/home/pub" and ".." turns it into
        /// "/home/..". Off the UI thread the whole method is re-invoked on it.
        /// </summary>
        private void loadDirectory(string dirName)
        {
            try
            {
                // This runs before the thread check, so a call from a worker thread sets this
                // status twice; setStatus handles its own marshalling either way.
                setStatus("Loading directory listing...");
                if (treeDir.InvokeRequired)
                {
                    this.Invoke(new loadDirectoryDelegate(loadDirectory), new object[] { dirName });
                }
                else
                {
                    if (dirName.Length > 0) _ftp.CurrentDirectory += "/" + dirName;
                    this.files = _ftp.GetDirectoryListing();
                    // Both trees are cleared and rebuilt from the new listing, so any selection or
                    // in-progress label edit is lost.
                    treeDir.Nodes.Clear();
                    treeFiles.Nodes.Clear();
                    TreeNode node;
                    bool parentExists = false;

                    // Each directory entry goes to treeDir and each file entry goes to treeFiles;
                    // only files get a tooltip with their modified time and size.
                    foreach (FTPFileInfo file in this.files)
                    {
                        if (file.IsDirectory)
                        {
                            node = treeDir.Nodes.Add(file.FileName);
                            if (file.FileName == ".." || file.FileName == ".") parentExists = true;
                        }
                        else
                        {
                            node = treeFiles.Nodes.Add(file.FileName);
                            node.ToolTipText = "Modified: " + file.Modified + "\nSize: " + file.SizeInBytes;
                        }
                    }

                    // Adds a ".." node at the top when the server listed neither "." nor "..", so
                    // double-clicking can always move up a level.
                    if (!parentExists)
                        treeDir.Nodes.Insert(0, "..");

                    setStatus(string.Empty);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        #endregion

        /// <summary>
        /// The button text is the mode flag: "Go" connects with the current field values and
        /// "Dispose" disconnects. The button is disabled during the work so a second click cannot
        /// start a second connect or disconnect.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                btnConnect.Enabled = false;
                if (btnConnect.Text == "Go")
                {
                    setStatus("Logging in...");
                    setConnectGUI(false);
                    _ftp.HostAddress = txtHost.Text;
                    _ftp.UserName = txtLogin.Text;
                    _ftp.Password = txtPass.Text;
                    // int.Parse throws on empty or non-numeric text in the port or GMT box; the
                    // catch below then ends the application.
                    _ftp.Port = int.Parse(txtPort.Text);
                    _ftp.HourDifference = int.Parse(txtGMT.Text);
                    _ftp.UseBinary = chkBinary.Checked;
                    _ftp.OverwriteFiles = chkOverWrite.Checked;
                    _ftp.OverwriteReadOnlyFiles = chkReadOnly.Checked;
                    _ftp.EnableSSL = chkSSL.Checked;
                    _ftp.UsePassive = chkPassive.Checked;
                    _ftp.Connect();
                    // The connection must succeed before the first listing and before the command
                    // buttons are enabled; if Connect throws, neither of the following steps runs.
                    loadDirectory(string.Empty);
                    btnConnect.Text = "Dispose";
                    setCommandGUI(true);
                }
                else
                {
                    // Disconnects and disposes the same object that the Go branch reuses for the
                    // next connection.
                    _ftp.Disconnect();
                    _ftp.Dispose();
                    treeDir.Nodes.Clear();
                    treeFiles.Nodes.Clear();
                    btnConnect.Text = "Go";
                    setConnectGUI(true);
                    setCommandGUI(false);
                }
                btnConnect.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Deletes the remote directory named by the selected treeDir node; "." and ".." are
        /// ignored without any message. The listing and the response code are only refreshed when
        /// DeleteDirectory reports success.
        /// </summary>
        private void btnDeleteDirectory_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeDir.SelectedNode != null)
                {
                    if (treeDir.SelectedNode.Text != "." && treeDir.SelectedNode.Text != "..")
                    {
                        setStatus("Deleting directory...");

                        if (_ftp.DeleteDirectory(treeDir.SelectedNode.Text))
                        {
                            setStatus(string.Empty);
                            loadDirectory(string.Empty);
                            SetCode(this._ftp.LastFtpResponse);
                        }
                        else setStatus("Directory deletion failed...");
                    }
                }
                else MessageBox.Show("Please select a directory to delete!");
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// The result of DeleteFile is not checked here; the listing is reloaded and the server
        /// response shown either way.
        /// </summary>
        private void btnDeleteFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeFiles.SelectedNode != null)
                {
                    setStatus("Deleting file...");
                    _ftp.DeleteFile(treeFiles.SelectedNode.Text);
                    loadDirectory(string.Empty);
                    SetCode(_ftp.LastFtpResponse);
                }
                else MessageBox.Show("Please select a file to delete!");
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Double-clicking a folder node changes into it by name, relative to the current
        /// directory.
        /// </summary>
        private void treeDir_DoubleClick(object sender, EventArgs e)
        {
            if (treeDir.SelectedNode != null) loadDirectory(treeDir.SelectedNode.Text);
        }

        /// <summary>
        /// Only puts the selected node into edit mode; the actual rename happens in
        /// treeFiles_AfterLabelEdit when the user finishes editing.
        /// </summary>
        private void btnRenameFile_Click(object sender, EventArgs e)
        {
            if (treeFiles.SelectedNode == null)
            {
                MessageBox.Show("Please select a file to rename!");
            }
            else
            {
                treeFiles.LabelEdit = true;
                if (!treeFiles.SelectedNode.IsEditing)
                    treeFiles.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// e.Label is null when the edit was cancelled or the text was left unchanged, and nothing
        /// is sent to the server then. A name that already exists remotely or an empty name cancels
        /// the edit so the node keeps its old text. LabelEdit is switched off again in every branch
        /// that does not throw.
        /// </summary>
        private void treeFiles_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                if (e.Label != null)
                {
                    if (e.Label.Length > 0)
                    {
                        setStatus("Checking for file existence...");
                        if (_ftp.FileExists(e.Label))
                        {
                            MessageBox.Show("File already exists!");
                            e.CancelEdit = true;
                        }
                        else
                        {
                            setStatus("Renaming file...");
                            // The node still shows its old text during this event, so it supplies
                            // the current remote name and e.Label supplies the new one.
                            _ftp.RenameFile(e.Node.Text, e.Label);
                            SetCode(_ftp.LastFtpResponse);
                        }
                        setStatus(string.Empty);
                    }
                    else
                    {
                        MessageBox.Show("File name's cannot be blank!");
                        e.CancelEdit = true;
                    }
                }
                treeFiles.LabelEdit = false;
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Completes btnCreateDirectory_Click: the edited placeholder node becomes a new remote
        /// directory. A duplicate name, an empty name, or a null label (cancelled or left
        /// unchanged) removes the placeholder instead.
        /// </summary>
        private void treeDir_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                if (e.Label != null)
                {
                    if (e.Label.Length > 0)
                    {
                        bool exists = false;
                        // Compares only against the names in the last loaded listing, skipping the
                        // node being edited so the placeholder does not match itself.
                        foreach (TreeNode node in treeDir.Nodes)
                        {
                            if (node.Text == e.Label && !node.IsEditing)
                            {
                                exists = true;
                                break;
                            }
                        }

                        if (exists)
                        {
                            e.CancelEdit = true;
                            e.Node.Remove();
                            MessageBox.Show("Directory already exists!");
                        }
                        else
                        {
                            setStatus("Creating directory...");
                            // After a successful create the listing is not reloaded; the
                            // placeholder node keeps the typed name and stands in for the new
                            // directory.
                            _ftp.CreateDirectory(e.Label);
                            SetCode(_ftp.LastFtpResponse);
                        }

                        setStatus(string.Empty);
                    }
                    else
                    {
                        MessageBox.Show("Directory name cannot be blank!");
                        e.CancelEdit = true;
                        e.Node.Remove();
                    }
                }
                else e.Node.Remove();
                treeDir.LabelEdit = false;
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// The remote name is only the final segment of the chosen local path, so "C:\docs\a.txt"
        /// is uploaded as "a.txt" into the current remote directory. The existence check blocks
        /// overwriting regardless of the Overwrite Files option.
        /// </summary>
        private void btnUploadFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = Path.GetFileName(openFileDialog.FileName);
                    if (!_ftp.FileExists(fileName))
                    {
                        // The command buttons stay disabled until ftp_TransferCompleted re-enables
                        // them.
                        setCommandGUI(false);
                        _ftp.UploadFileAsync(openFileDialog.FileName, fileName);
                    }
                    else
                    {
                        MessageBox.Show("File already exists!"); 
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// The save dialog is pre-filled with the remote file name. The async call takes the local
        /// destination path first and the remote name second, the reverse of UploadFileAsync.
        /// </summary>
        private void btnDownloadFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeFiles.SelectedNode == null)
                {
                    setCommandGUI(true);
                    MessageBox.Show("Please select a file to download!");
                    return;
                }

                saveFileDialog.FileName = treeFiles.SelectedNode.Text;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                     setCommandGUI(false);
                     _ftp.DownloadFileAsync(saveFileDialog.FileName, treeFiles.SelectedNode.Text); 
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Adds a placeholder node and opens it for editing; the server is only contacted once
        /// treeDir_AfterLabelEdit receives the typed name.
        /// </summary>
        private void btnCreateDirectory_Click(object sender, EventArgs e)
        {
            treeDir.LabelEdit = true;
            TreeNode node = treeDir.Nodes.Add("New Directory", "New Directory");
            treeDir.SelectedNode = node;
            node.BeginEdit();
        }

        /// <summary>
        /// Uploads the whole chosen local folder under a remote directory named after the folder's
        /// last path segment, e.g. "C:\work\site" becomes "site".
        /// </summary>
        private void btnUploadDir_Click(object sender, EventArgs e)
        {
            try
            {
                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    setCommandGUI(false);
                    DirectoryInfo directory = new DirectoryInfo(folderBrowser.SelectedPath);
                    _ftp.UploadDirectoryAsync(folderBrowser.SelectedPath, directory.Name);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Downloads the remote directory named by the selected treeDir node into the chosen local
        /// folder; the local path comes first, as in DownloadFileAsync.
        /// </summary>
        private void btnDownloadDir_Click(object sender, EventArgs e)
        {
            try
            {

                if (treeDir.SelectedNode == null)
                {
                    setCommandGUI(true);
                    MessageBox.Show("Please select a directory to download!");
                    return;
                }

                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    setCommandGUI(false);
                    _ftp.DownloadDirectoryAsync(folderBrowser.SelectedPath, treeDir.SelectedNode.Text);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// The Cancel button is never disabled, so this can be clicked whether or not a transfer is
        /// running.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                _ftp.Cancel();
            }
            catch (Exception ex)
            {
                ShowError(ex);
                Application.Exit();
            }
        }
    }
}
