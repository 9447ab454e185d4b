/*
 * Collects which reset actions to apply to users with mailboxes and stores those choices in the
 * application settings between runs. On Load the page sets its previous and next wizard pages,
 * enables both buttons and restores the saved checkbox states and password texts over the designer
 * defaults. The two password checkboxes switch their text boxes on and off, and bOKToProceed uses
 * that enabled state to decide which passwords to check. It then requires at least one of the
 * fourteen action checkboxes to be ticked, and only after that does it save the settings and allow
 * the wizard to move on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BulkUserDelete
{
    public class Page2b_SelectResetOptions : FrmWizardPageBase
    {
        // for the default instance of the form
        private static Page2b_SelectResetOptions _defaultInstance;

        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.CheckBox chkDisableGreetings;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.CheckBox chkDeletePrivateLists;
        internal System.Windows.Forms.CheckBox chkDeleteAlternateNames;
        internal System.Windows.Forms.CheckBox chkForcePhonePasswordChangeOnNextLogin;
        internal System.Windows.Forms.CheckBox chkSetForFirstTimeEnrollment;
        internal System.Windows.Forms.TextBox txtNewWebPassword;
        internal System.Windows.Forms.TextBox txtNewPhonePassword;
        internal System.Windows.Forms.CheckBox chkResetPhonePassword;
        internal System.Windows.Forms.CheckBox chkDeleteVoiceName;
        internal System.Windows.Forms.CheckBox chkDeleteCustomGreetings;
        internal System.Windows.Forms.CheckBox chkDeleteAlternateExtensions;
        internal System.Windows.Forms.CheckBox chkDeleteAlternateContactNumbers;
        internal System.Windows.Forms.CheckBox chkDisableNotificationDevices;
        internal System.Windows.Forms.CheckBox chkDeleteAlternateMWIs;
        internal System.Windows.Forms.CheckBox chkResetWebPassword;
        internal System.Windows.Forms.CheckBox chkEmptyMailbox;

        /// <summary>
        /// Builds the controls first, then registers this page as the default if none exists yet. A
        /// page built directly here gets no FormClosed handler, so closing it does not clear the
        /// shared instance.
        /// </summary>
        public Page2b_SelectResetOptions()
        {
            InitializeComponent();

            if (_defaultInstance == null)
                _defaultInstance = this;
        }

        /// <summary>
        /// Creates the page on first access. The constructor has already stored it by the time the
        /// getter assigns it again, so both references are the same object. The close handler is
        /// attached only on this path.
        /// </summary>
        public static Page2b_SelectResetOptions Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page2b_SelectResetOptions();
                    _defaultInstance.FormClosed += new FormClosedEventHandler(defaultInstance_FormClosed);
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Clearing the field makes the next Default access build a fresh page instead of returning
        /// a closed one. It then calls GlobalItems.FinalExit(false, null).
        /// </summary>
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;

            GlobalItems.FinalExit(false, null);
        }

        #region needed things for wizard
        /// <summary>
        /// Runs on every activation, so the title is set again whenever this page comes back into
        /// focus.
        /// </summary>
        private void Page2b_SelectResetOptions_Activated(object sender, EventArgs e)
        {
            labelTitle.Text = "Reset Users with Mailboxes - Reset Options";
        }

        /// <summary>
        /// Reading the other pages' Default properties here can construct those pages if they do
        /// not exist yet.
        /// </summary>
        private void Page2b_SelectResetOptions_Load(object sender, EventArgs e)
        {
            // identify the "prev" and "next" forms for when the user clicks the buttons..
            formPrev = Page1_MainForm.Default;

            formNext = Page4_SelectUsers.Default;

            buttonPrevious.Enabled = true;
            buttonNext.Enabled = true;
            // load settings from last time
            LoadSettings();
        }
        #endregion

        #region settings
        /// <summary>
        /// Runs on Load, after InitializeComponent, so saved values replace the designer's checked
        /// defaults. Setting either password checkbox raises CheckedChanged only when its value
        /// actually changes. For example, a saved resetGUIPassword of true flips the web checkbox
        /// from unchecked to checked, and that event enables txtNewWebPassword. If the value does
        /// not change, the designer has already paired each box with its checkbox.
        /// </summary>
        private void LoadSettings()
        {
            chkDeleteAlternateContactNumbers.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateContactNumbers;
            chkDeleteAlternateExtensions.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateExtensions;
            chkDeleteAlternateMWIs.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateMWI;
            chkDeleteAlternateNames.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateNames;
            chkDeleteCustomGreetings.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteGreetings;
            chkDeletePrivateLists.Checked = BulkUserDelete.Properties.Settings.Default.resetDeletePrivateLists;
            chkDeleteVoiceName.Checked = BulkUserDelete.Properties.Settings.Default.resetDeleteVoiceName;
            chkDisableNotificationDevices.Checked = BulkUserDelete.Properties.Settings.Default.resetDisableNotificationDevices;
            chkDisableGreetings.Checked = BulkUserDelete.Properties.Settings.Default.resetDisableGreetings;
            chkEmptyMailbox.Checked = BulkUserDelete.Properties.Settings.Default.resetEmptyMailbox;
            chkForcePhonePasswordChangeOnNextLogin.Checked = BulkUserDelete.Properties.Settings.Default.resetForcePasswordToChange;
            chkResetPhonePassword.Checked = BulkUserDelete.Properties.Settings.Default.resetTUIPassword;
            txtNewPhonePassword.Text = BulkUserDelete.Properties.Settings.Default.resetTUIPasswordString;
            chkResetWebPassword.Checked = BulkUserDelete.Properties.Settings.Default.resetGUIPassword;
            txtNewWebPassword.Text = BulkUserDelete.Properties.Settings.Default.resetGUIPasswordString;
            chkSetForFirstTimeEnrollment.Checked = BulkUserDelete.Properties.Settings.Default.resetSetUserForFirstTimeEnrollment;
        }

        /// <summary>
        /// The text box's Enabled state, not the checkbox, is what bOKToProceed tests. Keeping the
        /// two in step is what makes validation follow the checkbox.
        /// </summary>
        private void chkResetPhonePassword_CheckedChanged(object sender, EventArgs e)
        {
            txtNewPhonePassword.Enabled = chkResetPhonePassword.Checked;
        }

        private void chkResetWebPassword_CheckedChanged(object sender, EventArgs e)
        {
            txtNewWebPassword.Enabled = chkResetWebPassword.Checked;
        }

        /// <summary>
        /// Mirrors LoadSettings field for field, and Save() writes the values out. Its only caller
        /// is bOKToProceed, after every check passes, so a page that fails validation stores
        /// nothing.
        /// </summary>
        private void SaveSettings()
        {
            BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateContactNumbers = chkDeleteAlternateContactNumbers.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateExtensions = chkDeleteAlternateExtensions.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateMWI = chkDeleteAlternateMWIs.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeleteAlternateNames = chkDeleteAlternateNames.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeleteGreetings = chkDeleteCustomGreetings.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeletePrivateLists = chkDeletePrivateLists.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDeleteVoiceName = chkDeleteVoiceName.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDisableNotificationDevices = chkDisableNotificationDevices.Checked;
            BulkUserDelete.Properties.Settings.Default.resetDisableGreetings = chkDisableGreetings.Checked;
            BulkUserDelete.Properties.Settings.Default.resetEmptyMailbox = chkEmptyMailbox.Checked;
            BulkUserDelete.Properties.Settings.Default.resetForcePasswordToChange = chkForcePhonePasswordChangeOnNextLogin.Checked;
            BulkUserDelete.Properties.Settings.Default.resetTUIPassword = chkResetPhonePassword.Checked;
            BulkUserDelete.Properties.Settings.Default.resetTUIPasswordString = txtNewPhonePassword.Text;
            BulkUserDelete.Properties.Settings.Default.resetGUIPassword = chkResetWebPassword.Checked;
            BulkUserDelete.Properties.Settings.Default.resetGUIPasswordString = txtNewWebPassword.Text;
            BulkUserDelete.Properties.Settings.Default.resetSetUserForFirstTimeEnrollment = chkSetForFirstTimeEnrollment.Checked;
            BulkUserDelete.Properties.Settings.Default.Save();
        }
        #endregion

        /// <summary>
        /// Returns false after showing a message at the first failed rule, in this order: phone
        /// password, web password, at least one action. The password rules apply only while their
        /// text boxes are enabled.
        /// </summary>
        public override bool bOKToProceed()
        {
            if (txtNewPhonePassword.Enabled)
            {
                // Trimming means a whitespace-only entry such as "   " counts as empty and is
                // rejected.
                if (txtNewPhonePassword.Text.ToString().Trim().Length < 1)
                {
                    MessageBox.Show("You must provide a valid phone password to be used by the reset process before continuing", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // This test runs on the untrimmed text. " 1234" passes the blank check but fails
                // here because of the space, and "12a4" fails because of the letter. Only
                // characters '0' through '9' are accepted.
                if (txtNewPhonePassword.Text.All(oChar => oChar >= '0' && oChar <= '9') == false)
                {
                    MessageBox.Show("Phone passwords can contain only numbers", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            // The web password only needs to be non-blank; no character rule is applied.
            if (txtNewWebPassword.Enabled)
            {
                if (txtNewWebPassword.Text.ToString().Trim().Length < 1)
                {
                    MessageBox.Show("You must provide a valid web password to be used by the reset process before continuing", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            // Every one of the fourteen checkboxes is listed, including the two password resets.
            // Ticking only "Reset web password" with a non-blank password is therefore enough to
            // pass.
            if (chkDeleteAlternateContactNumbers.Checked == false &&
                chkDeleteAlternateExtensions.Checked == false &&
                chkDeleteAlternateMWIs.Checked == false &&
                chkDeleteAlternateNames.Checked == false &&
                chkDeleteCustomGreetings.Checked == false &&
                chkDeletePrivateLists.Checked == false &&
                chkDeleteVoiceName.Checked == false &&
                chkDisableGreetings.Checked == false &&
                chkDisableNotificationDevices.Checked == false &&
                chkEmptyMailbox.Checked == false &&
                chkForcePhonePasswordChangeOnNextLogin.Checked == false &&
                chkResetPhonePassword.Checked == false &&
                chkResetWebPassword.Checked == false &&
                chkSetForFirstTimeEnrollment.Checked == false)
            {
                MessageBox.Show("You must select at least one action to take on users you are resetting.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Settings are written only at this point, after all validation has succeeded.
            SaveSettings();
            return true;
        }

        /// <summary>
        /// Releases the designer component container, if one was created, before the base form
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Sets designer defaults that LoadSettings later overrides. Seven checkboxes start
        /// checked: empty mailbox, reset phone password, force password change, delete voice name,
        /// delete custom greetings, disable greetings and delete private lists. The web password
        /// box starts disabled to match its unchecked checkbox. Only the two password checkboxes
        /// get CheckedChanged handlers, and the form's Activated and Load handlers are wired at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page2b_SelectResetOptions));
            this.Panel1 = new System.Windows.Forms.Panel();
            this.chkDisableGreetings = new System.Windows.Forms.CheckBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.chkDeletePrivateLists = new System.Windows.Forms.CheckBox();
            this.chkDeleteAlternateNames = new System.Windows.Forms.CheckBox();
            this.chkForcePhonePasswordChangeOnNextLogin = new System.Windows.Forms.CheckBox();
            this.chkSetForFirstTimeEnrollment = new System.Windows.Forms.CheckBox();
            this.txtNewWebPassword = new System.Windows.Forms.TextBox();
            this.txtNewPhonePassword = new System.Windows.Forms.TextBox();
            this.chkResetPhonePassword = new System.Windows.Forms.CheckBox();
            this.chkDeleteVoiceName = new System.Windows.Forms.CheckBox();
            this.chkDeleteCustomGreetings = new System.Windows.Forms.CheckBox();
            this.chkDeleteAlternateExtensions = new System.Windows.Forms.CheckBox();
            this.chkDeleteAlternateContactNumbers = new System.Windows.Forms.CheckBox();
            this.chkDisableNotificationDevices = new System.Windows.Forms.CheckBox();
            this.chkDeleteAlternateMWIs = new System.Windows.Forms.CheckBox();
            this.chkResetWebPassword = new System.Windows.Forms.CheckBox();
            this.chkEmptyMailbox = new System.Windows.Forms.CheckBox();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Panel1
            // 
            this.Panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Panel1.AutoScroll = true;
            this.Panel1.Controls.Add(this.chkDisableGreetings);
            this.Panel1.Controls.Add(this.Label2);
            this.Panel1.Controls.Add(this.Label1);
            this.Panel1.Controls.Add(this.chkDeletePrivateLists);
            this.Panel1.Controls.Add(this.chkDeleteAlternateNames);
            this.Panel1.Controls.Add(this.chkForcePhonePasswordChangeOnNextLogin);
            this.Panel1.Controls.Add(this.chkSetForFirstTimeEnrollment);
            this.Panel1.Controls.Add(this.txtNewWebPassword);
            this.Panel1.Controls.Add(this.txtNewPhonePassword);
            this.Panel1.Controls.Add(this.chkResetPhonePassword);
            this.Panel1.Controls.Add(this.chkDeleteVoiceName);
            this.Panel1.Controls.Add(this.chkDeleteCustomGreetings);
            this.Panel1.Controls.Add(this.chkDeleteAlternateExtensions);
            this.Panel1.Controls.Add(this.chkDeleteAlternateContactNumbers);
            this.Panel1.Controls.Add(this.chkDisableNotificationDevices);
            this.Panel1.Controls.Add(this.chkDeleteAlternateMWIs);
            this.Panel1.Controls.Add(this.chkResetWebPassword);
            this.Panel1.Controls.Add(this.chkEmptyMailbox);
            this.Panel1.Location = new System.Drawing.Point(1, 55);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(728, 334);
            this.Panel1.TabIndex = 0;
            // 
            // chkDisableGreetings
            // 
            this.chkDisableGreetings.AutoSize = true;
            this.chkDisableGreetings.Checked = true;
            this.chkDisableGreetings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDisableGreetings.Location = new System.Drawing.Point(12, 154);
            this.chkDisableGreetings.Name = "chkDisableGreetings";
            this.chkDisableGreetings.Size = new System.Drawing.Size(329, 17);
            this.chkDisableGreetings.TabIndex = 10;
            this.chkDisableGreetings.Text = "Disable all greetings except for the Standard and Error greetings.";
            this.chkDisableGreetings.UseVisualStyleBackColor = true;
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(272, 50);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(348, 13);
            this.Label2.TabIndex = 67;
            this.Label2.Text = "(make sure password complies with web application authentication rules)";
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(272, 29);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(321, 13);
            this.Label1.TabIndex = 66;
            this.Label1.Text = "(make sure password complies with voice mail authentication rules)";
            // 
            // chkDeletePrivateLists
            // 
            this.chkDeletePrivateLists.AutoSize = true;
            this.chkDeletePrivateLists.Checked = true;
            this.chkDeletePrivateLists.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDeletePrivateLists.Location = new System.Drawing.Point(12, 280);
            this.chkDeletePrivateLists.Name = "chkDeletePrivateLists";
            this.chkDeletePrivateLists.Size = new System.Drawing.Size(125, 17);
            this.chkDeletePrivateLists.TabIndex = 65;
            this.chkDeletePrivateLists.Tag = "16";
            this.chkDeletePrivateLists.Text = "Delete all private lists";
            this.chkDeletePrivateLists.UseVisualStyleBackColor = true;
            // 
            // chkDeleteAlternateNames
            // 
            this.chkDeleteAlternateNames.AutoSize = true;
            this.chkDeleteAlternateNames.Location = new System.Drawing.Point(12, 259);
            this.chkDeleteAlternateNames.Name = "chkDeleteAlternateNames";
            this.chkDeleteAlternateNames.Size = new System.Drawing.Size(371, 17);
            this.chkDeleteAlternateNames.TabIndex = 64;
            this.chkDeleteAlternateNames.Tag = "15";
            this.chkDeleteAlternateNames.Text = "Delete all alternate names (used for speech recognition directory lookups)";
            this.chkDeleteAlternateNames.UseVisualStyleBackColor = true;
            // 
            // chkForcePhonePasswordChangeOnNextLogin
            // 
            this.chkForcePhonePasswordChangeOnNextLogin.AutoSize = true;
            this.chkForcePhonePasswordChangeOnNextLogin.Checked = true;
            this.chkForcePhonePasswordChangeOnNextLogin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkForcePhonePasswordChangeOnNextLogin.Location = new System.Drawing.Point(12, 70);
            this.chkForcePhonePasswordChangeOnNextLogin.Name = "chkForcePhonePasswordChangeOnNextLogin";
            this.chkForcePhonePasswordChangeOnNextLogin.Size = new System.Drawing.Size(248, 17);
            this.chkForcePhonePasswordChangeOnNextLogin.TabIndex = 6;
            this.chkForcePhonePasswordChangeOnNextLogin.Text = "Force phone password to change on next login";
            this.chkForcePhonePasswordChangeOnNextLogin.UseVisualStyleBackColor = true;
            // 
            // chkSetForFirstTimeEnrollment
            // 
            this.chkSetForFirstTimeEnrollment.AutoSize = true;
            this.chkSetForFirstTimeEnrollment.Location = new System.Drawing.Point(12, 91);
            this.chkSetForFirstTimeEnrollment.Name = "chkSetForFirstTimeEnrollment";
            this.chkSetForFirstTimeEnrollment.Size = new System.Drawing.Size(309, 17);
            this.chkSetForFirstTimeEnrollment.TabIndex = 7;
            this.chkSetForFirstTimeEnrollment.Text = "Set user for first time enrollment on next login from the phone";
            this.chkSetForFirstTimeEnrollment.UseVisualStyleBackColor = true;
            // 
            // txtNewWebPassword
            // 
            this.txtNewWebPassword.Enabled = false;
            this.txtNewWebPassword.Location = new System.Drawing.Point(159, 47);
            this.txtNewWebPassword.Name = "txtNewWebPassword";
            this.txtNewWebPassword.Size = new System.Drawing.Size(107, 20);
            this.txtNewWebPassword.TabIndex = 5;
            // 
            // txtNewPhonePassword
            // 
            this.txtNewPhonePassword.Location = new System.Drawing.Point(159, 26);
            this.txtNewPhonePassword.Name = "txtNewPhonePassword";
            this.txtNewPhonePassword.Size = new System.Drawing.Size(107, 20);
            this.txtNewPhonePassword.TabIndex = 3;
            // 
            // chkResetPhonePassword
            // 
            this.chkResetPhonePassword.AutoSize = true;
            this.chkResetPhonePassword.Checked = true;
            this.chkResetPhonePassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResetPhonePassword.Location = new System.Drawing.Point(12, 28);
            this.chkResetPhonePassword.Name = "chkResetPhonePassword";
            this.chkResetPhonePassword.Size = new System.Drawing.Size(150, 17);
            this.chkResetPhonePassword.TabIndex = 2;
            this.chkResetPhonePassword.Text = "Reset phone password to:";
            this.chkResetPhonePassword.UseVisualStyleBackColor = true;
            this.chkResetPhonePassword.CheckedChanged += new System.EventHandler(this.chkResetPhonePassword_CheckedChanged);
            // 
            // chkDeleteVoiceName
            // 
            this.chkDeleteVoiceName.AutoSize = true;
            this.chkDeleteVoiceName.Checked = true;
            this.chkDeleteVoiceName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDeleteVoiceName.Location = new System.Drawing.Point(12, 112);
            this.chkDeleteVoiceName.Name = "chkDeleteVoiceName";
            this.chkDeleteVoiceName.Size = new System.Drawing.Size(115, 17);
            this.chkDeleteVoiceName.TabIndex = 8;
            this.chkDeleteVoiceName.Text = "Delete voice name";
            this.chkDeleteVoiceName.UseVisualStyleBackColor = true;
            // 
            // chkDeleteCustomGreetings
            // 
            this.chkDeleteCustomGreetings.AutoSize = true;
            this.chkDeleteCustomGreetings.Checked = true;
            this.chkDeleteCustomGreetings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDeleteCustomGreetings.Location = new System.Drawing.Point(12, 133);
            this.chkDeleteCustomGreetings.Name = "chkDeleteCustomGreetings";
            this.chkDeleteCustomGreetings.Size = new System.Drawing.Size(448, 17);
            this.chkDeleteCustomGreetings.TabIndex = 9;
            this.chkDeleteCustomGreetings.Text = "Delete all custom greetings (recordings are removed and greeting is reset them to 'system')";
            this.chkDeleteCustomGreetings.UseVisualStyleBackColor = true;
            // 
            // chkDeleteAlternateExtensions
            // 
            this.chkDeleteAlternateExtensions.AutoSize = true;
            this.chkDeleteAlternateExtensions.Location = new System.Drawing.Point(12, 217);
            this.chkDeleteAlternateExtensions.Name = "chkDeleteAlternateExtensions";
            this.chkDeleteAlternateExtensions.Size = new System.Drawing.Size(383, 17);
            this.chkDeleteAlternateExtensions.TabIndex = 13;
            this.chkDeleteAlternateExtensions.Text = "Delete all alternate extensions (the primary extension will remain unchanged)";
            this.chkDeleteAlternateExtensions.UseVisualStyleBackColor = true;
            // 
            // chkDeleteAlternateContactNumbers
            // 
            this.chkDeleteAlternateContactNumbers.AutoSize = true;
            this.chkDeleteAlternateContactNumbers.Location = new System.Drawing.Point(12, 238);
            this.chkDeleteAlternateContactNumbers.Name = "chkDeleteAlternateContactNumbers";
            this.chkDeleteAlternateContactNumbers.Size = new System.Drawing.Size(544, 17);
            this.chkDeleteAlternateContactNumbers.TabIndex = 55;
            this.chkDeleteAlternateContactNumbers.Tag = "14";
            this.chkDeleteAlternateContactNumbers.Text = "Delete all alternate contact numbers - one key rules mapped to alternate contact numbers will be set to 'ignore'";
            this.chkDeleteAlternateContactNumbers.UseVisualStyleBackColor = true;
            // 
            // chkDisableNotificationDevices
            // 
            this.chkDisableNotificationDevices.AutoSize = true;
            this.chkDisableNotificationDevices.Location = new System.Drawing.Point(12, 175);
            this.chkDisableNotificationDevices.Name = "chkDisableNotificationDevices";
            this.chkDisableNotificationDevices.Size = new System.Drawing.Size(299, 17);
            this.chkDisableNotificationDevices.TabIndex = 11;
            this.chkDisableNotificationDevices.Text = "Disable all notification devices (no devices will be deleted)";
            this.chkDisableNotificationDevices.UseVisualStyleBackColor = true;
            // 
            // chkDeleteAlternateMWIs
            // 
            this.chkDeleteAlternateMWIs.AutoSize = true;
            this.chkDeleteAlternateMWIs.Location = new System.Drawing.Point(12, 196);
            this.chkDeleteAlternateMWIs.Name = "chkDeleteAlternateMWIs";
            this.chkDeleteAlternateMWIs.Size = new System.Drawing.Size(400, 17);
            this.chkDeleteAlternateMWIs.TabIndex = 12;
            this.chkDeleteAlternateMWIs.Text = "Delete all alternate MWI extensions defined (the primary MWI will remain active)";
            this.chkDeleteAlternateMWIs.UseVisualStyleBackColor = true;
            // 
            // chkResetWebPassword
            // 
            this.chkResetWebPassword.AutoSize = true;
            this.chkResetWebPassword.Location = new System.Drawing.Point(12, 49);
            this.chkResetWebPassword.Name = "chkResetWebPassword";
            this.chkResetWebPassword.Size = new System.Drawing.Size(140, 17);
            this.chkResetWebPassword.TabIndex = 4;
            this.chkResetWebPassword.Text = "Reset web password to:";
            this.chkResetWebPassword.UseVisualStyleBackColor = true;
            this.chkResetWebPassword.CheckedChanged += new System.EventHandler(this.chkResetWebPassword_CheckedChanged);
            // 
            // chkEmptyMailbox
            // 
            this.chkEmptyMailbox.AutoSize = true;
            this.chkEmptyMailbox.Checked = true;
            this.chkEmptyMailbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEmptyMailbox.Location = new System.Drawing.Point(12, 7);
            this.chkEmptyMailbox.Name = "chkEmptyMailbox";
            this.chkEmptyMailbox.Size = new System.Drawing.Size(366, 17);
            this.chkEmptyMailbox.TabIndex = 1;
            this.chkEmptyMailbox.Text = "Empty mailbox of all messages (clears addressing priority list data as well)";
            this.chkEmptyMailbox.UseVisualStyleBackColor = true;
            // 
            // Page2b_SelectResetOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(735, 452);
            this.Controls.Add(this.Panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Page2b_SelectResetOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Activated += new System.EventHandler(this.Page2b_SelectResetOptions_Activated);
            this.Load += new System.EventHandler(this.Page2b_SelectResetOptions_Load);
            this.Controls.SetChildIndex(this.Panel1, 0);
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
