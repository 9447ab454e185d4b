/*
 * Lets the user search the Connection server's database for one user, class of service, public
 * distribution list, phone system or partition, and returns the row they pick. The constructor
 * fixes the object type and fills the search-by list. Search builds a query for that type, runs it
 * with the typed text as a parameter and binds the rows to the grid. OK copies the current row
 * into the Target properties and closes with DialogResult.OK, so those properties hold a choice
 * only after OK has run.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using Cisco.Unity.Connection;
using Cisco.Utility;

namespace BulkUserDelete
{
    // Searches the Connection server for one object of the type asked and hands back the one the user picks.
    public class FrmSelectObjectFromConnection : Form
    {
        /// <summary>
        /// Set once in the constructor; it decides both the search-by choices and which query
        /// Search runs.
        /// </summary>
        private readonly SearchObjectType _searchObjectType;
        /// <summary>
        /// Holds the rows of the last successful search. It is null until then, which OK treats as
        /// no selection.
        /// </summary>
        private DataTable _dataTableResults;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label labelSearchBy;
        internal System.Windows.Forms.ComboBox comboSearchBy;
        internal System.Windows.Forms.TextBox textSearch;
        internal System.Windows.Forms.Button buttonSearch;
        internal System.Windows.Forms.DataGridView gridResults;
        internal System.Windows.Forms.Button buttonOK;
        internal System.Windows.Forms.Button buttonCancel;

        public FrmSelectObjectFromConnection(SearchObjectType pSearchObjectType, int pOption = 0)
        {
            InitializeComponent();
            _searchObjectType = pSearchObjectType;

            if (pSearchObjectType == SearchObjectType.Subscriber)
            {
                Text = "Select a User";
                // These entries must stay in the same order as searchColumns in
                // buttonSearch_Click, because the query picks its column by the selected index:
                // index 2, Extension, searches dtmfaccessid.
                comboSearchBy.Items.AddRange(new object[] { "Alias", "Display Name", "Extension" });
            }
            else
            {
                // Any type other than the four named falls through to "Search Partition", which
                // matches the default query in buttonSearch_Click.
                Text = "Select a " + (pSearchObjectType == SearchObjectType.Cos ? "Class of Service" :
                                      pSearchObjectType == SearchObjectType.DistributionList ? "Public Distribution List" :
                                      pSearchObjectType == SearchObjectType.Switch ? "Phone System" : "Search Partition");
                // The non-user queries search the name column whatever is selected, so this single
                // entry is only a label.
                comboSearchBy.Items.Add("Name");
            }
            // Selecting index 0 keeps SelectedIndex valid, so the column lookup in Search never
            // indexes with -1.
            comboSearchBy.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps its initial value until OK copies the chosen row; Cancel leaves all four Target
        /// properties unchanged.
        /// </summary>
        public string TargetObjectId { get; private set; } = string.Empty;

        public string TargetDisplayName { get; private set; } = string.Empty;

        public string TargetAlias { get; private set; } = string.Empty;

        public string TargetDtmfAccessId { get; private set; } = string.Empty;

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            string strSql;
            switch (_searchObjectType)
            {
                case SearchObjectType.Subscriber:
                    // Only these fixed names are ever placed into the SQL text; the user's text
                    // reaches the query only as the ? parameter.
                    string[] searchColumns = { "alias", "displayname", "dtmfaccessid" };
                    strSql = "SELECT displayname, alias, dtmfaccessid, objectid FROM vw_subscriber WHERE fn_tolower(" + searchColumns[comboSearchBy.SelectedIndex] +
                             ") LIKE ? ORDER BY alias";
                    break;
                case SearchObjectType.Cos:
                    // Every query returns the same four column names and fills '' where a type has
                    // no alias or extension. The grid setup and OK can then read columns by name
                    // for any type.
                    strSql = "SELECT displayname, '' AS alias, '' AS dtmfaccessid, objectid FROM vw_cos WHERE fn_tolower(displayname) LIKE ? ORDER BY displayname";
                    break;
                case SearchObjectType.DistributionList:
                    strSql = "SELECT displayname, alias, dtmfaccessid, objectid FROM vw_distributionlist WHERE fn_tolower(displayname) LIKE ? ORDER BY displayname";
                    break;
                case SearchObjectType.Switch:
                    strSql = "SELECT displayname, '' AS alias, '' AS dtmfaccessid, objectid FROM vw_mediaswitch WHERE fn_tolower(displayname) LIKE ? ORDER BY displayname";
                    break;
                default:
                    // Partitions keep their label in a name column, so it is aliased to
                    // displayname like the others.
                    strSql = "SELECT name AS displayname, '' AS alias, '' AS dtmfaccessid, objectid FROM vw_partition WHERE fn_tolower(name) LIKE ? ORDER BY name";
                    break;
            }

            // The text is trimmed, lower-cased and wrapped in %, and the column is lower-cased
            // with fn_tolower, which gives a case-insensitive contains match. For example, " JSm "
            // becomes "%jsm%" and matches alias "ajsmith".
            DbFetchResult fetchResult = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataReader(strSql, out OdbcDataReader odbcDataReader, true,
                                                                                                           "%" + textSearch.Text.Trim().ToLower() + "%");
            if (!fetchResult.Successful)
            {
                // On failure the grid keeps the previous search's rows, and the error goes only to
                // this log call.
                Logger.Log("(error) searching in FrmSelectObjectFromConnection:" + fetchResult.ErrorDetails, true, true, false, false, true, false, false);
                return;
            }

            // Loading into a DataTable reads every row up front, so the reader can be closed
            // before the grid binds.
            _dataTableResults = new DataTable();
            _dataTableResults.Load(odbcDataReader);
            odbcDataReader.Close();
            gridResults.DataSource = _dataTableResults;
            // With no rows the grid is already bound to the empty table, but the column changes
            // below are skipped.
            if (_dataTableResults.Rows.Count == 0)
            {
                MessageBox.Show("No objects found that match your search.", "No Match", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // objectid stays in the table, only hidden, because OK reads it from the current row.
            gridResults.Columns["objectid"].Visible = false;
            gridResults.Columns["displayname"].HeaderText = "Display Name";
            gridResults.Columns["alias"].HeaderText = "Alias";
            gridResults.Columns["dtmfaccessid"].HeaderText = "Extension";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A current row alone is not enough: the checks on the table cover the cases where no
            // search has run or the last search found nothing.
            if (gridResults.CurrentRow == null || _dataTableResults == null || _dataTableResults.Rows.Count == 0)
            {
                MessageBox.Show("You must search for and select an object first.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataGridViewRow row = gridResults.CurrentRow;
            TargetObjectId = row.Cells["objectid"].Value.ToString();
            TargetDisplayName = row.Cells["displayname"].Value.ToString();
            TargetAlias = row.Cells["alias"].Value.ToString();
            // For Cos and phone-system picks, the alias and extension cells hold the '' the query
            // returned.
            TargetDtmfAccessId = row.Cells["dtmfaccessid"].Value.ToString();
            Logger.Log("[debug] Selected " + _searchObjectType + ": " + TargetDisplayName + ", ObjectID=" + TargetObjectId, true, false, false, true, false, false, false);
            // DialogResult records how the dialog ended; Cancel sets DialogResult.Cancel instead.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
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
        /// AcceptButton is Search, so Enter runs a search rather than confirming a pick, and Esc
        /// maps to Cancel. The grid is read-only, single-select and full-row, so CurrentRow is the
        /// one row the user chose.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSearchBy = new System.Windows.Forms.Label();
            this.comboSearchBy = new System.Windows.Forms.ComboBox();
            this.textSearch = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.gridResults = new System.Windows.Forms.DataGridView();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).BeginInit();
            this.SuspendLayout();
            //
            // labelSearchBy
            //
            this.labelSearchBy.AutoSize = true;
            this.labelSearchBy.Location = new System.Drawing.Point(12, 17);
            this.labelSearchBy.Name = "labelSearchBy";
            this.labelSearchBy.Size = new System.Drawing.Size(59, 13);
            this.labelSearchBy.TabIndex = 0;
            this.labelSearchBy.Text = "Search by:";
            //
            // comboSearchBy
            //
            this.comboSearchBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSearchBy.Location = new System.Drawing.Point(77, 14);
            this.comboSearchBy.Name = "comboSearchBy";
            this.comboSearchBy.Size = new System.Drawing.Size(110, 21);
            this.comboSearchBy.TabIndex = 1;
            //
            // textSearch
            //
            this.textSearch.Location = new System.Drawing.Point(193, 14);
            this.textSearch.Name = "textSearch";
            this.textSearch.Size = new System.Drawing.Size(230, 20);
            this.textSearch.TabIndex = 2;
            //
            // buttonSearch
            //
            this.buttonSearch.Location = new System.Drawing.Point(429, 9);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(95, 30);
            this.buttonSearch.TabIndex = 3;
            this.buttonSearch.Text = "&Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            //
            // gridResults
            //
            this.gridResults.AllowUserToAddRows = false;
            this.gridResults.AllowUserToDeleteRows = false;
            this.gridResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridResults.Location = new System.Drawing.Point(12, 45);
            this.gridResults.MultiSelect = false;
            this.gridResults.Name = "gridResults";
            this.gridResults.ReadOnly = true;
            this.gridResults.RowHeadersVisible = false;
            this.gridResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridResults.Size = new System.Drawing.Size(512, 250);
            this.gridResults.TabIndex = 4;
            //
            // buttonOK
            //
            this.buttonOK.Location = new System.Drawing.Point(328, 305);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(95, 30);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Location = new System.Drawing.Point(429, 305);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(95, 30);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // FrmSelectObjectFromConnection
            //
            this.AcceptButton = this.buttonSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(536, 347);
            this.Controls.Add(this.labelSearchBy);
            this.Controls.Add(this.comboSearchBy);
            this.Controls.Add(this.textSearch);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.gridResults);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSelectObjectFromConnection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.gridResults)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
