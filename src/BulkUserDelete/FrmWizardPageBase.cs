/*
 * Supplies the shared frame of every wizard page: a title label, the help text, and the Previous,
 * Next and Exit buttons that move between pages. Each derived page sets formPrev and formNext and
 * may override bOKToProceed. Next runs that check before it shows the next page. Pages are hidden
 * rather than closed when the user moves on, so each keeps its state for a later Previous.
 */
using System;
using System.Windows.Forms;

namespace BulkUserDelete
{
    // Base of every wizard page: the title, and the Help, Previous, Next and Exit buttons.
    public class FrmWizardPageBase : Form
    {
        /// <summary>
        /// Shown unchanged by the Help button on every page.
        /// </summary>
        public const string HelpText =
            "Bulk User Delete deletes, resets or reports on users with mailboxes of a Cisco Unity Connection server.\r\n\r\n" +
            "Page 1: choose to delete users, to generate a dependency report for users, or to reset users.\r\n" +
            "Page 2: for a delete or a report, choose the user that takes the place of deleted users wherever other objects refer to them. " +
            "For a reset, choose what is reset.\r\n" +
            "Page 3: choose the report's file (HTML or CSV), or no report.\r\n" +
            "Page 4: choose a kind of selection, then Add to put its users in the grid, and check the users to act on.\r\n" +
            "Page 5: run the operation and follow its progress; the log file holds the same lines.\r\n\r\n" +
            "CSV file format (Users in this CSV file): the first row names the columns and must hold a column named ALIAS, " +
            "a column named EXTENSION, or both; other columns are ignored. Each further row names one user by alias and/or extension, " +
            "for example:\r\n    ALIAS,EXTENSION\r\n    jsmith,1001\r\n" +
            "A row that matches no user, or more than one user, is written to a PARSING_FAILURES file in the CSV file's folder.";

        /// <summary>
        /// Each page sets these; while one is null, the matching click handler returns without
        /// moving.
        /// </summary>
        protected internal Form formPrev;
        protected internal Form formNext;

        internal System.Windows.Forms.Label labelTitle;
        internal System.Windows.Forms.Button buttonPrevious;
        internal System.Windows.Forms.Button buttonNext;
        internal System.Windows.Forms.Button buttonExit;
        internal System.Windows.Forms.Button buttonHelp;

        public FrmWizardPageBase()
        {
            InitializeComponent();
        }

        // Each page checks its input here before the wizard moves on to the next page.
        public virtual bool bOKToProceed()
        {
            return true;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // formNext is tested before bOKToProceed runs. A page that picks its next page inside
            // bOKToProceed, as Page1_MainForm does, must therefore already have a non-null
            // formNext.
            if (formNext == null || !bOKToProceed())
            {
                return;
            }

            // Show comes before Hide, so one wizard window is visible throughout the switch.
            formNext.Show();
            Hide();
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            if (formPrev == null)
            {
                return;
            }

            formPrev.Show();
            Hide();
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            GlobalItems.FinalExit(true, this);
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, HelpText, "Bulk User Delete Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The buttons take TabIndex 100 to 103, so a page's own controls, which use low indexes,
        /// come first in tab order. Bottom anchors keep the buttons on the bottom edge if a page
        /// resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // labelTitle
            //
            this.labelTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(12, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(711, 30);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Bulk User Delete";
            //
            // buttonHelp
            //
            this.buttonHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonHelp.Location = new System.Drawing.Point(12, 410);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(90, 30);
            this.buttonHelp.TabIndex = 100;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            //
            // buttonPrevious
            //
            this.buttonPrevious.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonPrevious.Location = new System.Drawing.Point(441, 410);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(90, 30);
            this.buttonPrevious.TabIndex = 101;
            this.buttonPrevious.Text = "< &Previous";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
            //
            // buttonNext
            //
            this.buttonNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonNext.Location = new System.Drawing.Point(537, 410);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(90, 30);
            this.buttonNext.TabIndex = 102;
            this.buttonNext.Text = "&Next >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            //
            // buttonExit
            //
            this.buttonExit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonExit.Location = new System.Drawing.Point(633, 410);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(90, 30);
            this.buttonExit.TabIndex = 103;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            //
            // FrmWizardPageBase
            //
            this.ClientSize = new System.Drawing.Size(735, 452);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonExit);
            this.Name = "FrmWizardPageBase";
            this.Text = "Bulk User Delete";
            this.ResumeLayout(false);
        }
    }
}
