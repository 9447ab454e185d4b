/*
 * Carries out the last step of a wizard that, depending on the option chosen on Page1_MainForm,
 * builds a dependency report, deletes the users ticked in Page4_SelectUsers' grid, or resets parts
 * of their accounts, writing progress to a rich text box through Logger. buttonGO_Click drives the
 * whole run on the UI thread. DeleteUsersWithMailboxes and ResetUsers walk the grid rows and call
 * per-item helpers that read views through GlobalItems.CurrentConnectionServer and run stored
 * procedures through the static _dbFunctions, which Load attaches first. Cancelling works by
 * polling: the Cancel click only sets bCanceled, and bUserWantsToBail pumps the message loop
 * between steps so that click is seen and then confirmed. Options come from the other pages'
 * Default instances.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Data.Odbc;
using System.Windows.Forms;
using Cisco.Utility;
using Cisco.Unity.Connection;

namespace BulkUserDelete
{
    /// <summary>
    /// Last page of the wizard: Load sets formNext to null and keeps Next disabled, so buttonGO is
    /// the only action that moves the work forward from here.
    /// </summary>
    public class Page5_Execute : FrmWizardPageBase
    {
	    /// <summary>
	    /// Slot read by Default. The constructor fills it only while it is empty, so the first page
	    /// built, whether through Default or through new, becomes the shared instance.
	    /// </summary>
	    private static Page5_Execute _defaultInstance;
	    /// <summary>
	    /// Set only by buttonCancel_Click. bUserWantsToBail clears it as soon as it sees it, and
	    /// buttonGO_Click clears it again when a run finishes, so every run starts with it false.
	    /// </summary>
	    public bool bCanceled=false;
	    /// <summary>
	    /// Static, so every instance of the page shares one helper. AttachToDb sets it, and every
	    /// stored procedure in this class goes through it except the folder purge in EmptyMessages.
	    /// </summary>
	    static private ConnectionOdbcDatabaseFunctions _dbFunctions = null;
            /// <summary>
            /// A second server object, used only by EmptyMessages. That method logs it in on demand
            /// and switches it to the user's mail database, so the switch never touches
            /// GlobalItems.CurrentConnectionServer.
            /// </summary>
            private ConnectionServer _connectionMessageServer = new ConnectionServer();
            /// <summary>
            /// Its CreateReportDatabase is called by buttonGO_Click before any delete when a
            /// dependency report is wanted.
            /// </summary>
            private DependencyReport _dependencyReport = new DependencyReport();

	    public Page5_Execute()
	    {
                InitializeComponent();
                if (_defaultInstance == null) {
		    _defaultInstance = this;
                }

	    }

	    /// <summary>
	    /// Creates the page lazily. The FormClosed handler is hooked only on an instance built
	    /// here, not on one built directly with new.
	    /// </summary>
	    public static Page5_Execute Default
	    {
		    get
		    {
			    if (_defaultInstance == null)
			    {
				    _defaultInstance = new Page5_Execute();
				    _defaultInstance.FormClosed += defaultInstance_FormClosed;
			    }

			    return _defaultInstance;
		    }
	    }

	    /// <summary>
	    /// Clears the slot so the next Default call builds a fresh form, then passes control to
	    /// GlobalItems.FinalExit.
	    /// </summary>
	    private static void defaultInstance_FormClosed(Object sender, FormClosedEventArgs e)
	    {
		    _defaultInstance = null;
		    GlobalItems.FinalExit(false, null);
	    }

	    /// <summary>
	    /// Activated fires each time the form gains focus, so the title and button text follow a
	    /// choice changed on Page1 after going back. Report is tested first, then reset, and any
	    /// other state is shown as delete.
	    /// </summary>
	    private void Page5_Execute_Activated(Object sender, EventArgs e)
	    {
		    if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked == true)
		    {
			    labelTitle.Text = "Run Dependency Report for Users with Mailboxes";
			    buttonGO.Text = "&Run Report";
			    }
		    else if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked == true)
		    {
			    labelTitle.Text = "Reset Users with Mailboxes";
			    buttonGO.Text = "&Reset";
		    }
		    else
		    {
			    labelTitle.Text = "Delete Users with Mailboxes";
			    buttonGO.Text = "&Delete";
		    }
	    }

	    /// <summary>
	    /// Load runs once per form instance. It wires the wizard links and attaches the database
	    /// helper once; if CurrentConnectionServer.DatabaseFunctions is null at that point,
	    /// AttachToDb stores null.
	    /// </summary>
	    private void Page5_Execute_Load(object sender, EventArgs e)
	    {
		    //set the previous and next pointers
		    formPrev = Page4_SelectUsers.Default;
		    formNext = null;

		    //this is the last page, so the next button stays disabled
		    buttonNext.Enabled = false;
		    buttonPrevious.Enabled = true;

		    //attach to the odbc database here.
		    AttachToDb(GlobalItems.CurrentConnectionServer.DatabaseFunctions);
            }

	    /// <summary>
	    /// Shown follows Load, so GO cannot be clicked before the database helper has been
	    /// attached.
	    /// </summary>
	    private void Page5_Execute_Shown(Object sender, EventArgs e)
	    {
		    //we only enable this after the form is shown
		    buttonGO.Enabled = true;

	    }

	    /// <summary>
	    /// Runs while a long loop is pumping messages through DoEvents. It only raises the flag;
	    /// the loops decide, through bUserWantsToBail, whether to stop.
	    /// </summary>
	    private void buttonCancel_Click(Object sender, EventArgs e)
	    {
		    bCanceled = true;
	    }

	    /// <summary>
	    /// Stores the helper in the shared static field. A null argument clears the field and
	    /// returns false; otherwise it returns true.
	    /// </summary>
	    public static bool AttachToDb(ConnectionOdbcDatabaseFunctions pDbFunctions)
	    {
		    if(pDbFunctions == null)
		    {
			    _dbFunctions = null;
			return false;
		    }
		    _dbFunctions = pDbFunctions;
		    return true;
	    }

	    /// <summary>
	    /// Runs the whole operation on the UI thread. In order it confirms, locks the navigation,
	    /// writes a log header, sizes the progress bar, optionally builds the report, performs the
	    /// delete or reset, then restores the buttons and offers the report and the log.
	    /// </summary>
	    private void buttonGO_Click(Object sender, EventArgs e)
	    {
                // Clears the log box so each run shows only its own output.
                textProgress.Clear();

                // Reset and delete each need OK on a warning box, and Cancel leaves the method
                // before anything is disabled or logged. The report option starts without a
                // prompt.
                if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked == true)
                {
                    if (MessageBox.Show("WARNING! There is NO UNDO option for this operation! All selected users will be reset and their messages, voice names, greetings and passwords permanantly deleted and cannot be recovered! Are you sure you want to reset these users?  Press OK to continue or Cancel to stop the operation.", "Confirm Reset Operation", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        //user decided not to reset users, abort out of the function
                        return;
                    }
                }
                else if (Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked == true)
                {
                    if(MessageBox.Show("WARNING! There is NO UNDO option for this operation! All selected users will be permanantly deleted from the system and cannot be recovered! Are you sure you want to delete these users?  Press OK to continue or Cancel to stop the operation.", "Confirm Delete Operation", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        //user decided not to delete users, abort out of the function
                        return;
                    }
                }

		//disable exit, help, previous and go buttons
		buttonExit.Enabled = false;
		// Navigation stays disabled for the whole run, because DoEvents later lets clicks through
		// while work is in progress.
		buttonHelp.Enabled = false;
		buttonPrevious.Enabled = false;
		buttonGO.Enabled = false;
		    buttonCancel.Visible = true;
		    buttonCancel.Enabled = true;
		    // set the button so that we can see it
		    this.Refresh();
		// update the GUI
		System.Windows.Forms.Application.DoEvents();
		// Refresh, DoEvents and a short sleep let the newly shown Cancel button paint before the
		// long work blocks the UI thread.
		System.Threading.Thread.Sleep(10);

		//set to the rich textbox control
		    Logger.AttachRichTextEditControl(textProgress);

                    // The header records the program and server versions, the server name, the
                    // login alias and the local Windows account, so a saved log identifies its own
                    // run.
                    Logger.Log("*****************************************", false, true, false, false, false, false, false);
		    Logger.Log("Connection Bulk User Delete, version=" + Application.ProductVersion.ToString(), false, true, false, false, false, false, false);
		    Logger.Log("Connection version=" + GlobalItems.CurrentConnectionServer.UnityVersionString, false, true, false, false, false, false, false);
		    Logger.Log("Remote Connection server=" + GlobalItems.CurrentConnectionServer.DatabaseServerName, false, true, false, false, false, false, false);
		    Logger.Log("Logging into remote Connection server using alias=" + frmRemoteLogin.Default.txtUserName.Text.ToString(), false, true, false, false, false, false, false);
		    Logger.Log("Local Windows account info=" + System.Environment.UserDomainName.ToString() + "\\" + System.Environment.UserName.ToString(), false, true, false, false, false, false, false);
		    Logger.Log("*****************************************", false, true, false, false, false, false, false);
                    Logger.Log("", false, true, false, false, false, false, false);
		    Logger.Log("Search for '(error)' or '(warning)' to look for problems", false, false, true, false, false, false, false);
		    Logger.Log("", false, true, false, false, false, false, false);

		    // By default there is one progress step per grid row. Every row counts, selected or
		    // not, matching the loops below, which step once per row.
		    ProgressBar1.Minimum = 0;
		    ProgressBar1.Value = 0;
		    ProgressBar1.Maximum = Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows.Count;
		    textProgress.Refresh();

                    // The reset branch never builds a dependency report, whatever Page3's checkbox
                    // says.
                    if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked == true)
                    {
                        Logger.Log("[Reset Accounts for Users with Mailboxes]", true, true, false, false, false, false, false);
                        Logger.Log("**** Start resetting process for users with mailboxes ****", true, true, false, false, false, false, false);
                        ResetUsers();
                    }
                    else
                    {
                        // With a report the maximum is scaled by the row count. For 40 rows,
                        // report-only gives 80 and delete-with-report gives 120, while delete
                        // without a report stays at 40.
                        if (Page3_SelectReportOptions.Default.checkDontGenerateADependencyReport.Checked == false)
                        {
                            Logger.Log("[Generate Dependency Report for Users with Mailboxes]", true, true, false, false, false, false, false);
                            Logger.Log("**** Start exporting user's data from Connection server ****", true, true, false, false, false, false, false);
                            if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked == true)
                            {
                                ProgressBar1.Maximum = (Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows.Count * 2);
                            }
                            else
                            {
                                ProgressBar1.Maximum = (Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows.Count * 3);
                            }
                            // The report database is built before the delete step so the report
                            // runs first.
                            _dependencyReport.CreateReportDatabase();
                        }
                        else
                        {
                            ProgressBar1.Maximum = Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows.Count;
                        }
                        //a stop confirmed during the dependency report (bCanceled stays set) stops the delete as well
                        if (Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked == true && (bCanceled == false || Page3_SelectReportOptions.Default.checkDontGenerateADependencyReport.Checked == true))
                        {
                            // The completion line below is logged even if the user stopped the
                            // loop part way, while the total count inside DeleteUsersWithMailboxes
                            // is logged only when the loop ends normally.
                            Logger.Log("[Delete Users with Mailboxes]", true, true, false, false, false, false, false);
                            Logger.Log("**** Deleteing users with mailboxes ****", true, true, false, false, false, false, false);
                            DeleteUsersWithMailboxes();
                            Logger.Log("**** Completed deletion of users with mailboxes ****", true, true, false, false, false, false, false);
                        }
                    }

		    //finish up
		    bCanceled = false;
		    // Clears the cancel flag and the progress bar so a later run starts fresh.
		    ProgressBar1.Value = 0;
		    textProgress.Refresh();
                    // The log file name is kept in a local so it can still be handed to Notepad
                    // after FlushLogging.
                    string strLogFileName = Logger.CurrentLogFileName;
                    //close the different logs and let the user know we're finished
		    Logger.FlushLogging();
                    // Restores navigation and hides Cancel. buttonGO is left disabled here.
                    buttonExit.Enabled = true;
		    buttonHelp.Enabled = true;
		    buttonPrevious.Enabled = true;
		    buttonCancel.Visible = false;

                    //display the report
                    if (Page3_SelectReportOptions.Default.checkDontGenerateADependencyReport.Checked == false)
                    {
                        // The report is offered only when a file exists at the path chosen on
                        // Page3. Process.Start with a bare path opens it with the shell's
                        // associated program.
                        if (File.Exists(Page3_SelectReportOptions.Default.textReportFilePath.Text) == true)
                        {
                            if (MessageBox.Show("Complete.  View report output now?", "Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {

                                Process.Start(Page3_SelectReportOptions.Default.textReportFilePath.Text.ToString());
                            }
                        }
                    }

                    //display the results to the user
                    if (MessageBox.Show("View log file now?", "Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Opens the captured log file in Notepad.
                        Process.Start("notepad.exe", strLogFileName);
                    }

                    //reset a few things so user can reselect when she goes back form Page5_Execute
                    Page4_SelectUsers.Default.checkSelectAll.Visible = false;
                    // Dropping the grid's data source and hiding select-all forces the user to
                    // load and select users again before another run.
                    Page4_SelectUsers.Default.ConnectionRecordsDataGrid.DataSource = null;
                    Page4_SelectUsers.Default.lblRowsInGrid.Text = "Schedules in grid: 0";

        }

        /// <summary>
        /// Deletes each selected grid row's user through csp_subscriberdelete, logging each
        /// attempt. intDeleted counts only the calls that report success: with 10 selected rows and
        /// 2 failures the total logged is 8.
        /// </summary>
        private void DeleteUsersWithMailboxes()
        {
            Int64 intDeleted = 0;

            // Walks every row. A row is acted on only when its "selected" cell holds a boxed bool
            // true, because Equals(true) matches nothing else.
            foreach (DataGridViewRow row in Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows)
            {
                //if the user is selected...
                if (row.Cells["selected"].Value.Equals(true))
                {
                    //deleting this user!
                    Logger.Log("    Alias=" + row.Cells["Alias"].Value.ToString() + ", Display Name=" + row.Cells["DisplayName"].Value.ToString() + ", ObjectID=" + row.Cells["ObjectID"].Value.ToString(), true, true, false, false, false, false, false);

	                // The same replacement object ID from Page2 is passed for every user deleted
	                // in this run.
	                _dbFunctions.StartNewCommand("csp_subscriberdelete", true);
	                _dbFunctions.AddCommandParam("pReplacementSubscriberObjectId", OdbcType.VarChar, Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.ToString());
	                _dbFunctions.AddCommandParam("pObjectId", OdbcType.VarChar, row.Cells["ObjectID"].Value.ToString());
	                // A failed delete is logged and the loop goes on to the next row.
	                if (_dbFunctions.ExecuteProc().Successful == false)
	                {
		                Logger.Log("(error) failure deleting User", true, true, false, false, false, false, false);
	                }
	                else
	                {
		                Logger.Log("        ** User deleted **", true, true, false, false, false, false, false);
		                intDeleted += 1;
	                }
                }

                //update the progress bar
                if (ProgressBar1.Value < ProgressBar1.Maximum)
                {
                    // Steps once per row and is capped, because setting Value above Maximum throws
                    // ArgumentOutOfRangeException.
                    ProgressBar1.Value = (ProgressBar1.Value + 1);
                }

                //update the UI, mainly for the cancel button
                if (bUserWantsToBail(true))
                {
                    // Stopping takes effect after the current row is done. Users already deleted
                    // stay deleted, and the total line is skipped.
                    return;
                }
            }

            //Display stats
            Logger.Log("Total users deleted: " + intDeleted.ToString(), true, true, false, false, false, false, false);

        }

        /// <summary>
        /// Polls for cancel between units of work. It pumps pending window messages so a Cancel
        /// click can run, waits 10 ms and repaints, and only then reads bCanceled. bDelete chooses
        /// the delete or the reset wording for the prompt.
        /// </summary>
        private bool bUserWantsToBail(bool bDelete)
        {
            //update the UI, mainly for the cancel button
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(10);
            this.Refresh();
            if (bCanceled == true)
            {
                //reset the cancel button
                bCanceled = false;
                // The flag is cleared before asking, so answering No resumes the work and a later
                // click asks again.
                if (bDelete == true)
                {
                    if (System.Windows.Forms.MessageBox.Show("Are you sure you want to stop the bulk delete operation?  Press Yes to cancel the operation, no to continue.", "Cancel Bulk Delete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Logger.Log("*** User aborted the bulk delete operation ****", true, true, false, false, false, false, false);
                        return true;
                    }
                }
                else
                {
                    if (System.Windows.Forms.MessageBox.Show("Are you sure you want to stop the bulk reset operation?  Press Yes to cancel the operation, no to continue.", "Cancel Bulk Reset?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Logger.Log("*** User aborted the bulk reset operation ****", true, true, false, false, false, false, false);
                        return true;
                    }
                }
            }
            // No pending click, or the user chose No: the work continues.
            return false;
        }

        /// <summary>
        /// For each selected row, runs the reset steps in a fixed order. Each step is gated by its
        /// Page2b checkbox, and a cancel check follows it. Steps already run for a user stay done
        /// if the user stops.
        /// </summary>
        private void ResetUsers()
        {
            foreach (DataGridViewRow row in Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows)
            {

                //update the progress bar
                if (ProgressBar1.Value < ProgressBar1.Maximum)
                {
                    // The step is taken before the selected check, so unselected rows also advance
                    // the bar. With Maximum set to the row count, a full run ends exactly at
                    // Maximum.
                    ProgressBar1.Value = (ProgressBar1.Value + 1);
                }
                //if the user is selected..
                if (row.Cells["selected"].Value.Equals(true))
                {
                    //resetting this username!
                    Logger.Log(" *** Alias=" + row.Cells["Alias"].Value.ToString() + ", Display Name=" + row.Cells["DisplayName"].Value.ToString() + ", ObjectID=" + row.Cells["ObjectID"].Value.ToString() + " ***", true, true, false, false, false, false, false);

                    //Delete all Alternate Contact Numbers
                    if (Page2b_SelectResetOptions.Default.chkDeleteAlternateContactNumbers.Checked == true)
                    {
                        // Contact-number and greeting steps are keyed by the row's
                        // CallHandlerObjectID; all other steps use the user's ObjectID.
                        DeleteAlternateContactNumbers(row.Cells["CallHandlerObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        // Stopping returns from the whole method. The rest of this user and all
                        // later rows are skipped, and the completion line at the end is not
                        // logged.
                        return;
                    }

                    //Delete all Alternate Extensions
                    if (Page2b_SelectResetOptions.Default.chkDeleteAlternateExtensions.Checked == true)
                    {
                        DeleteAlternateExtensions(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Delete all Alternate Message Indicators
                    if (Page2b_SelectResetOptions.Default.chkDeleteAlternateMWIs.Checked == true)
                    {
                        DeleteAlternateMWIs(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Delete all Alternate Names (pronunication)
                    if (Page2b_SelectResetOptions.Default.chkDeleteAlternateNames.Checked == true)
                    {
                        DeleteAlternateNames(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Reset all greetings
                    if (Page2b_SelectResetOptions.Default.chkDeleteCustomGreetings.Checked == true)
                    {
                        // ResetGreetings and DisableGreetings both run before the next cancel
                        // check, so custom recordings are switched off before the other greetings
                        // are disabled.
                        ResetGreetings(row.Cells["CallHandlerObjectID"].Value.ToString());
                    }

                    //Disable all greetings
                    if (Page2b_SelectResetOptions.Default.chkDisableGreetings.Checked == true)
                    {
                        DisableGreetings(row.Cells["CallHandlerObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Delete voice name
                    if (Page2b_SelectResetOptions.Default.chkDeleteVoiceName.Checked == true)
                    {
                        DeleteVoiceName(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Remove notification devices
                    if (Page2b_SelectResetOptions.Default.chkDisableNotificationDevices.Checked == true)
                    {
                        DeactivateNotificationDevices(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Empty mailbox
                    if (Page2b_SelectResetOptions.Default.chkEmptyMailbox.Checked == true)
                    {
                        // Empties the mailbox through the separate message-server connection; see
                        // EmptyMessages.
                        EmptyMessages(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Force phone PIN reset next time user logs on
                    if (Page2b_SelectResetOptions.Default.chkForcePhonePasswordChangeOnNextLogin.Checked == true)
                    {
                        setForcePWResetOnNextLogin(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Force first time enrollment next time user logs on
                    if (Page2b_SelectResetOptions.Default.chkSetForFirstTimeEnrollment.Checked == true)
                    {
                        SetFirstTimeEnrollment(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Delete private lists
                    if (Page2b_SelectResetOptions.Default.chkDeletePrivateLists.Checked == true)
                    {
                        DeletePrivateLists(row.Cells["ObjectID"].Value.ToString());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Reset phone PIN
                    if (Page2b_SelectResetOptions.Default.chkResetPhonePassword.Checked == true)
                    {
                        // Both values are trimmed, and the same new phone password is applied to
                        // every selected user.
                        ResetTUIPassword(row.Cells["ObjectID"].Value.ToString().Trim(), Page2b_SelectResetOptions.Default.txtNewPhonePassword.Text.ToString().Trim());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }

                    //Reset web password
                    if (Page2b_SelectResetOptions.Default.chkResetWebPassword.Checked == true)
                    {
                        // The web password likewise is trimmed and shared by every selected user.
                        ResetGUIPassword(row.Cells["ObjectID"].Value.ToString().Trim(), Page2b_SelectResetOptions.Default.txtNewWebPassword.Text.ToString().Trim());
                    }
                    //update the UI, mainly for the cancel button
                    if (bUserWantsToBail(false) == true)
                    {
                        return;
                    }
                }
            }

            // Reached only when every row has been processed without a confirmed stop.
            Logger.Log("**** Completed resetting process for users with mailboxes ****", true, true, false, false, false, false, false);
        }

        /// <summary>
        /// Works in two passes on one call handler. First, each menu entry whose Action is 7 gets
        /// its action rewritten to 0 through csp_MenuEntryModify, keyed by handler and touch-tone
        /// key. Then each alternate contact number joined to that handler's menu entries is
        /// deleted. Failures are logged per item and the loop continues.
        /// </summary>
        private void DeleteAlternateContactNumbers(string strCallHandlerObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Removing all alternate contact numbers *", true, true, false, false, false, false, false);

	    //Find all menu entrys with an alternate extension link
	string strSQL;
	// Queries go through GlobalItems.CurrentConnectionServer.DatabaseFunctions, while the
	// procedures go through _dbFunctions, which Load attached to that same object.
	DbFetchResult fetchResult;

	    // update all the entries to ignore
	    strSQL = "SELECT objectid, touchtonekey FROM vw_MenuEntry WHERE CallHandlerObjectID='" + strCallHandlerObjectID.Replace("'", "''") + "' AND Action= 7";
	    // Single quotes are doubled so an ID stays inside the SQL string literal: a'b is sent as
	    // 'a''b'.
	    fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    // An empty result is tested before success. A null table skips that test and is judged by
	    // fetchResult.Successful.
	    if ((dtResults != null && dtResults.Rows.Count == 0))

	    {
		    Logger.Log("        No menu entries mapped to alternate contact number action", true, true, false, false, false, false, false);
	    }
	    else if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while fetching menu entries mapped to alternate contact number action. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
	    else
	    {


		    foreach (DataRow row in dtResults.Rows)
		    {
			    Logger.Log("        Setting user input key:" + row["TouchToneKey"].ToString() + " to ignore", true, true, false, false, false, false, false);
			    _dbFunctions.StartNewCommand("csp_MenuEntryModify", true);
			    _dbFunctions.AddCommandParam("pCallHandlerObjectID", OdbcType.Char, strCallHandlerObjectID);
			    _dbFunctions.AddCommandParam("pTouchToneKey", OdbcType.Char, row["TouchToneKey"].ToString());
			    // The new action travels as the text "0" typed SmallInt, as in the other helpers'
			    // numeric parameters.
			    _dbFunctions.AddCommandParam("pAction", OdbcType.SmallInt, "0");
			    fetchResult = _dbFunctions.ExecuteProc();
			    if (fetchResult.Successful == false)
			    {
				    Logger.Log("(error) while setting user input key:" + row["TouchToneKey"].ToString() + " to ignore. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
			    }
		    }
	    }
	// clean up the datatable
	if(dtResults != null)
	{
		// The table is disposed before the variable is reused for the second query.
		dtResults.Dispose();
	}

	//Fetch the alternate contact number for a call handler.  		
	strSQL = "select vw_alternatecontactnumber.displayname,vw_alternatecontactnumber.objectid FROM vw_AlternateContactNumber INNER JOIN vw_MenuEntry ON vw_MenuEntry.objectid = vw_alternatecontactnumber.menuentryobjectid WHERE vw_MenuEntry.callhandlerobjectid='" + strCallHandlerObjectID.Replace("'", "''") + "'";
	// Contact numbers are found through the menu entries that point at them, joined on
	// menuentryobjectid and filtered by the handler's ID.
	fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    Logger.Log("        No alternate contact numbers stored for this user", true, true, false, false, false, false, false);
	    }
	    else if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while fetching alternate contact numbers for this user. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
	    else
	    {


		    foreach (DataRow row in dtResults.Rows)
		    {
			    // An empty display name logs a placeholder, so each deletion still leaves a line
			    // in the log.
			    if (string.IsNullOrEmpty(row["DisplayName"].ToString()) == true)
			    {
				    Logger.Log("        Deleting alternate contact number: Display Name not available", true, true, false, false, false, false, false);
			    }
			    else
			    {
				    Logger.Log("        Deleting alternate contact number:" + row["DisplayName"].ToString(), true, true, false, false, false, false, false);
			    }
			    _dbFunctions.StartNewCommand("csp_AlternateContactNumberDelete", true);
			    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString());
			    fetchResult = _dbFunctions.ExecuteProc();
			    if (fetchResult.Successful == false)
			    {
				    Logger.Log("(error) while deleting alternate contact number:" + row["DisplayName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
			    }
		    }
	    }
	// clean up the datatable
	if(dtResults != null)
	{
		dtResults.Dispose();
	}
        }

        /// <summary>
        /// Deletes a user's alternate extensions through csp_DTMFAccessIDDelete, one row at a time.
        /// The row with idindex '0' is excluded by the query, so it is never deleted here.
        /// </summary>
        private void DeleteAlternateExtensions(string strSubscriberObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Removing all alternate extensions *", true, true, false, false, false, false, false);
	string strSQL;

	    //Fetch the  alternate extensions for this user
	    strSQL = "SELECT objectid, DisplayName,DTMFAccessID FROM vw_DTMFAccessID WHERE parent_SubscriberObjectID='" + strSubscriberObjectID.Replace("'", "''") + "' AND idindex<>'0'";
	    DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    Logger.Log("        No alternate extensions found for this user", true, true, false, false, false, false, false);
		    // An empty result disposes the table and leaves at once. A failed fetch logs the error
		    // and also leaves.
		    dtResults.Dispose();
		    return;
	    }
	    else if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while fetching alternate extensions for this user. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		    return;
	    }

	    //cycle through each record and delete it
	    foreach (DataRow row in dtResults.Rows)
	    {
		    Logger.Log("        Deleting extension: " + row["DTMFAccessID"].ToString(), true, true, false, false, false, false, false);
		    _dbFunctions.StartNewCommand("csp_DTMFAccessIDDelete", true);
		    // The object ID is trimmed before it is passed, unlike the IDs in most other helpers.
		    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString().Trim());
		    fetchResult = _dbFunctions.ExecuteProc();
		    if (fetchResult.Successful == false)
		    {
			    Logger.Log("(error) while deleting extension: " + row["DTMFAccessID"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		    }
	    }
	// clean up the datatable
	dtResults.Dispose();
        }

        /// <summary>
        /// Deletes a user's notification MWIs through csp_NotificationMWIDelete. The one named
        /// exactly 'MWI-1' is left out by the query.
        /// </summary>
        private void DeleteAlternateMWIs(string strSubscriberObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Removing all alternate MWIs *", true, true, false, false, false, false, false);

            //Fetch the alternate MWIs for this user
            string strSQL = "SELECT objectid, DisplayName FROM vw_NotificationMWI WHERE SubscriberObjectID='" + strSubscriberObjectID.Replace("'", "''") + "' AND DisplayName<>'MWI-1'";
            DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
            if ((dtResults != null && dtResults.Rows.Count == 0))
            {
                Logger.Log("        No alternate MWIs found for this user", true, true, false, false, false, false, false);
                dtResults.Dispose();
                return;
            }
            else if (fetchResult.Successful == false)
            {
                // A failed fetch returns without writing anything to the log.
                return;
            }

            //cycle through each record and delete it
            foreach (DataRow row in dtResults.Rows)
            {
	            if (string.IsNullOrEmpty(row["DisplayName"].ToString()) == true)
	            {
		            Logger.Log("        Deleting MWI: Display Name not available", true, true, false, false, false, false, false);
	            }
	            else
	            {
		            Logger.Log("        Deleting MWI: " + row["DisplayName"].ToString(), true, true, false, false, false, false, false);
	            }
	            _dbFunctions.StartNewCommand("csp_NotificationMWIDelete", true);
                // The DataRow indexer finds "objectid" from "OBjectID" because column-name lookup
                // falls back to a case-insensitive match.
                _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["OBjectID"].ToString());
                fetchResult = _dbFunctions.ExecuteProc();
                if (fetchResult.Successful == false)
                {
                    Logger.Log("(error) while deleting MWI: " + row["DisplayName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
                }
            }
            // clean up the datatable
            dtResults.Dispose();
        }

        /// <summary>
        /// Deletes every alternate name row whose UserObjectID matches, through
        /// csp_AlternateNameDelete. Each deletion is logged by first and last name.
        /// </summary>
        private void DeleteAlternateNames(string strSubscriberObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Removing all alternate names *", true, true, false, false, false, false, false);

	    //Fetch the alternate names for this user
	    string strSQL = "SELECT objectid, FirstName, LastName FROM vw_AlternateName WHERE UserObjectID='" + strSubscriberObjectID.Replace("'", "''") + "'";
	    DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    Logger.Log("        No alternate names found for this user", true, true, false, false, false, false, false);
		    dtResults.Dispose();
		    return;
	    }
	    else if (fetchResult.Successful == false)
	    {
		    // A failed fetch returns without logging, the same as in DeleteAlternateMWIs.
		    return;
	    }

	    //cycle through each record and delete it
	    foreach (DataRow row in dtResults.Rows)
	    {
		    Logger.Log("        Deleting alternate name: " + row["FirstName"].ToString() + " " + row["LastName"].ToString(), true, true, false, false, false, false, false);
		    _dbFunctions.StartNewCommand("csp_AlternateNameDelete", true);
		    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["OBjectID"].ToString());
		    fetchResult = _dbFunctions.ExecuteProc();
		    if (fetchResult.Successful == false)
		    {
			    Logger.Log("(error) while deleting alternate name: " + row["FirstName"].ToString() + " " + row["LastName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		    }
	    }
	// clean up the datatable
	dtResults.Dispose();
        }

        /// <summary>
        /// Works in two passes. First, greetings whose PlayWhat is '1' get PlayWhat set to 0
        /// through csp_GreetingModify. Then every greeting stream file of the handler is deleted
        /// through csp_GreetingStreamFileDelete, keyed by handler, greeting type and language code.
        /// </summary>
        private void ResetGreetings(string strCallHandlerObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Resetting all custom recorded greetings to play system prompts *", true, true, false, false, false, false, false);
	string strSQL;

	    //Fetch the greetings for this call handler
	    strSQL = "SELECT GreetingType FROM vw_greeting WHERE CallHandlerObjectID='" + strCallHandlerObjectID.Replace("'", "''") + "' AND PlayWhat='1'";
	    // A failed fetch falls into an empty branch, so nothing is logged and the stream-file pass
	    // still runs.
	    DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    Logger.Log("        No greetings set to play custom recording for this user", true, true, false, false, false, false, false);
	    }
	    else if (fetchResult.Successful == false)
	    {

	    }
	    else
	    {


		    //cycle through each record and reset it
		    foreach (DataRow row in dtResults.Rows)
		    {
			    Logger.Log("        Resetting greeting: " + row["GreetingType"].ToString(), true, true, false, false, false, false, false);
			    _dbFunctions.StartNewCommand("csp_GreetingModify", true);
			    _dbFunctions.AddCommandParam("pCallHandlerObjectID", OdbcType.Char, strCallHandlerObjectID);
			    _dbFunctions.AddCommandParam("pGreetingType", OdbcType.VarChar, row["GreetingType"].ToString());
			    // Only PlayWhat is passed, so the greeting's other settings are not sent in this
			    // call.
			    _dbFunctions.AddCommandParam("pPlayWhat", OdbcType.SmallInt, "0");
			    fetchResult = _dbFunctions.ExecuteProc();
			    if (fetchResult.Successful == false)
			    {
				    Logger.Log("(error) while resetting greeting: " + row["GreetingType"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
			    }
		    }
	    }
	// clean up the datatable
	if(dtResults != null)
	{
		dtResults.Dispose();
	}

	// delete all greetings stream files owned by this subscriber
	Logger.Log("    * Removing all stream files for greetings owned by this subscriber *", true, true, false, false, false, false, false);
	// This pass selects every stream file of the handler, not only those of the greetings changed
	// above.
	strSQL = "SELECT GreetingType, LanguageCode FROM vw_greetingstreamfile WHERE CallHandlerObjectID='" + strCallHandlerObjectID.Replace("'", "''") + "'";
	fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
		if ((dtResults != null && dtResults.Rows.Count == 0))
		{
			// The empty-result message repeats the first pass's wording.
			Logger.Log("        No greetings set to play custom recording for this user", true, true, false, false, false, false, false);
		}
		else if (fetchResult.Successful == false)
		{

		}
		else
		{

	//cycle through each record and remove it
			foreach (DataRow row in dtResults.Rows)
			{
				Logger.Log("        Removing greeting stream: " + row["GreetingType"].ToString(), true , true, false, false, false, false, false);
				_dbFunctions.StartNewCommand("csp_GreetingStreamFileDelete", true);
				_dbFunctions.AddCommandParam("pCallHandlerObjectID", OdbcType.Char, strCallHandlerObjectID);
				_dbFunctions.AddCommandParam("pGreetingType", OdbcType.VarChar, row["GreetingType"].ToString());
				// The language code is read as text and sent typed SmallInt.
				_dbFunctions.AddCommandParam("pLanguageCode", OdbcType.SmallInt, row["LanguageCode"].ToString());
				fetchResult = _dbFunctions.ExecuteProc();
				if (fetchResult.Successful == false)
				{
					Logger.Log("(error) while removing greeting stream: " + row["GreetingType"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				}
			}
		}
	// clean up the datatable
	if(dtResults != null)
	{
		dtResults.Dispose();
	}
        }

        /// <summary>
        /// Sets pExpired to 1 on every greeting of the handler except "Standard" and "Error". A
        /// failure is logged per greeting.
        /// </summary>
        private void DisableGreetings(string strCallHandlerObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Disabling all greetings but the standard and error greetings *", true, true, false, false, false, false, false);
	string strSQL;

	    //Fetch the greetings for this call handler
	    strSQL = "SELECT GreetingType FROM vw_greeting WHERE CallHandlerObjectID='" + strCallHandlerObjectID.Replace("'", "''") +  "'";
	    DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    // An empty greeting list is logged as an error here, unlike the empty cases in the
		    // other helpers.
		    Logger.Log("(error) No greetings found for this user", true, true, false, false, false, false, false);
	    }
	    else if (fetchResult.Successful == false)
	    {

	    }
	    else
	    {

		    //cycle through each record and disable it
		    foreach (DataRow row in dtResults.Rows)
		    {
			    //disable all greetings
			    if(string.Compare("Standard", row["GreetingType"].ToString()) != 0 && string.Compare("Error",row["GreetingType"].ToString()) != 0)
			    {
				    // string.Compare is case-sensitive here. "Alternate" is disabled and
				    // "Standard" is kept, but a type spelled "standard" would be disabled.
				    Logger.Log("        Disabling greeting: " + row["GreetingType"].ToString(), true, true, false, false, false, false, false);
				    _dbFunctions.StartNewCommand("csp_GreetingModify", true);
				    _dbFunctions.AddCommandParam("pCallHandlerObjectID", OdbcType.Char, strCallHandlerObjectID);
				    _dbFunctions.AddCommandParam("pGreetingType", OdbcType.VarChar, row["GreetingType"].ToString());
				    _dbFunctions.AddCommandParam("pExpired", OdbcType.SmallInt, "1");
				    fetchResult = _dbFunctions.ExecuteProc();
				    if (fetchResult.Successful == false)
				    {
					    Logger.Log("(error) while disabling greeting: " + row["GreetingType"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				    }
			    }
		    }
	    }

	    // clean up the datatable
	    if(dtResults != null)
	    {
		dtResults.Dispose();
	    }
        }

        /// <summary>
        /// Finds the stream file named by the user's voicename column and deletes it, then clears
        /// the user's voice name through csp_usermodify. The second call runs even if the first one
        /// failed.
        /// </summary>
        private void DeleteVoiceName(string strSubscriberObjectID)
        {
	string strSQL;
	OdbcDataReader result = null;
	DbFetchResult fetchResult;
            string voicenameID = string.Empty;

            Logger.Log("    * Fetching user's voice name information *", true, true, false, false, false, false, false);

	    //Fetch the user record for this object id.
	    strSQL = "SELECT vw_StreamFile.ObjectID FROM vw_streamfile inner join vw_subscriber on vw_streamfile.filename=vw_subscriber.voicename " +
                     "WHERE vw_subscriber.objectid='" + strSubscriberObjectID.Replace("'", "''") + "'";
	    // The reader is used for the first matching row only. HasRows false means no stream file
	    // matched the voice name.
	    fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataReader(strSQL, out result);
	    if (result.HasRows == false)
	    {
		    //no result
		    Logger.Log("        User does not have a voice name to delete", true, true, false, false, false, false, false);
		    result.Dispose();
		    return;
	    }

	    result.Read();
	    // The first column is the stream file's ObjectID from the SELECT.
	    voicenameID=result[0].ToString();
	    result.Dispose();

        //Delete the StreamFile that stores the voicename
        Logger.Log("        Deleting voice name from stream file - StreamFileObjectID:" + voicenameID, true, true, false, false, false, false, false);
        _dbFunctions.StartNewCommand("csp_StreamFileDelete", true);
        _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, voicenameID);
        fetchResult = _dbFunctions.ExecuteProc();
        if (fetchResult.Successful == false)
        {
            Logger.Log("(error) while deleting voice name from stream file - StreamFileObjectID:" + voicenameID + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
        }

        //update user table
        Logger.Log("        Deleting user's voice name from the user table", true, true, false, false, false, false, false);
        _dbFunctions.StartNewCommand("csp_usermodify", true);
        _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, strSubscriberObjectID);
        // The value passed for pVoiceName is the four-letter text NULL, typed VarChar.
        _dbFunctions.AddCommandParam("pVoiceName", OdbcType.VarChar, "NULL");
        fetchResult = _dbFunctions.ExecuteProc();
        if (fetchResult.Successful == false)
        {
            Logger.Log("(error) while deleting user's voice name from the user table. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
        }
        }

        /// <summary>
        /// Sets pActive to 0 on each active notification device of the user. DeviceName chooses the
        /// procedure: exact matches of "Pager", "SMTP" and "HTML" use their own procedures, and any
        /// other name goes to the conversation procedure.
        /// </summary>
        private void DeactivateNotificationDevices(string strSubscriberObjectID)
        {
	string strSQL;
	DbFetchResult fetchResult;
	DataTable dtResults = null;


        Logger.Log("    * Deactivating any active notification devices *", true, true, false, false, false, false, false);

	    //Fetch the active notification devices for this user
	    strSQL = "SELECT vw_notificationdevice.ObjectID, vw_notificationdevice.DeviceName from vw_notificationdevice WHERE subscriberobjectid='" + strSubscriberObjectID.Replace("'", "''") + "' AND vw_notificationdevice.Active='1'";
	    // Only devices whose Active is '1' are fetched, so inactive devices are never touched.
	    fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count==0))
	    {
		    Logger.Log("        No active notification devices found for this user", true, true, false, false, false, false, false);
		    // With no active devices the method returns at once.
		    return;
	    }
	    else if (fetchResult.Successful == false)
	    {

	    }
	    else
	    {
		    //cycle through each record and deactivate it
		    foreach (DataRow row in dtResults.Rows)
		    {
			    if(string.Compare("Pager",row["DeviceName"].ToString()) == 0)
			    {
                                Logger.Log("        Disabling device name: " + row["DeviceName"].ToString(), true, true, false, false, false, false, false);
				    _dbFunctions.StartNewCommand("csp_notificationdevicepagermodify", true);
				    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString());
				    _dbFunctions.AddCommandParam("pActive", OdbcType.SmallInt, "0");
				    fetchResult = _dbFunctions.ExecuteProc();
				    if (fetchResult.Successful == false)
				    {
                                    Logger.Log("(error) while disabling device name: " + row["DeviceName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				    }
			    }
			    else if(string.Compare("SMTP",row["DeviceName"].ToString()) == 0)
			    {
                                Logger.Log("        Disabling device name: " + row["DeviceName"].ToString(), true, true, false, false, false, false, false);
				    _dbFunctions.StartNewCommand("csp_notificationdevicesmtpmodify ", true);
				    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString());
				    _dbFunctions.AddCommandParam("pActive", OdbcType.SmallInt, "0");
				    fetchResult = _dbFunctions.ExecuteProc();
				    if (fetchResult.Successful == false)
				    {
                                    Logger.Log("(error) while disabling device name: " + row["DeviceName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				    }
			    }
			    else if(string.Compare("HTML",row["DeviceName"].ToString()) == 0)
			    {
                                Logger.Log("        Disabling device name: " + row["DeviceName"].ToString(), true, true, false, false, false, false, false);
				    _dbFunctions.StartNewCommand("csp_notificationdevicehtmlmodify", true);
				    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString());
				    _dbFunctions.AddCommandParam("pActive", OdbcType.SmallInt, "0");
				    fetchResult = _dbFunctions.ExecuteProc();
				    if (fetchResult.Successful == false)
				    {
                                    Logger.Log("(error) while disabling device name: " + row["DeviceName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				    }
			    }
			    else
			    {
                                // Any name not matched above, including a differently cased
                                // "pager", takes this branch.
                                Logger.Log("        Disabling device name: " + row["DeviceName"].ToString(), true, true, false, false, false, false, false);
				    _dbFunctions.StartNewCommand("csp_notificationdeviceconversationmodify  ", true);
				    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["ObjectID"].ToString());
				    _dbFunctions.AddCommandParam("pActive", OdbcType.SmallInt, "0");
				    fetchResult = _dbFunctions.ExecuteProc();
				    if (fetchResult.Successful == false)
				    {
                                    Logger.Log("(error) while disabling device name: " + row["DeviceName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
				    }
			    }
		    }
	    }
        }

        /// <summary>
        /// Looks up the user's mail database and mailbox ID, switches _connectionMessageServer to
        /// that database, and marks every item in tbl_FolderItem for the mailbox as deleted. When
        /// any rows change, it purges the folder, zeroes the folder's counters and queues a
        /// notification event on the main database.
        /// </summary>
        private void EmptyMessages(string strSubscriberObjectID)
        {
            Int32 intCount;
	    String strMailboxID;
	    String strMailDatabaseName;
	    String strFolderObjectID;
	    String strSQL;
	    OdbcDataReader result = null;
	    DbFetchResult fetchResult;
	    OdbcConnection connection = new OdbcConnection();
	    OdbcCommand command = new OdbcCommand();

            Logger.Log("    * Deleting contents of user mailbox *", true, true, false, false, false, false, false);

	    //This may not be ideal sql statement as it doesn't really correspond to the user but the user container instead.
	    //this is a stopgap till the database schema is extended to include this key.
	    strSQL = "SELECT vw_mailboxstoremap.maildatabase, vw_mailboxmap.mailboxid FROM vw_mailboxstoremap INNER JOIN vw_mailboxmap ON vw_mailboxstoremap.objectid=vw_mailboxmap.mailboxstoreobjectid WHERE vw_mailboxmap.userobjectid='" + strSubscriberObjectID.Replace("'", "''") + "'";

	    //Find the mailstore and mailboxid...
	    // Find the mailstore.  Get the connection string for the odbc database.
	    fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataReader(strSQL, out result);
	    // Without a mailbox mapping the method stops under a debugger when running in one, then
	    // logs an error and returns.
	    if(result.HasRows == false)
	    {

                    if (GlobalItems.bRunningInDebugger == true)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in EmptyMessages on Page5_Execute: unable to find mailstore information for this subscriber's inbox", true, true, false, false, false, false, false);
		    result.Close();
		    connection.Dispose();
		    return;
	    }
	    result.Read();
	    strMailboxID = result["MailboxID"].ToString();
	    // The database name is trimmed before ChangeActiveDatabase uses it.
	    strMailDatabaseName=result["MailDatabase"].ToString().Trim();
	    result.Close();

            // login odbc data base on demand
            if (_connectionMessageServer.CxnDbConnection != null)
            {
                // Logs in only when the connection object exists but has no connection string yet,
                // using the name, password and server typed on frmRemoteLogin, so the first call
                // logs in and later calls reuse it.
                if(string.IsNullOrEmpty(_connectionMessageServer.CxnDbConnection.ConnectionString))
                {
                    // we are only changing the database.  We need the logon credentials and server from the current connection.
                    _connectionMessageServer.LoginDatabaseBlocking(frmRemoteLogin.Default.txtUserName.Text.ToString().Trim(), frmRemoteLogin.Default.txtPassword.Text.ToString().Trim(), frmRemoteLogin.Default.txtServerName.Text.ToString().Trim(), "", "");
                }
            }
	    // update the database setting
	    if (_connectionMessageServer.ChangeActiveDatabase(strMailDatabaseName) == false)
	    {
		    // A failed database switch logs only a blank line and returns, leaving the mailbox
		    // unchanged.
		    Logger.Log("", true, true, false, false, false, false, false);
		    return;
	    }

	    // get the folder objectid
	    strSQL = "SELECT FolderObjectID FROM vw_Folder WHERE MailboxObjectID='" + strMailboxID.Replace("'", "''") + "'";
	    // This query runs against the mail database now active on _connectionMessageServer, not
	    // against the main database.
	    fetchResult = _connectionMessageServer.DatabaseFunctions.FillDataReader(strSQL, out result);

	    if(result.HasRows == false)
	    {
		    Logger.Log("(error) could not find Folder for user with MailboxObjectID=" + strMailboxID, true, true, false, false, false, false, false);
		    result.Close();
		    connection.Close();
		    connection.Dispose();
		    return;
	    }

	    //hang on to it.
	    result.Read();
	    // The first row's FolderObjectID is kept for csp_FolderPurge.
	    strFolderObjectID = result[0].ToString();
	    result.Close();

	    // set up the command object
	    command.CommandType = CommandType.Text;
	    // Raw SQL runs on the message server's own connection, so the UPDATE statements hit the
	    // mail database.
	    command.Connection = _connectionMessageServer.CxnDbConnection;

	    //mark the messages with the deleted flag
	    command.CommandText = "UPDATE tbl_FolderItem SET deleted = 1 WHERE MailboxObjectId='" +strMailboxID.Replace("'", "''")+"'";
	    // ExecuteNonQuery returns the number of rows changed, which serves as the count of
	    // messages marked.
	    intCount = command.ExecuteNonQuery();
	    // Purge, counter reset and notification run only when at least one item was marked. For a
	    // mailbox with no items, only the empty-mailbox line is logged.
	    if(intCount > 0)
	    {
		Logger.Log("        " + intCount.ToString() + " messages marked for deletion", true, true, false, false, false, false, false);

		//purge the folder
		_connectionMessageServer.DatabaseFunctions.StartNewCommand("csp_FolderPurge", false);
		// The audit name travels as NVarChar, while the folder ID travels as Char.
		_connectionMessageServer.DatabaseFunctions.AddCommandParam("pAuditName", OdbcType.NVarChar,"BulkUserReset");
		_connectionMessageServer.DatabaseFunctions.AddCommandParam("pFolderOBjectID", OdbcType.Char, strFolderObjectID);
		fetchResult = _connectionMessageServer.DatabaseFunctions.ExecuteProc();
		if(fetchResult.Successful == false)
		{
			Logger.Log("(error) while marking message as delete. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		}
		// This line is logged whether or not the purge reported success.
		Logger.Log("        User's inbox folder purged", true, true, false, false, false, false, false);

		// force zero's in the mailbox
		command.Dispose();
		command.CommandType = CommandType.Text;
		command.Connection = _connectionMessageServer.CxnDbConnection;
		// Every listed counter in tbl_Folder for the mailbox is set to 0 in one statement.
		command.CommandText = "UPDATE tbl_Folder SET UnseenUrgVoiceCnt=0,UnseenVoiceCnt=0,UntouchedUrgVoiceCnt=0,UntouchedVoiceCnt=0,UnseenUrgFaxCnt=0,UnseenFaxCnt=0, UnseenUrgEmailCnt=0,UnseenEmailCnt=0,SeenUrgVoiceCnt=0, SeenVoiceCnt=0, SeenUrgFaxCnt=0, SeenFaxCnt=0, SeenUrgEmailCnt=0, SeenEmailCnt=0, UrgDispatchCnt=0, DispatchCnt=0, NonNotifiedCnt=0 WHERE MailboxObjectId='" +strMailboxID.Replace("'", "''")+"'";
		intCount = command.ExecuteNonQuery();
		Logger.Log("        Mailbox counts forced to zero for this user", true, true, false, false, false, false, false);

		//create an event in the notification queue so the status of this user's notification devices are updated
		_dbFunctions.StartNewCommand("csp_NotifyQCreate", false);
		// This call goes through _dbFunctions, the main database, rather than the mail database
		// used just above; pAction is passed as "6".
		_dbFunctions.AddCommandParam("pAction", OdbcType.SmallInt, "6");
		_dbFunctions.AddCommandParam("pSubscriberObjectID", OdbcType.Char, strSubscriberObjectID);
		fetchResult = _dbFunctions.ExecuteProc();
		if(fetchResult.Successful == false)
		{
			Logger.Log("(error) while forcing mailbox counts to zero for this user. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		}
		Logger.Log("        Added event to notification queue to update status of this user's devices", true, true, false, false, false, false, false);
	    }
	    else
	    {
			Logger.Log("        This user has an empty mailbox.", true, true, false, false, false, false, false);
	    }
	    connection.Close();
	    connection.Dispose();

        }

        /// <summary>
        /// Calls csp_credentialmodify with pCredMustChange 1, passing the same credential type
        /// value as ResetTUIPassword. A failure is logged, not raised.
        /// </summary>
        private void setForcePWResetOnNextLogin(string strSubscriberObjectID)
        {
	    Logger.Log("    * Forcing user to change phone password on next login *", true, true, false, false, false, false, false);
	    _dbFunctions.StartNewCommand("csp_credentialmodify", true);
	    _dbFunctions.AddCommandParam("pCredentialType", OdbcType.Int,"4");
            _dbFunctions.AddCommandParam("pUserObjectID", OdbcType.Char, strSubscriberObjectID);
	    _dbFunctions.AddCommandParam("pCredMustChange", OdbcType.SmallInt, "1");
	    DbFetchResult fetchResult = _dbFunctions.ExecuteProc();
	    if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while forcing this user to change phone password on next login. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
        }

        /// <summary>
        /// Calls csp_subscribermodify with pIsVMEnrolled 0 for the user. A failure is logged, not
        /// raised.
        /// </summary>
        private void SetFirstTimeEnrollment(string strSubscriberObjectID)
        {
	    Logger.Log("    * Setting user for first time enrollment on next login from the phone *", true, true, false, false, false, false, false);
	    _dbFunctions.StartNewCommand("csp_subscribermodify", true);
	    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char,strSubscriberObjectID);
	    _dbFunctions.AddCommandParam("pIsVMEnrolled", OdbcType.SmallInt, "0");
	    DbFetchResult fetchResult = _dbFunctions.ExecuteProc();
	    if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while setting this user for first time enrollment on next login from the phone. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
        }

        /// <summary>
        /// Deletes every personal group whose userObjectID matches, through
        /// csp_personalgroupdelete. An empty result or a failed fetch returns early, and only the
        /// empty case is logged.
        /// </summary>
        private void DeletePrivateLists(string strSubscriberObjectID)
        {
            DataTable dtResults = null;

            Logger.Log("    * Removing all private lists *", true, true, false, false, false, false, false);

	    //Fetch all user's lists lid
	    string strSQL = "SELECT objectid, DisplayName FROM vw_personalgroup WHERE userObjectID='" + strSubscriberObjectID.Replace("'", "''") + "'";
	    DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSQL, out dtResults);
	    if ((dtResults != null && dtResults.Rows.Count == 0))
	    {
		    Logger.Log("        No lists found for this user", true, true, false, false, false, false, false);
		    dtResults.Dispose();
		    return;
	    }
	    else if (fetchResult.Successful == false)
	    {
		    return;
	    }

	    //cycle through each record and delete it
	    foreach (DataRow row in dtResults.Rows)
	    {
		    Logger.Log("        Deleting list: " + row["DisplayName"].ToString(), true, true, false, false, false, false, false);
		    _dbFunctions.StartNewCommand("csp_personalgroupdelete", true);
		    _dbFunctions.AddCommandParam("pObjectID", OdbcType.Char, row["OBjectID"].ToString());
		    fetchResult = _dbFunctions.ExecuteProc();
		    if (fetchResult.Successful == false)
		    {
			    Logger.Log("(error) while deleting list: " + row["DisplayName"].ToString() + ". " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
		    }
	    }
	// clean up the datatable
	dtResults.Dispose();
        }

        /// <summary>
        /// Sets the credential through csp_credentialmodify with type "4" and the new text in
        /// pstrCredentials. It differs from ResetGUIPassword only in the type value and the log
        /// wording.
        /// </summary>
        private void ResetTUIPassword(string strSubscriberObjectID,string strNewPW)
        {
	    Logger.Log("    * Resetting phone password *", true, true, false, false, false, false, false);
	    _dbFunctions.StartNewCommand("csp_credentialmodify", true);
	    _dbFunctions.AddCommandParam("pCredentialType", OdbcType.Int,"4");
	    _dbFunctions.AddCommandParam("pUserObjectID", OdbcType.Char,strSubscriberObjectID);
	    _dbFunctions.AddCommandParam("pstrCredentials", OdbcType.NVarChar, strNewPW);
	    DbFetchResult fetchResult = _dbFunctions.ExecuteProc();
	    if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while resetting phone password for this user. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
        }

        /// <summary>
        /// Same procedure and parameters as ResetTUIPassword, but with credential type "3".
        /// </summary>
        private void ResetGUIPassword(string strSubscriberObjectID,string strNewPW)
        {
            Logger.Log("    * Resetting GUI password *", true, true, false, false, false, false, false);
	    _dbFunctions.StartNewCommand("csp_credentialmodify", true);
	    _dbFunctions.AddCommandParam("pCredentialType", OdbcType.Int,"3");
	    _dbFunctions.AddCommandParam("pUserObjectID", OdbcType.Char, strSubscriberObjectID);
	    _dbFunctions.AddCommandParam("pstrCredentials", OdbcType.NVarChar, strNewPW);
	    DbFetchResult fetchResult = _dbFunctions.ExecuteProc();
	    if (fetchResult.Successful == false)
	    {
		    Logger.Log("(error) while resetting GUI password for this user. " + fetchResult.ErrorDetails.ToString(), true, true, false, false, false, false, false);
	    }
        }

                /// <summary>
                /// Disposes the components container when it exists, then lets the base page
                /// dispose its own controls.
                /// </summary>
                protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

               /// <summary>
               /// Builds this page's five controls on top of the base page. Cancel starts hidden,
               /// and GO's "&amp;Delete" text is replaced by Activated. Each SetChildIndex(…, 0)
               /// moves a control to the front, so the last one set, buttonCancel, ends up
               /// frontmost.
               /// </summary>
               private void InitializeComponent()
               {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.Label1 = new System.Windows.Forms.Label();
            this.textProgress = new System.Windows.Forms.RichTextBox();
            this.ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonGO = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCancel.Location = new System.Drawing.Point(124, 63);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(110, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.Visible = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(5, 96);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(51, 13);
            this.Label1.TabIndex = 23;
            this.Label1.Text = "Progress:";
            // 
            // textProgress
            // 
            this.textProgress.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right);
            this.textProgress.HideSelection = false;
            this.textProgress.Location = new System.Drawing.Point(5, 112);
            this.textProgress.Name = "textProgress";
            this.textProgress.Size = new System.Drawing.Size(714, 267);
            this.textProgress.TabIndex = 0;
            this.textProgress.Text = "";
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ProgressBar1.Location = new System.Drawing.Point(5, 385);
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(714, 20);
            this.ProgressBar1.TabIndex = 0;
            // 
            // buttonGO
            // 
            this.buttonGO.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonGO.Location = new System.Drawing.Point(8, 63);
            this.buttonGO.Name = "buttonGO";
            this.buttonGO.Size = new System.Drawing.Size(110, 30);
            this.buttonGO.TabIndex = 1;
            this.buttonGO.Text = "&Delete";
            this.buttonGO.Click += new System.EventHandler(this.buttonGO_Click);
            // 
            // Page5_Execute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 451);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.textProgress);
            this.Controls.Add(this.ProgressBar1);
            this.Controls.Add(this.buttonGO);
            this.Name = "Page5_Execute";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Page5_Execute_Activated);
            this.Load += new System.EventHandler(this.Page5_Execute_Load);
            this.Shown += new System.EventHandler(this.Page5_Execute_Shown);
            this.Controls.SetChildIndex(this.buttonGO, 0);
            this.Controls.SetChildIndex(this.ProgressBar1, 0);
            this.Controls.SetChildIndex(this.textProgress, 0);
            this.Controls.SetChildIndex(this.Label1, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

               }

               private System.ComponentModel.IContainer components;

                   internal System.Windows.Forms.Button buttonCancel;
                   internal System.Windows.Forms.Label Label1;
                   internal System.Windows.Forms.RichTextBox textProgress;
                   /// <summary>
                   /// Public, unlike the other controls, so it can be reached from outside the
                   /// assembly.
                   /// </summary>
                   public System.Windows.Forms.ProgressBar ProgressBar1;
                   internal System.Windows.Forms.Button buttonGO;
    }
}
