/*
 * Tests of the page where users are chosen for the run. OpenPage4 reloads the sample data, logs
 * in, sets page 1's operation and page 2's replacement user, then shows page 4 directly. Add sets
 * one selection's fields, clicks the add button and returns the grid's aliases. GridAliases and
 * CheckUsers read and set each row's "selected" cell. Every touch of a form goes through
 * Wizard.Run on the forms thread, and message box texts are read back from Wizard.LastMessage,
 * since Wizard answers each box itself.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BulkUserDelete.Tests
{
    // Page 4: the user selections that fill the grid, the grid's checks, and the CSV import.
    public class Page4Tests
    {
        /// <summary>
        /// Object id of the sample replacement user, put in page 2's text box so that page 4's run
        /// has a replacement chosen.
        /// </summary>
        private const string ReplacementUserId = "u0000000-0000-0000-0000-000000000002";
        /// <summary>
        /// The page's default instance is shared by all tests, so its fields keep what an earlier
        /// test left in them.
        /// </summary>
        private static Page4_SelectUsers Page => Page4_SelectUsers.Default;

        // Opens page 4 for a delete (or a "report" or "reset") on the sample data, with the sample replacement user chosen on page 2.
        internal static void OpenPage4(string pOperation = "delete")
        {
            // Reloading drops the program's connection, so the login must follow it.
            Wizard.ReloadServer();
            Wizard.Login();
            Wizard.Run(() =>
            {
                // Exactly one radio button is set when the operation is "delete", "report" or
                // "reset"; any other value leaves all three unchecked.
                Page1_MainForm.Default.radioDeleteUsersWithMailboxes.Checked = pOperation == "delete";
                Page1_MainForm.Default.radioReportUsersWithMailboxes.Checked = pOperation == "report";
                Page1_MainForm.Default.radioResetUsersWithMailboxes.Checked = pOperation == "reset";
                Page2_ChooseReplacementUser.Default.textReplacementObjectID.Text = ReplacementUserId;
                // Page 1 is hidden and page 4 shown straight away, without going through pages 2
                // and 3.
                Page1_MainForm.Default.Hide();
                Page.Show();
            });
            // Waits until page 4 is the active form, so its startup handlers have run before a
            // test touches it.
            Wizard.Run(() => Wizard.Settle(Page));
        }

        /// <summary>
        /// Every field not given is set to "", so nothing an earlier Add typed carries over; for
        /// the CSV selection pGeneric holds the file's path.
        /// </summary>
        internal static string[] Add(string pSelection, string pGeneric = "", string pLow = "", string pHigh = "")
        {
            Wizard.Run(() =>
            {
                Page.comboSubscriberSelectionType.SelectedItem = pSelection;
                Page.textGeneric.Text = pGeneric;
                Page.textExtLow.Text = pLow;
                Page.textExtHigh.Text = pHigh;
            });
            // Click answers the message boxes the button opens (Cancel unless answers are queued)
            // and keeps their texts in Wizard.Messages.
            Wizard.Click(Page.buttonAddUsersToGrid);
            return GridAliases();
        }

        // Checks the users with these aliases in the grid, as clicks on their check cells do.
        internal static void CheckUsers(params string[] pAliases)
        {
            Wizard.Run(() =>
            {
                foreach (DataGridViewRow row in Page.ConnectionRecordsDataGrid.Rows)
                {
                    // Sets every row, so rows whose alias is not named end up unchecked.
                    row.Cells["selected"].Value = pAliases.Contains(row.Cells["Alias"].Value.ToString());
                }
            });
        }

        /// <summary>
        /// Returns the aliases sorted, so that tests can compare them with fixed arrays; with
        /// pCheckedOnly, a row counts only if its "selected" value equals true.
        /// </summary>
        internal static string[] GridAliases(bool pCheckedOnly = false)
        {
            return Wizard.Run(() => Page.ConnectionRecordsDataGrid.Rows.Cast<DataGridViewRow>()
                                        .Where(oRow => !pCheckedOnly || oRow.Cells["selected"].Value.Equals(true))
                                        .Select(oRow => oRow.Cells["Alias"].Value.ToString()).OrderBy(oAlias => oAlias).ToArray());
        }

        /// <summary>
        /// Calls the grid's non-public OnCellClick or OnCellDoubleClick through reflection, with
        /// column 0 and the given row, as a real click would.
        /// </summary>
        private static void RaiseGridEvent(string pMethod, int pRow)
        {
            Wizard.Run(() => typeof(DataGridView).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance)
                                                 .Invoke(Page.ConnectionRecordsDataGrid, new object[] { new DataGridViewCellEventArgs(0, pRow) }));
        }

        [Fact]
        public void SelectionsFillTheGridWithExactlyTheUsersTheyName()
        {
            OpenPage4();
            Assert.Equal(new[] { "bbanner", "bwayne", "ckent", "dprince", "hpotts", "jdoe", "nromanoff", "pparker", "srogers", "tstark" }, Add("All Users"));
            Assert.Equal("Users in grid: 10", Wizard.Run(() => Page.lblRowsInGrid.Text));
            // The grid is replaced and not added to: the ten users from "All Users" give way to
            // two.
            Assert.Equal(new[] { "ckent", "dprince" }, Add("All Inactive LDAP Users"));
            // Both ends of the range count: 1002 to 1004 yields three users.
            Assert.Equal(new[] { "bwayne", "ckent", "jdoe" }, Add("Users in this extension range", pLow: "1002", pHigh: "1004"));
            // "BRUCE" finds both Bruce users, so the display name search ignores case.
            Assert.Equal(new[] { "bbanner", "bwayne" }, Add("Users with this string in their display name", "BRUCE"));
            Assert.Equal("Users in grid: 2", Wizard.Run(() => Page.lblRowsInGrid.Text));

            // A search that finds no one empties the grid as well as saying so.
            Add("Users with this string in their display name", "nobody by that name");
            Assert.Contains("No user found", Wizard.LastMessage);
            Assert.Equal("Users in grid: 0", Wizard.Run(() => Page.lblRowsInGrid.Text));

            // undeletable users show only when resetting
            OpenPage4("reset");
            string[] aliases = Add("All Users");
            Assert.Contains("operator", aliases);
            Assert.Contains("undeliverablemessagesmailbox", aliases);
            Assert.DoesNotContain("replacement", aliases);
        }

        [Fact]
        public void ExtensionRangeRefusesAnEmptyNonNumericOrReversedRange()
        {
            OpenPage4();
            Add("Users in this extension range", pLow: "", pHigh: "1004");
            Assert.Contains("number for the low extension", Wizard.LastMessage);
            Add("Users in this extension range", pLow: "1002", pHigh: "");
            Assert.Contains("number for the high extension", Wizard.LastMessage);
            Add("Users in this extension range", pLow: "10x2", pHigh: "1004");
            Assert.Contains("Only numbers are allowed for the low", Wizard.LastMessage);
            Add("Users in this extension range", pLow: "1002", pHigh: "abc");
            Assert.Contains("Only numbers are allowed for the high", Wizard.LastMessage);
            // A low extension above the high one is refused.
            Add("Users in this extension range", pLow: "1004", pHigh: "1002");
            Assert.Contains("must be lower than the high", Wizard.LastMessage);
        }

        [Fact]
        public void GridChecksToggleAndNextNeedsACheckedUser()
        {
            OpenPage4();
            Add("Users in this extension range", pLow: "1002", pHigh: "1004");
            // Users added by this selection start unchecked.
            Assert.Empty(GridAliases(pCheckedOnly: true));
            Wizard.Click(Page.buttonNext);
            Assert.Contains("at least one user to delete", Wizard.LastMessage);
            // Next is refused while nothing is checked, and page 4 stays visible.
            Assert.True(Wizard.Run(() => Page.Visible));

            RaiseGridEvent("OnCellClick", 0);
            // Single click on row 0 and double click on row 1 both check their row.
            RaiseGridEvent("OnCellDoubleClick", 1);
            Assert.Equal(2, GridAliases(pCheckedOnly: true).Length);
            // A second double click on the same row unchecks it again.
            RaiseGridEvent("OnCellDoubleClick", 1);
            Assert.Single(GridAliases(pCheckedOnly: true));

            // The select-all box checks all three rows, and clearing it unchecks them all.
            Wizard.Run(() => Page.checkSelectAll.Checked = true);
            Assert.Equal(3, GridAliases(pCheckedOnly: true).Length);
            Wizard.Run(() => Page.checkSelectAll.Checked = false);
            Assert.Empty(GridAliases(pCheckedOnly: true));

            RaiseGridEvent("OnCellClick", 2);
            Wizard.Click(Page.buttonNext);
            Assert.True(Wizard.Run(() => Page5_Execute.Default.Visible && !Page.Visible));
            // Page 5 is hidden so that later tests do not start with it still on screen.
            Wizard.Run(() => Page5_Execute.Default.Hide());
        }

        [Fact]
        public void CsvFileAddsTheMatchingUsersAndLogsTheRowsThatFail()
        {
            OpenPage4();
            string folder = Path.Combine(Path.GetTempPath(), "bud-csv-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string csv = Path.Combine(folder, "users.csv");
            // Header names are matched whatever their case. Of the seven data rows, Nobody, Two
            // users, the quoted Bruce row and Short row fail. The other three rows are good, yet
            // they name only jdoe and bwayne.
            File.WriteAllText(csv, "Name,ALIAS,Extension\n" +
                                   "Jane,jdoe,\n" +
                                   "Bruce,,1003\n" +
                                   "Jane again,,51002\n" +
                                   "Nobody,nobody,\n" +
                                   "Two users,jdoe,1003\n" +
                                   "\"Bru\"ce,bwayne,1003\n" +
                                   "Short row\n");
            string[] aliases = Add("Users in this CSV file", csv);
            Assert.Equal(new[] { "bwayne", "jdoe" }, aliases);
            // Users from a CSV file are added already checked, unlike those from the extension
            // range.
            Assert.Equal(aliases, GridAliases(pCheckedOnly: true));
            Assert.Contains("3 good rows", Wizard.LastMessage);
            Assert.Contains("4 rows that were malformed", Wizard.LastMessage);
            // Exactly one failure log is expected, written in the CSV file's own folder.
            string failureLog = Directory.GetFiles(folder, "PARSING_FAILURES*").Single();
            string failures = File.ReadAllText(failureLog);
            Assert.Contains("No match found", failures);
            Assert.Contains("More than one match found", failures);
            Assert.Contains("Invalid column count", failures);
            // A failed line is logged as a CSV field, its quotes doubled, followed by the reason.
            Assert.Contains("\"\"\"Bru\"\"ce,bwayne,1003\",\"Invalid line format\"", failures);

            File.Delete(failureLog);
            File.WriteAllText(csv, "EXTENSION\n1006\n");
            Assert.Equal(new[] { "pparker" }, Add("Users in this CSV file", csv));
            // A file that parses with no failures writes no log.
            Assert.Empty(Directory.GetFiles(folder, "PARSING_FAILURES*"));

            File.WriteAllText(csv, "");
            Add("Users in this CSV file", csv);
            // An empty file is refused as a whole.
            Assert.Contains("Invalid CSV file format", Wizard.LastMessage);
            File.WriteAllText(csv, "Name,Phone\nJane,1002\n");
            Add("Users in this CSV file", csv);
            Assert.Contains("No ALIAS or EXTENSION column", Wizard.LastMessage);
            Directory.Delete(folder, true);
        }
    }
}
