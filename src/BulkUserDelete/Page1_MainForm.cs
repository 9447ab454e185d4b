/*
 * Presents the first wizard page, where the user chooses delete, report or reset, and routes Next
 * to the matching second page. One shared instance is reached through Default. Closing that
 * instance ends the program through GlobalItems.FinalExit.
 */
using System;
using System.Windows.Forms;

namespace BulkUserDelete
{
    public class Page1_MainForm : FrmWizardPageBase
    {
        private static Page1_MainForm _defaultInstance;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label labelPageDescription;
        internal System.Windows.Forms.RadioButton radioDeleteUsersWithMailboxes;
        internal System.Windows.Forms.RadioButton radioReportUsersWithMailboxes;
        internal System.Windows.Forms.RadioButton radioResetUsersWithMailboxes;

        public Page1_MainForm()
        {
            InitializeComponent();
            // The first instance built, whether by Default or directly, becomes the shared one.
            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        public static Page1_MainForm Default
        {
            get
            {
                // An instance created here gets the FormClosed hook. Closing it clears the field,
                // so the next access to Default builds a new page.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page1_MainForm();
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

        private void Page1_MainForm_Load(object sender, EventArgs e)
        {
            labelTitle.Text = "Bulk User Delete - Select Operation";

            //Form Setup
            formPrev = frmRemoteLogin.Default;
            // Set here so formNext is already non-null when Next checks it; bOKToProceed then
            // replaces it with the page that fits the chosen operation.
            formNext = Page2_ChooseReplacementUser.Default;

            buttonPrevious.Enabled = true;
            buttonNext.Enabled = true;
        }

        // The reset path has its own options page; delete and report choose a replacement user.
        public override bool bOKToProceed()
        {
            // Delete is checked by default, so without a change Next goes to
            // Page2_ChooseReplacementUser. Report takes the same route. The method returns true in
            // every case, so Next is never refused here.
            if (radioResetUsersWithMailboxes.Checked)
            {
                formNext = Page2b_SelectResetOptions.Default;
            }
            else
            {
                formNext = Page2_ChooseReplacementUser.Default;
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

        private void InitializeComponent()
        {
            this.labelPageDescription = new System.Windows.Forms.Label();
            this.radioDeleteUsersWithMailboxes = new System.Windows.Forms.RadioButton();
            this.radioReportUsersWithMailboxes = new System.Windows.Forms.RadioButton();
            this.radioResetUsersWithMailboxes = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            //
            // labelPageDescription
            //
            this.labelPageDescription.Location = new System.Drawing.Point(35, 59);
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Size = new System.Drawing.Size(653, 40);
            this.labelPageDescription.TabIndex = 0;
            this.labelPageDescription.Text = "Select the operation to run against users with mailboxes on the Connection server.";
            //
            // radioDeleteUsersWithMailboxes
            //
            this.radioDeleteUsersWithMailboxes.AutoSize = true;
            this.radioDeleteUsersWithMailboxes.Checked = true;
            this.radioDeleteUsersWithMailboxes.Location = new System.Drawing.Point(38, 112);
            this.radioDeleteUsersWithMailboxes.Name = "radioDeleteUsersWithMailboxes";
            this.radioDeleteUsersWithMailboxes.Size = new System.Drawing.Size(170, 17);
            this.radioDeleteUsersWithMailboxes.TabIndex = 1;
            this.radioDeleteUsersWithMailboxes.TabStop = true;
            this.radioDeleteUsersWithMailboxes.Text = "Delete Users with Mailboxes";
            this.radioDeleteUsersWithMailboxes.UseVisualStyleBackColor = true;
            //
            // radioReportUsersWithMailboxes
            //
            this.radioReportUsersWithMailboxes.AutoSize = true;
            this.radioReportUsersWithMailboxes.Location = new System.Drawing.Point(38, 142);
            this.radioReportUsersWithMailboxes.Name = "radioReportUsersWithMailboxes";
            this.radioReportUsersWithMailboxes.Size = new System.Drawing.Size(190, 17);
            this.radioReportUsersWithMailboxes.TabIndex = 2;
            this.radioReportUsersWithMailboxes.Text = "Generate User Dependency Report";
            this.radioReportUsersWithMailboxes.UseVisualStyleBackColor = true;
            //
            // radioResetUsersWithMailboxes
            //
            this.radioResetUsersWithMailboxes.AutoSize = true;
            this.radioResetUsersWithMailboxes.Location = new System.Drawing.Point(38, 172);
            this.radioResetUsersWithMailboxes.Name = "radioResetUsersWithMailboxes";
            this.radioResetUsersWithMailboxes.Size = new System.Drawing.Size(165, 17);
            this.radioResetUsersWithMailboxes.TabIndex = 3;
            this.radioResetUsersWithMailboxes.Text = "Reset Users with Mailboxes";
            this.radioResetUsersWithMailboxes.UseVisualStyleBackColor = true;
            //
            // Page1_MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 452);
            this.Controls.Add(this.labelPageDescription);
            this.Controls.Add(this.radioDeleteUsersWithMailboxes);
            this.Controls.Add(this.radioReportUsersWithMailboxes);
            this.Controls.Add(this.radioResetUsersWithMailboxes);
            this.Name = "Page1_MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Page1_MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
