/*
 * A Windows Forms window that drives the static Log class and its shared Log.Config. The
 * constructor copies a registry user name and license into Log, and frmMain_Load then calls
 * InitialiseScreen to mirror the targets in Log.Config into the checkboxes and text boxes. After
 * that, each destination checkbox adds or removes one named target in Log.Config.Targets, and each
 * destination text box edits that target while it exists. Logging buttons usually call
 * InitialiseLogObject first, so the message format, auto level increase and max entries boxes
 * reach Log.Config before anything is logged. Save and Load write and read Log.Config through a
 * Log.config file in the application base directory, and Lock File can hold that same file open
 * exclusively.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TortaliaSoftware.NetLoggingLibrary;
using TortaliaSoftware.NetLoggingLibrary.Targets;
using Microsoft.Win32;

#endregion

namespace TortaliaSoftware.NetLoggingLibraryDemo
{
    /// <summary>
    /// The form keeps no logging settings of its own apart from myfile. Every setting lives in the
    /// static Log.Config, and the controls are only a view of it that InitialiseScreen refreshes.
    /// </summary>
    public class Demo : Form
    {
        /// <summary>
        /// A public value on the form. btnLogObject_Click hands the whole form to Log.LogObject, so
        /// this field travels with it.
        /// </summary>
        public int testObjectInt = 7;

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Non-null exactly while Lock File holds Log.config open with FileShare.None.
        /// btnLockFile_Click toggles it, and Dispose closes it.
        /// </summary>
        private FileStream myfile;

        private Label label6;
        private TextBox txtMessage;
        private Label label5;
        private TextBox txtPassword;
        private Label label4;
        private TextBox txtUserName;
        private Label label3;
        private TextBox txtServer;
        private GroupBox groupBox4;
        private Label label7;
        private TextBox txtEmailTo;
        private Label label2;
        private TextBox txtEmailFrom;
        private Button btnSendEmail;
        private GroupBox groupBox3;
        /// <summary>
        /// Read-only box for logging errors. The timer, the batch loop and the single-message
        /// button fill it, and Clear Exceptions empties it.
        /// </summary>
        private TextBox txtException;
        private RadioButton radError;
        private RadioButton radInformation;
        private GroupBox groupBox2;
        private Button btnSingleMessage;
        private Label label12;
        private TextBox txtSingleMessage;
        private Button btnTest;
        /// <summary>
        /// Starts checked. The designer attaches radDebug_CheckedChanged only after setting
        /// Checked, so the starting level flags are whatever Log.Config already held, not the Debug
        /// set.
        /// </summary>
        private RadioButton radDebug;
        private RadioButton radWarning;
        private Button btnPush;
        private TextBox txtMethod;
        private TextBox txtClassName;
        private Label label9;
        /// <summary>
        /// Enabled from the start with an Interval of 500, so Log.LoggingException is polled twice
        /// a second for as long as the window lives.
        /// </summary>
        private Timer timChecker;
        private Button btnLockFile;
        private Label label8;
        private Button btnPop;
        private Label lblLastPush;
        private GroupBox groupBox5;
        private TextBox txtAccess;
        private CheckBox chkMySQL;
        private Label label14;
        private TextBox txtMySQLTable;
        private TextBox txtMySQL;
        private CheckBox chkOracle;
        private Label label13;
        private TextBox txtOracleTable;
        private TextBox txtAccessTable;
        private GroupBox grpLogDestination;
        private CheckBox chkAccess;
        private Label label15;
        private TextBox txtOracle;
        private CheckBox chkConsole;
        private CheckBox chkEventLog;
        private CheckBox chkSQLServer;
        private CheckBox chkFile;
        private Label label11;
        private TextBox txtSQLServerTable;
        private Label label10;
        private TextBox txtFileName;
        private TextBox txtSQLServer;
        private Label label17;
        /// <summary>
        /// Has no TextChanged handler. Its text reaches Log.Config.DefaultMessageFormat only when
        /// InitialiseLogObject runs before a logging call.
        /// </summary>
        private TextBox txtMessageFormat;
        private GroupBox groupBox6;
        private Label label1;
        /// <summary>
        /// MaxLength is 4, so at most four characters can be typed, such as "9999" or "-999". The
        /// text is parsed with Convert.ToInt32 in several places.
        /// </summary>
        private TextBox txtMaxEntries;
        /// <summary>
        /// No handler is attached. The box is read into Log.Config.AutoIncreaseLevel only by
        /// InitialiseLogObject, and written from it only by InitialiseScreen.
        /// </summary>
        private CheckBox chkAutoLevelIncrease;
        private Button btnLogException;
        private Button btnLogDataTable;
        private Button btnLogDataView;
        private Button btnLogObject;
        private CheckBox chkTrace;
        private Button btnResetLogs;
        private Button btnClearErrors;
        private Button btnSaveConfig;
        private Button btnLoadConfig;
        private CheckBox chkCsvFile;
        private CheckBox chkXmlFile;
        private CheckBox chkHtmlFile;
        private CheckBox chkSqLite;
        private Label label18;
        private TextBox txtSqLiteTable;
        private TextBox txtSqLite;
        private CheckBox chkFirebird;
        private Label label16;
        private TextBox txtFirebirdTable;
        private TextBox txtFirebird;
        private CheckBox chkRichTextBox;
        private CheckBox chkDebug;
        /// <summary>
        /// Empty until InitializeRichTextBoxControl moves the rich text target's own control into
        /// it, docked to fill.
        /// </summary>
        private Panel richTextBoxPanel;
        /// <summary>
        /// No CheckedChanged handler is attached, so choosing Fatal leaves the four level flags as
        /// the previous radio button set them.
        /// </summary>
        private RadioButton radFatal;

        /// <summary>
        /// The order matters here: the designer builds the controls, Log receives its identity
        /// values and date format, and only then is the first entry written.
        /// </summary>
        public Demo()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //For the demo get the users username

            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\TortaliaSoftware\Logger");
            // GetValue returns the supplied string.Empty when the value is missing, so a first run
            // yields empty strings rather than a null reference in ToString.
            string userName = regKey.GetValue("UserName", string.Empty).ToString();
            string license = regKey.GetValue("License", string.Empty).ToString();
            // The key is closed right after both reads; nothing later in the form touches the
            // registry.
            regKey.Close();
            // These are set before Log.Info below, so even the start-up entry is written with this
            // user name and license.
            Log.UserName = userName;
            Log.LicenseKey = license;

            // This format gives a four-digit year, month, day, 24-hour time and milliseconds after
            // a comma. btnSaveConfig_Click later replaces it with "MMM/dd/yyyy" before saving.
            Log.Config.DefaultDateFormat = "yyyy-MM-dd HH:mm:ss,fff";
            Log.Info("frmMain Started");
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // A lock still held on Log.config is released with the window.
            if (disposing && myfile != null)
                myfile.Close();
            base.Dispose(disposing);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            try
            {
                // InitialiseScreen changes checkbox and text values, which fires their handlers
                // and can create or change targets. Any failure is only shown as a message, and
                // the window still opens with whatever was synced up to that point.
                InitialiseScreen();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The closing entry is written before Flush, so it is among the entries Flush is asked
            // to complete within the 5000 it is given.
            Log.Info("frmMain Closing");
            Log.Flush(5000);
        }

        /// <summary>
        /// None of the four level handlers reads Checked, so each also runs when its button is
        /// being unchecked. The flags that remain depend on which of the two buttons raises the
        /// event last. Info turns on all four levels.
        /// </summary>
        private void radInformation_CheckedChanged(object sender, EventArgs e)
        {
            Log.Config.IsInfoEnabled = true;
            Log.Config.IsWarnEnabled = true;
            Log.Config.IsErrorEnabled = true;
            Log.Config.IsDebugEnabled = true;
        }

        /// <summary>
        /// Error alone stays on; info, warn and debug are turned off.
        /// </summary>
        private void radError_CheckedChanged(object sender, EventArgs e)
        {
            Log.Config.IsInfoEnabled = false;
            Log.Config.IsWarnEnabled = false;
            Log.Config.IsErrorEnabled = true;
            Log.Config.IsDebugEnabled = false;
        }

        /// <summary>
        /// Warn and error stay on; info and debug are turned off.
        /// </summary>
        private void radWarning_CheckedChanged(object sender, EventArgs e)
        {
            Log.Config.IsInfoEnabled = false;
            Log.Config.IsWarnEnabled = true;
            Log.Config.IsErrorEnabled = true;
            Log.Config.IsDebugEnabled = false;
        }

        /// <summary>
        /// Debug turns on debug, warn and error but leaves info off, so it is not a strict superset
        /// of the Info choice.
        /// </summary>
        private void radDebug_CheckedChanged(object sender, EventArgs e)
        {
            Log.Config.IsInfoEnabled = false;
            Log.Config.IsWarnEnabled = true;
            Log.Config.IsErrorEnabled = true;
            Log.Config.IsDebugEnabled = true;
        }

        private void btnSendEmail_Click(object sender, EventArgs e)
        {
            // Each field is copied as typed, with no checks; an empty box gives an empty string to
            // Log.EmailLogFile.
            var email = new EmailParameters();
            email.FromEmail = txtEmailFrom.Text;
            email.ToEmail = txtEmailTo.Text;
            email.Body = txtMessage.Text;
            email.SmtpServer = txtServer.Text;
            email.UserName = txtUserName.Text;
            email.Password = txtPassword.Text;

            Log.EmailLogFile(email);
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // Pushes the format, auto level and max entries boxes into Log.Config before the
            // batch. A non-numeric max entries box throws here and nothing is logged.
            InitialiseLogObject();
            // Radio buttons in groupBox2 exclude each other, so each pass makes at most one call.
            // For example, i = 3 logs "This is a message3". With Fatal checked, none of the four
            // branches match and the loop logs nothing.
            for (int i = 0; i < 1000; i++)
            {
                if (radDebug.Checked)
                    Log.Debug("This is a message" + i);
                if (radError.Checked)
                    Log.Error("This is a message" + i);
                if (radInformation.Checked)
                    Log.Info("This is a message" + i);
                if (radWarning.Checked)
                    Log.Warn("This is a message" + i);

                // The check runs on every pass, so the box ends up with the last exception message
                // seen during the batch.
                if (Log.LoggingException != null)
                    txtException.Text = Log.LoggingException.Message;
            }


            MessageBox.Show("Entries are being written to the destination");
        }

        private void btnPush_Click(object sender, EventArgs e)
        {
            // The push is only attempted when debug logging is on; otherwise the user is told that
            // nothing was logged and Log is not called.
            if (!Log.Config.IsDebugEnabled)
            {
                MessageBox.Show(
                    "This is a debug level message, no message will be logged.  Choose debug level first",
                    "Nothing logged", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                InitialiseLogObject();
                // The class and method names are passed exactly as typed, and empty boxes pass
                // empty strings.
                Log.PushMethod(txtClassName.Text, txtMethod.Text);
                // The label records local time when the push was sent; Pop leaves the label
                // unchanged.
                lblLastPush.Text = "Last push: " + DateTime.Now;
            }
        }

        private void btnPop_Click(object sender, EventArgs e)
        {
            if (!Log.Config.IsDebugEnabled)
            {
                MessageBox.Show(
                    "This is a debug level message, no message will be logged.  Choose debug level first",
                    "Nothing logged", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                InitialiseLogObject();
                // Pop takes the same two boxes as Push, so a matching pair of calls uses the same
                // class and method text.
                Log.PopMethod(txtClassName.Text, txtMethod.Text);
            }
        }

        /// <summary>
        /// There are four cases. Checked with an existing target updates its path; checked with
        /// none creates one; unchecked with one removes it; unchecked with none does nothing. The
        /// path box is enabled only while the box is checked.
        /// </summary>
        private void chkFile_CheckedChanged(object sender, EventArgs e)
        {
            txtFileName.Enabled = chkFile.Checked;

            // Targets are found by a fixed name string, and a null result is treated as "not
            // configured".
            BaseTarget target = Log.GetTargetByName("FileTarget");
            if (chkFile.Checked && target != null)
            {
                ((FileTarget)target).LogFilePath = txtFileName.Text;
            }
            else if (chkFile.Checked && target == null)
            {
                // The new target takes the path text as it stands, which may be empty when the box
                // is first checked.
                var newLog = new FileTarget(txtFileName.Text);
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkFile.Checked && target != null)
            {
                // Removing the target drops it from Log.Config.Targets. The path stays in
                // txtFileName, so re-checking recreates the target with it.
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkDatabase_CheckedChanged(object sender, EventArgs e)
        {
            // This handler is wired to chkSQLServer. Both of its boxes follow the checkbox's
            // Enabled state.
            txtSQLServer.Enabled = chkSQLServer.Checked;
            txtSQLServerTable.Enabled = chkSQLServer.Checked;

            BaseTarget target = Log.GetTargetByName("SqlServerTarget");
            if (chkSQLServer.Checked && target != null)
            {
                ((SqlServerTarget)target).ConnectionString = txtSQLServer.Text;
                ((SqlServerTarget)target).TableName = txtSQLServerTable.Text;
            }
            else if (chkSQLServer.Checked && target == null)
            {
                // The new target gets the connection string and table name, but not
                // StoredProcedureName. That name is set only when txtSQLServerTable changes while
                // the target exists.
                var newDb = new SqlServerTarget();
                newDb.ConnectionString = txtSQLServer.Text;
                newDb.TableName = txtSQLServerTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkSQLServer.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkEventLog_CheckedChanged(object sender, EventArgs e)
        {
            // An event log target has no settings here, so a checked box with an existing target
            // is left alone.
            BaseTarget target = Log.GetTargetByName("EventLogTarget");
            if (chkEventLog.Checked && target == null)
            {
                var newDb = new EventLogTarget();
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkEventLog.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkConsole_CheckedChanged(object sender, EventArgs e)
        {
            // This follows the same add-or-remove rule as the event log; the console target takes
            // no settings from the form.
            BaseTarget target = Log.GetTargetByName("ConsoleTarget");
            if (chkConsole.Checked && target == null)
            {
                var newDb = new ConsoleTarget();
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkConsole.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void btnLockFile_Click(object sender, EventArgs e)
        {
            // This is the same path that Save Config and Load Config use, so while the lock is
            // held their file access is refused by the operating system's sharing check.
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.config");

            try
            {
                // Clicking once opens the file, creating it if it is missing, with FileShare.None.
                // The next click closes it again.
                if (myfile == null)
                {
                    //demo for errors you cannot log in this case since you have locked the file 
                    //this error will be set in the Log.LoggingException property
                    myfile = File.Open(logPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    // The button caption tracks myfile so that it tells which action the next
                    // click will perform.
                    btnLockFile.Text = "Unlock File";
                }
                else
                {
                    myfile.Close();
                    // Clearing the field marks the file as unlocked, so the next click tries to
                    // lock it again.
                    myfile = null;
                    btnLockFile.Text = "Lock File";
                }
            }
            catch
            {
                // Every exception lands here, whatever its cause, including access denied, and is
                // reported as a lock held elsewhere. myfile stays as it was.
                MessageBox.Show("The file is already locked by another process");
            }
        }

        private void btnSingleMessage_Click(object sender, EventArgs e)
        {
            // This applies the UI settings first; a non-numeric max entries box throws here before
            // any message is logged.
            InitialiseLogObject();

            // At most one of the five radio branches matches, because the buttons share groupBox2.
            if (radDebug.Checked)
                Log.Debug(txtSingleMessage.Text);

            if (radInformation.Checked)
                Log.Info(txtSingleMessage.Text);

            if (radWarning.Checked)
                Log.Warn(txtSingleMessage.Text);

            if (radError.Checked)
                Log.Error(txtSingleMessage.Text);

            if (radFatal.Checked)
                Log.Fatal(txtSingleMessage.Text);

            // The message and the stack trace are joined with no separator. A logging error left
            // over from earlier calls is shown again here.
            if (Log.LoggingException != null)
                txtException.Text = Log.LoggingException.Message + Log.LoggingException.StackTrace;

            // The rich text target's control is placed in the panel only after a single message
            // has been logged, not when the checkbox is ticked.
            InitializeRichTextBoxControl();
        }

        /// <summary>
        /// Copies three UI values into Log.Config, and most logging buttons call it first.
        /// Convert.ToInt32 throws FormatException on empty or non-numeric text, and no caller here
        /// catches it.
        /// </summary>
        private void InitialiseLogObject()
        {
            Log.Config.AutoIncreaseLevel = chkAutoLevelIncrease.Checked;
            Log.Config.DefaultMessageFormat = txtMessageFormat.Text;
            // For example, "250" stores 250, while "" or "12a" throws and leaves the earlier value
            // in place.
            Log.Config.DefaultMaxLogEntries = Convert.ToInt32(txtMaxEntries.Text);
        }

        /// <summary>
        /// Each destination's text is set before its checkbox, so a checkbox handler that fires
        /// copies the fresh values into the target instead of stale ones. Setting Checked raises
        /// CheckedChanged only when the value really changes.
        /// </summary>
        private void InitialiseScreen()
        {
            // The state is read back from Log.Config, the reverse direction of
            // InitialiseLogObject.
            chkAutoLevelIncrease.Checked = Log.Config.AutoIncreaseLevel;

            BaseTarget target = Log.GetTargetByName("MsAccessTarget");
            if (target != null)
            {
                // Setting the text fires txtAccess_TextChanged, which writes the same value back
                // into the existing target.
                txtAccess.Text = ((MsAccessTarget)target).ConnectionString;
                txtAccessTable.Text = ((MsAccessTarget)target).TableName;
                // If the box was unchecked, chkAccess_CheckedChanged now runs, finds the target
                // and enables both Access boxes.
                chkAccess.Checked = true;
            }
            else
            {
                // When the target is absent, the text is emptied first. The TextChanged handler
                // then finds no target and changes nothing.
                txtAccess.Text = string.Empty;
                txtAccessTable.Text = string.Empty;
                chkAccess.Checked = false;
            }

            target = Log.GetTargetByName("ConsoleTarget");
            if (target != null)
                chkConsole.Checked = true;
            else
                chkConsole.Checked = false;

            target = Log.GetTargetByName("EventLogTarget");
            if (target != null)
                chkEventLog.Checked = true;
            else
                chkEventLog.Checked = false;

            target = Log.GetTargetByName("FileTarget");
            if (target != null)
            {
                txtFileName.Text = ((FileTarget)target).LogFilePath;
                chkFile.Checked = true;
            }
            else
            {
                txtFileName.Text = string.Empty;
                chkFile.Checked = false;
            }

            // The message format is only displayed here. It returns to Log.Config when
            // InitialiseLogObject next runs.
            txtMessageFormat.Text = Log.Config.DefaultMessageFormat;

            target = Log.GetTargetByName("MySqlTarget");
            if (target != null)
            {
                txtMySQL.Text = ((MySqlTarget)target).ConnectionString;
                txtMySQLTable.Text = ((MySqlTarget)target).TableName;
                chkMySQL.Checked = true;
            }
            else
            {
                txtMySQL.Text = string.Empty;
                txtMySQLTable.Text = string.Empty;
                chkMySQL.Checked = false;
            }

            target = Log.GetTargetByName("OracleTarget");
            if (target != null)
            {
                txtOracle.Text = ((OracleTarget)target).ConnectionString;
                txtOracleTable.Text = ((OracleTarget)target).TableName;
                chkOracle.Checked = true;
            }
            else
            {
                txtOracle.Text = string.Empty;
                txtOracleTable.Text = string.Empty;
                chkOracle.Checked = false;
            }

            target = Log.GetTargetByName("SqlServerTarget");
            if (target != null)
            {
                txtSQLServer.Text = ((SqlServerTarget)target).ConnectionString;
                txtSQLServerTable.Text = ((SqlServerTarget)target).TableName;
                chkSQLServer.Checked = true;
            }
            else
            {
                txtSQLServer.Text = string.Empty;
                txtSQLServerTable.Text = string.Empty;
                chkSQLServer.Checked = false;
            }

            target = Log.GetTargetByName("FirebirdTarget");
            if (target != null)
            {
                txtFirebird.Text = ((FirebirdTarget)target).ConnectionString;
                txtFirebirdTable.Text = ((FirebirdTarget)target).TableName;
                chkFirebird.Checked = true;
            }
            else
            {
                txtFirebird.Text = string.Empty;
                txtFirebirdTable.Text = string.Empty;
                chkFirebird.Checked = false;
            }

            target = Log.GetTargetByName("SqLiteTarget");
            if (target != null)
            {
                txtSqLite.Text = ((SqLiteTarget)target).ConnectionString;
                txtSqLiteTable.Text = ((SqLiteTarget)target).TableName;
                chkSqLite.Checked = true;
            }
            else
            {
                txtSqLite.Text = string.Empty;
                txtSqLiteTable.Text = string.Empty;
                chkSqLite.Checked = false;
            }

            target = Log.GetTargetByName("DebugTarget");
            if (target != null)
                chkDebug.Checked = true;
            else
                chkDebug.Checked = false;

            // Ticking the box here does not place the target's control in the panel; that happens
            // after the next single message.
            target = Log.GetTargetByName("RichTextboxTarget");
            if (target != null)
                chkRichTextBox.Checked = true;
            else
                chkRichTextBox.Checked = false;

            // Writing the text fires txtMaxEntries_TextChanged, which parses it and stores the
            // same number back into Log.Config.
            txtMaxEntries.Text = Log.Config.DefaultMaxLogEntries.ToString();

            target = Log.GetTargetByName("TraceTarget");
            if (target != null)
                chkTrace.Checked = true;
            else
                chkTrace.Checked = false;

            target = Log.GetTargetByName("CsvTarget");
            if (target != null)
                chkCsvFile.Checked = true;
            else
                chkCsvFile.Checked = false;

            target = Log.GetTargetByName("HtmlTarget");
            if (target != null)
                chkHtmlFile.Checked = true;
            else
                chkHtmlFile.Checked = false;

            target = Log.GetTargetByName("XmlTarget");
            if (target != null)
                chkXmlFile.Checked = true;
            else
                chkXmlFile.Checked = false;
        }

        /// <summary>
        /// The result is cast directly rather than with "as". A missing target comes through as
        /// null and is skipped.
        /// </summary>
        private void InitializeRichTextBoxControl()
        {
            var control = (RichTextboxTarget)Log.GetTargetByName("RichTextboxTarget");

            if (control != null)
            {
                // Adding the control to the panel moves it under richTextBoxPanel; Fill then sizes
                // it to the panel's 275 by 119 area.
                richTextBoxPanel.Controls.Add(control.RichTextboxControl);
                control.RichTextboxControl.Dock = DockStyle.Fill;
                control.RichTextboxControl.Enabled = true;
            }
        }

        private void btnLogException_Click(object sender, EventArgs e)
        {
            InitialiseLogObject();
            // This builds a chain of three exceptions. ex2 is the top, its InnerException is ex1,
            // and ex1's InnerException is ex. All three share the same help link and source text.
            var ex = new InvalidOperationException("This is invalid operation at third level");
            ex.HelpLink = "Help Link";
            ex.Source = "frmMain::Load()";

            var ex1 = new InvalidDataException("This is invalid data at second level", ex);
            ex1.HelpLink = "Help Link";
            ex1.Source = "frmMain::Load()";

            var ex2 = new ApplicationException("This is the top exception", ex1);
            ex2.HelpLink = "Help Link";
            ex2.Source = "frmMain::Load()";

            // Only the top exception is passed; the two inner levels reach Log through
            // InnerException.
            Log.LogException(ex2);
        }

        private void btnLogDataTable_Click(object sender, EventArgs e)
        {
            if (!Log.Config.IsDebugEnabled)
            {
                MessageBox.Show(
                    "This is a debug level message, no message will be logged.  Choose debug level first",
                    "Nothing logged", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                InitialiseLogObject();

                // The table has three typed columns and two rows, just enough to show tabular
                // output.
                var dt = new DataTable();
                dt.Columns.Add("CustomerID", typeof(int));
                dt.Columns.Add("CustomerName", typeof(string));
                dt.Columns.Add("Country", typeof(string));
                dt.Rows.Add(1, "Bat Man", "England");
                dt.Rows.Add(2, "Cat Woman", "US");

                // The max entries box is parsed again here, giving the same value that
                // InitialiseLogObject has just stored in Log.Config.
                Log.LogDataTable(LoggingLevel.Debug, dt, Convert.ToInt32(txtMaxEntries.Text));
                // The table is disposed once LogDataTable returns, so whatever Log keeps must not
                // depend on the table staying alive.
                dt.Dispose();
            }
        }

        private void btnLogDataView_Click(object sender, EventArgs e)
        {
            if (!Log.Config.IsDebugEnabled)
            {
                MessageBox.Show(
                    "This is a debug level message, no message will be logged.  Choose debug level first",
                    "Nothing logged", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                InitialiseLogObject();

                var dt = new DataTable();
                dt.Columns.Add("CustomerID", typeof(int));
                dt.Columns.Add("CustomerName", typeof(string));
                dt.Columns.Add("Country", typeof(string));
                dt.Rows.Add(1, "Spider Man", "England");
                dt.Rows.Add(2, "Aqua Man", "US");

                // A DataView with no filter or sort shows both rows of dt in their original order.
                var view = new DataView(dt);

                Log.LogDataView(LoggingLevel.Debug, view, Convert.ToInt32(txtMaxEntries.Text));
                // The view is disposed before the table it wraps.
                view.Dispose();
                dt.Dispose();
            }
        }

        private void btnLogObject_Click(object sender, EventArgs e)
        {
            if (!Log.Config.IsDebugEnabled)
            {
                MessageBox.Show(
                    "This is a debug level message, no message will be logged.  Choose debug level first",
                    "Nothing logged", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                InitialiseLogObject();
                // This passes the form itself, including its public testObjectInt field, at Debug
                // level.
                Log.LogObject(LoggingLevel.Debug, this);
            }
        }

        private void timChecker_Tick(object sender, EventArgs e)
        {
            // Reads Log.LoggingException while it is non-null; the box keeps its old text once the
            // exception is cleared.
            if (Log.LoggingException != null)
                txtException.Text = Log.LoggingException.Message;
        }

        /// <summary>
        /// This follows the same four-case rule as chkFile_CheckedChanged, with a connection string
        /// and table name instead of a path.
        /// </summary>
        private void chkOracle_CheckedChanged(object sender, EventArgs e)
        {
            txtOracle.Enabled = chkOracle.Checked;
            txtOracleTable.Enabled = chkOracle.Checked;

            BaseTarget target = Log.GetTargetByName("OracleTarget");
            if (chkOracle.Checked && target != null)
            {
                ((OracleTarget)target).ConnectionString = txtOracle.Text;
                ((OracleTarget)target).TableName = txtOracleTable.Text;
            }
            else if (chkOracle.Checked && target == null)
            {
                var newDb = new OracleTarget();
                newDb.ConnectionString = txtOracle.Text;
                newDb.TableName = txtOracleTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkOracle.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        /// <summary>
        /// This is the same add, update or remove pattern, applied to the target named
        /// "MySqlTarget".
        /// </summary>
        private void chkMySQL_CheckedChanged(object sender, EventArgs e)
        {
            txtMySQL.Enabled = chkMySQL.Checked;
            txtMySQLTable.Enabled = chkMySQL.Checked;

            BaseTarget target = Log.GetTargetByName("MySqlTarget");
            if (chkMySQL.Checked && target != null)
            {
                ((MySqlTarget)target).ConnectionString = txtMySQL.Text;
                ((MySqlTarget)target).TableName = txtMySQLTable.Text;
            }
            else if (chkMySQL.Checked && target == null)
            {
                var newDb = new MySqlTarget();
                newDb.ConnectionString = txtMySQL.Text;
                newDb.TableName = txtMySQLTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkMySQL.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        /// <summary>
        /// This is the same pattern again, for the target named "MsAccessTarget".
        /// </summary>
        private void chkAccess_CheckedChanged(object sender, EventArgs e)
        {
            txtAccess.Enabled = chkAccess.Checked;
            txtAccessTable.Enabled = chkAccess.Checked;

            BaseTarget target = Log.GetTargetByName("MsAccessTarget");
            if (chkAccess.Checked && target != null)
            {
                ((MsAccessTarget)target).ConnectionString = txtAccess.Text;
                ((MsAccessTarget)target).TableName = txtAccessTable.Text;
            }
            else if (chkAccess.Checked && target == null)
            {
                var newDb = new MsAccessTarget();
                newDb.ConnectionString = txtAccess.Text;
                newDb.TableName = txtAccessTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkAccess.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkTrace_CheckedChanged(object sender, EventArgs e)
        {
            // A trace target takes no settings, so only adding and removing apply.
            BaseTarget target = Log.GetTargetByName("TraceTarget");
            if (chkTrace.Checked && target == null)
            {
                var newDb = new TraceTarget();
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkTrace.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void btnResetLogs_Click(object sender, EventArgs e)
        {
            // This calls Log.ClearLog directly, without first pushing the UI settings.
            Log.ClearLog();
        }

        private void btnClearErrors_Click(object sender, EventArgs e)
        {
            // This clears LoggingException through Log.ConcreteLogger, while the timer reads
            // Log.LoggingException. If the timer still finds a non-null value, it refills the box
            // on its next tick.
            Log.ConcreteLogger.LoggingException = null;
            txtException.Text = "";
        }

        private void txtSQLServer_TextChanged(object sender, EventArgs e)
        {
            // "as" yields null both when no target has that name and when the named target is of
            // another type; either way nothing changes.
            var target = Log.GetTargetByName("SqlServerTarget") as SqlServerTarget;
            if (target != null)
                target.ConnectionString = txtSQLServer.Text;
        }

        private void txtOracle_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("OracleTarget") as OracleTarget;
            if (target != null)
                target.ConnectionString = txtOracle.Text;
        }

        private void txtMySQL_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("MySqlTarget") as MySqlTarget;
            if (target != null)
                target.ConnectionString = txtMySQL.Text;
        }

        private void txtAccess_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("MsAccessTarget") as MsAccessTarget;
            if (target != null)
                target.ConnectionString = txtAccess.Text;
        }

        private void txtSQLServerTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("SqlServerTarget") as SqlServerTarget;
            if (target != null)
            {
                target.TableName = txtSQLServerTable.Text;
                // The procedure name follows the table name, so the table "Logs" gives
                // "spinsert_Logs". It updates on every keystroke, so each partial name passes
                // through.
                target.StoredProcedureName = "spinsert_" + txtSQLServerTable.Text;
            }
        }

        private void txtOracleTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("OracleTarget") as OracleTarget;
            if (target != null)
                target.TableName = txtOracleTable.Text;
        }

        private void txtMySQLTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("MySqlTarget") as MySqlTarget;
            if (target != null)
                target.TableName = txtMySQLTable.Text;
        }

        private void txtAccessTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("MsAccessTarget") as MsAccessTarget;
            if (target != null)
                target.TableName = txtAccessTable.Text;
        }

        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("FileTarget") as FileTarget;
            if (target != null)
                target.LogFilePath = txtFileName.Text;
        }

        private void txtMaxEntries_TextChanged(object sender, EventArgs e)
        {
            // Empty text is skipped, so clearing the box to retype shows no message. A non-numeric
            // entry shows the message and keeps the previous number in Log.Config.
            if (txtMaxEntries.Text.Length > 0)
            {
                try
                {
                    Log.Config.DefaultMaxLogEntries = Convert.ToInt32(txtMaxEntries.Text);
                }
                catch
                {
                    MessageBox.Show("Please enter in a numeric value");
                }
            }
        }

        private void btnSaveConfig_Click(object sender, EventArgs e)
        {
            // This is the same path that btnLockFile_Click can hold exclusively.
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.config");

            InitialiseLogObject();
            // This format is set on the live configuration, not on a copy, so later log entries in
            // this session also use "MMM/dd/yyyy".
            Log.Config.DefaultDateFormat = "MMM/dd/yyyy";
            ConfigurationLogic.SerializeToXml(Log.Config, logPath);
        }

        private void btnLoadConfig_Click(object sender, EventArgs e)
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.config");
            // The whole configuration object is replaced, with its targets and level flags, so the
            // controls are refreshed from it next.
            Log.Config = ConfigurationLogic.DeserializeFromXml<Configuration>(logPath);
            // Resyncing fires the checkbox and text handlers, which can change the targets just
            // loaded; for example, a checked box whose text is empty empties that target's field.
            InitialiseScreen();
        }

        private void chkHtmlFile_CheckedChanged(object sender, EventArgs e)
        {
            BaseTarget target = Log.GetTargetByName("HtmlTarget");
            if (chkHtmlFile.Checked && target == null)
            {
                var newLog = new HtmlTarget();
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkHtmlFile.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkCsvFile_CheckedChanged(object sender, EventArgs e)
        {
            // This is the same add-or-remove rule, for the target named "CsvTarget".
            BaseTarget target = Log.GetTargetByName("CsvTarget");
            if (chkCsvFile.Checked && target == null)
            {
                var newLog = new CsvTarget();
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkCsvFile.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkXmlFile_CheckedChanged(object sender, EventArgs e)
        {
            // This is the same add-or-remove rule, for the target named "XmlTarget".
            BaseTarget target = Log.GetTargetByName("XmlTarget");
            if (chkXmlFile.Checked && target == null)
            {
                var newLog = new XmlTarget();
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkXmlFile.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        /// <summary>
        /// This is the same four-case pattern, for the target named "FirebirdTarget".
        /// </summary>
        private void chkFirebird_CheckedChanged(object sender, EventArgs e)
        {
            txtFirebird.Enabled = chkFirebird.Checked;
            txtFirebirdTable.Enabled = chkFirebird.Checked;

            BaseTarget target = Log.GetTargetByName("FirebirdTarget");
            if (chkFirebird.Checked && target != null)
            {
                ((FirebirdTarget)target).ConnectionString = txtFirebird.Text;
                ((FirebirdTarget)target).TableName = txtFirebirdTable.Text;
            }
            else if (chkFirebird.Checked && target == null)
            {
                var newDb = new FirebirdTarget();
                newDb.ConnectionString = txtFirebird.Text;
                newDb.TableName = txtFirebirdTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkFirebird.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void txtFirebird_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("FirebirdTarget") as FirebirdTarget;
            if (target != null)
                target.ConnectionString = txtFirebird.Text;
        }

        private void txtFirebirdTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("FirebirdTarget") as FirebirdTarget;
            if (target != null)
            {
                target.TableName = txtFirebirdTable.Text;
            }
        }


        /// <summary>
        /// This is the same four-case pattern, for the target named "SqLiteTarget".
        /// </summary>
        private void chkSqLite_CheckedChanged(object sender, EventArgs e)
        {
            txtSqLite.Enabled = chkSqLite.Checked;
            txtSqLiteTable.Enabled = chkSqLite.Checked;

            BaseTarget target = Log.GetTargetByName("SqLiteTarget");
            if (chkSqLite.Checked && target != null)
            {
                ((SqLiteTarget)target).ConnectionString = txtSqLite.Text;
                ((SqLiteTarget)target).TableName = txtSqLiteTable.Text;
            }
            else if (chkSqLite.Checked && target == null)
            {
                var newDb = new SqLiteTarget();
                newDb.ConnectionString = txtSqLite.Text;
                newDb.TableName = txtSqLiteTable.Text;
                Log.Config.Targets.Add(newDb);
            }
            else if (!chkSqLite.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void txtSqLite_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("SqLiteTarget") as SqLiteTarget;
            if (target != null)
                target.ConnectionString = txtSqLite.Text;
        }

        private void txtSqLiteTable_TextChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("SqLiteTarget") as SqLiteTarget;
            if (target != null)
            {
                target.TableName = txtSqLiteTable.Text;
            }
        }

        private void chkDebug_CheckedChanged(object sender, EventArgs e)
        {
            // This is the same add-or-remove rule, for the target named "DebugTarget".
            BaseTarget target = Log.GetTargetByName("DebugTarget");
            if (chkDebug.Checked && target == null)
            {
                var newLog = new DebugTarget();
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkDebug.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        private void chkRichTextBox_CheckedChanged(object sender, EventArgs e)
        {
            var target = Log.GetTargetByName("RichTextboxTarget") as RichTextboxTarget;

            // An existing rich text target takes no settings from the form, so this branch is
            // empty.
            if (chkRichTextBox.Checked && target != null)
            {
            }
            else if (chkRichTextBox.Checked && target == null)
            {
                var newLog = new RichTextboxTarget();
                Log.Config.Targets.Add(newLog);
            }
            else if (!chkRichTextBox.Checked && target != null)
            {
                Log.Config.Targets.Remove(target);
            }
        }

        /// <summary>
        /// Builds all controls in a fixed order. Layout is suspended on the group boxes and the
        /// form, values are set, each handler is attached after its control's starting values, and
        /// layout then resumes. Destination text boxes start disabled until their checkbox handler
        /// enables them. chkSQLServer is wired to chkDatabase_CheckedChanged, and radFatal and
        /// chkAutoLevelIncrease get no handler. The timer is created with components, so Dispose
        /// releases it. Load and FormClosing are hooked last.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            label6 = new Label();
            txtMessage = new TextBox();
            label5 = new Label();
            txtPassword = new TextBox();
            label4 = new Label();
            txtUserName = new TextBox();
            label3 = new Label();
            txtServer = new TextBox();
            groupBox4 = new GroupBox();
            label7 = new Label();
            txtEmailTo = new TextBox();
            label2 = new Label();
            txtEmailFrom = new TextBox();
            btnSendEmail = new Button();
            groupBox3 = new GroupBox();
            txtException = new TextBox();
            radError = new RadioButton();
            radInformation = new RadioButton();
            groupBox2 = new GroupBox();
            label17 = new Label();
            txtMessageFormat = new TextBox();
            btnSingleMessage = new Button();
            label12 = new Label();
            txtSingleMessage = new TextBox();
            radDebug = new RadioButton();
            radWarning = new RadioButton();
            btnTest = new Button();
            btnPush = new Button();
            txtMethod = new TextBox();
            txtClassName = new TextBox();
            label9 = new Label();
            timChecker = new Timer(components);
            btnLockFile = new Button();
            label8 = new Label();
            btnPop = new Button();
            lblLastPush = new Label();
            groupBox5 = new GroupBox();
            txtAccess = new TextBox();
            chkMySQL = new CheckBox();
            label14 = new Label();
            txtMySQLTable = new TextBox();
            txtMySQL = new TextBox();
            chkOracle = new CheckBox();
            label13 = new Label();
            txtOracleTable = new TextBox();
            txtAccessTable = new TextBox();
            grpLogDestination = new GroupBox();
            richTextBoxPanel = new Panel();
            chkDebug = new CheckBox();
            chkRichTextBox = new CheckBox();
            chkSqLite = new CheckBox();
            label18 = new Label();
            txtSqLiteTable = new TextBox();
            txtSqLite = new TextBox();
            chkFirebird = new CheckBox();
            label16 = new Label();
            txtFirebirdTable = new TextBox();
            txtFirebird = new TextBox();
            chkXmlFile = new CheckBox();
            chkHtmlFile = new CheckBox();
            chkCsvFile = new CheckBox();
            chkTrace = new CheckBox();
            chkAccess = new CheckBox();
            label15 = new Label();
            txtOracle = new TextBox();
            chkConsole = new CheckBox();
            chkEventLog = new CheckBox();
            chkSQLServer = new CheckBox();
            chkFile = new CheckBox();
            label11 = new Label();
            txtSQLServerTable = new TextBox();
            label10 = new Label();
            txtFileName = new TextBox();
            txtSQLServer = new TextBox();
            groupBox6 = new GroupBox();
            btnResetLogs = new Button();
            btnLogObject = new Button();
            btnLogDataView = new Button();
            btnLogDataTable = new Button();
            btnLogException = new Button();
            label1 = new Label();
            txtMaxEntries = new TextBox();
            chkAutoLevelIncrease = new CheckBox();
            btnClearErrors = new Button();
            btnSaveConfig = new Button();
            btnLoadConfig = new Button();
            radFatal = new RadioButton();
            groupBox4.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox5.SuspendLayout();
            grpLogDestination.SuspendLayout();
            groupBox6.SuspendLayout();
            SuspendLayout();
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(11, 153);
            label6.Name = "label6";
            label6.Size = new Size(50, 13);
            label6.TabIndex = 10;
            label6.Text = "Message";
            // 
            // txtMessage
            // 
            txtMessage.Location = new Point(14, 172);
            txtMessage.MaxLength = 30000;
            txtMessage.Multiline = true;
            txtMessage.Name = "txtMessage";
            txtMessage.Size = new Size(260, 87);
            txtMessage.TabIndex = 11;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(11, 103);
            label5.Name = "label5";
            label5.Size = new Size(53, 13);
            label5.TabIndex = 6;
            label5.Text = "Password";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(82, 97);
            txtPassword.MaxLength = 30000;
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(192, 20);
            txtPassword.TabIndex = 7;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(11, 77);
            label4.Name = "label4";
            label4.Size = new Size(58, 13);
            label4.TabIndex = 4;
            label4.Text = "User name";
            // 
            // txtUserName
            // 
            txtUserName.Location = new Point(82, 71);
            txtUserName.MaxLength = 30000;
            txtUserName.Name = "txtUserName";
            txtUserName.Size = new Size(192, 20);
            txtUserName.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(11, 51);
            label3.Name = "label3";
            label3.Size = new Size(48, 13);
            label3.TabIndex = 2;
            label3.Text = "Email To";
            // 
            // txtServer
            // 
            txtServer.Location = new Point(82, 123);
            txtServer.MaxLength = 30000;
            txtServer.Name = "txtServer";
            txtServer.Size = new Size(192, 20);
            txtServer.TabIndex = 9;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label7);
            groupBox4.Controls.Add(txtServer);
            groupBox4.Controls.Add(label6);
            groupBox4.Controls.Add(txtMessage);
            groupBox4.Controls.Add(label5);
            groupBox4.Controls.Add(txtPassword);
            groupBox4.Controls.Add(label4);
            groupBox4.Controls.Add(txtUserName);
            groupBox4.Controls.Add(label3);
            groupBox4.Controls.Add(txtEmailTo);
            groupBox4.Controls.Add(label2);
            groupBox4.Controls.Add(txtEmailFrom);
            groupBox4.Controls.Add(btnSendEmail);
            groupBox4.Location = new Point(391, 3);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(282, 299);
            groupBox4.TabIndex = 2;
            groupBox4.TabStop = false;
            groupBox4.Text = "Email Details";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(11, 129);
            label7.Name = "label7";
            label7.Size = new Size(71, 13);
            label7.TabIndex = 8;
            label7.Text = "SMTP Server";
            // 
            // txtEmailTo
            // 
            txtEmailTo.Location = new Point(82, 45);
            txtEmailTo.MaxLength = 30000;
            txtEmailTo.Name = "txtEmailTo";
            txtEmailTo.Size = new Size(192, 20);
            txtEmailTo.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(11, 25);
            label2.Name = "label2";
            label2.Size = new Size(58, 13);
            label2.TabIndex = 0;
            label2.Text = "Email From";
            // 
            // txtEmailFrom
            // 
            txtEmailFrom.Location = new Point(82, 19);
            txtEmailFrom.MaxLength = 30000;
            txtEmailFrom.Name = "txtEmailFrom";
            txtEmailFrom.Size = new Size(192, 20);
            txtEmailFrom.TabIndex = 1;
            // 
            // btnSendEmail
            // 
            btnSendEmail.Location = new Point(185, 265);
            btnSendEmail.Name = "btnSendEmail";
            btnSendEmail.Size = new Size(91, 23);
            btnSendEmail.TabIndex = 12;
            btnSendEmail.Text = "Email Log File";
            btnSendEmail.UseVisualStyleBackColor = true;
            btnSendEmail.Click += btnSendEmail_Click;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(txtException);
            groupBox3.Location = new Point(12, 3);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(373, 105);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Exception Details";
            // 
            // txtException
            // 
            txtException.Location = new Point(11, 19);
            txtException.Multiline = true;
            txtException.Name = "txtException";
            txtException.ReadOnly = true;
            txtException.Size = new Size(356, 76);
            txtException.TabIndex = 0;
            // 
            // radError
            // 
            radError.AutoSize = true;
            radError.Location = new Point(178, 19);
            radError.Name = "radError";
            radError.Size = new Size(47, 17);
            radError.TabIndex = 2;
            radError.TabStop = true;
            radError.Text = "Error";
            radError.UseVisualStyleBackColor = true;
            radError.CheckedChanged += radError_CheckedChanged;
            // 
            // radInformation
            // 
            radInformation.AutoSize = true;
            radInformation.Location = new Point(72, 19);
            radInformation.Name = "radInformation";
            radInformation.Size = new Size(43, 17);
            radInformation.TabIndex = 0;
            radInformation.Text = "Info";
            radInformation.UseVisualStyleBackColor = true;
            radInformation.CheckedChanged += radInformation_CheckedChanged;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(radFatal);
            groupBox2.Controls.Add(label17);
            groupBox2.Controls.Add(txtMessageFormat);
            groupBox2.Controls.Add(btnSingleMessage);
            groupBox2.Controls.Add(label12);
            groupBox2.Controls.Add(txtSingleMessage);
            groupBox2.Controls.Add(radDebug);
            groupBox2.Controls.Add(radWarning);
            groupBox2.Controls.Add(radError);
            groupBox2.Controls.Add(radInformation);
            groupBox2.Location = new Point(391, 546);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(282, 128);
            groupBox2.TabIndex = 5;
            groupBox2.TabStop = false;
            groupBox2.Text = "Log a Message";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new Point(6, 102);
            label17.Name = "label17";
            label17.Size = new Size(62, 13);
            label17.TabIndex = 7;
            label17.Text = "Msg Format";
            // 
            // txtMessageFormat
            // 
            txtMessageFormat.Location = new Point(83, 99);
            txtMessageFormat.Name = "txtMessageFormat";
            txtMessageFormat.Size = new Size(189, 20);
            txtMessageFormat.TabIndex = 8;
            // 
            // btnSingleMessage
            // 
            btnSingleMessage.Location = new Point(158, 68);
            btnSingleMessage.Name = "btnSingleMessage";
            btnSingleMessage.Size = new Size(114, 23);
            btnSingleMessage.TabIndex = 6;
            btnSingleMessage.Text = "Log Single Message";
            btnSingleMessage.UseVisualStyleBackColor = true;
            btnSingleMessage.Click += btnSingleMessage_Click;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(8, 45);
            label12.Name = "label12";
            label12.Size = new Size(71, 13);
            label12.TabIndex = 4;
            label12.Text = "Log Message";
            // 
            // txtSingleMessage
            // 
            txtSingleMessage.Location = new Point(83, 42);
            txtSingleMessage.Name = "txtSingleMessage";
            txtSingleMessage.Size = new Size(189, 20);
            txtSingleMessage.TabIndex = 5;
            txtSingleMessage.Text = "This is a test";
            // 
            // radDebug
            // 
            radDebug.AutoSize = true;
            radDebug.Checked = true;
            radDebug.Location = new Point(9, 19);
            radDebug.Name = "radDebug";
            radDebug.Size = new Size(57, 17);
            radDebug.TabIndex = 3;
            radDebug.TabStop = true;
            radDebug.Text = "Debug";
            radDebug.UseVisualStyleBackColor = true;
            radDebug.CheckedChanged += radDebug_CheckedChanged;
            // 
            // radWarning
            // 
            radWarning.AutoSize = true;
            radWarning.Location = new Point(121, 19);
            radWarning.Name = "radWarning";
            radWarning.Size = new Size(51, 17);
            radWarning.TabIndex = 1;
            radWarning.TabStop = true;
            radWarning.Text = "Warn";
            radWarning.UseVisualStyleBackColor = true;
            radWarning.CheckedChanged += radWarning_CheckedChanged;
            // 
            // btnTest
            // 
            btnTest.Location = new Point(297, 683);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(88, 23);
            btnTest.TabIndex = 9;
            btnTest.Text = "Queue 1000";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += btnTest_Click;
            // 
            // btnPush
            // 
            btnPush.Location = new Point(199, 25);
            btnPush.Name = "btnPush";
            btnPush.Size = new Size(75, 23);
            btnPush.TabIndex = 2;
            btnPush.Text = "Push";
            btnPush.UseVisualStyleBackColor = true;
            btnPush.Click += btnPush_Click;
            // 
            // txtMethod
            // 
            txtMethod.Location = new Point(93, 49);
            txtMethod.Name = "txtMethod";
            txtMethod.Size = new Size(100, 20);
            txtMethod.TabIndex = 5;
            // 
            // txtClassName
            // 
            txtClassName.Location = new Point(93, 25);
            txtClassName.Name = "txtClassName";
            txtClassName.Size = new Size(100, 20);
            txtClassName.TabIndex = 1;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(11, 52);
            label9.Name = "label9";
            label9.Size = new Size(74, 13);
            label9.TabIndex = 4;
            label9.Text = "Method Name";
            // 
            // timChecker
            // 
            timChecker.Enabled = true;
            timChecker.Interval = 500;
            timChecker.Tick += timChecker_Tick;
            // 
            // btnLockFile
            // 
            btnLockFile.Location = new Point(6, 90);
            btnLockFile.Name = "btnLockFile";
            btnLockFile.Size = new Size(75, 23);
            btnLockFile.TabIndex = 2;
            btnLockFile.Text = "Lock File";
            btnLockFile.UseVisualStyleBackColor = true;
            btnLockFile.Click += btnLockFile_Click;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(11, 30);
            label8.Name = "label8";
            label8.Size = new Size(63, 13);
            label8.TabIndex = 3;
            label8.Text = "Class Name";
            // 
            // btnPop
            // 
            btnPop.Location = new Point(199, 49);
            btnPop.Name = "btnPop";
            btnPop.Size = new Size(75, 23);
            btnPop.TabIndex = 6;
            btnPop.Text = "Pop";
            btnPop.UseVisualStyleBackColor = true;
            btnPop.Click += btnPop_Click;
            // 
            // lblLastPush
            // 
            lblLastPush.AutoSize = true;
            lblLastPush.Location = new Point(11, 20);
            lblLastPush.Name = "lblLastPush";
            lblLastPush.Size = new Size(0, 13);
            lblLastPush.TabIndex = 0;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(lblLastPush);
            groupBox5.Controls.Add(btnPop);
            groupBox5.Controls.Add(btnPush);
            groupBox5.Controls.Add(txtMethod);
            groupBox5.Controls.Add(txtClassName);
            groupBox5.Controls.Add(label9);
            groupBox5.Controls.Add(label8);
            groupBox5.Location = new Point(391, 456);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new Size(282, 82);
            groupBox5.TabIndex = 4;
            groupBox5.TabStop = false;
            groupBox5.Text = "Stack Trace";
            // 
            // txtAccess
            // 
            txtAccess.Enabled = false;
            txtAccess.Location = new Point(92, 203);
            txtAccess.Name = "txtAccess";
            txtAccess.Size = new Size(275, 20);
            txtAccess.TabIndex = 16;
            txtAccess.TextChanged += txtAccess_TextChanged;
            // 
            // chkMySQL
            // 
            chkMySQL.AutoSize = true;
            chkMySQL.Location = new Point(6, 146);
            chkMySQL.Name = "chkMySQL";
            chkMySQL.Size = new Size(55, 17);
            chkMySQL.TabIndex = 11;
            chkMySQL.Text = "MySql";
            chkMySQL.UseVisualStyleBackColor = true;
            chkMySQL.CheckedChanged += chkMySQL_CheckedChanged;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(89, 173);
            label14.Name = "label14";
            label14.Size = new Size(63, 13);
            label14.TabIndex = 13;
            label14.Text = "Table name";
            // 
            // txtMySQLTable
            // 
            txtMySQLTable.Enabled = false;
            txtMySQLTable.Location = new Point(173, 170);
            txtMySQLTable.MaxLength = 256;
            txtMySQLTable.Name = "txtMySQLTable";
            txtMySQLTable.Size = new Size(194, 20);
            txtMySQLTable.TabIndex = 14;
            txtMySQLTable.TextChanged += txtMySQLTable_TextChanged;
            // 
            // txtMySQL
            // 
            txtMySQL.Enabled = false;
            txtMySQL.Location = new Point(92, 144);
            txtMySQL.Name = "txtMySQL";
            txtMySQL.Size = new Size(275, 20);
            txtMySQL.TabIndex = 12;
            txtMySQL.TextChanged += txtMySQL_TextChanged;
            // 
            // chkOracle
            // 
            chkOracle.AutoSize = true;
            chkOracle.Location = new Point(6, 94);
            chkOracle.Name = "chkOracle";
            chkOracle.Size = new Size(69, 17);
            chkOracle.TabIndex = 7;
            chkOracle.Text = "ORACLE";
            chkOracle.UseVisualStyleBackColor = true;
            chkOracle.CheckedChanged += chkOracle_CheckedChanged;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(89, 121);
            label13.Name = "label13";
            label13.Size = new Size(63, 13);
            label13.TabIndex = 9;
            label13.Text = "Table name";
            // 
            // txtOracleTable
            // 
            txtOracleTable.Enabled = false;
            txtOracleTable.Location = new Point(173, 118);
            txtOracleTable.MaxLength = 256;
            txtOracleTable.Name = "txtOracleTable";
            txtOracleTable.Size = new Size(194, 20);
            txtOracleTable.TabIndex = 10;
            txtOracleTable.TextChanged += txtOracleTable_TextChanged;
            // 
            // txtAccessTable
            // 
            txtAccessTable.Enabled = false;
            txtAccessTable.Location = new Point(173, 229);
            txtAccessTable.MaxLength = 256;
            txtAccessTable.Name = "txtAccessTable";
            txtAccessTable.Size = new Size(194, 20);
            txtAccessTable.TabIndex = 18;
            txtAccessTable.TextChanged += txtAccessTable_TextChanged;
            // 
            // grpLogDestination
            // 
            grpLogDestination.Controls.Add(richTextBoxPanel);
            grpLogDestination.Controls.Add(chkDebug);
            grpLogDestination.Controls.Add(chkRichTextBox);
            grpLogDestination.Controls.Add(chkSqLite);
            grpLogDestination.Controls.Add(label18);
            grpLogDestination.Controls.Add(txtSqLiteTable);
            grpLogDestination.Controls.Add(txtSqLite);
            grpLogDestination.Controls.Add(chkFirebird);
            grpLogDestination.Controls.Add(label16);
            grpLogDestination.Controls.Add(txtFirebirdTable);
            grpLogDestination.Controls.Add(txtFirebird);
            grpLogDestination.Controls.Add(chkXmlFile);
            grpLogDestination.Controls.Add(chkHtmlFile);
            grpLogDestination.Controls.Add(chkCsvFile);
            grpLogDestination.Controls.Add(chkTrace);
            grpLogDestination.Controls.Add(chkAccess);
            grpLogDestination.Controls.Add(label15);
            grpLogDestination.Controls.Add(txtAccessTable);
            grpLogDestination.Controls.Add(txtAccess);
            grpLogDestination.Controls.Add(chkMySQL);
            grpLogDestination.Controls.Add(label14);
            grpLogDestination.Controls.Add(txtMySQLTable);
            grpLogDestination.Controls.Add(txtMySQL);
            grpLogDestination.Controls.Add(chkOracle);
            grpLogDestination.Controls.Add(label13);
            grpLogDestination.Controls.Add(txtOracleTable);
            grpLogDestination.Controls.Add(txtOracle);
            grpLogDestination.Controls.Add(chkConsole);
            grpLogDestination.Controls.Add(chkEventLog);
            grpLogDestination.Controls.Add(chkSQLServer);
            grpLogDestination.Controls.Add(chkFile);
            grpLogDestination.Controls.Add(label11);
            grpLogDestination.Controls.Add(txtSQLServerTable);
            grpLogDestination.Controls.Add(label10);
            grpLogDestination.Controls.Add(txtFileName);
            grpLogDestination.Controls.Add(txtSQLServer);
            grpLogDestination.Location = new Point(12, 114);
            grpLogDestination.Name = "grpLogDestination";
            grpLogDestination.Size = new Size(373, 560);
            grpLogDestination.TabIndex = 1;
            grpLogDestination.TabStop = false;
            grpLogDestination.Text = "Log Destination";
            // 
            // richTextBoxPanel
            // 
            richTextBoxPanel.BorderStyle = BorderStyle.FixedSingle;
            richTextBoxPanel.Location = new Point(92, 367);
            richTextBoxPanel.Name = "richTextBoxPanel";
            richTextBoxPanel.Size = new Size(275, 119);
            richTextBoxPanel.TabIndex = 36;
            // 
            // chkDebug
            // 
            chkDebug.AutoSize = true;
            chkDebug.Location = new Point(256, 497);
            chkDebug.Name = "chkDebug";
            chkDebug.Size = new Size(58, 17);
            chkDebug.TabIndex = 32;
            chkDebug.Text = "Debug";
            chkDebug.UseVisualStyleBackColor = true;
            chkDebug.CheckedChanged += chkDebug_CheckedChanged;
            // 
            // chkRichTextBox
            // 
            chkRichTextBox.AutoSize = true;
            chkRichTextBox.Location = new Point(6, 366);
            chkRichTextBox.Name = "chkRichTextBox";
            chkRichTextBox.Size = new Size(87, 17);
            chkRichTextBox.TabIndex = 27;
            chkRichTextBox.Text = "RichTextBox";
            chkRichTextBox.UseVisualStyleBackColor = true;
            chkRichTextBox.CheckedChanged += chkRichTextBox_CheckedChanged;
            // 
            // chkSqLite
            // 
            chkSqLite.AutoSize = true;
            chkSqLite.Location = new Point(6, 309);
            chkSqLite.Name = "chkSqLite";
            chkSqLite.Size = new Size(58, 17);
            chkSqLite.TabIndex = 23;
            chkSqLite.Text = "SQLite";
            chkSqLite.UseVisualStyleBackColor = true;
            chkSqLite.CheckedChanged += chkSqLite_CheckedChanged;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new Point(89, 336);
            label18.Name = "label18";
            label18.Size = new Size(63, 13);
            label18.TabIndex = 25;
            label18.Text = "Table name";
            // 
            // txtSqLiteTable
            // 
            txtSqLiteTable.Enabled = false;
            txtSqLiteTable.Location = new Point(173, 333);
            txtSqLiteTable.MaxLength = 256;
            txtSqLiteTable.Name = "txtSqLiteTable";
            txtSqLiteTable.Size = new Size(194, 20);
            txtSqLiteTable.TabIndex = 26;
            txtSqLiteTable.TextChanged += txtSqLiteTable_TextChanged;
            // 
            // txtSqLite
            // 
            txtSqLite.Enabled = false;
            txtSqLite.Location = new Point(92, 307);
            txtSqLite.Name = "txtSqLite";
            txtSqLite.Size = new Size(275, 20);
            txtSqLite.TabIndex = 24;
            txtSqLite.TextChanged += txtSqLite_TextChanged;
            // 
            // chkFirebird
            // 
            chkFirebird.AutoSize = true;
            chkFirebird.Location = new Point(6, 257);
            chkFirebird.Name = "chkFirebird";
            chkFirebird.Size = new Size(60, 17);
            chkFirebird.TabIndex = 19;
            chkFirebird.Text = "Firebird";
            chkFirebird.UseVisualStyleBackColor = true;
            chkFirebird.CheckedChanged += chkFirebird_CheckedChanged;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(89, 284);
            label16.Name = "label16";
            label16.Size = new Size(63, 13);
            label16.TabIndex = 21;
            label16.Text = "Table name";
            // 
            // txtFirebirdTable
            // 
            txtFirebirdTable.Enabled = false;
            txtFirebirdTable.Location = new Point(173, 281);
            txtFirebirdTable.MaxLength = 256;
            txtFirebirdTable.Name = "txtFirebirdTable";
            txtFirebirdTable.Size = new Size(194, 20);
            txtFirebirdTable.TabIndex = 22;
            txtFirebirdTable.TextChanged += txtFirebirdTable_TextChanged;
            // 
            // txtFirebird
            // 
            txtFirebird.Enabled = false;
            txtFirebird.Location = new Point(92, 255);
            txtFirebird.Name = "txtFirebird";
            txtFirebird.Size = new Size(275, 20);
            txtFirebird.TabIndex = 20;
            txtFirebird.TextChanged += txtFirebird_TextChanged;
            // 
            // chkXmlFile
            // 
            chkXmlFile.AutoSize = true;
            chkXmlFile.Location = new Point(173, 523);
            chkXmlFile.Name = "chkXmlFile";
            chkXmlFile.Size = new Size(67, 17);
            chkXmlFile.TabIndex = 35;
            chkXmlFile.Text = "XML File";
            chkXmlFile.UseVisualStyleBackColor = true;
            chkXmlFile.CheckedChanged += chkXmlFile_CheckedChanged;
            // 
            // chkHtmlFile
            // 
            chkHtmlFile.AutoSize = true;
            chkHtmlFile.Location = new Point(173, 497);
            chkHtmlFile.Name = "chkHtmlFile";
            chkHtmlFile.Size = new Size(75, 17);
            chkHtmlFile.TabIndex = 31;
            chkHtmlFile.Text = "HTML File";
            chkHtmlFile.UseVisualStyleBackColor = true;
            chkHtmlFile.CheckedChanged += chkHtmlFile_CheckedChanged;
            // 
            // chkCsvFile
            // 
            chkCsvFile.AutoSize = true;
            chkCsvFile.Location = new Point(92, 523);
            chkCsvFile.Name = "chkCsvFile";
            chkCsvFile.Size = new Size(66, 17);
            chkCsvFile.TabIndex = 34;
            chkCsvFile.Text = "CSV File";
            chkCsvFile.UseVisualStyleBackColor = true;
            chkCsvFile.CheckedChanged += chkCsvFile_CheckedChanged;
            // 
            // chkTrace
            // 
            chkTrace.AutoSize = true;
            chkTrace.Location = new Point(92, 497);
            chkTrace.Name = "chkTrace";
            chkTrace.Size = new Size(54, 17);
            chkTrace.TabIndex = 30;
            chkTrace.Text = "Trace";
            chkTrace.UseVisualStyleBackColor = true;
            chkTrace.CheckedChanged += chkTrace_CheckedChanged;
            // 
            // chkAccess
            // 
            chkAccess.AutoSize = true;
            chkAccess.Location = new Point(6, 205);
            chkAccess.Name = "chkAccess";
            chkAccess.Size = new Size(80, 17);
            chkAccess.TabIndex = 15;
            chkAccess.Text = "MS Access";
            chkAccess.UseVisualStyleBackColor = true;
            chkAccess.CheckedChanged += chkAccess_CheckedChanged;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(89, 232);
            label15.Name = "label15";
            label15.Size = new Size(63, 13);
            label15.TabIndex = 17;
            label15.Text = "Table name";
            // 
            // txtOracle
            // 
            txtOracle.Enabled = false;
            txtOracle.Location = new Point(92, 92);
            txtOracle.Name = "txtOracle";
            txtOracle.Size = new Size(275, 20);
            txtOracle.TabIndex = 8;
            txtOracle.TextChanged += txtOracle_TextChanged;
            // 
            // chkConsole
            // 
            chkConsole.AutoSize = true;
            chkConsole.Location = new Point(6, 525);
            chkConsole.Name = "chkConsole";
            chkConsole.Size = new Size(64, 17);
            chkConsole.TabIndex = 33;
            chkConsole.Text = "Console";
            chkConsole.UseVisualStyleBackColor = true;
            chkConsole.CheckedChanged += chkConsole_CheckedChanged;
            // 
            // chkEventLog
            // 
            chkEventLog.AutoSize = true;
            chkEventLog.Location = new Point(6, 497);
            chkEventLog.Name = "chkEventLog";
            chkEventLog.Size = new Size(75, 17);
            chkEventLog.TabIndex = 29;
            chkEventLog.Text = "Event Log";
            chkEventLog.UseVisualStyleBackColor = true;
            chkEventLog.CheckedChanged += chkEventLog_CheckedChanged;
            // 
            // chkSQLServer
            // 
            chkSQLServer.AutoSize = true;
            chkSQLServer.Location = new Point(6, 44);
            chkSQLServer.Name = "chkSQLServer";
            chkSQLServer.Size = new Size(75, 17);
            chkSQLServer.TabIndex = 3;
            chkSQLServer.Text = "Sql Server";
            chkSQLServer.UseVisualStyleBackColor = true;
            chkSQLServer.CheckedChanged += chkDatabase_CheckedChanged;
            // 
            // chkFile
            // 
            chkFile.AutoSize = true;
            chkFile.Location = new Point(6, 18);
            chkFile.Name = "chkFile";
            chkFile.Size = new Size(42, 17);
            chkFile.TabIndex = 0;
            chkFile.Text = "File";
            chkFile.UseVisualStyleBackColor = true;
            chkFile.CheckedChanged += chkFile_CheckedChanged;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(89, 71);
            label11.Name = "label11";
            label11.Size = new Size(63, 13);
            label11.TabIndex = 5;
            label11.Text = "Table name";
            // 
            // txtSQLServerTable
            // 
            txtSQLServerTable.Enabled = false;
            txtSQLServerTable.Location = new Point(173, 68);
            txtSQLServerTable.MaxLength = 256;
            txtSQLServerTable.Name = "txtSQLServerTable";
            txtSQLServerTable.Size = new Size(194, 20);
            txtSQLServerTable.TabIndex = 6;
            txtSQLServerTable.TextChanged += txtSQLServerTable_TextChanged;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(89, 19);
            label10.Name = "label10";
            label10.Size = new Size(52, 13);
            label10.TabIndex = 1;
            label10.Text = "File name";
            // 
            // txtFileName
            // 
            txtFileName.Enabled = false;
            txtFileName.Location = new Point(173, 16);
            txtFileName.MaxLength = 256;
            txtFileName.Name = "txtFileName";
            txtFileName.Size = new Size(194, 20);
            txtFileName.TabIndex = 2;
            txtFileName.TextChanged += txtFileName_TextChanged;
            // 
            // txtSQLServer
            // 
            txtSQLServer.Enabled = false;
            txtSQLServer.Location = new Point(92, 42);
            txtSQLServer.Name = "txtSQLServer";
            txtSQLServer.Size = new Size(275, 20);
            txtSQLServer.TabIndex = 4;
            txtSQLServer.TextChanged += txtSQLServer_TextChanged;
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(btnResetLogs);
            groupBox6.Controls.Add(btnLogObject);
            groupBox6.Controls.Add(btnLogDataView);
            groupBox6.Controls.Add(btnLogDataTable);
            groupBox6.Controls.Add(btnLogException);
            groupBox6.Controls.Add(label1);
            groupBox6.Controls.Add(txtMaxEntries);
            groupBox6.Controls.Add(chkAutoLevelIncrease);
            groupBox6.Controls.Add(btnLockFile);
            groupBox6.Location = new Point(391, 307);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new Size(282, 143);
            groupBox6.TabIndex = 3;
            groupBox6.TabStop = false;
            groupBox6.Text = "General Settings";
            // 
            // btnResetLogs
            // 
            btnResetLogs.Location = new Point(185, 114);
            btnResetLogs.Name = "btnResetLogs";
            btnResetLogs.Size = new Size(89, 23);
            btnResetLogs.TabIndex = 7;
            btnResetLogs.Text = "Reset Logs";
            btnResetLogs.UseVisualStyleBackColor = true;
            btnResetLogs.Click += btnResetLogs_Click;
            // 
            // btnLogObject
            // 
            btnLogObject.Location = new Point(185, 90);
            btnLogObject.Name = "btnLogObject";
            btnLogObject.Size = new Size(89, 23);
            btnLogObject.TabIndex = 6;
            btnLogObject.Text = "Log Object";
            btnLogObject.UseVisualStyleBackColor = true;
            btnLogObject.Click += btnLogObject_Click;
            // 
            // btnLogDataView
            // 
            btnLogDataView.Location = new Point(185, 65);
            btnLogDataView.Name = "btnLogDataView";
            btnLogDataView.Size = new Size(89, 23);
            btnLogDataView.TabIndex = 5;
            btnLogDataView.Text = "Log Data View";
            btnLogDataView.UseVisualStyleBackColor = true;
            btnLogDataView.Click += btnLogDataView_Click;
            // 
            // btnLogDataTable
            // 
            btnLogDataTable.Location = new Point(185, 40);
            btnLogDataTable.Name = "btnLogDataTable";
            btnLogDataTable.Size = new Size(89, 23);
            btnLogDataTable.TabIndex = 4;
            btnLogDataTable.Text = "Log Data Table";
            btnLogDataTable.UseVisualStyleBackColor = true;
            btnLogDataTable.Click += btnLogDataTable_Click;
            // 
            // btnLogException
            // 
            btnLogException.Location = new Point(185, 15);
            btnLogException.Name = "btnLogException";
            btnLogException.Size = new Size(89, 23);
            btnLogException.TabIndex = 3;
            btnLogException.Text = "Log Exception";
            btnLogException.UseVisualStyleBackColor = true;
            btnLogException.Click += btnLogException_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(4, 70);
            label1.Name = "label1";
            label1.Size = new Size(78, 13);
            label1.TabIndex = 0;
            label1.Text = "Max log entries";
            // 
            // txtMaxEntries
            // 
            txtMaxEntries.Location = new Point(94, 64);
            txtMaxEntries.MaxLength = 4;
            txtMaxEntries.Name = "txtMaxEntries";
            txtMaxEntries.Size = new Size(41, 20);
            txtMaxEntries.TabIndex = 1;
            txtMaxEntries.TextChanged += txtMaxEntries_TextChanged;
            // 
            // chkAutoLevelIncrease
            // 
            chkAutoLevelIncrease.AutoSize = true;
            chkAutoLevelIncrease.Location = new Point(6, 19);
            chkAutoLevelIncrease.Name = "chkAutoLevelIncrease";
            chkAutoLevelIncrease.Size = new Size(121, 17);
            chkAutoLevelIncrease.TabIndex = 0;
            chkAutoLevelIncrease.Text = "Auto Level Increase";
            chkAutoLevelIncrease.UseVisualStyleBackColor = true;
            // 
            // btnClearErrors
            // 
            btnClearErrors.Location = new Point(176, 683);
            btnClearErrors.Name = "btnClearErrors";
            btnClearErrors.Size = new Size(115, 23);
            btnClearErrors.TabIndex = 8;
            btnClearErrors.Text = "Clear Exceptions";
            btnClearErrors.UseVisualStyleBackColor = true;
            btnClearErrors.Click += btnClearErrors_Click;
            // 
            // btnSaveConfig
            // 
            btnSaveConfig.Location = new Point(12, 683);
            btnSaveConfig.Name = "btnSaveConfig";
            btnSaveConfig.Size = new Size(75, 23);
            btnSaveConfig.TabIndex = 6;
            btnSaveConfig.Text = "Save Config";
            btnSaveConfig.UseVisualStyleBackColor = true;
            btnSaveConfig.Click += btnSaveConfig_Click;
            // 
            // btnLoadConfig
            // 
            btnLoadConfig.Location = new Point(95, 683);
            btnLoadConfig.Name = "btnLoadConfig";
            btnLoadConfig.Size = new Size(75, 23);
            btnLoadConfig.TabIndex = 7;
            btnLoadConfig.Text = "Load Config";
            btnLoadConfig.UseVisualStyleBackColor = true;
            btnLoadConfig.Click += btnLoadConfig_Click;
            // 
            // radFatal
            // 
            radFatal.AutoSize = true;
            radFatal.Location = new Point(225, 19);
            radFatal.Name = "radFatal";
            radFatal.Size = new Size(48, 17);
            radFatal.TabIndex = 9;
            radFatal.TabStop = true;
            radFatal.Text = "Fatal";
            radFatal.UseVisualStyleBackColor = true;
            // 
            // Demo
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(681, 714);
            Controls.Add(btnLoadConfig);
            Controls.Add(btnSaveConfig);
            Controls.Add(btnClearErrors);
            Controls.Add(groupBox6);
            Controls.Add(groupBox4);
            Controls.Add(groupBox3);
            Controls.Add(btnTest);
            Controls.Add(groupBox2);
            Controls.Add(groupBox5);
            Controls.Add(grpLogDestination);
            Name = "Demo";
            Text = "Tortalia Logger Demo";
            FormClosing += frmMain_FormClosing;
            Load += frmMain_Load;
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            grpLogDestination.ResumeLayout(false);
            grpLogDestination.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ResumeLayout(false);
        }
    }
}
