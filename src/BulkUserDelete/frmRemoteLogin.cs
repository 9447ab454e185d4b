/*
 * Collects the server name, alias and password, and logs into the Connection server's database
 * through GlobalItems.CurrentConnectionServer, the connection that FrmSelectObjectFromConnection
 * queries. On success it opens the first wizard page and hides itself. It uses the same
 * single-instance Default pattern as the wizard pages, and closing that instance ends the program.
 */
using System;
using System.Windows.Forms;
using Cisco.Utility;

namespace BulkUserDelete
{
    // Logs into the Connection server's database, then opens the first page of the wizard.
    public class frmRemoteLogin : Form
    {
        private static frmRemoteLogin _defaultInstance;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label labelServerName;
        internal System.Windows.Forms.Label labelUserName;
        internal System.Windows.Forms.Label labelPassword;
        internal System.Windows.Forms.TextBox txtServerName;
        internal System.Windows.Forms.TextBox txtUserName;
        internal System.Windows.Forms.TextBox txtPassword;
        internal System.Windows.Forms.Button buttonLogin;
        internal System.Windows.Forms.Button buttonExit;

        public frmRemoteLogin()
        {
            InitializeComponent();
            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        public static frmRemoteLogin Default
        {
            get
            {
                // The getter builds the form on first use and hooks FormClosed, whose handler
                // clears the field and calls FinalExit.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new frmRemoteLogin();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            GlobalItems.FinalExit(false, null);
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // Server name and alias must be non-blank after trimming. The password is checked only
            // for emptiness and is sent untrimmed, so leading or trailing spaces stay part of it.
            if (txtServerName.Text.Trim().Length == 0 || txtUserName.Text.Trim().Length == 0 || txtPassword.Text.Length == 0)
            {
                MessageBox.Show("You must enter the server name, the alias and the password to log in.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The wait cursor covers the login call and is reset right after it, whether or not
            // login succeeded.
            Cursor = Cursors.WaitCursor;
            bool bLoggedIn = GlobalItems.CurrentConnectionServer.LoginDatabaseBlocking(txtUserName.Text.Trim(), txtPassword.Text, txtServerName.Text.Trim(), "", "");
            Cursor = Cursors.Default;
            if (!bLoggedIn)
            {
                // The message names the log file because the failure details appear only there.
                MessageBox.Show("Login to the Connection server " + txtServerName.Text.Trim() + " failed.  Check the server name, alias and password; the log file holds the details:" +
                                Environment.NewLine + Logger.CurrentLogFileName, "Login failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The log line records the server, version and alias but not the password.
            Logger.Log("Logged into Connection server " + GlobalItems.CurrentConnectionServer.DatabaseServerName + ", version=" +
                       GlobalItems.CurrentConnectionServer.UnityVersionString + ", as alias=" + txtUserName.Text.Trim(), true, false, false, false, false, false, false);
            Page1_MainForm.Default.Show();
            // The form is hidden, not closed: closing the Default instance would fire FormClosed
            // and end the program. Page1_MainForm also uses this form as its Previous page, so the
            // fields stay filled when the user comes back.
            Hide();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            GlobalItems.FinalExit(false, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter submit the login, and PasswordChar masks the typed password.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelServerName = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelServerName
            //
            this.labelServerName.AutoSize = true;
            this.labelServerName.Location = new System.Drawing.Point(12, 19);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Size = new System.Drawing.Size(130, 13);
            this.labelServerName.TabIndex = 0;
            this.labelServerName.Text = "Connection server name:";
            //
            // txtServerName
            //
            this.txtServerName.Location = new System.Drawing.Point(150, 16);
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new System.Drawing.Size(200, 20);
            this.txtServerName.TabIndex = 1;
            //
            // labelUserName
            //
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(12, 49);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(32, 13);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "Alias:";
            //
            // txtUserName
            //
            this.txtUserName.Location = new System.Drawing.Point(150, 46);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(200, 20);
            this.txtUserName.TabIndex = 2;
            //
            // labelPassword
            //
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(12, 79);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            //
            // txtPassword
            //
            this.txtPassword.Location = new System.Drawing.Point(150, 76);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(200, 20);
            this.txtPassword.TabIndex = 3;
            //
            // buttonLogin
            //
            this.buttonLogin.Location = new System.Drawing.Point(150, 110);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new System.Drawing.Size(95, 30);
            this.buttonLogin.TabIndex = 4;
            this.buttonLogin.Text = "&Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            //
            // buttonExit
            //
            this.buttonExit.Location = new System.Drawing.Point(255, 110);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(95, 30);
            this.buttonExit.TabIndex = 5;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            //
            // frmRemoteLogin
            //
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 155);
            this.Controls.Add(this.labelServerName);
            this.Controls.Add(this.txtServerName);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmRemoteLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bulk User Delete - Connection Server Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
