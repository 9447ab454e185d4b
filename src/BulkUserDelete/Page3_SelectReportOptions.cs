/*
 * Wizard page where the user chooses how the dependency report is written: CSV or HTML output, a
 * target file picked through a save dialog, or, in delete mode only, skipping the report entirely.
 * Load wires the Back and Next pages, and activation shows or hides the skip option according to
 * the main page's mode. The file button, the checkbox and the format radios together control the
 * path text and whether Next is enabled. bOKToProceed accepts the page when the report is skipped
 * or a path is present. Like the other pages, one shared instance is reached through Default, and
 * closing it ends the program.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace BulkUserDelete
{
    [DesignerGenerated()]
    public class Page3_SelectReportOptions : FrmWizardPageBase
    {
        /// <summary>
        /// Shared page returned by Default; the first instance built takes this slot.
        /// </summary>
        private static Page3_SelectReportOptions _defaultInstance;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.CheckBox checkDontGenerateADependencyReport;
        internal System.Windows.Forms.TextBox labelPageDescription;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.Button buttonChooseCSVFile;
        internal System.Windows.Forms.TextBox textReportFilePath;
        internal System.Windows.Forms.RadioButton radioGenerateHTMLReport;
        internal System.Windows.Forms.RadioButton radioGenerateCSVReport;
        private System.Windows.Forms.SaveFileDialog saveReportFile;

        public Page3_SelectReportOptions()
        {
            InitializeComponent();
            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        /// <summary>
        /// Builds the page on first use and hooks FormClosed only for an instance created here.
        /// </summary>
        public static Page3_SelectReportOptions Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page3_SelectReportOptions();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Drops the shared reference so a later Default builds a new page, then runs the final
        /// exit path.
        /// </summary>
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            //log close event and user decision
            GlobalItems.FinalExit(false, null);
        }

        /// <summary>
        /// Next starts disabled and is enabled either by choosing a file or by toggling the skip
        /// checkbox.
        /// </summary>
        private void Page3_SelectReportOptions_Load(object sender, EventArgs e)
        {
            //Page Setup
            labelTitle.Text = "Select Reporting Output Options";
            labelPageDescription.Text = "Select report output options.  The HTML report output groups changes for each user selected and then lists every dependency in the database to that user with links to the SA page for those objects.  The CSV output is a straight list of the user and dependency object information with rows for each external reference to the selected users.";

            //Form Setup
            formPrev = Page2_ChooseReplacementUser.Default;
            formNext = Page4_SelectUsers.Default;

            buttonPrevious.Enabled = true;
            buttonNext.Enabled = false;
        }

        /// <summary>
        /// In report-only mode, skipping the report makes no sense, so the box is hidden and
        /// cleared; clearing a checked box raises CheckedChanged, which re-enables the output
        /// controls and Next.
        /// </summary>
        private void Page3_SelectReportOptions_Activated(object sender, EventArgs e)
        {
            //if we are going to generate a reprot disable/enable them
            if (Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked)
            {
                //reports generatino logic
                checkDontGenerateADependencyReport.Visible = false;
                checkDontGenerateADependencyReport.Checked = false;
            }
            else
            {
                checkDontGenerateADependencyReport.Visible = true;
            }
        }

        /// <summary>
        /// Skipping the report needs no path; otherwise any non-empty path passes.
        /// </summary>
        public override bool bOKToProceed()
        {
            if (checkDontGenerateADependencyReport.Checked)
            {
                return true;
            }

            if (textReportFilePath.Text.ToString().Length < 1)
            {
                MessageBox.Show("You must select a file location for report output.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the default extension and filter from the selected format before showing the save
        /// dialog.
        /// </summary>
        private void buttonChooseCSVFile_Click(object sender, EventArgs e)
        {
            if (radioGenerateCSVReport.Checked)
            {
                saveReportFile.DefaultExt = "CSV";
                saveReportFile.Filter = "CSV files|*.csv|All files|*.*";
            }
            else
            {
                saveReportFile.DefaultExt = "HTML";
                saveReportFile.Filter = "HTML files|*.html|All files|*.*";
            }

            // The suggested name is BulkUserDeleteReport_ followed by the current time in
            // yyyyMMdd_HH_mm_ss form.
            string strCurTime = DateTime.Now.ToString("yyyyMMdd_HH_mm_ss");
            strCurTime = "BulkUserDeleteReport_" + strCurTime;
            saveReportFile.FileName = strCurTime;
            saveReportFile.ShowDialog();
            if (saveReportFile.FileName.Length == 0)
            {
                return;
            }
            // A file name still equal to the bare suggestion means the dialog did not return a
            // chosen path, as when it is cancelled, so nothing is stored.
            if (saveReportFile.FileName.Equals(strCurTime))
            {
                return;
            }

            textReportFilePath.Text = saveReportFile.FileName;
            buttonNext.Enabled = true;
        }

        /// <summary>
        /// Turning the skip option on disables the format and path controls, and turning it off
        /// re-enables them; Next is enabled in both cases because bOKToProceed still checks the
        /// path.
        /// </summary>
        private void checkDontGenerateADependencyReport_CheckedChanged(object sender, EventArgs e)
        {
            if (checkDontGenerateADependencyReport.Checked)
            {
                radioGenerateCSVReport.Enabled = false;
                radioGenerateHTMLReport.Enabled = false;
                buttonChooseCSVFile.Enabled = false;
                textReportFilePath.Enabled = false;
            }
            else
            {
                radioGenerateCSVReport.Enabled = true;
                radioGenerateHTMLReport.Enabled = true;
                buttonChooseCSVFile.Enabled = true;
                textReportFilePath.Enabled = true;
            }
            buttonNext.Enabled = true;
        }

        /// <summary>
        /// Changing the format clears the chosen path, because it was picked with the other
        /// format's extension.
        /// </summary>
        private void radioGenerateCSVReport_CheckedChanged(object sender, EventArgs e)
        {
            //reset file path to nothing
            Page3_SelectReportOptions.Default.textReportFilePath.Text = string.Empty;

        }
        private void radioGenerateHTMLReport_CheckedChanged(object sender, EventArgs e)
        {
            //reset file path to nothing
            Page3_SelectReportOptions.Default.textReportFilePath.Text = string.Empty;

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
        /// Designer layout: HTML is the preselected format, and the path box is read-only, so it is
        /// filled only through the save dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkDontGenerateADependencyReport = new System.Windows.Forms.CheckBox();
            this.labelPageDescription = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.buttonChooseCSVFile = new System.Windows.Forms.Button();
            this.textReportFilePath = new System.Windows.Forms.TextBox();
            this.radioGenerateHTMLReport = new System.Windows.Forms.RadioButton();
            this.radioGenerateCSVReport = new System.Windows.Forms.RadioButton();
            this.saveReportFile = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            //
            // checkDontGenerateADependencyReport
            //
            this.checkDontGenerateADependencyReport.AutoSize = true;
            this.checkDontGenerateADependencyReport.Location = new System.Drawing.Point(38, 112);
            this.checkDontGenerateADependencyReport.Name = "checkDontGenerateADependencyReport";
            this.checkDontGenerateADependencyReport.Size = new System.Drawing.Size(279, 17);
            this.checkDontGenerateADependencyReport.TabIndex = 1;
            this.checkDontGenerateADependencyReport.Text = "Don't generate a dependency report, just delete users";
            this.checkDontGenerateADependencyReport.UseVisualStyleBackColor = true;
            this.checkDontGenerateADependencyReport.CheckedChanged += new System.EventHandler(this.checkDontGenerateADependencyReport_CheckedChanged);
            //
            // labelPageDescription
            //
            this.labelPageDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelPageDescription.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.labelPageDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelPageDescription.Location = new System.Drawing.Point(38, 59);
            this.labelPageDescription.Multiline = true;
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Size = new System.Drawing.Size(653, 73);
            this.labelPageDescription.TabIndex = 0;
            this.labelPageDescription.TabStop = false;
            //
            // Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(35, 211);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(183, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Select a file location for report output:";
            //
            // buttonChooseCSVFile
            //
            this.buttonChooseCSVFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonChooseCSVFile.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonChooseCSVFile.Location = new System.Drawing.Point(538, 221);
            this.buttonChooseCSVFile.Name = "buttonChooseCSVFile";
            this.buttonChooseCSVFile.Size = new System.Drawing.Size(88, 30);
            this.buttonChooseCSVFile.TabIndex = 4;
            this.buttonChooseCSVFile.Text = "&Open";
            this.buttonChooseCSVFile.UseVisualStyleBackColor = true;
            this.buttonChooseCSVFile.Click += new System.EventHandler(this.buttonChooseCSVFile_Click);
            //
            // textReportFilePath
            //
            this.textReportFilePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textReportFilePath.Location = new System.Drawing.Point(38, 227);
            this.textReportFilePath.Name = "textReportFilePath";
            this.textReportFilePath.ReadOnly = true;
            this.textReportFilePath.Size = new System.Drawing.Size(494, 20);
            this.textReportFilePath.TabIndex = 0;
            this.textReportFilePath.TabStop = false;
            //
            // radioGenerateHTMLReport
            //
            this.radioGenerateHTMLReport.AutoSize = true;
            this.radioGenerateHTMLReport.Checked = true;
            this.radioGenerateHTMLReport.Location = new System.Drawing.Point(38, 176);
            this.radioGenerateHTMLReport.Name = "radioGenerateHTMLReport";
            this.radioGenerateHTMLReport.Size = new System.Drawing.Size(137, 17);
            this.radioGenerateHTMLReport.TabIndex = 3;
            this.radioGenerateHTMLReport.TabStop = true;
            this.radioGenerateHTMLReport.Text = "Generate HTML Report";
            this.radioGenerateHTMLReport.UseVisualStyleBackColor = true;
            this.radioGenerateHTMLReport.CheckedChanged += new System.EventHandler(this.radioGenerateHTMLReport_CheckedChanged);
            //
            // radioGenerateCSVReport
            //
            this.radioGenerateCSVReport.AutoSize = true;
            this.radioGenerateCSVReport.Location = new System.Drawing.Point(38, 153);
            this.radioGenerateCSVReport.Name = "radioGenerateCSVReport";
            this.radioGenerateCSVReport.Size = new System.Drawing.Size(123, 17);
            this.radioGenerateCSVReport.TabIndex = 2;
            this.radioGenerateCSVReport.TabStop = true;
            this.radioGenerateCSVReport.Text = "Generate CSV report";
            this.radioGenerateCSVReport.UseVisualStyleBackColor = true;
            this.radioGenerateCSVReport.CheckedChanged += new System.EventHandler(this.radioGenerateCSVReport_CheckedChanged);
            //
            // Page3_SelectReportOptions
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 452);
            this.Controls.Add(this.checkDontGenerateADependencyReport);
            this.Controls.Add(this.labelPageDescription);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.buttonChooseCSVFile);
            this.Controls.Add(this.textReportFilePath);
            this.Controls.Add(this.radioGenerateHTMLReport);
            this.Controls.Add(this.radioGenerateCSVReport);
            this.Name = "Page3_SelectReportOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Page3_SelectReportOptions_Activated);
            this.Load += new System.EventHandler(this.Page3_SelectReportOptions_Load);
            this.Controls.SetChildIndex(this.radioGenerateCSVReport, 0);
            this.Controls.SetChildIndex(this.radioGenerateHTMLReport, 0);
            this.Controls.SetChildIndex(this.textReportFilePath, 0);
            this.Controls.SetChildIndex(this.buttonChooseCSVFile, 0);
            this.Controls.SetChildIndex(this.Label1, 0);
            this.Controls.SetChildIndex(this.labelPageDescription, 0);
            this.Controls.SetChildIndex(this.checkDontGenerateADependencyReport, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
