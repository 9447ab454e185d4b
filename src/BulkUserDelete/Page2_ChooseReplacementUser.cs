/*
 * Wizard page where the user picks a replacement user, and which stores that choice per server in
 * a local settings database. Each time the page is activated, it sets its title from the mode
 * chosen on the main page. If no user is shown yet, it reads any saved replacement ObjectID for
 * the current server and fills the alias, display name and extension from the server's subscriber
 * view. The Search button fills the same fields from a selection dialog. bOKToProceed then
 * replaces the saved row by deleting it and inserting the chosen ID. One shared instance is
 * reached through Default, and closing it ends the program through GlobalItems.FinalExit.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace BulkUserDelete
{
    [DesignerGenerated()]
    public class Page2_ChooseReplacementUser : FrmWizardPageBase
    {
        /// <summary>
        /// ObjectID read from the settings table during activation; it is reset to empty before
        /// every read, so it stays empty when no row is stored.
        /// </summary>
        private string strReplacementUserObjectID;
        /// <summary>
        /// Recreated on every activation and in bOKToProceed instead of being kept open between
        /// calls.
        /// </summary>
        private AccessDatabaseHelper _accessDatabaseHelper;
        /// <summary>
        /// Shared page returned by Default; the first instance built, either directly or through
        /// Default, takes this slot.
        /// </summary>
        private static Page2_ChooseReplacementUser _defaultInstance;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label labelPageDescription;
        internal System.Windows.Forms.TextBox textReplacementObjectAlias;
        internal System.Windows.Forms.Label Label4;
        internal System.Windows.Forms.TextBox textReplacementObjectID;
        internal System.Windows.Forms.TextBox textReplacementObjectExtension;
        internal System.Windows.Forms.TextBox textReplacementObjectDisplayNAme;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.Label Label6;
        internal System.Windows.Forms.Button buttonFindSubscriber;

        private Cisco.Unity.Connection.ConnectionServer _connectionServer = new Cisco.Unity.Connection.ConnectionServer();

        /// <summary>
        /// Registers itself as the shared instance only if none exists yet, so a later direct
        /// construction does not replace it.
        /// </summary>
        public Page2_ChooseReplacementUser()
        {

            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        public static Page2_ChooseReplacementUser Default
        {
            get
            {
                // Only an instance created here gets the FormClosed hook; an instance that
                // registered itself in the constructor does not.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page2_ChooseReplacementUser();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Clears the shared reference so the next Default access builds a fresh page, then runs
        /// the program's final exit path.
        /// </summary>
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            //log close event and user decision
            GlobalItems.FinalExit(false, null);
        }

        /// <summary>
        /// Wires Back to the main page and Next to the report options page; Next stays disabled
        /// until a replacement user is known.
        /// </summary>
        private void Page2_ChooseReplacementUser_Load(object sender, EventArgs e)
        {
            //Form Setup
            this.formPrev = Page1_MainForm.Default;
            this.formNext = Page3_SelectReportOptions.Default;

            buttonPrevious.Enabled = true;
            buttonNext.Enabled = false;
        }

        /// <summary>
        /// Runs on every activation, including on return from a later page, so the settings lookup
        /// below must skip work when the fields are already filled.
        /// </summary>
        private void Page2_ChooseReplacementUser_Activated(object sender, EventArgs e)
        {
            //setup some form items 
            if (Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked)
            {
                labelTitle.Text = "Delete Users with Mailboxes";
                labelPageDescription.Text = "Select a user to act as a replacement for the users you choose to delete on the next page.";
            }
            else if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked)
            {
                labelTitle.Text = "Generate User Dependency Report";
                labelPageDescription.Text = "Select a user to act as a replacement for users you want to delete.  The report will exclude this user from the output.";
            }
            else
            {
                // Neither mode is selected: this breaks into an attached debugger and leaves the
                // page unfilled with Next disabled.
                Debugger.Break();
                return;
            }

            //if the field is populated return
            //   NOTE: this happnes if the user clicks next then back ...
            //   NOTE: field save is done in bOKToProceed
            if (textReplacementObjectID.Text.Trim().Length > 10)
            {
                //send my focus some where useful so the user has to click to scroll or dance to move
                buttonNext.Focus();
                // An ID longer than 10 characters means a user was already loaded or chosen, for
                // example after Next and then Back, so the stored row is not read again.
                return;
            }

            //grab server name for where clause
            AccessDbFetchResult adbFetchResult;
            // A failure to open the settings database is logged and rethrown, so activation does
            // not continue without it.
            try
            {
                _accessDatabaseHelper = new AccessDatabaseHelper(Cisco.Utility.SettingsAccessDatabaseFunctions.OleDbConnection);
            }
            catch (Exception ex)
            {
                Cisco.Utility.Logger.Log(string.Concat("(error) failure creating AccessDatabaseHelper while activating Page2_ChooseReplacementUser:", ex.Message), true, true, false, false, false, false, false);
                throw;
            }
            // Positional ? placeholders are bound in order: server name first, then the object
            // type.
            string strSql = "SELECT ObjectID FROM ReplacementObjects WHERE ServerName=? AND ObjectType=?";
            strReplacementUserObjectID = string.Empty;
            // The User object type is passed as its integer value in text form, and the same form
            // is used when the row is written in bOKToProceed.
            adbFetchResult = _accessDatabaseHelper.getReplacementObjectID(strSql, out strReplacementUserObjectID, GlobalItems.CurrentConnectionServer.DatabaseServerName, ((int)BulkUserDelete.SAObjType.User).ToString().Trim());

            // On a failed read the error is logged and the fields stay empty, so the user must
            // search before Next is enabled.
            if (!adbFetchResult.Successful)
            {
                Cisco.Utility.Logger.Log(string.Concat("(error) fetching users while activating Page2_ChooseReplacementUser:", adbFetchResult.ErrorDetails.ToString()), true, true, false, false, false, false, false);
                return;
            }

            // An ObjectID was stored, so its current alias, display name and extension are looked
            // up on the server.
            if (!string.IsNullOrEmpty(strReplacementUserObjectID))
            {
                string SQL = "SELECT Alias,DisplayName,DTMFAccessID FROM vw_Subscriber WHERE ObjectId=?";
                Cisco.Unity.Connection.DbFetchResult fetchResult = null;
                System.Data.Odbc.OdbcDataReader odbcDataReaderRow = null;
                fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataReader(SQL, out odbcDataReaderRow, false, strReplacementUserObjectID);

                if (fetchResult.Successful && odbcDataReaderRow.HasRows)
                {
                    // Only the first row is used, since the lookup is by a single ObjectId.
                    if (odbcDataReaderRow.Read())
                    {
                        textReplacementObjectID.Text = strReplacementUserObjectID;
                        textReplacementObjectExtension.Text = odbcDataReaderRow["DTMFAccessID"].ToString();
                        textReplacementObjectAlias.Text = odbcDataReaderRow["Alias"].ToString();
                        textReplacementObjectDisplayNAme.Text = odbcDataReaderRow["DisplayName"].ToString();
                        buttonNext.Enabled = true;
                        buttonNext.Focus();
                    }
                    else
                    {
                        Cisco.Utility.Logger.Log("(warning) fetching users detials while activating Page2_ChooseReplacementUser. Skipping record reading.", true, true, false, false, false, false, false);
                    }
                }
                // The reader is closed whether or not a row was read; the null-conditional covers
                // a fetch that produced no reader.
                odbcDataReaderRow?.Close();
            }
            else
            {
                //set the focus to be more useful for the user.
                buttonFindSubscriber.Focus();
            }
        }

        /// <summary>
        /// Opens a subscriber picker; Cancel leaves the current fields and the Next state
        /// unchanged.
        /// </summary>
        private void buttonFindSubscriber_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog after its Target values have been copied out.
            using (FrmSelectObjectFromConnection frmSelectObjectFromConnection = new FrmSelectObjectFromConnection(SearchObjectType.Subscriber, 0))
            {
                if (frmSelectObjectFromConnection.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                textReplacementObjectAlias.Text = frmSelectObjectFromConnection.TargetAlias;
                textReplacementObjectDisplayNAme.Text = frmSelectObjectFromConnection.TargetDisplayName;
                textReplacementObjectExtension.Text = frmSelectObjectFromConnection.TargetDtmfAccessId;
                textReplacementObjectID.Text = frmSelectObjectFromConnection.TargetObjectId;
                buttonNext.Enabled = true;
            }
        }

        /// <summary>
        /// Validates the selection and saves it: it returns false after a message or a logged
        /// failure, and true only after both the delete and the insert succeed.
        /// </summary>
        public override bool bOKToProceed()
        {
            AccessDbFetchResult adbFetchResult;
            string strSql;
            //remove the old setting and create a new one

            //open DB connection.
            try
            {
                _accessDatabaseHelper = new AccessDatabaseHelper(Cisco.Utility.SettingsAccessDatabaseFunctions.OleDbConnection);
            }
            catch (Exception ex)
            {
                Cisco.Utility.Logger.Log("(error) failure creating AccessDatabaseHelper instance in bOKToProceed function of Page2_ChooseReplacementUser:" + ex.Message, true, true, false, false, false, false, false);
                throw;
            }

            // Fewer than 10 characters counts as no selection; an empty field has length 0 and
            // shows the message.
            if (textReplacementObjectID.Text.Trim().Length < 10)
            {
                MessageBox.Show("You must select a user to act as a replacement for deleted objects in the database before proceeding.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            //clear current setting
            strSql = "DELETE FROM ReplacementObjects WHERE ServerName=? AND ObjectType=?";
            // Deleting before inserting leaves at most one stored replacement per server name and
            // object type, as long as both steps succeed.
            adbFetchResult = _accessDatabaseHelper.SetReplacementObject(strSql, frmRemoteLogin.Default.txtServerName.Text, ((int)BulkUserDelete.SAObjType.User).ToString().Trim());
            if (!adbFetchResult.Successful)
            {
                Cisco.Utility.Logger.Log("(error) failure while deleting record in instance of bOKToProceed function of Page2_ChooseReplacementUser:", true, true, false, false, false, false, false);
                return false;
            }

            //insert new setting
            if (adbFetchResult.Successful)
            {
                strSql = "INSERT INTO ReplacementObjects (ServerName, ObjectType, ObjectID) VALUES (?,?,?)";
                // The trimmed ID is stored, so the next activation's lookup finds this user again.
                adbFetchResult = _accessDatabaseHelper.SetReplacementObject(strSql, frmRemoteLogin.Default.txtServerName.Text, ((int)BulkUserDelete.SAObjType.User).ToString().Trim(), textReplacementObjectID.Text.Trim());
                if (!adbFetchResult.Successful)
                {
                    Cisco.Utility.Logger.Log("(error) failure while inserting record in instance of bOKToProceed function of Page2_ChooseReplacementUser:", true, true, false, false, false, false, false);
                    return false;
                }
            }
            return true;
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
        /// Designer layout: the ObjectID box is hidden and read-only and only carries the chosen
        /// ID, while the three visible boxes are read-only and filled by code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page2_ChooseReplacementUser));
            this.labelPageDescription = new System.Windows.Forms.Label();
            this.textReplacementObjectAlias = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.textReplacementObjectID = new System.Windows.Forms.TextBox();
            this.textReplacementObjectExtension = new System.Windows.Forms.TextBox();
            this.textReplacementObjectDisplayNAme = new System.Windows.Forms.TextBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label6 = new System.Windows.Forms.Label();
            this.buttonFindSubscriber = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelPageDescription
            //
            this.labelPageDescription.AutoSize = true;
            this.labelPageDescription.Location = new System.Drawing.Point(16, 104);
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Size = new System.Drawing.Size(39, 13);
            this.labelPageDescription.TabIndex = 0;
            this.labelPageDescription.Text = "Label1";
            //
            // textReplacementObjectAlias
            //
            this.textReplacementObjectAlias.Location = new System.Drawing.Point(19, 187);
            this.textReplacementObjectAlias.Name = "textReplacementObjectAlias";
            this.textReplacementObjectAlias.ReadOnly = true;
            this.textReplacementObjectAlias.Size = new System.Drawing.Size(305, 20);
            this.textReplacementObjectAlias.TabIndex = 0;
            this.textReplacementObjectAlias.TabStop = false;
            //
            // Label4
            //
            this.Label4.AutoSize = true;
            this.Label4.Location = new System.Drawing.Point(16, 171);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(29, 13);
            this.Label4.TabIndex = 0;
            this.Label4.Text = "Alias";
            //
            // textReplacementObjectID
            //
            this.textReplacementObjectID.Location = new System.Drawing.Point(353, 148);
            this.textReplacementObjectID.Name = "textReplacementObjectID";
            this.textReplacementObjectID.ReadOnly = true;
            this.textReplacementObjectID.Size = new System.Drawing.Size(89, 20);
            this.textReplacementObjectID.TabIndex = 0;
            this.textReplacementObjectID.TabStop = false;
            this.textReplacementObjectID.Visible = false;
            //
            // textReplacementObjectExtension
            //
            this.textReplacementObjectExtension.Location = new System.Drawing.Point(19, 226);
            this.textReplacementObjectExtension.Name = "textReplacementObjectExtension";
            this.textReplacementObjectExtension.ReadOnly = true;
            this.textReplacementObjectExtension.Size = new System.Drawing.Size(124, 20);
            this.textReplacementObjectExtension.TabIndex = 0;
            this.textReplacementObjectExtension.TabStop = false;
            //
            // textReplacementObjectDisplayNAme
            //
            this.textReplacementObjectDisplayNAme.Location = new System.Drawing.Point(19, 148);
            this.textReplacementObjectDisplayNAme.Name = "textReplacementObjectDisplayNAme";
            this.textReplacementObjectDisplayNAme.ReadOnly = true;
            this.textReplacementObjectDisplayNAme.Size = new System.Drawing.Size(305, 20);
            this.textReplacementObjectDisplayNAme.TabIndex = 0;
            this.textReplacementObjectDisplayNAme.TabStop = false;
            //
            // Label5
            //
            this.Label5.AutoSize = true;
            this.Label5.Location = new System.Drawing.Point(16, 210);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(53, 13);
            this.Label5.TabIndex = 0;
            this.Label5.Text = "Extension";
            //
            // Label6
            //
            this.Label6.AutoSize = true;
            this.Label6.Location = new System.Drawing.Point(16, 132);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(72, 13);
            this.Label6.TabIndex = 0;
            this.Label6.Text = "Display Name";
            //
            // buttonFindSubscriber
            //
            this.buttonFindSubscriber.Image = BulkUserDelete.Properties.Resources.binoculares_24;
            this.buttonFindSubscriber.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonFindSubscriber.Location = new System.Drawing.Point(19, 252);
            this.buttonFindSubscriber.Name = "buttonFindSubscriber";
            this.buttonFindSubscriber.Size = new System.Drawing.Size(100, 30);
            this.buttonFindSubscriber.TabIndex = 1;
            this.buttonFindSubscriber.Text = "&Search";
            this.buttonFindSubscriber.UseVisualStyleBackColor = true;
            this.buttonFindSubscriber.Click += new System.EventHandler(this.buttonFindSubscriber_Click);
            //
            // Page2_ChooseReplacementUser
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(743, 456);
            this.Controls.Add(this.labelPageDescription);
            this.Controls.Add(this.buttonFindSubscriber);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.textReplacementObjectAlias);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.textReplacementObjectID);
            this.Controls.Add(this.textReplacementObjectExtension);
            this.Controls.Add(this.textReplacementObjectDisplayNAme);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "Page2_ChooseReplacementUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Page2_ChooseReplacementUser_Activated);
            this.Load += new System.EventHandler(this.Page2_ChooseReplacementUser_Load);
            this.Controls.SetChildIndex(this.textReplacementObjectDisplayNAme, 0);
            this.Controls.SetChildIndex(this.textReplacementObjectExtension, 0);
            this.Controls.SetChildIndex(this.textReplacementObjectID, 0);
            this.Controls.SetChildIndex(this.Label4, 0);
            this.Controls.SetChildIndex(this.textReplacementObjectAlias, 0);
            this.Controls.SetChildIndex(this.Label5, 0);
            this.Controls.SetChildIndex(this.Label6, 0);
            this.Controls.SetChildIndex(this.buttonFindSubscriber, 0);
            this.Controls.SetChildIndex(this.labelPageDescription, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
