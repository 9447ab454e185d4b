using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BulkUserDelete.Tests
{
    // Page 5 as the wizard reaches it: the dependency report (HTML, CSV) and the delete of users.
    public class DeleteAndReportTests
    {
        private const string BwayneId = "u0000000-0000-0000-0000-000000000004";
        /// <summary>
        /// After the delete, the call action and the direct routing rule that led to a deleted user
        /// point at this handler instead.
        /// </summary>
        private const string ReplacementHandlerId = "h0000000-0000-0000-0000-000000000002";
        private static Page5_Execute Page5 => Page5_Execute.Default;

        static DeleteAndReportTests()
        {
            // the report's files are looked for beside the program that runs, here the test host
            string hostFolder = Path.GetDirectoryName(Application.ExecutablePath);
            foreach (string file in new[] { "DependencyReport_empty.mdb", "ReportTemplate.htm" })
            {
                // Overwrite is on, so a later run that finds the copies already there does not
                // throw.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(hostFolder, file), true);
            }
        }

        // Opens page 5 on the users checked on page 4, with the report to be written to pReportFile (none if null).
        internal static void PreparePage5(string pOperation, string[] pAliases, string pReportFile = null, bool pCsv = false)
        {
            Page4Tests.OpenPage4(pOperation);
            Wizard.Run(() =>
            {
                Page3_SelectReportOptions.Default.radioGenerateCSVReport.Checked = pCsv;
                Page3_SelectReportOptions.Default.radioGenerateHTMLReport.Checked = !pCsv;
                // The report check box follows pReportFile alone: a null path means no report, and
                // the path box is then left empty.
                Page3_SelectReportOptions.Default.checkDontGenerateADependencyReport.Checked = pReportFile == null;
                Page3_SelectReportOptions.Default.textReportFilePath.Text = pReportFile ?? "";
            });
            // The grid is filled with every user, and then only pAliases are checked, so page 5
            // works on those users alone.
            Page4Tests.Add("All Users");
            Page4Tests.CheckUsers(pAliases);
            Wizard.Click(Page4_SelectUsers.Default.buttonNext);
            // Next must reach page 5 here, so a refusal on page 4 fails this helper instead of a
            // later assertion.
            Assert.True(Wizard.Run(() => Page5.Visible));
        }

        // Runs page 5, answering its questions in turn; returns what its progress box shows.
        internal static string Go(params DialogResult[] pAnswers)
        {
            foreach (DialogResult answer in pAnswers)
            {
                // Answers are queued before the click because the boxes are asked while the click
                // runs, in the order given.
                Wizard.Answers.Enqueue(answer);
            }
            Wizard.Click(Page5.buttonGO);
            // Answers the run did not use are dropped, so they are not left for the next Go.
            Wizard.Answers.Clear();
            return Wizard.Run(() => Page5.textProgress.Text);
        }

        private static string SubscriberAliases()
        {
            // Ordered by alias so the result can be compared with a fixed list or tested with
            // StartsWith.
            return string.Join(",", Wizard.Query("SELECT alias FROM vw_subscriber ORDER BY alias").Rows.Cast<System.Data.DataRow>().Select(oRow => oRow[0]));
        }

        [Fact]
        public void HtmlReportListsEveryObjectThatRefersToEachUserAndChangesNothing()
        {
            string report = Path.GetTempFileName();
            PreparePage5("report", new[] { "bwayne", "pparker" }, report);
            // Taken before the run and compared at the end, because a report run must leave every
            // user in place.
            string users = SubscriberAliases();
            Go();

            string html = File.ReadAllText(report);
            Assert.StartsWith("<html>", html);
            // Line endings are made "\n" and the end is trimmed, so either newline style in the
            // template passes.
            Assert.EndsWith("</div>\n</body>\n</html>", html.Replace("\r\n", "\n").TrimEnd());
            string[] expected =
            {
                "CALL HANDLER: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/callhandler.do?op=read&amp;objectId=h0000000-0000-0000-0001-000000000002\">Sales</a>, Menu entry destination",
                "Sales</a>, After greeting action destination", "Support</a>, Owner", "Support</a>, Message recipient", "Support</a>, After message action destination",
                "CALL HANDLER TEMPLATE: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/callhandler.do?op=readTemplate&amp;objectId=h0000000-0000-0000-0001-000000000004\">System Call Handler Template</a>, Menu entry destination",
                "System Call Handler Template</a>, Message recipient",
                "USER: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/user.do?op=read&amp;objectId=u0000000-0000-0000-0000-000000000003\">Jane Doe</a>, Menu entry destination",
                "Pepper Potts</a>, Subscriber exit action destination",
                "USER TEMPLATE: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/user.do?op=readTemplate&amp;objectId=u0000000-0000-0000-0000-000000000014\">Voice Mail User Template</a>, Exit action destination",
                "INTERVIEW HANDLER: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/interview-handler.do?op=read&amp;objectId=h0000000-0000-0000-0001-000000000005\">Customer Feedback</a>, Message recipient",
                "DIRECTORY HANDLER: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/directory-handler.do?op=read&amp;objectId=h0000000-0000-0000-0001-000000000006\">Company Directory</a>, Exit destination",
                "ROUTING RULE DIRECT: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/routing-rule.do?op=readDirectRule&amp;objectId=rr000000-0000-0000-0000-000000000002\">Executive Direct</a>",
                "ROUTING RULE FORWARDED: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/routing-rule.do?op=readForwardedRule&amp;objectId=rr000000-0000-0000-0000-000000000003\">Executive Forwarded</a>",
                "SMPP PROVIDER: <a target=\"_blank\" href=\"https://localhost:8443/cuadmin/smpp-provider.do?op=read&amp;objectId=smpp0000-0000-0000-0000-000000000001\">SMS Gateway</a>, SMPP provider owner",
                "USER: <a target=\"_blank\" href=\"https://localhost:8443/ciscopca/runas.do?userid=u0000000-0000-0000-0000-000000000009&amp;startat=unitycallroutingrules/rulesets.do\">Pepper Potts</a>, Target of a personal call transfer rule"
            };
            // Each expected link must lie between bwayne's heading and pparker's, so it belongs to
            // bwayne. This relies on bwayne being listed first.
            int bwayne = html.IndexOf("bwayne, 1003, Bruce Wayne", StringComparison.Ordinal);
            int pparker = html.IndexOf("pparker, 1006, Peter Parker", StringComparison.Ordinal);
            foreach (string line in expected)
            {
                Assert.InRange(html.IndexOf(line, StringComparison.Ordinal), bwayne, pparker);
            }
            // Splitting on "<a target" gives one more piece than there are links. Bwayne's section
            // must hold exactly the 16 listed links, so a 17th link fails.
            Assert.Equal(expected.Length, html.Substring(bwayne, pparker - bwayne).Split(new[] { "<a target" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("(NONE)", html.Substring(pparker));
            Assert.Equal(users, SubscriberAliases());
        }

        [Fact]
        public void CsvReportHasAHeaderAndOneRowPerDependency()
        {
            string report = Path.GetTempFileName();
            PreparePage5("report", new[] { "tstark", "pparker" }, report, true);
            Go();
            string[] rows = File.ReadAllLines(report);
            // The header is separated by ", " and is unquoted, while each data row quotes its
            // fields and uses "," alone.
            Assert.Equal("USER_ALIAS, USER_DISPLAY_NAME, USER_PRIMARY_EXTENSION, OBJECT_TYPE, OBJECT_NAME, LINK_DESCRIPTION", rows[0]);
            Assert.Equal(new[]
            {
                "\"tstark\",\"Tony Stark\",\"1007\",\"CALL HANDLER\",\"Support\",\"Menu entry destination\"",
                "\"tstark\",\"Tony Stark\",\"1007\",\"INTERVIEW HANDLER\",\"Customer Feedback\",\"After message action destination\""
            }, rows.Skip(1).OrderBy(oRow => oRow));
        }

        [Fact]
        public void DeleteReportsFirstThenDeletesTheCheckedUsersAndHandsTheirLinksToTheReplacement()
        {
            string report = Path.GetTempFileName();
            PreparePage5("delete", new[] { "bwayne", "tstark" }, report);
            string progress = Go(DialogResult.OK);

            // The report is written before the delete, so it still shows the links of the user who
            // is now deleted.
            Assert.Contains("Sales</a>, Menu entry destination", File.ReadAllText(report));
            // operator, undeliverablemessagesmailbox and replacement stay. Only the two checked
            // users are gone.
            Assert.Equal("bbanner,ckent,dprince,hpotts,jdoe,nromanoff,operator,pparker,replacement,srogers,undeliverablemessagesmailbox", SubscriberAliases());
            Assert.Equal("0", Wizard.Scalar("SELECT count(*) FROM tbl_user WHERE alias IN ('bwayne', 'tstark')"));
            // 51003 is checked along with the primary extensions, so every extension of a deleted
            // user must be gone.
            Assert.Equal("0", Wizard.Scalar("SELECT count(*) FROM tbl_dtmfaccessid WHERE dtmfaccessid IN ('1003', '51003', '1007')"));
            Assert.Equal("0", Wizard.Scalar("SELECT count(*) FROM tbl_callaction WHERE targethandlerobjectid IN ('h0000000-0000-0000-0000-000000000004', 'h0000000-0000-0000-0000-000000000008')"));
            Assert.Equal(ReplacementHandlerId, Wizard.Scalar("SELECT targethandlerobjectid FROM tbl_callaction WHERE objectid = 'ca000000-0000-0000-0000-000000000001'"));
            Assert.Equal(ReplacementHandlerId, Wizard.Scalar("SELECT route_targethandlerobjectid FROM tbl_routingrule WHERE objectid = 'rr000000-0000-0000-0000-000000000002'"));
            // The SMPP provider's owner becomes the replacement user chosen in
            // Page4Tests.OpenPage4.
            Assert.Equal("u0000000-0000-0000-0000-000000000002", Wizard.Scalar("SELECT owner_subscriberobjectid FROM tbl_smppprovider"));
            Assert.Equal("0", Wizard.Scalar("SELECT count(*) FROM tbl_callhandler WHERE recipient_globaluserobjectid = '" + BwayneId + "'"));

            Assert.Contains("Alias=bwayne", progress);
            Assert.Contains("Total users deleted: 2", progress);
            Assert.Contains("Total users deleted: 2", File.ReadAllText(Cisco.Utility.Logger.CurrentLogFileName));
        }

        [Fact]
        public void AFailedDeleteIsLoggedAndTheRunGoesOnUntilCancelled()
        {
            PreparePage5("delete", new[] { "bbanner", "ckent" });
            // gone from the server after it was put in the grid: its delete fails
            Wizard.Query("SELECT csp_subscriberdelete('u0000000-0000-0000-0000-000000000012', 'u0000000-0000-0000-0000-000000000002')");
            string progress = Go(DialogResult.OK);
            Assert.Contains("(error) failure deleting User", progress);
            // Two users were checked and one failed, so only the success is counted and the run
            // did not stop at the failure.
            Assert.Contains("Total users deleted: 1", progress);
            Assert.DoesNotContain("ckent", SubscriberAliases());

            // Cancel, confirmed, stops the run before the next user (bbanner is the grid's first)
            PreparePage5("delete", new[] { "bbanner", "srogers" });
            Wizard.Run(() => Page5.bCanceled = true);
            // OK confirms the start and Yes confirms the stop. bCanceled is set before GO, so the
            // question comes during the run.
            progress = Go(DialogResult.OK, DialogResult.Yes);
            Assert.Contains("User aborted the bulk delete operation", progress);
            // bbanner sorts first among the aliases, so a list that starts with bwayne shows
            // bbanner was deleted before the stop.
            Assert.StartsWith("bwayne,", SubscriberAliases());
            Assert.Contains("srogers", SubscriberAliases());

            // Cancel, confirmed, while the dependency report is built stops the delete as well
            PreparePage5("delete", new[] { "bbanner", "srogers" }, Path.GetTempFileName());
            Wizard.Run(() => Page5.bCanceled = true);
            progress = Go(DialogResult.OK, DialogResult.Yes);
            Assert.Contains("User aborted the bulk delete reporting operation", progress);
            Assert.DoesNotContain("Delete Users with Mailboxes", progress);
            // bbanner is still first, so a cancel during the report stops the run before any user
            // is deleted.
            Assert.StartsWith("bbanner,", SubscriberAliases());
            Assert.Contains("srogers", SubscriberAliases());
        }
    }
}
