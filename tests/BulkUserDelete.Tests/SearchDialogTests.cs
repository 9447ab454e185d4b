/*
 * Tests of the object search dialog as pages 2 and 4 open it. ChooseInDialog sets
 * Wizard.OnSearchDialog, which Wizard calls when a search dialog shows. It stays set until
 * replaced, and Wizard runs it once for each dialog. The page 2 tests check that the replacement
 * user chosen is saved for each server name; a fresh page 2 instance reads it back. The page 4
 * tests check that each object selection is refused until an object is chosen in the dialog.
 */
using System.Data;
using Xunit;

namespace BulkUserDelete.Tests
{
    // The search dialog as pages 2 and 4 open it: the replacement user, and the object selections of page 4.
    public class SearchDialogTests
    {
        private static Page2_ChooseReplacementUser Page2 => Page2_ChooseReplacementUser.Default;
        private static Page4_SelectUsers Page4 => Page4_SelectUsers.Default;

        // The dialog's user searches for the text and takes the first object found.
        private static void ChooseInDialog(string pSearchText)
        {
            // Wizard calls this outside its timer tick, so the timer can still answer message
            // boxes the search opens.
            Wizard.OnSearchDialog = oDialog =>
            {
                oDialog.textSearch.Text = pSearchText;
                oDialog.buttonSearch.PerformClick();
                oDialog.buttonOK.PerformClick();
            };
        }

        /// <summary>
        /// Logs in to the named server, goes to page 2 with delete chosen, picks the user through
        /// the dialog and moves on to page 3.
        /// </summary>
        private static void ChooseReplacementUser(string pServerName, string pAlias)
        {
            Wizard.Login(pServerName);
            Wizard.Run(() => Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked = true);
            Wizard.Click(Page1_MainForm.Default.buttonNext);
            ChooseInDialog(pAlias);
            Wizard.Click(Page2.buttonFindSubscriber);
            Wizard.Click(Page2.buttonNext);
        }

        // What page 2 shows by itself on the next start of the program for that server.
        private static string ReplacementShownOnNextStart(string pServerName)
        {
            Wizard.Login(pServerName);
            return Wizard.Run(() =>
            {
                using (var nextStart = new Page2_ChooseReplacementUser())
                {
                    nextStart.Show();
                    // Waits for the new page to become active, so its startup has filled the text
                    // boxes before they are read.
                    Wizard.Settle(nextStart);
                    string shown = nextStart.textReplacementObjectAlias.Text + "," + nextStart.textReplacementObjectDisplayNAme.Text + "," +
                                   nextStart.textReplacementObjectExtension.Text;
                    nextStart.Hide();
                    return shown;
                }
            });
        }

        [Fact]
        public void PageTwoSavesTheChosenReplacementUserForEachServer()
        {
            Wizard.Login();
            Wizard.Run(() => Page2.textReplacementObjectID.Text = "");
            Wizard.Run(() => Page2.Show());
            Wizard.Run(() => Wizard.Settle(Page2));
            // Cleared again after the page settles, since showing it may fill the id from the
            // saved choice.
            Wizard.Run(() => Page2.textReplacementObjectID.Text = "");
            Assert.False(Wizard.Run(() => Page2.bOKToProceed()));
            Assert.Contains("You must select a user to act as a replacement", Wizard.LastMessage);

            ChooseReplacementUser("localhost", "replacement");
            Assert.Equal("replacement,Replacement Mailbox,1000", Wizard.Run(() => Page2.textReplacementObjectAlias.Text + "," +
                                                                                    Page2.textReplacementObjectDisplayNAme.Text + "," +
                                                                                    Page2.textReplacementObjectExtension.Text));
            Assert.True(Wizard.Run(() => Page3_SelectReportOptions.Default.Visible && !Page2.Visible));

            ChooseReplacementUser("127.0.0.1", "pparker");
            Assert.Equal("replacement,Replacement Mailbox,1000", ReplacementShownOnNextStart("localhost"));
            Assert.Equal("pparker,Peter Parker,1006", ReplacementShownOnNextStart("127.0.0.1"));
            // Restores the replacement id that Page4Tests puts on page 2.
            Wizard.Run(() => Page2.textReplacementObjectID.Text = "u0000000-0000-0000-0000-000000000002");
        }

        [Theory]
        [InlineData("Users in this class of service", "executive", "You must first select a class of service", "bwayne,hpotts,tstark")]
        [InlineData("Users in this public distribution list", "executives", "You must first select a public distribution list", "bwayne,hpotts,tstark")]
        [InlineData("Users associated with this phone system", "branch", "You must first select a phone system", "bbanner,nromanoff,srogers")]
        [InlineData("Users associated with this search partition", "branch", "You must first select a partition", "bbanner,nromanoff,srogers")]
        public void PageFourSelectionsAddTheUsersOfTheChosenObject(string pSelection, string pSearchText, string pRefusal, string pUsers)
        {
            Page4Tests.OpenPage4();
            // Add clears textGeneric, so no object is chosen yet and the selection is refused.
            Page4Tests.Add(pSelection);
            Assert.Contains(pRefusal, Wizard.LastMessage);

            ChooseInDialog(pSearchText);
            Wizard.Click(Page4.buttonSelect);
            // The page shows the chosen object's name; case is ignored by lowering the page's
            // text.
            Assert.Contains(pSearchText, Wizard.Run(() => Page4.textGeneric.Text.ToLower()));
            // The button is clicked directly because Add would clear the chosen object.
            Wizard.Click(Page4.buttonAddUsersToGrid);
            Assert.Equal(pUsers, string.Join(",", Page4Tests.GridAliases()));
        }

        [Fact]
        public void ASearchThatFindsNothingSaysSoAndCancelChangesNothing()
        {
            Page4Tests.OpenPage4();
            // Index 0 is selected first, so the class of service item counts as a new choice even
            // if it was already selected.
            Wizard.Run(() => { Page4.comboSubscriberSelectionType.SelectedIndex = 0; Page4.comboSubscriberSelectionType.SelectedItem = "Users in this class of service"; });
            bool stayedOpen = false;
            int found = -1;
            Wizard.OnSearchDialog = oDialog =>
            {
                oDialog.textSearch.Text = "no such class";
                oDialog.buttonSearch.PerformClick();
                // Both are read while the dialog is open: it stays up after the empty search, and
                // its result table has no rows.
                stayedOpen = oDialog.Visible;
                found = ((DataTable)oDialog.gridResults.DataSource).Rows.Count;
                oDialog.buttonCancel.PerformClick();
            };
            Wizard.Click(Page4.buttonSelect);
            Assert.Contains("No objects found", Wizard.LastMessage);
            Assert.True(stayedOpen);
            Assert.Equal(0, found);
            // Cancel leaves both the object id and its name empty on page 4.
            Assert.Equal("", Wizard.Run(() => Page4.textObjectID.Text + Page4.textGeneric.Text));
        }
    }
}
