/*
 * Runs the wizard page that collects users into a checkbox grid for the later steps. Users come
 * either from a database query built from the chosen selection type or from matching the rows of a
 * CSV file. UpdateInputOptions shows the inputs for the type picked in the combo box, and
 * buttonSelect_Click fills the hidden object id and the display text from a search dialog or a
 * file dialog. buttonAddUsersToGrid_Click turns those inputs into a vw_Subscriber query and binds
 * the result, plus a leading boolean selected column, to the grid. The CSV route goes through
 * AddUsersFromCSV, AddSubscriberByAliasOrExtension and AddUserToGrid, which add rows one at a time
 * to the shared _dataTableCxnRecords, skip repeats through _objectIdList, and then rebind the grid
 * through RefreshSubscriberGridData. Every query leaves out the replacement user chosen on
 * Page2_ChooseReplacementUser, and bOKToProceed lets the wizard advance only when at least one row
 * is ticked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cisco.Unity.Connection;
using Cisco.Utility;

namespace BulkUserDelete
{
    public partial class Page4_SelectUsers
    {
        /// <summary>
        /// Bound to _dataTableCxnRecords. Its first column is the boolean selected column: the
        /// click handler finds it by index 0 and the other code finds it by name.
        /// </summary>
        public CustomDataGridView ConnectionRecordsDataGrid;
        /// <summary>
        /// Row store shared by the query path and the CSV path. The database fetch replaces the
        /// whole table through an out argument, while the CSV path clears it and refills it in
        /// place.
        /// </summary>
        private DataTable _dataTableCxnRecords = new DataTable();
        /// <summary>
        /// Object ids already added by the CSV path, which AddUserToGrid uses to skip repeats. The
        /// list is cleared on page load and at the start of each CSV import.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();

        // Instance for the singleton pattern
        private static Page4_SelectUsers _defaultInstance;

        // Standard constructor
        public Page4_SelectUsers()
        {
            InitializeComponent();
            // If no shared instance exists yet, the first page built through this constructor
            // becomes the one that Default hands back.
            if (_defaultInstance is null)
            {
                _defaultInstance = this;
            }
        }


        // Singleton access property
        public static Page4_SelectUsers Default
        {
            get
            {
                // Only an instance created here gets the FormClosed handler; an instance adopted
                // in the constructor is returned without it.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page4_SelectUsers();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }


        // Reset the default instance to null when the form is closed.
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the field makes the next read of Default build a fresh page; control then
            // passes to GlobalItems.FinalExit.
            _defaultInstance = null;
            GlobalItems.FinalExit(false, null);
        }

        // Handles the form load event for Page 4 in the wizard
        private void Page4_SelectUsers_Load(object sender, EventArgs e)
        {
            // Setup the wizard page navigation links. The previous page depends on the earlier choice.
            if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked)
            {
                // In reset mode, Previous returns to the reset-options page; in every other mode
                // it returns to the report-options page.
                formPrev = Page2b_SelectResetOptions.Default;
            }
            else
            {
                formPrev = Page3_SelectReportOptions.Default;
            }

            // Next always leads to the execute page, whatever the mode.
            formNext = Page5_Execute.Default;

            // Populate the navigation variables
            buttonPrevious.Enabled = true;
            // A successful Add or CSV import is what turns Next back on.
            buttonNext.Enabled = false; // Disable until a subscriber is selected

            // Moving to index 0 ("All Users") raises SelectedIndexChanged when the index actually
            // changes. UpdateInputOptions then hides the text box and the Select button.
            comboSubscriberSelectionType.SelectedIndex = 0;
            lblRowsInGrid.Text = "Users in grid: 0";
            // Empties the row store; the next line also forgets the ids used to skip repeats
            // during a CSV import.
            InitalizeDTCxnRecords();
            _objectIdList.Clear();
        }


        // Handles the form activated event for Page 4.
        private void Page4_SelectUsers_Activated(object sender, EventArgs e)
        {
            // Show the title of the current page.
            if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked)
            {
                // The title follows the mode picked on the first page. If none of the three radio
                // buttons is checked, the existing title stays.
                labelTitle.Text = "Select Users with Mailboxes to Run Report Against";
            }
            else if (Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked)
            {
                labelTitle.Text = "Select Users with Mailboxes to be Deleted";
            }
            else if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked)
            {
                labelTitle.Text = "Reset Users with Mailboxes";
            }
        }

        // Checks that users were added and at least one of them is selected before moving on.
        public override bool bOKToProceed()
        {
            // An unbound grid means Add has produced nothing usable. A failed fetch, a fetch with
            // zero rows, and a CSV import with no matching users all leave DataSource null.
            if (ConnectionRecordsDataGrid.DataSource is null)
            {
                _ = MessageBox.Show("Please add users to grid first by clicking 'Add' button.", "Information",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (IsAtLeastOneUserSelected())
            {
                // Within this code, Go on the execute page is enabled only here, as a side effect
                // of allowing the move forward.
                Page5_Execute.Default.buttonGO.Enabled = true;
                return true;
            }
            else if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked)
            {
                _ = MessageBox.Show("You must select at least one user to run report against.", "Information", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
            }
            else
            {
                _ = MessageBox.Show("You must select at least one user to delete.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Every branch that shows a message falls through to here, so the wizard stays on this
            // page.
            return false;
        }

        #region "Buttons and Events: User Selection Inputs"

        // Fields the subscriber selection type and fills out the object id or the generic input box depending on what is needed
        private void buttonSelect_Click(object sender, EventArgs e)
        {
            // The case labels are compared with the lowercased combo text, so they must equal the
            // designer's item strings in lowercase. An item whose text is renamed falls into the
            // default branch.
            switch (comboSubscriberSelectionType.Text.ToLower())
            {
                case "users in this class of service":
                    {
                        // The using declaration disposes the search dialog when its case block
                        // ends.
                        using var objFormSelect = new FrmSelectObjectFromConnection(SearchObjectType.Cos);
                        if (objFormSelect.ShowDialog() == DialogResult.Cancel)
                        {
                            // Cancel leaves textObjectID and textGeneric as they were, so an
                            // earlier pick made for this same type still counts.
                            return; // End further processing if no user is selected from search.
                        }

                        // textObjectID is never shown; it carries the chosen id to
                        // buttonAddUsersToGrid_Click, while textGeneric only displays the name.
                        textObjectID.Text = objFormSelect.TargetObjectId;
                        textGeneric.Text = objFormSelect.TargetDisplayName;
                        break;
                    }

                case "users in this public distribution list":
                    {
                        using var objFormSelect = new FrmSelectObjectFromConnection(SearchObjectType.DistributionList);
                        if (objFormSelect.ShowDialog() == DialogResult.Cancel)
                        {
                            return; // End further processing if no user is selected from search.
                        }

                        textObjectID.Text = objFormSelect.TargetObjectId;
                        textGeneric.Text = objFormSelect.TargetDisplayName;
                        break;
                    }

                case "users in this csv file":
                    {
                        // Select file
                        _ = openCSVFile.ShowDialog();
                        // The dialog result is discarded and any non-empty FileName is taken. The
                        // Add step then checks that the file exists.
                        if (openCSVFile.FileName.Length <= 0 )
                        {
                            break;
                        }

                        textGeneric.Text = openCSVFile.FileName;
                        break;
                    }

                case "users associated with this phone system":
                    {
                        using var objFormSelect = new FrmSelectObjectFromConnection(SearchObjectType.Switch);
                        if (objFormSelect.ShowDialog() == DialogResult.Cancel)
                        {
                            return; // End further processing if no user is selected from search.
                        }

                        textObjectID.Text = objFormSelect.TargetObjectId;
                        textGeneric.Text = objFormSelect.TargetDisplayName;
                        break;
                    }

                case "users associated with this search partition":
                    {
                        using var objFormSelect = new FrmSelectObjectFromConnection(SearchObjectType.Partition);
                        if (objFormSelect.ShowDialog() == DialogResult.Cancel)
                        {
                            return; // End further processing if no user is selected from search.
                        }

                        textObjectID.Text = objFormSelect.TargetObjectId;
                        textGeneric.Text = objFormSelect.TargetDisplayName;
                        break;
                    }
                // Reached for types that have no visible Select button (all users, inactive LDAP,
                // extension range, display-name string) or for unknown text. It only logs and
                // changes no input.
                default:
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }

                        _ = Logger.Log("(error) invalid selection passed to buttonAddUsersToGrid:" + comboSubscriberSelectionType.Text, true, true, false, false, true, false, false);
                        break;
                    }
            }
        }

        // Updates input options using combo box selection
        // Make proper options visible.
        private void UpdateInputOptions()
        {
            // Clear Object ID - its used from search forms to save the ObjectID
            textObjectID.Text = string.Empty;
            // Every change of type wipes the previous id and text, so a pick made for one type is
            // never reused by another.
            textGeneric.Text = string.Empty;
            // Read-only by default, because the box normally only displays picks made through the
            // search or file dialogs. Display-name mode below is the exception.
            textGeneric.ReadOnly = true;
            textExtHigh.Visible = false;
            textExtLow.Visible = false;
            labelExtRangeTo.Visible = false;
            // Uses the same lowercased matching as buttonSelect_Click. Each case sets the
            // visibility of textGeneric and buttonSelect; the extension boxes stay hidden unless
            // the range case turns them on.
            switch (comboSubscriberSelectionType.Text.ToLower())
            {
                case "all users":
                case "all inactive ldap users":
                    {
                        textGeneric.Visible = false;
                        buttonSelect.Visible = false;
                        break;
                    }

                case "users in this class of service":
                    {
                        textGeneric.Visible = true;
                        buttonSelect.Visible = true;
                        break;
                    }

                case "users in this public distribution list":
                    {
                        textGeneric.Visible = true;
                        buttonSelect.Visible = true;
                        break;
                    }

                // The range uses its own low and high boxes and the "to" label instead of
                // textGeneric.
                case "users in this extension range":
                    {
                        textGeneric.Visible = false;
                        buttonSelect.Visible = false;
                        textExtHigh.Visible = true;
                        textExtLow.Visible = true;
                        labelExtRangeTo.Visible = true;
                        break;
                    }

                case "users in this csv file":
                    {
                        textGeneric.Visible = true;
                        buttonSelect.Visible = true;
                        break;
                    }

                case "users associated with this phone system":
                    {
                        textGeneric.Visible = true;
                        buttonSelect.Visible = true;
                        break;
                    }

                // The only mode in which the user types into textGeneric; that text becomes the
                // LIKE pattern in buttonAddUsersToGrid_Click.
                case "users with this string in their display name":
                    {
                        textGeneric.Visible = true;
                        textGeneric.ReadOnly = false;
                        buttonSelect.Visible = false;
                        break;
                    }

                case "users associated with this search partition":
                    {
                        textGeneric.Visible = true;
                        buttonSelect.Visible = true;
                        break;
                    }

                default:
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }

                        break;
                    }
            }
        }

        // Calls the display update routine when the user selects a different selection type option
        private void comboSubscriberSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs when Load sets index 0, provided the index changes.
            UpdateInputOptions();
        }

        /// <summary>
        /// Builds one SQL query for the chosen type, runs it, and binds the result with a leading
        /// selected column. For the CSV type it fills the grid by other means and leaves query
        /// empty.
        /// </summary>
        private void buttonAddUsersToGrid_Click(object sender, EventArgs e)
        {
            // Stays empty for the CSV type and for unknown types; the check after the switch uses
            // that to stop before any fetch. Validation failures return directly.
            string query = string.Empty;
            lblRowsInGrid.Text = "Users in grid: 0";
            string undeletableFilter; // To append statement based on selection change.
            // Reset mode may list users flagged undeletable. Report and delete modes append
            // undeletable='0' to every query built below.
            if (Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked)
            {
                undeletableFilter = "";
            }
            else
            {
                undeletableFilter = " AND undeletable='0'";
            }

            switch (comboSubscriberSelectionType.Text.ToLower())
            {
                // Every query excludes the ObjectID held in textReplacementObjectID on
                // Page2_ChooseReplacementUser, so the replacement user never appears in the grid.
                case "all users": // I.E. Users with mailboxes
                    {
                        // Exclude the replacement user from the selection.
                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID, DisplayName,ObjectID, CallHandlerObjectId FROM vw_subscriber WHERE ObjectID<>'" +
                            EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "'" + undeletableFilter;
                        break;
                    }
                case "all inactive ldap users":
                    {
                        // Adds a filter on ldaptype and LdapCcmUserId: either ldaptype 4, or
                        // ldaptype 0 with LdapCcmUserId present. The values are used exactly as
                        // written in the query.
                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID, DisplayName,ObjectID, CallHandlerObjectId FROM vw_subscriber WHERE ObjectID<>'" +
                            EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "' AND (ldaptype=4 OR (ldaptype=0 AND LdapCcmUserId IS NOT NULL))" +
                            undeletableFilter;
                        break;
                    }
                case "users in this class of service":
                    {
                        // textObjectID is filled only by the class-of-service search dialog and is
                        // cleared on every type change, so empty means nothing has been picked for
                        // this type.
                        if (textObjectID.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must first select a class of service", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID,DisplayName, ObjectID, CallHandlerObjectId from vw_Subscriber WHERE CosObjectId='" +
                            EscapeSqlText(textObjectID.Text.Trim()) + "' AND ObjectID<>'" + EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "' " +
                            undeletableFilter;
                        break;
                    }
                case "users in this public distribution list":
                    {
                        if (textObjectID.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must first select a public distribution list", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        // The join keeps the vw_Subscriber rows whose objectid appears as
                        // memberuserobjectid for the chosen list. The columns are qualified with
                        // vw_Subscriber so they are not ambiguous with the member view.
                        query =
                            "SELECT vw_Subscriber.Alias, vw_Subscriber.FirstName, vw_Subscriber.LastName, vw_Subscriber.DTMFAccessID, vw_Subscriber.DisplayName, vw_Subscriber.ObjectID, vw_Subscriber.CallHandlerObjectId FROM vw_Subscriber INNER JOIN vw_distributionlistmember ON vw_distributionlistmember.memberuserobjectid=vw_subscriber.objectid WHERE DistributionListobjectId='" +
                            EscapeSqlText(textObjectID.Text.Trim()) + "' AND vw_Subscriber.ObjectID<>'" +
                            EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "' " + undeletableFilter;
                        break;
                    }
                case "users in this extension range":
                    {
                        // Make sure numeric is selected in the two input boxes
                        if (textExtLow.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must enter a number for the low extension value", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        if (textExtHigh.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must enter a number for the high extension value", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        // Letters, negative numbers and fractions fail here; for example "12a" or
                        // "-5" shows this message.
                        if (!ulong.TryParse(textExtLow.Text, out ulong parsedExtLowValue))
                        {
                            _ = MessageBox.Show("Only numbers are allowed for the low extension range value", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        if (!ulong.TryParse(textExtHigh.Text, out ulong parsedExtHighValue))
                        {
                            _ = MessageBox.Show("Only numbers are allowed for the high extension range value", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        // A low value equal to the high value is allowed and selects a single
                        // extension, for example 2000 to 2000.
                        if (parsedExtLowValue > parsedExtHighValue || parsedExtLowValue < 0 || parsedExtHighValue < 0)
                        {
                            _ = MessageBox.Show("The low extension value must be lower than the high extension value", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        // Both bounds come from parsed ulong values, so only digits enter this
                        // part of the SQL. DTMFAccessID is cast to decimal so that 1000 to 1999
                        // compares as numbers rather than as text, and users with no partition are
                        // left out.
                        query =
                            "SELECT Alias, FirstName, LastName, DisplayName, ObjectID, DTMFAccessID, CallHandlerObjectId FROM vw_Subscriber WHERE PartitionObjectID IS NOT NULL AND DTMFAccessID::decimal BETWEEN " +
                            parsedExtLowValue + " AND " + parsedExtHighValue + undeletableFilter + " AND vw_Subscriber.ObjectID<>'" +
                            EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "'";
                        break;
                    }
                case "users in this csv file":
                    {
                        // textGeneric holds the path chosen through the Select button's file
                        // dialog.
                        if (textGeneric.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must first select a CSV file to import from", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        if (!File.Exists(textGeneric.Text.Trim()))
                        {
                            _ = MessageBox.Show("You must first select a valid CSV file to import from", "Information", MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            return;
                        }

                        // AddUsersFromCSV rebuilds the table and rebinds the grid itself. query
                        // stays empty, so this method stops right after the switch.
                        AddUsersFromCSV(textGeneric.Text);
                        break;
                    }
                case "users associated with this phone system":
                    {
                        if (textObjectID.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must first select a phone system", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID,DisplayName, ObjectID, CallHandlerObjectId from vw_Subscriber WHERE MediaSwitchObjectId='" +
                            EscapeSqlText(textObjectID.Text.Trim()) + "' AND ObjectID<>'" + EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "' " +
                            undeletableFilter;
                        break;
                    }
                case "users with this string in their display name":
                    {
                        // The column and the typed text are both lowercased, so the match ignores
                        // case, and the text is wrapped in % for a contains-match: "smi" finds
                        // "John Smith". Any % or _ typed by the user acts as a LIKE wildcard, and
                        // an empty box gives '%%', which matches every non-null display name.
                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID,DisplayName,  ObjectID, CallHandlerObjectId from vw_Subscriber WHERE fn_tolower(DisplayName) LIKE '%" +
                            textGeneric.Text.ToLower().Trim().Replace("'", "''") + "%' AND ObjectID<>'" + EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) +
                            "' " + undeletableFilter;
                        break;
                    }
                case "users associated with this search partition":
                    {
                        if (textObjectID.Text.Length == 0)
                        {
                            _ = MessageBox.Show("You must first select a partition", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        query =
                            "SELECT Alias, FirstName, LastName, DTMFAccessID,DisplayName, ObjectID, CallHandlerObjectId from vw_Subscriber WHERE PartitionObjectId='" +
                            EscapeSqlText(textObjectID.Text.Trim()) + "' AND ObjectID<>'" + EscapeSqlText(Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text.Trim()) + "' " +
                            undeletableFilter;
                        break;
                    }
                default:
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }

                        // Shown for combo text that matches no case, such as text typed into the
                        // editable combo box.
                        _ = MessageBox.Show("Unknown selection type:" + comboSubscriberSelectionType.Text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
            }

            // Stops here for the CSV type and for unknown types, with the grid left as it was.
            if (query.Length == 0)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                return;
            }

            Cursor = Cursors.WaitCursor;
            buttonAddUsersToGrid.Enabled = false;
            checkSelectAll.Checked = false;
            // The grid is unbound before the fetch and rebound only when rows come back. A failed
            // or empty fetch therefore leaves it empty, and bOKToProceed refuses to continue.
            ConnectionRecordsDataGrid.DataSource = null;

            // The out argument replaces _dataTableCxnRecords with the table the fetch returns,
            // dropping any rows or columns the field held before.
            DbFetchResult objDbResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out _dataTableCxnRecords);
            if (!objDbResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                _ = Logger.Log("(error) fetching schedules in buttonAddRowsToGrid_Click on FormChooseSchedules:" + query + "\nError=" + objDbResult.ErrorDetails, true,
                               true, false, false, false, false, false);
            }
            else if (_dataTableCxnRecords != null && _dataTableCxnRecords.Rows.Count == 0)
            {
                // Hides the select-all box on the shared Default instance.
                Default.checkSelectAll.Visible = false;
                _ = MessageBox.Show("No user found. Please check your search condition or retry again with new search condition.", "No Uers Found", MessageBoxButtons.OK,
                                   MessageBoxIcon.Information);
            }
            else
            {
                // The fetched table has no selected column, so one is added and moved to ordinal
                // 0, making it the first grid column that CellClick recognizes by index and
                // UpdateGridDisplay freezes. Its cells start as DBNull, which does not equal true,
                // so every row starts unticked.
                var dataColumn = new DataColumn
                {
                    DataType = typeof(bool),
                    ColumnName = "selected"
                };
                _dataTableCxnRecords.Columns.Add(dataColumn);
                dataColumn.SetOrdinal(0);
                try
                {
                    // Binding a DataTable displays its DefaultView, so this sort orders the grid
                    // rows by Alias.
                    _dataTableCxnRecords.DefaultView.Sort = "[Alias] asc";
                    ConnectionRecordsDataGrid.DataSource = _dataTableCxnRecords;
                    buttonNext.Enabled = true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }

                    _ = Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on FormChooseSchedules:" + ex.Message, true, true, false, false, true, false, false);
                }

                UpdateGridDisplay();
            }

            // Runs on every path that reached the fetch; after a failure or an empty result the
            // unbound grid has no rows and the label reads 0.
            if (ConnectionRecordsDataGrid.Rows.Count > -1)
            {
                lblRowsInGrid.Text = "Users in grid: " + ConnectionRecordsDataGrid.Rows.Count;
            }

            Cursor = Cursors.Default;
            buttonAddUsersToGrid.Enabled = true;
        }

        // Doubles single quotes so a value can be placed inside a quoted SQL string literal
        private static string EscapeSqlText(string pValue)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, for
            // example O'Neil becomes O''Neil. A null value becomes an empty string.
            return (pValue ?? string.Empty).Replace("'", "''");
        }



        #endregion

        #region "DataGrid Event Handlers and Functions"

        /// <summary>
        /// Sets headers, hides the id columns and places the select-all box. It is called after
        /// every rebind because binding regenerates the grid columns.
        /// </summary>
        private void UpdateGridDisplay()
        {
            // Cosmetics
            // (Mono looks columns up by name case-sensitively: give them the names used below)
            foreach (DataGridViewColumn oCol in ConnectionRecordsDataGrid.Columns)
                oCol.Name = new[] { "Alias", "FirstName", "LastName", "DTMFAccessID", "DisplayName", "CallHandlerObjectId" }.FirstOrDefault(oName => oName.Equals(oCol.Name, StringComparison.OrdinalIgnoreCase)) ?? oCol.Name;
            // The loop above renames each grid column whose name matches a listed name, ignoring
            // case, to the listed spelling. For example, dtmfaccessid from the database or
            // Dtmfaccessid from InitalizeDTCxnRecords becomes DTMFAccessID; selected and objectid
            // are not listed and keep their names.
            ConnectionRecordsDataGrid.Columns["selected"].HeaderText = " ";
            ConnectionRecordsDataGrid.Columns["Alias"].HeaderText = "Alias";
            ConnectionRecordsDataGrid.Columns["FirstName"].HeaderText = "First Name";
            ConnectionRecordsDataGrid.Columns["LastName"].HeaderText = "Last Name";
            ConnectionRecordsDataGrid.Columns["DTMFAccessID"].HeaderText = "Extension";
            ConnectionRecordsDataGrid.Columns["DisplayName"].HeaderText = "Display Name";
            // The ObjectID and CallHandlerObjectId values stay in the table but are not shown.
            ConnectionRecordsDataGrid.Columns["objectid"].Visible = false;
            ConnectionRecordsDataGrid.Columns["CallHandlerObjectId"].Visible = false;
            // With no rows, the select-all box is hidden and the freeze, font and placement steps
            // are skipped.
            if (ConnectionRecordsDataGrid.Rows.Count < 1)
            {
                checkSelectAll.Visible = false;
                return;
            }

            ConnectionRecordsDataGrid.Columns["selected"].Frozen = true;
            ConnectionRecordsDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ConnectionRecordsDataGrid.ColumnHeadersDefaultCellStyle.Font = new Font(ConnectionRecordsDataGrid.Font, FontStyle.Bold);
            // Placed 5 pixels inside the grid's top-left corner, over the header of the frozen
            // selected column, whose header text is a single space.
            checkSelectAll.Top = ConnectionRecordsDataGrid.Top + 5;
            checkSelectAll.Left = ConnectionRecordsDataGrid.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();
            ConnectionRecordsDataGrid.ForceResize();
        }

        // User selects the user or unselected all users in grid
        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Also fires when code changes Checked, as buttonAddUsersToGrid_Click and
            // RefreshSubscriberGridData do, and then rewrites every row.
            SetCheckBoxForAllUsers(checkSelectAll.Checked);
        }

        // Sets all value to checked or unchecked based on input value
        private void SetCheckBoxForAllUsers(bool pCheck)
        {
            // Writes the flag into the table rather than into the grid cells. The grid is unbound
            // first and rebound afterwards with the same Alias sort and column setup.
            Cursor = Cursors.WaitCursor;
            ConnectionRecordsDataGrid.DataSource = null;
            foreach (DataRow dataRow in _dataTableCxnRecords.Rows)
            {
                dataRow["selected"] = pCheck;
            }

            _dataTableCxnRecords.DefaultView.Sort = "[Alias] asc";
            ConnectionRecordsDataGrid.DataSource = _dataTableCxnRecords;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Toggles the tick only for clicks in column 0 (selected) and ignores the header row,
        /// whose RowIndex is -1. Value.Equals(true) treats DBNull and false as unticked, so the
        /// first click on a fresh row ticks it.
        /// </summary>
        private void ConnectionRecordsDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
                return;

            // Invert checkbox value
            ConnectionRecordsDataGrid.Rows[e.RowIndex].Cells["selected"].Value =
                !ConnectionRecordsDataGrid.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// A double-click on any cell of a data row toggles that row's tick, whichever column was
        /// clicked.
        /// </summary>
        private void ConnectionRecordsDataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e is null || e.RowIndex < 0)
                return;

            // Invert checkbox value
            ConnectionRecordsDataGrid.Rows[e.RowIndex].Cells["selected"].Value =
                !ConnectionRecordsDataGrid.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        // Returns true if at least one row in the grid is selected
        public bool IsAtLeastOneUserSelected()
        {
            // A cell holding DBNull or false counts as unticked; a single true cell is enough.
            return ConnectionRecordsDataGrid.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        #endregion

        #region "Dataset Manipulation"

        // Create dataset columns for the grid
        private void InitalizeDTCxnRecords()
        {
            // Clear removes rows only. If the selected column already exists, from an earlier call
            // or from a database fetch that replaced the table, the existing columns are kept
            // unchanged.
            _dataTableCxnRecords.Clear();
            if (_dataTableCxnRecords.Columns.Contains("selected"))
            {
                return;
            }

            // Makes string comparisons inside the table, such as the Alias sort, ignore case.
            _dataTableCxnRecords.CaseSensitive = false;
            // selected is created first so that it becomes column 0 in the grid, which is where
            // CellClick expects it.
            _ = _dataTableCxnRecords.Columns.Add("selected", typeof(bool), " ");
            _ = _dataTableCxnRecords.Columns.Add("Alias", typeof(string));
            _ = _dataTableCxnRecords.Columns.Add("FirstName", typeof(string));
            _ = _dataTableCxnRecords.Columns.Add("LastName", typeof(string));
            // Names like Dtmfaccessid differ in case from the query columns. DataTable column
            // lookup falls back to a case-insensitive match, and UpdateGridDisplay normalizes the
            // grid column names.
            _ = _dataTableCxnRecords.Columns.Add("Dtmfaccessid", typeof(string));
            _ = _dataTableCxnRecords.Columns.Add("Displayname", typeof(string));
            _ = _dataTableCxnRecords.Columns.Add("objectid", typeof(string));
            _ = _dataTableCxnRecords.Columns.Add("CallHandlerObjectId", typeof(string));
        }

        // Read and process a CSV file for adding subscribers by alias or extension
        private void AddUsersFromCSV(string pCsvPath)
        {
            // Header positions of the ALIAS and EXTENSION fields; -1 means the header lacks that
            // field, and at least one of the two must be found.
            int aliasColumn = -1; // not found
            int extensionColumn = -1; // not found
            // Check for file existence just before opening for parsing
            if (!File.Exists(pCsvPath))
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                _ = Logger.Log("(error) CSV File not found in AddUSersFromCSV on Page2_SelectUsers:" + pCsvPath, true, true, false, false, true, false, false);
                return;
            }

            // Read in the CSV file.
            Microsoft.VisualBasic.FileIO.TextFieldParser objCsvFile;
            try
            {
                // The using block that follows disposes the parser once parsing ends.
                objCsvFile = new Microsoft.VisualBasic.FileIO.TextFieldParser(pCsvPath);
            }
            catch (ArgumentNullException ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                _ = Logger.Log("(error) reading CSV file in AddUsersFromCSV on Page2_SelectUsers:" + ex.Message, true, true, false, false, true, false, false);
                return;
            }

            using (objCsvFile)
            {
                objCsvFile.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                // Fields are comma-separated, and a field may be enclosed in quotes so that its
                // value can hold commas.
                objCsvFile.SetDelimiters(",");
                objCsvFile.HasFieldsEnclosedInQuotes = true;
                string[] strArrLineItems;
                // An empty file is rejected before the grid or the table is touched.
                if (objCsvFile.EndOfData)
                {
                    _ = Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false, false);
                    return;
                }
                else
                {
                    // Clear existing values in the grid
                    ConnectionRecordsDataGrid.DataSource = null;
                    // From here on the earlier grid content is discarded, even if the header later
                    // turns out to be invalid.
                    checkSelectAll.Visible = false;
                    InitalizeDTCxnRecords();
                    _objectIdList.Clear();

                    // Get alias column and extension column
                    strArrLineItems = objCsvFile.ReadFields();
                    if (strArrLineItems is null)
                    {
                        _ = Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false,
                                       false);
                        return;
                    }

                    // Header names are matched ignoring case, and if a name appears twice the
                    // later column wins. For example, "Name,alias,Extension" gives aliasColumn 1
                    // and extensionColumn 2.
                    for (int i = 0; i < strArrLineItems.Length; i++)
                    {
                        if (strArrLineItems[i].Equals("ALIAS", StringComparison.OrdinalIgnoreCase))
                        {
                            aliasColumn = i;
                        }
                        else if (strArrLineItems[i].Equals("EXTENSION", StringComparison.OrdinalIgnoreCase))
                        {
                            extensionColumn = i;
                        }
                    }

                    if (aliasColumn < 0 && extensionColumn < 0)
                    {
                        _ = Logger.Log("Invalid CSV format.  No ALIAS or EXTENSION column found in the first row of the selected CSV file.  Check the help file for details",
                                       true, true, false, false, true, false, false);
                        return;
                    }

                    Cursor.Current = Cursors.WaitCursor;
                    Update();
                    // Index of the header's last field; every data row needs at least as many
                    // fields as the header. A 3-field header gives 2, so a 2-field row fails with
                    // "Invalid column count".
                    int lastColumn = strArrLineItems.Length - 1;

                    // Start the failure log
                    using var objFailLog = new LoggingEx(Directory.GetParent(pCsvPath).ToString());
                    // The failure log is written in the CSV file's folder, and its first line is
                    // the ALIAS, EXTENSION, ERROR_REASON header.
                    objFailLog.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, "CSV", true);
                    _ = objFailLog.LogAsCsv("ALIAS, EXTENSION, ERROR_REASON");
                    int failureCount = 0;
                    int successCount = 0;
                    while (!objCsvFile.EndOfData)
                    {
                        try
                        {
                            strArrLineItems = objCsvFile.ReadFields();
                            // A null row is only logged; it counts as neither a failure nor a
                            // success.
                            if (strArrLineItems is null)
                            {
                                if (Debugger.IsAttached)
                                {
                                    Debugger.Break();
                                }

                                _ = Logger.Log("(error) null row returned from file reader in AddUsersFromCSV on Pag2_SelectUsers", true, true, false, false, false, false,
                                               false);
                            }
                            else if (strArrLineItems.Length - 1 < lastColumn)
                            {
                                failureCount++;
                                if (Debugger.IsAttached)
                                {
                                    Debugger.Break();
                                }

                                _ = objFailLog.LogAsCsv(strArrLineItems, "Invalid column count");
                            }
                            else
                            {
                                // Get alias and extension
                                string strAlias = "";
                                string strExtension = "";
                                // A column missing from the header leaves that value empty, so
                                // each row is searched by whichever of alias and extension the
                                // header provides.
                                if (aliasColumn > -1)
                                {
                                    strAlias = strArrLineItems[aliasColumn];
                                }

                                if (extensionColumn > -1)
                                {
                                    strExtension = strArrLineItems[extensionColumn];
                                }

                                if (!AddSubscriberByAliasOrExtension(strAlias, strExtension, out int matchCount))
                                {
                                    failureCount++;
                                    // On failure, a match count of zero is logged as not found,
                                    // and any other count is logged as more than one match.
                                    if (matchCount == 0)
                                    {
                                        _ = objFailLog.LogAsCsv(strArrLineItems, "No match found for user by alias or extension");
                                    }
                                    else
                                    {
                                        _ = objFailLog.LogAsCsv(strArrLineItems, "More than one match found for user by alias or extension");
                                    }
                                }
                                else
                                {
                                    // Counted even when AddUserToGrid skips the row because its
                                    // object id is already in the grid.
                                    successCount++;
                                }
                            }
                        }
                        catch (Microsoft.VisualBasic.FileIO.MalformedLineException)
                        {
                            failureCount++;
                            // ErrorLine holds the raw text of the line the parser could not split
                            // into fields.
                            _ = objFailLog.LogAsCsv(new[] { objCsvFile.ErrorLine }, "Invalid line format");
                        }
                    }

                    objFailLog.StopLogging();
                    // A log containing only its header line is deleted, so a clean import leaves
                    // no failure file behind.
                    if (failureCount == 0)
                    {
                        try
                        {
                            File.Delete(objFailLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            _ = Logger.Log("(warning) failed to delete CSVParsing error log file:" + objFailLog.CurrentLogFileName + ", " + ex.Message, true, true,
                                           false, false, false, false, false);
                        }
                    }

                    Cursor.Current = Cursors.Default;
                    Update();

                    // Binds the refilled table and, through checkSelectAll, ticks every row.
                    RefreshSubscriberGridData();
                    if (failureCount == 0)
                    {
                        try
                        {
                            File.Delete(objFailLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            _ = Logger.Log("(warning) error deleting current log file name in AddUsersFromCSV:" + ex.Message, true, true, false, false, false, false,
                                           false);
                        }

                        // Reports only the good-row count; the branch below also gives the failure
                        // count and the path of the failure log.
                        _ = Logger.Log("CSV parse complete. " + successCount + " good rows found with matching subscribers.", true, true, false, false, true, false, false);
                    }
                    else
                    {
                        _ = Logger.Log("CSV parse complete. " + successCount + " good rows found with matching subscribers and " + failureCount +
                                       " rows that were malformed or did not correspond to any subscribers in the database.  You can review the failure output log file here:" +
                                       objFailLog.CurrentLogFileName, true, true, false, false, true, false, false);
                    }

                    // This will clear out any users that were present in the column previously
                    if (successCount == 0)
                    {
                        // Leaves the grid unbound, so bOKToProceed asks for users to be added.
                        ConnectionRecordsDataGrid.DataSource = null;
                    }
                }
            }
        }

        // Adds a subscriber to the grid based on alias or extension
        // Pass in empty strings for alias or extension if not found
        private bool AddSubscriberByAliasOrExtension(string pAlias, string pExtension, out int pMatchCount)
        {
            // Starts at zero so that the early return below reports "no match" to the caller.
            pMatchCount = 0; // Number of matches found for the alias or extension - includes transfer rules, etc
            if (string.IsNullOrEmpty(pAlias) && string.IsNullOrEmpty(pExtension))
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                _ = Logger.Log("Empty alias and extension passed into AddSubscriberbyAliasOrExtension on Page2_SelectUsers", true, true, false, false, false, false,
                               false);
                return false;
            }

            _ = Logger.Log("[debug] Searching for user by alias=" + pAlias + ", or extension=" + pExtension, true, true, false, true, false, false, false);

            // Make sure extension is valid
            if (!ConnectionOdbcDatabaseFunctions.IsValidExtension(pExtension, 3, false, false))
            {
                // An extension the validator rejects is blanked, so the search relies on the alias
                // alone.
                pExtension = "";
                _ = Logger.Log("    Invalid extension format", true, true, false, false, false, false, false);
            }

            string objectid = null;
            string strError = null;
            // The search reports through its ref arguments: pMatchCount goes back to the caller,
            // objectid drives the lookup below, and strError is logged on failure.
            if (!GlobalItems.CurrentConnectionServer.DatabaseFunctions.FindUserByAliasOrExtension(pAlias, pExtension, true, ref pMatchCount, ref objectid,
                                                                                                  ref strError))
            {
                _ = Logger.Log("    " + strError, true, true, false, false, false, false, false);
                return false;
            }

            // Get subscriber alias
            string query = "SELECT Alias, FirstName, LastName, DisplayName, DTMFAccessID, ObjectID, CallHandlerObjectId, LocationObjectId FROM vw_Subscriber WHERE Objectid='" + EscapeSqlText(objectid) + "'";
            // Re-reads the matched user by ObjectID to get the fields the grid shows.
            DbFetchResult objDbResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataReader(query, out OdbcDataReader objRecord);
            if (!objDbResult.Successful)
            {
                _ = Logger.Log("(error) Error querying database for user based on ObjectID returned from search in AddSubscriberByAliasOrExtension on FormSelectUsers.cs:" +
                               objectid + "\nError=" + objDbResult.ErrorDetails, true, true, false, false, true, false, false);
                objRecord?.Close();
                return false;
            }

            // The reader is closed on every exit path, including the branch where no row comes
            // back.
            if (objRecord.HasRows)
            {
                _ = objRecord.Read();
                AddUserToGrid(Convert.ToString(objRecord["Alias"]), Convert.ToString(objRecord["DTMFAccessID"]), Convert.ToString(objRecord["FirstName"]),
                              Convert.ToString(objRecord["LastName"]), Convert.ToString(objRecord["DisplayName"]), Convert.ToString(objRecord["ObjectID"]),
                              Convert.ToString(objRecord["LocationObjectID"]), Convert.ToString(objRecord["CallHandlerObjectId"]));
            }
            else
            {
                _ = Logger.Log("(error) Unable to find user based on ObjectID returned from search in AddSubscriberByAliasOrExtension on FormSelectUsers.cs:" + objectid,
                               true, true, false, false, true, false, false);
                objRecord.Close();
                return false;
            }

            objRecord.Close();
            return true;
        }

        // Adds a user to the grid internally
        private void AddUserToGrid(string pAlias, string pExtension, string pFirstName, string pLastName, string pDisplayName, string pObjectId, string pLocationObjectId,
                                   string pCallHandlerObjectId)
        {
            // Check for duplicates - corresponding search routine already looks for duplicate aliases to avoid multiple matches from transfer rules
            if (_objectIdList.Contains(pObjectId))
            {
                // A repeated object id is skipped silently, and the caller still reports success.
                return;
            }
            else
            {
                // The id is recorded before the row is built, so a row that fails below still
                // blocks later copies of the same id.
                _objectIdList.Add(pObjectId);
            }

            // Add a row to the grid
            try
            {
                // Rows.Add() appends an empty row. The lowercase names reach the mixed-case
                // columns because DataTable column lookup ignores case when no exact match exists.
                DataRow objRow = _dataTableCxnRecords.Rows.Add();
                objRow["alias"] = pAlias;
                objRow["dtmfaccessid"] = pExtension;
                objRow["firstname"] = pFirstName;
                objRow["lastname"] = pLastName;
                objRow["displayname"] = pDisplayName;
                objRow["objectid"] = pObjectId;
                objRow["callhandlerobjectid"] = pCallHandlerObjectId;
            }
            catch (Exception ex)
            {
                _ = Logger.Log("(error) adding user to grid, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + ex.Message, true,
                               true, false, false, true, false, false);
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        #endregion

        #region "Refresh Display"

        // Refresh the display based on changes made to the connection subscriber grid Data
        public void RefreshSubscriberGridData()
        {
            // Rebinding regenerates the grid columns, which is why UpdateGridDisplay runs next.
            ConnectionRecordsDataGrid.DataSource = _dataTableCxnRecords;
            UpdateGridDisplay();
            if (ConnectionRecordsDataGrid.Rows.Count > 0)
            {
                lblRowsInGrid.Text = "Users in grid: " + ConnectionRecordsDataGrid.Rows.Count.ToString().Trim();
                // Raises CheckedChanged when the box was unchecked, which ticks every row through
                // SetCheckBoxForAllUsers.
                checkSelectAll.Checked = true;
                buttonNext.Enabled = true;
            }
            else
            {
                lblRowsInGrid.Text = "Users in grid: 0";
            }
        }
        #endregion
    }
}
