namespace BulkUserDelete
{
    public partial class Page4_SelectUsers : FrmWizardPageBase
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label labelExtRangeTo;
        internal System.Windows.Forms.TextBox textExtHigh;
        internal System.Windows.Forms.TextBox textExtLow;
        internal System.Windows.Forms.CheckBox checkSelectAll;
        internal System.Windows.Forms.Button buttonSelect;
        internal System.Windows.Forms.TextBox textGeneric;
        internal System.Windows.Forms.Button buttonAddUsersToGrid;
        internal System.Windows.Forms.ComboBox comboSubscriberSelectionType;
        internal System.Windows.Forms.TextBox textObjectID;
        private System.Windows.Forms.OpenFileDialog openCSVFile;
        public System.Windows.Forms.Label lblRowsInGrid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelExtRangeTo = new System.Windows.Forms.Label();
            this.textExtHigh = new System.Windows.Forms.TextBox();
            this.textExtLow = new System.Windows.Forms.TextBox();
            this.checkSelectAll = new System.Windows.Forms.CheckBox();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.textGeneric = new System.Windows.Forms.TextBox();
            this.buttonAddUsersToGrid = new System.Windows.Forms.Button();
            this.comboSubscriberSelectionType = new System.Windows.Forms.ComboBox();
            this.textObjectID = new System.Windows.Forms.TextBox();
            this.openCSVFile = new System.Windows.Forms.OpenFileDialog();
            this.ConnectionRecordsDataGrid = new CustomDataGridView();
            this.lblRowsInGrid = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ConnectionRecordsDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // labelExtRangeTo
            // 
            this.labelExtRangeTo.AutoSize = true;
            this.labelExtRangeTo.Location = new System.Drawing.Point(367, 67);
            this.labelExtRangeTo.Name = "labelExtRangeTo";
            this.labelExtRangeTo.Size = new System.Drawing.Size(16, 13);
            this.labelExtRangeTo.TabIndex = 51;
            this.labelExtRangeTo.Text = "to";
            this.labelExtRangeTo.Visible = false;
            // 
            // textExtHigh
            // 
            this.textExtHigh.Location = new System.Drawing.Point(389, 63);
            this.textExtHigh.MaxLength = 20;
            this.textExtHigh.Name = "textExtHigh";
            this.textExtHigh.Size = new System.Drawing.Size(129, 20);
            this.textExtHigh.TabIndex = 4;
            this.textExtHigh.Visible = false;
            // 
            // textExtLow
            // 
            this.textExtLow.Location = new System.Drawing.Point(240, 63);
            this.textExtLow.MaxLength = 20;
            this.textExtLow.Name = "textExtLow";
            this.textExtLow.Size = new System.Drawing.Size(121, 20);
            this.textExtLow.TabIndex = 3;
            this.textExtLow.Visible = false;
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(239, 66);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 48;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelect.Location = new System.Drawing.Point(509, 58);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(100, 30);
            this.buttonSelect.TabIndex = 6;
            this.buttonSelect.Text = "&Select";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // textGeneric
            // 
            this.textGeneric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textGeneric.Location = new System.Drawing.Point(239, 63);
            this.textGeneric.MaxLength = 120;
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new System.Drawing.Size(262, 20);
            this.textGeneric.TabIndex = 0;
            this.textGeneric.TabStop = false;
            // 
            // buttonAddUsersToGrid
            // 
            this.buttonAddUsersToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddUsersToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddUsersToGrid.Location = new System.Drawing.Point(615, 58);
            this.buttonAddUsersToGrid.Name = "buttonAddUsersToGrid";
            this.buttonAddUsersToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddUsersToGrid.TabIndex = 7;
            this.buttonAddUsersToGrid.Text = "&Add";
            this.buttonAddUsersToGrid.UseVisualStyleBackColor = true;
            this.buttonAddUsersToGrid.Click += new System.EventHandler(this.buttonAddUsersToGrid_Click);
            // 
            // comboSubscriberSelectionType
            // 
            this.comboSubscriberSelectionType.FormattingEnabled = true;
            this.comboSubscriberSelectionType.Items.AddRange(new object[] {
            "All Users",
            "All Inactive LDAP Users",
            "Users in this class of service",
            "Users in this extension range",
            "Users in this CSV file",
            "Users associated with this phone system",
            "Users with this string in their display name",
            "Users in this public distribution list",
            "Users associated with this search partition"});
            this.comboSubscriberSelectionType.Location = new System.Drawing.Point(12, 63);
            this.comboSubscriberSelectionType.Name = "comboSubscriberSelectionType";
            this.comboSubscriberSelectionType.Size = new System.Drawing.Size(221, 21);
            this.comboSubscriberSelectionType.TabIndex = 1;
            this.comboSubscriberSelectionType.SelectedIndexChanged += new System.EventHandler(this.comboSubscriberSelectionType_SelectedIndexChanged);
            // 
            // textObjectID
            // 
            this.textObjectID.Location = new System.Drawing.Point(182, 58);
            this.textObjectID.Name = "textObjectID";
            this.textObjectID.Size = new System.Drawing.Size(101, 20);
            this.textObjectID.TabIndex = 2;
            this.textObjectID.Visible = false;
            // 
            // openCSVFile
            // 
            this.openCSVFile.FileName = "openFileDialog1";
            // 
            // ConnectionRecordsDataGrid
            // 
            this.ConnectionRecordsDataGrid.AllowUserToAddRows = false;
            this.ConnectionRecordsDataGrid.AllowUserToDeleteRows = false;
            this.ConnectionRecordsDataGrid.AllowUserToResizeColumns = false;
            this.ConnectionRecordsDataGrid.AllowUserToResizeRows = false;
            this.ConnectionRecordsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.ConnectionRecordsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ConnectionRecordsDataGrid.Location = new System.Drawing.Point(12, 90);
            this.ConnectionRecordsDataGrid.MultiSelect = false;
            this.ConnectionRecordsDataGrid.Name = "ConnectionRecordsDataGrid";
            this.ConnectionRecordsDataGrid.ReadOnly = true;
            this.ConnectionRecordsDataGrid.RowHeadersVisible = false;
            this.ConnectionRecordsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ConnectionRecordsDataGrid.ShowEditingIcon = false;
            this.ConnectionRecordsDataGrid.Size = new System.Drawing.Size(719, 287);
            this.ConnectionRecordsDataGrid.StandardTab = true;
            this.ConnectionRecordsDataGrid.TabIndex = 8;
            this.ConnectionRecordsDataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ConnectionRecordsDataGrid_CellClick);
            this.ConnectionRecordsDataGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ConnectionRecordsDataGrid_CellDoubleClick);
            // 
            // lblRowsInGrid
            // 
            this.lblRowsInGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new System.Drawing.Point(12, 380);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new System.Drawing.Size(77, 13);
            this.lblRowsInGrid.TabIndex = 54;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
            // 
            // Page4_SelectUsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 451);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.ConnectionRecordsDataGrid);
            this.Controls.Add(this.textObjectID);
            this.Controls.Add(this.labelExtRangeTo);
            this.Controls.Add(this.textExtHigh);
            this.Controls.Add(this.textExtLow);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.textGeneric);
            this.Controls.Add(this.buttonAddUsersToGrid);
            this.Controls.Add(this.comboSubscriberSelectionType);
            this.Name = "Page4_SelectUsers";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Page4_SelectUsers_Activated);
            this.Load += new System.EventHandler(this.Page4_SelectUsers_Load);
            this.Controls.SetChildIndex(this.comboSubscriberSelectionType, 0);
            this.Controls.SetChildIndex(this.buttonAddUsersToGrid, 0);
            this.Controls.SetChildIndex(this.textGeneric, 0);
            this.Controls.SetChildIndex(this.buttonSelect, 0);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.textExtLow, 0);
            this.Controls.SetChildIndex(this.textExtHigh, 0);
            this.Controls.SetChildIndex(this.labelExtRangeTo, 0);
            this.Controls.SetChildIndex(this.textObjectID, 0);
            this.Controls.SetChildIndex(this.ConnectionRecordsDataGrid, 0);
            this.Controls.SetChildIndex(this.lblRowsInGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ConnectionRecordsDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
