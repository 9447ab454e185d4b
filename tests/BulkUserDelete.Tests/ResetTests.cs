/*
 * Tests of page 5's reset. DeleteAndReportTests.PreparePage5 gets a reset ready with the given
 * aliases checked. ChooseOptions then sets the reset options on page 2b, and
 * DeleteAndReportTests.Go gets the message box answers and returns the progress text. Each test
 * then queries the directory database (and "unitymbxdb1" for mailbox contents) with Wizard.Scalar.
 * It checks that each chosen option changed jdoe's rows and that unchecked users, and options left
 * off, kept theirs.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BulkUserDelete.Tests
{
    // Page 5's reset of the checked users with the options of page 2b, in the directory and the mailbox store.
    public class ResetTests
    {
        /// <summary>
        /// jdoe's user object id in the sample data; the queries below filter on it.
        /// </summary>
        private const string Jdoe = "u0000000-0000-0000-0000-000000000003";
        /// <summary>
        /// The object id of jdoe's call handler, used to filter menu entries and greetings.
        /// </summary>
        private const string JdoeHandler = "h0000000-0000-0000-0000-000000000003";

        // Chooses the reset options on page 2b (after it loaded the saved ones): these, and no other.
        private static void ChooseOptions(params string[] pOptions)
        {
            Wizard.Run(() =>
            {
                Page2b_SelectResetOptions page = Page2b_SelectResetOptions.Default;
                page.Show();
                foreach (CheckBox option in page.Panel1.Controls.OfType<CheckBox>())
                {
                    option.Checked = pOptions.Contains(option.Name);
                }
                page.txtNewPhonePassword.Text = "86420";
                page.txtNewWebPassword.Text = "NewWebPass9";
                page.Hide();
            });
        }

        /// <summary>
        /// Prefixes "SELECT count(*) FROM ", so pSql holds the table and its WHERE clause. The
        /// count comes back as a string, and the directory database is the default.
        /// </summary>
        private static string Count(string pSql, string pDatabase = "unitydirdb") => Wizard.Scalar("SELECT count(*) FROM " + pSql, pDatabase);

        [Fact]
        public void ResetDoesEachChosenOptionToTheCheckedUsersOnly()
        {
            DeleteAndReportTests.PreparePage5("reset", new[] { "jdoe", "pparker" });
            // Every check box name in Panel1 is passed, so all options are on.
            ChooseOptions(Page2b_SelectResetOptions.Default.Panel1.Controls.OfType<CheckBox>().Select(oOption => oOption.Name).ToArray());
            string progress = DeleteAndReportTests.Go(DialogResult.OK);

            Assert.Equal("0", Count("tbl_menuentry WHERE callhandlerobjectid = '" + JdoeHandler + "' AND action = 7"));
            Assert.Equal("0", Count("tbl_menuentry WHERE callhandlerobjectid = '" + JdoeHandler + "' AND touchtonekey IN ('1', '2') AND action <> 0"));
            Assert.Equal("0", Count("tbl_alternatecontactnumber"));
            // Only 1002 is left among jdoe's access ids, which matches pparker's "No alternate
            // extensions found" message.
            Assert.Equal("1002", Wizard.Scalar("SELECT string_agg(dtmfaccessid, ',') FROM tbl_dtmfaccessid WHERE parent_subscriberobjectid = '" + Jdoe + "'"));
            // One MWI is left, where AnOptionLeftOffChangesNothing finds three untouched.
            Assert.Equal("MWI-1", Wizard.Scalar("SELECT string_agg(displayname, ',') FROM tbl_notificationmwi WHERE subscriberobjectid = '" + Jdoe + "'"));
            Assert.Equal("0", Count("tbl_alternatename WHERE userobjectid = '" + Jdoe + "'"));
            Assert.Equal("0", Count("tbl_greeting WHERE callhandlerobjectid = '" + JdoeHandler + "' AND playwhat = 1"));
            Assert.Equal("0", Count("tbl_greetingstreamfile WHERE callhandlerobjectid = '" + JdoeHandler + "'"));
            Assert.Equal("0", Count("tbl_streamfile WHERE filename LIKE 'jdoe%'"));
            // Only the Error and Standard greetings stay unexpired, out of seven unexpired when
            // the greeting option is off.
            Assert.Equal("Error,Standard", Wizard.Scalar("SELECT string_agg(greetingtype, ',' ORDER BY greetingtype) FROM tbl_greeting WHERE callhandlerobjectid = '" + JdoeHandler + "' AND expired = 0"));
            // The voice name is emptied; it is "jdoe_voicename.wav" when this option is off.
            Assert.Equal("", Wizard.Scalar("SELECT voicename FROM tbl_user WHERE objectid = '" + Jdoe + "'"));
            // All five notification devices remain, none of them active.
            Assert.Equal("5,0", Wizard.Scalar("SELECT count(*) || ',' || sum(active) FROM tbl_notificationdevice WHERE subscriberobjectid = '" + Jdoe + "'"));
            Assert.Equal("0", Count("tbl_folderitem WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000003'", "unitymbxdb1"));
            Assert.Equal("0", Wizard.Scalar("SELECT unseenvoicecnt + seenvoicecnt + nonnotifiedcnt FROM tbl_folder WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000003'", "unitymbxdb1"));
            Assert.Equal("1", Count("tbl_notifyq WHERE subscriberobjectid = '" + Jdoe + "'"));
            // The new phone password is stored with the must-change flag set, where the untouched
            // value reads "12345,0".
            Assert.Equal("86420,1", Wizard.Scalar("SELECT credentials || ',' || credmustchange FROM tbl_credential WHERE userobjectid = '" + Jdoe + "' AND credentialtype = 4"));
            Assert.Equal("NewWebPass9", Wizard.Scalar("SELECT credentials FROM tbl_credential WHERE userobjectid = '" + Jdoe + "' AND credentialtype = 3"));
            Assert.Equal("0", Wizard.Scalar("SELECT isvmenrolled FROM vw_subscriber WHERE objectid = '" + Jdoe + "'"));
            Assert.Equal("0", Count("tbl_personalgroup WHERE userobjectid = '" + Jdoe + "'"));

            // bwayne was not checked
            Assert.Equal("2", Count("tbl_notificationmwi WHERE subscriberobjectid = 'u0000000-0000-0000-0000-000000000004'"));
            Assert.Equal("2", Count("tbl_folderitem WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000004'", "unitymbxdb1"));
            Assert.Equal("1", Count("tbl_personalgroup WHERE userobjectid = 'u0000000-0000-0000-0000-000000000004'"));

            // pparker has nothing to reset
            string pparker = progress.Substring(progress.IndexOf("Alias=pparker", System.StringComparison.Ordinal));
            foreach (string nothing in new[] { "No alternate contact numbers stored", "No alternate extensions found", "No alternate MWIs found", "No alternate names found",
                                               "No greetings set to play custom recording", "User does not have a voice name", "No active notification devices found",
                                               "This user has an empty mailbox.", "No lists found" })
            {
                Assert.Contains(nothing, pparker);
            }
            // No step of either user may have logged an error.
            Assert.DoesNotContain("(error)", progress);
            Assert.Contains("Completed resetting process", progress);
        }

        [Fact]
        public void AnOptionLeftOffChangesNothing()
        {
            DeleteAndReportTests.PreparePage5("reset", new[] { "jdoe" });
            // Only alternate names are reset. Each later check matches the sample data as it was
            // before the run.
            ChooseOptions("chkDeleteAlternateNames");
            DeleteAndReportTests.Go(DialogResult.OK);

            Assert.Equal("0", Count("tbl_alternatename WHERE userobjectid = '" + Jdoe + "'"));
            Assert.Equal("3", Count("tbl_notificationmwi WHERE subscriberobjectid = '" + Jdoe + "'"));
            Assert.Equal("3", Count("tbl_folderitem WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000003'", "unitymbxdb1"));
            Assert.Equal("jdoe_voicename.wav", Wizard.Scalar("SELECT voicename FROM tbl_user WHERE objectid = '" + Jdoe + "'"));
            Assert.Equal("12345,0", Wizard.Scalar("SELECT credentials || ',' || credmustchange FROM tbl_credential WHERE userobjectid = '" + Jdoe + "' AND credentialtype = 4"));
            Assert.Equal("2", Count("tbl_greeting WHERE callhandlerobjectid = '" + JdoeHandler + "' AND playwhat = 1"));
            Assert.Equal("7", Count("tbl_greeting WHERE callhandlerobjectid = '" + JdoeHandler + "' AND expired = 0"));
        }

        [Fact]
        public void CancelAsksAndStopsTheResetOnlyOnYes()
        {
            DeleteAndReportTests.PreparePage5("reset", new[] { "bwayne", "jdoe" });
            ChooseOptions("chkDeleteAlternateNames", "chkDeletePrivateLists");
            // With bCanceled set before the run, the reset asks whether to stop. Go's second
            // answer, No, lets the run go on.
            Wizard.Run(() => Page5_Execute.Default.bCanceled = true);
            string progress = DeleteAndReportTests.Go(DialogResult.OK, DialogResult.No);
            // The stop question is the second-to-last message, just before the message that closes
            // the run.
            Assert.Contains("Are you sure you want to stop the bulk reset", Wizard.Messages[Wizard.Messages.Count - 2]);
            Assert.Contains("Completed resetting process", progress);
            // jdoe's private lists are gone, so the run reached the end after the No.
            Assert.Equal("0", Count("tbl_personalgroup WHERE userobjectid = '" + Jdoe + "'"));

            DeleteAndReportTests.PreparePage5("reset", new[] { "bwayne", "jdoe" });
            Wizard.Run(() => Page5_Execute.Default.bCanceled = true);
            // Yes stops the run, which then leaves both jdoe's two alternate names and bwayne's
            // list in place.
            progress = DeleteAndReportTests.Go(DialogResult.OK, DialogResult.Yes);
            Assert.Contains("User aborted the bulk reset operation", progress);
            Assert.Equal("2", Count("tbl_alternatename WHERE userobjectid = '" + Jdoe + "'"));
            Assert.Equal("1", Count("tbl_personalgroup WHERE userobjectid = 'u0000000-0000-0000-0000-000000000004'"));
        }
    }
}
