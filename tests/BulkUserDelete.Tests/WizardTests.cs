/*
 * Tests the wizard end to end through the Wizard helper: they log in, set controls and read values
 * with Wizard.Run, press buttons with Wizard.Click, check the text in Wizard.LastMessage and queue
 * dialog answers in Wizard.Answers. Most tests call Wizard.Login first, because the pages are only
 * reached after a successful login. The pages are shared Default instances that keep their state
 * between tests. So a test that changes page 1's choice sets it back to delete, and a test that
 * shows a page hides it again.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BulkUserDelete.Tests
{
    // The start of the program: login, page 1's routes, the wizard's buttons, reset and report options.
    public class WizardTests
    {
        [Fact]
        public void LoginOpensPageOneAndRefusesAWrongPasswordOrAnEmptyField()
        {
            // The three attempts run in order on the same login form: a wrong password, then a
            // server name of one space, which is refused like an empty one, then the default good
            // login.
            Wizard.Login(pPassword: "wrong");
            Assert.Contains("failed", Wizard.LastMessage);
            Assert.True(Wizard.Run(() => frmRemoteLogin.Default.Visible && !Page1_MainForm.Default.Visible));

            Wizard.Login(pServerName: " ");
            Assert.Contains("You must enter the server name", Wizard.LastMessage);
            Assert.True(Wizard.Run(() => frmRemoteLogin.Default.Visible));

            Wizard.Login();
            Assert.True(Wizard.Run(() => Page1_MainForm.Default.Visible && !frmRemoteLogin.Default.Visible));
            Assert.Equal("12.5.1.11900-69", GlobalItems.CurrentConnectionServer.UnityVersionString);
        }

        [Fact]
        public void PageOneRoutesDeleteAndReportToPageTwoAndResetToPageTwoB()
        {
            Wizard.Login();
            // a page 1 as the program starts it; the shared one keeps the choice of the tests before
            Assert.True(Wizard.Run(() => { using (var fresh = new Page1_MainForm()) return fresh.radioDeleteUsersWithMailboxes.Checked; }));
            // Set explicitly, because the shared page 1 may still hold another test's choice.
            Wizard.Run(() => Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked = true);
            Wizard.Click(Page1_MainForm.Default.buttonNext);
            Assert.True(Wizard.Run(() => Page2_ChooseReplacementUser.Default.Visible && !Page1_MainForm.Default.Visible));
            Assert.Equal("Delete Users with Mailboxes", Wizard.Run(() => Page2_ChooseReplacementUser.Default.labelTitle.Text));

            Wizard.Click(Page2_ChooseReplacementUser.Default.buttonPrevious);
            Wizard.Run(() => Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked = true);
            Wizard.Click(Page1_MainForm.Default.buttonNext);
            Assert.Equal("Generate User Dependency Report", Wizard.Run(() => Page2_ChooseReplacementUser.Default.labelTitle.Text));

            Wizard.Click(Page2_ChooseReplacementUser.Default.buttonPrevious);
            Wizard.Run(() => Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked = true);
            Wizard.Click(Page1_MainForm.Default.buttonNext);
            Assert.True(Wizard.Run(() => Page2b_SelectResetOptions.Default.Visible && !Page1_MainForm.Default.Visible));
            // Put back the delete route so later tests start from the same choice as a fresh page.
            Wizard.Run(() => Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked = true);
        }

        [Fact]
        public void HelpShowsTheCsvFormatAndExitAsksFirst()
        {
            Wizard.Login();
            Wizard.Click(Page1_MainForm.Default.buttonHelp);
            Assert.Contains("ALIAS", Wizard.LastMessage);
            Assert.Contains("EXTENSION", Wizard.LastMessage);

            // The queued No answers the exit confirmation, so the program stays on page 1 instead
            // of closing.
            Wizard.Answers.Enqueue(DialogResult.No);
            Wizard.Click(Page1_MainForm.Default.buttonExit);
            Assert.Contains("exit", Wizard.LastMessage);
            Assert.True(Wizard.Run(() => Page1_MainForm.Default.Visible));
        }

        [Fact]
        public void ResetOptionsAreCheckedThenSavedForTheNextStart()
        {
            Wizard.Login();
            Wizard.Run(() => Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked = true);
            Wizard.Click(Page1_MainForm.Default.buttonNext);
            // Page 1 is reset once page 2b is open, so the shared page does not keep the reset
            // route for other tests.
            Wizard.Run(() => Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked = true);
            Page2b_SelectResetOptions page = Page2b_SelectResetOptions.Default;

            // Each click tests one rule in turn: an empty phone password, a phone password with a
            // letter, and a web password of only a space.
            Wizard.Run(() => { page.chkResetPhonePassword.Checked = true; page.txtNewPhonePassword.Text = ""; });
            Wizard.Click(page.buttonNext);
            Assert.Contains("valid phone password", Wizard.LastMessage);
            Wizard.Run(() => page.txtNewPhonePassword.Text = "12a4");
            Wizard.Click(page.buttonNext);
            Assert.Contains("only numbers", Wizard.LastMessage);
            Wizard.Run(() => { page.txtNewPhonePassword.Text = "24680"; page.chkResetWebPassword.Checked = true; page.txtNewWebPassword.Text = " "; });
            Wizard.Click(page.buttonNext);
            Assert.Contains("valid web password", Wizard.LastMessage);
            Wizard.Run(() =>
            {
                // Clears every checkbox in Panel1 so that no action is chosen and the at least one
                // action rule is reached.
                foreach (CheckBox option in page.Panel1.Controls.OfType<CheckBox>())
                {
                    option.Checked = false;
                }
            });
            Wizard.Click(page.buttonNext);
            Assert.Contains("at least one action", Wizard.LastMessage);
            Assert.True(Wizard.Run(() => page.Visible));

            // A valid set: the web reset was unchecked by the loop, so its blank password no
            // longer blocks Next, and 24680 is all digits.
            Wizard.Run(() => { page.chkDeleteAlternateNames.Checked = true; page.chkResetPhonePassword.Checked = true; page.txtNewPhonePassword.Text = "24680"; });
            Wizard.Click(page.buttonNext);
            Assert.True(Wizard.Run(() => Page4_SelectUsers.Default.Visible && !page.Visible));

            // the next start: the settings read back from where they were saved, on a new page
            Properties.Settings.Default.Reload();
            Wizard.Run(() =>
            {
                using (var nextStart = new Page2b_SelectResetOptions())
                {
                    // The controls are read only after Show, when the page is expected to have
                    // filled them from the settings.
                    nextStart.Show();
                    Assert.True(nextStart.chkDeleteAlternateNames.Checked);
                    // Empty mailbox was unchecked by the loop before the save, so it comes back
                    // unchecked.
                    Assert.False(nextStart.chkEmptyMailbox.Checked);
                    Assert.Equal("24680", nextStart.txtNewPhonePassword.Text);
                    nextStart.Hide();
                }
            });
        }

        [Fact]
        public void ReportOptionsRefuseNextWithoutAFileUnlessNoReportIsChosen()
        {
            Page3_SelectReportOptions page = Page3_SelectReportOptions.Default;
            Wizard.Run(() => { page.Show(); page.textReportFilePath.Text = ""; page.checkDontGenerateADependencyReport.Checked = false; });
            Wizard.Run(() => Wizard.Settle(page));
            // With no file path and a report wanted, bOKToProceed returns false and asks for a
            // file location.
            Assert.False(Wizard.Run(() => page.bOKToProceed()));
            Assert.Contains("select a file location", Wizard.LastMessage);

            Wizard.Run(() => page.checkDontGenerateADependencyReport.Checked = true);
            // Choosing no report makes the empty path acceptable and leaves Next enabled.
            Assert.True(Wizard.Run(() => page.bOKToProceed() && page.buttonNext.Enabled));
            Wizard.Run(() => { page.checkDontGenerateADependencyReport.Checked = false; page.textReportFilePath.Text = "/tmp/report.html"; });
            Assert.True(Wizard.Run(() => page.bOKToProceed()));
            // Hidden again so the shared page is not left showing for other tests.
            Wizard.Run(() => page.Hide());
        }
    }
}
