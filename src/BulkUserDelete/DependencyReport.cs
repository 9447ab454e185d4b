/*
 * Builds a dependency report for the users ticked in the selection grid. CreateReportDatabase
 * copies an empty Access template next to the executable and opens it. For each selected user it
 * runs one UNION query against the server's database over ODBC, and AddDependency inserts every
 * returned row into the local Dependencies table. GenerateReport then reads those rows back per
 * user and writes an HTML file, with admin links from strGenerateURLForObject, or a CSV file. Both
 * passes share the OLE DB connection field, advance the same progress bar once per grid row and
 * stop when a cancel is detected.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Data.OleDb;
using System.Diagnostics;
using System.Net;
using Cisco.Utility;

namespace BulkUserDelete

{
    /// <summary>
    /// The local report connection is opened in CreateReportDatabase and stays open through
    /// AddDependency and GenerateReport. It is closed on a cancel or at the end of GenerateReport.
    /// </summary>
    public class DependencyReport
    {

        /// <summary>
        /// Connection to the working copy DependencyReport.mdb. Its connection string is set and it
        /// is opened in CreateReportDatabase. It is written by AddDependency and read by
        /// GenerateReport.
        /// </summary>
        readonly OleDbConnection oMDBConnection = new OleDbConnection();
        /// <summary>
        /// Reused for every per-user query against the server. Its Connection is set once per run,
        /// and AddDependency replaces its CommandText for each user.
        /// </summary>
        readonly OdbcCommand sqlCommand = new OdbcCommand();
        /// <summary>
        /// Reassigned for every insert in AddDependency and for every per-user select in
        /// GenerateReport, always on the shared local connection.
        /// </summary>
        OleDbCommand OLECmd;
        private readonly Cisco.Unity.Connection.ConnectionServer _connectionServer = new Cisco.Unity.Connection.ConnectionServer();
        /// <summary>
        /// Prepares a fresh local database, fills its Dependencies table from the server for every
        /// selected user, then calls GenerateReport. It shows a message box and returns early if
        /// the template is missing, the old copy cannot be deleted, or the copy cannot be opened. A
        /// cancel closes the local connection and returns without producing a report file.
        /// </summary>
        public void CreateReportDatabase()
        {
            // The folder holding the running executable. Both the empty template and the working
            // copy are looked up there.
            var execLocation = Directory.GetParent(Application.ExecutablePath);
            var execLocationString = execLocation?.ToString();
            // Without the empty template there is nothing to copy the report tables from, so the
            // run stops here.
            if (!File.Exists(execLocationString + @"\DependencyReport_empty.mdb"))
            {
                MessageBox.Show(@"DependencyReport_empty.mdb file is missing from the install folder - cannot generate dependency report.  Try reinstalling Bulk User Delete", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // The working copy is rebuilt from the template on every run, so rows from an earlier
            // report never carry over into this one.
            string strDependencyReportPath = execLocationString + @"\DependencyReport.mdb";
            string strEmptyDependencyReportPath = execLocationString + @"\DependencyReport_empty.mdb";
            if (File.Exists(strEmptyDependencyReportPath))
            {
                try
                {
                    // File.Delete does not throw when the file is absent, so a first run passes
                    // straight through. It does throw when another process holds the file open,
                    // which is the case the message describes.
                    File.Delete(strDependencyReportPath);
                }
                catch (Exception e)
                {
                    MessageBox.Show(@"Unable to delete old DependencyReport.mdb file:" + e.Message + Environment.NewLine + "Make sure no other application has the file open and try again", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }
            // File.Copy without the overwrite flag throws if the target exists, so the delete
            // above must succeed first.
            File.Copy(strEmptyDependencyReportPath, strDependencyReportPath);



            // Jet OLE DB provider string pointing at the fresh copy, not at the template, so the
            // template itself stays empty.
            oMDBConnection.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strDependencyReportPath;
            try
            {
                // Opening fails if the provider is not available or the copy is unreadable. The
                // method then stops before any server query runs, and the connection is never
                // opened.
                oMDBConnection.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show(@"Failed to open local MDB file for report generation:" + e + Environment.NewLine + @"Cannot continue - make sure the application instalation is not damaged and that you have MDAC 2.7 or later installed on the local machine.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            string objectIDRecipientFieldName;

            if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(8, 0, 0, 0))
                objectIDRecipientFieldName = @"recipient_globaluserobjectid";
            else
                objectIDRecipientFieldName = @"recipient_subscriberobjectid";

            // Reset before the first pass. This loop and the loop in GenerateReport each add one
            // step per grid row, selected or not.
            Page5_Execute.Default.ProgressBar1.Value = 0;

            // Server queries go over the server's existing ODBC connection. Only the inserts use
            // the local Access file.
            sqlCommand.Connection = GlobalItems.CurrentConnectionServer.CxnDbConnection;
            sqlCommand.CommandType = CommandType.Text;
            Logger.Log("    Building dependency table for Connection's users: ");
            Logger.Log(@"       [ Alias , Display Name]");
            // A row is processed only when its selected cell holds the boolean true; any other
            // value skips it. Skipped rows still advance the progress bar below.
            foreach (DataGridViewRow myRow in Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows)
            {
                if (myRow.Cells["selected"].Value.Equals(true))
                {
                    Logger.Log("        " + myRow.Cells["Alias"].Value + @"," + myRow.Cells["DisplayName"].Value);
                    // Two keys drive the queries. The user ObjectID finds ownership, recipient,
                    // SMPP and personal-rule links. The user's call handler ObjectID finds
                    // anything that transfers calls to that handler. Both pass through QuerySafe
                    // before being spliced into SQL text.
                    var strUserObjectID = myRow.Cells["ObjectID"].Value.ToString().QuerySafe();
                    var strCallHandlerObjectID = myRow.Cells["CallHandlerObjectID"].Value.ToString().QuerySafe();
                    // Checked before building and running the large query, so a cancel stops
                    // without another round trip to the server.
                    if (GlobalItems.bCheckForCancel())
                    {
                        Logger.Log(@"***User aborted the bulk delete reporting operation");
                        oMDBConnection.Close();
                        return;
                    }
                    //Call Handler entry destinations
                    var strSQL =
                        @"SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandler) + @" as ObjectType, 'CALL HANDLER' as ObjectTypeName, 'Menu entry destination' as LinkDescription " +
                            " FROM tbl_menuentry, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid = tbl_callaction.objectid AND " +
                            "tbl_menuentry.callhandlerobjectid =tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid =tbl_callaction.objectid " +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    // Every UNION branch returns the same five columns in the same order: name,
                    // object id, numeric type, type label and link description. AddDependency
                    // reads them by position. UNION also drops identical rows, so one link found
                    // twice is listed once. For example, a non-template, non-primary handler whose
                    // after-greeting action targets the user's handler gives one row: 'CALL
                    // HANDLER', 'After greeting action destination'.
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandler) + @" as ObjectType, 'CALL HANDLER' as ObjectTypeName, 'After greeting action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_greeting.callhandlerobjectid = tbl_callhandler.objectid AND " +
                            "tbl_greeting.aftergreetingcallactionobjectid=tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    // Owner links are keyed on the user ObjectID through tbl_policy. They return
                    // handlers whose policy row names this user, rather than handlers that
                    // transfer to the user's handler.
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandler) + @" as ObjectType, 'CALL HANDLER' as ObjectTypeName, 'Owner' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler, tbl_policy WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_policy.targethandlerobjectid=tbl_callhandler.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_policy.userobjectid='" + strUserObjectID + "'";
                    // Matches handlers whose recipient column, chosen by server version above,
                    // holds this user's ObjectID.
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandler) + @" as ObjectType, 'CALL HANDLER' as ObjectTypeName, 'Message recipient' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callhandler." + objectIDRecipientFieldName + "='" + strUserObjectID + "'";
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandler) + @" as ObjectType, 'CALL HANDLER' as ObjectTypeName, 'After message action destination' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_callhandler.aftermessagecallactionobjectid = tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    //call handler template links
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandlerTemplate) + @" as ObjectType, 'CALL HANDLER TEMPLATE' as ObjectTypeName, 'Menu entry destination' as LinkDescription " +
                            " FROM tbl_menuentry, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid = tbl_callaction.objectid AND " +
                            "tbl_menuentry.callhandlerobjectid =tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid =tbl_callaction.objectid " +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    // Template branches repeat the call handler joins with istemplate = 1. The
                    // distinct type value later makes strGenerateURLForObject pick the template
                    // admin page instead of the handler page.
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandlerTemplate) + @" as ObjectType, 'CALL HANDLER TEMPLATE' as ObjectTypeName, 'After greeting action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_greeting.callhandlerobjectid = tbl_callhandler.objectid AND tbl_greeting.aftergreetingcallactionobjectid=tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandlerTemplate) + @" as ObjectType, 'CALL HANDLER TEMPLATE' as ObjectTypeName, 'Message recipient' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callhandler." + objectIDRecipientFieldName + "='" + strUserObjectID + "'";
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.CallHandlerTemplate) + @" as ObjectType, 'CALL HANDLER TEMPLATE' as ObjectTypeName, 'After message action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_callhandler.aftermessagecallactionobjectid = tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 0 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    //User links
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.User) + @" as ObjectType, 'USER' as ObjectTypeName, 'Menu entry destination' as LinkDescription " +
                            " FROM tbl_menuentry, tbl_handler, tbl_callhandler, tbl_user, tbl_usersubscriber,tbl_callaction WHERE " +
                            " tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_handler.objectid=tbl_usersubscriber.callhandlerobjectid AND " +
                            " tbl_menuentry.callactionobjectid = tbl_callaction.objectid AND " +
                            "tbl_menuentry.callhandlerobjectid =tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid =tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";


                    // User branches keep isprimary = 1 and join through
                    // tbl_usersubscriber.callhandlerobjectid. This maps the primary handler back
                    // to its owning user, so the row carries the user's display name and ObjectID
                    // instead of the handler's.
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.User) + @" as ObjectType, 'USER' as ObjectTypeName, 'After greeting action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_callhandler, tbl_user, tbl_usersubscriber, tbl_callaction WHERE " +
                            " tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_handler.objectid=tbl_usersubscriber.callhandlerobjectid AND " +
                            "tbl_greeting.callhandlerobjectid = tbl_callhandler.objectid AND tbl_greeting.aftergreetingcallactionobjectid=tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.User) + @" as ObjectType, 'USER' as ObjectTypeName, 'After message action destination' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler, tbl_user, tbl_usersubscriber, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_handler.objectid=tbl_usersubscriber.callhandlerobjectid AND tbl_callhandler.aftermessagecallactionobjectid = tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    // Here the exit action comes from the user record
                    // (tbl_usersubscriber.exitcallactionobjectid), not from a greeting, menu entry
                    // or after-message action on the handler.
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.User) + @" as ObjectType, 'USER' as ObjectTypeName, 'Subscriber exit action destination' as LinkDescription " +
                            " FROM tbl_user, tbl_usersubscriber, tbl_callaction, tbl_handler, tbl_callhandler WHERE " +
                            " tbl_user.objectid=tbl_usersubscriber.objectid AND tbl_handler.objectid=tbl_callhandler.objectid AND tbl_usersubscriber.exitcallactionobjectid = tbl_callaction.objectid" +
                            @" AND tbl_callhandler.objectid = tbl_usersubscriber.callhandlerobjectid " +
                            " And  tbl_callhandler.istemplate = 0 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    //User template links
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.UserTemplate) + @" as ObjectType, 'USER TEMPLATE' as ObjectTypeName, 'Menu entry destination' as LinkDescription " +
                            " FROM tbl_menuentry, tbl_user, tbl_usersubscriber, tbl_handler, tbl_callhandler, tbl_callaction WHERE " +
                            " tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_usersubscriber.callhandlerobjectid=tbl_handler.objectid AND " +
                            " tbl_menuentry.callactionobjectid = tbl_callaction.objectid AND " +
                            "tbl_menuentry.callhandlerobjectid =tbl_callhandler.objectid AND tbl_menuentry.callactionobjectid =tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    // User template branches repeat the user branches with istemplate = 1. Their
                    // rows get the UserTemplate type, which selects the readTemplate user page.
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.UserTemplate) + @" as ObjectType, 'USER TEMPLATE' as ObjectTypeName, 'After greeting action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_callhandler, tbl_user, tbl_usersubscriber, tbl_callaction WHERE " +
                            " tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_handler.objectid=tbl_usersubscriber.callhandlerobjectid AND tbl_greeting.callhandlerobjectid = tbl_callhandler.objectid AND " +
                            "tbl_greeting.aftergreetingcallactionobjectid = tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.UserTemplate) + @" as ObjectType, 'USER TEMPLATE' as ObjectTypeName, 'After message action destination' as LinkDescription " +
                            " FROM tbl_handler, tbl_callhandler, tbl_user, tbl_usersubscriber, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_callhandler.objectid AND tbl_user.objectid=tbl_usersubscriber.objectid AND " +
                            "tbl_handler.objectid=tbl_usersubscriber.callhandlerobjectid AND tbl_callhandler.aftermessagecallactionobjectid = tbl_callaction.objectid" +
                            " AND tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";
                    // Template exit actions are read from the user record, the same way as the
                    // user exit branch above, restricted to template primary handlers.
                    strSQL += @" UNION SELECT tbl_user.displayname,tbl_user.objectid," + ((int)DependencyTypeEnum.UserTemplate) + @" as ObjectType, 'USER TEMPLATE' as ObjectTypeName, 'Exit action destination' as LinkDescription " +
                            " FROM tbl_user, tbl_usersubscriber, tbl_callaction, tbl_callhandler WHERE " +
                            " tbl_user.objectid=tbl_usersubscriber.objectid AND tbl_usersubscriber.exitcallactionobjectid = tbl_callaction.objectid" +
                            @" AND tbl_callhandler.objectid = tbl_usersubscriber.callhandlerobjectid " +
                            " And  tbl_callhandler.istemplate = 1 " +
                            @" And  tbl_callhandler.isprimary = 1 " +
                            @" And  tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    //interview handler links
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.InterviewHandler) + @" as ObjectType, 'INTERVIEW HANDLER' as ObjectTypeName, 'Message recipient' as LinkDescription " +
                            " FROM tbl_handler, tbl_interviewhandler WHERE  tbl_handler.objectid=tbl_interviewhandler.objectid" +
                            " AND tbl_interviewhandler." + objectIDRecipientFieldName + "='" + strUserObjectID + "'";
                    // Interview handlers appear twice: as holders of the user in their recipient
                    // column, and when their after-message action targets the user's handler. Both
                    // rows share the InterviewHandler type.
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.InterviewHandler) + @" as ObjectType, 'INTERVIEW HANDLER' as ObjectTypeName, 'After message action destination' as LinkDescription " +
                            " FROM tbl_greeting, tbl_handler, tbl_interviewhandler, tbl_callaction WHERE " +
                            " tbl_handler.objectid=tbl_interviewhandler.objectid  AND tbl_interviewhandler.aftermessagecallactionobjectid = tbl_callaction.objectid" +
                            @" AND tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + "'";

                    //Directory handler links
                    strSQL += @" UNION SELECT tbl_handler.displayname,tbl_handler.objectid," + ((int)DependencyTypeEnum.DirectoryHandlerDestination) + @" as ObjectType, 'DIRECTORY HANDLER' as ObjectTypeName, 'Exit destination' as LinkDescription " +
                            " FROM tbl_directoryhandler, tbl_handler, tbl_callaction WHERE " +
                            "  tbl_handler.objectid=tbl_directoryhandler.objectid AND " +
                              @"((tbl_directoryhandler.exitcallactionobjectid = tbl_callaction.objectid AND tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + @"') OR 
                                    (tbl_directoryhandler.noinputcallactionobjectid = tbl_callaction.objectid AND tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + @"') OR 
                                    (tbl_directoryhandler.noselectioncallactionobjectid = tbl_callaction.objectid AND tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + @"') OR 
                                    (tbl_directoryhandler.zerocallactionobjectid = tbl_callaction.objectid AND tbl_callaction.targethandlerobjectid='" + strCallHandlerObjectID + @"'))";

                    //Routing rule links
                    strSQL += " UNION SELECT DisplayName, ObjectID, " + (int)DependencyTypeEnum.RoutingRuleDirectDestination + " as ObjectType, 'ROUTING RULE DIRECT' as ObjectTypeName, 'Routing rule destination target' as LinkDescription FROM vw_RoutingRule " +
                            " WHERE route_targethandlerobjectid='" + strCallHandlerObjectID + "' AND Type in (1,3)";
                    // Routing rules come from vw_RoutingRule. Rows whose
                    // route_targethandlerobjectid matches the user's handler are split by Type:
                    // values 1 and 3 are labelled direct, value 2 forwarded. The two labels pick
                    // different admin pages later.
                    strSQL += " UNION SELECT DisplayName, ObjectID, " + (int)DependencyTypeEnum.RoutingRuleForwardedDestination + " as ObjectType, 'ROUTING RULE FORWARDED' as ObjectTypeName, 'Routing rule destination target' as LinkDescription FROM vw_RoutingRule " +
                            " WHERE route_targethandlerobjectid='" + strCallHandlerObjectID + "' AND Type = 2";

                    //SMPP Provider links
                    strSQL += " UNION SELECT TextName as DisplayName, ObjectID, " + (int)DependencyTypeEnum.SMPPProviderOwner + " as ObjectType, 'SMPP PROVIDER' as ObjectTypeName, 'SMPP provider owner' as LinkDescription FROM tbl_smppprovider " +
                            " WHERE owner_subscriberobjectid='" + strUserObjectID + "'";


                    //Personal Transfer Rule links
                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(8, 0, 0, 0))
                        strSQL += " UNION SELECT tbl_user.DisplayName, tbl_user.ObjectID, " + (int)DependencyTypeEnum.PersonalTransferRuleTarget + " as ObjectType, 'USER' as ObjectTypeName, 'Target of a personal call transfer rule' as LinkDescription FROM tbl_user INNER JOIN " +
                        " tbl_PersonalRuleCaller On tbl_PersonalRuleCaller.SubscriberObjectId=tbl_user.ObjectID WHERE tbl_PersonalRuleCaller.CallerglobalUserObjectID='" + strUserObjectID + "'";
                    else 
                        strSQL += " UNION SELECT tbl_user.DisplayName, tbl_user.ObjectID, " + (int)DependencyTypeEnum.PersonalTransferRuleTarget + " as ObjectType, 'USER' as ObjectTypeName, 'Target of a personal call transfer rule' as LinkDescription FROM tbl_user INNER JOIN " +
                                " tbl_PersonalRuleCaller On tbl_PersonalRuleCaller.SubscriberObjectId=tbl_user.ObjectID WHERE tbl_PersonalRuleCaller.CallerUserObjectID='" + strUserObjectID + "'";

                    // The finished text also adds SMPP providers the user owns, and personal
                    // transfer rules that name the user as caller. Those rules are reported under
                    // the rule owner's user row, and their caller column again depends on server
                    // version. The whole statement runs once per user.
                    AddDependency(strSQL, strUserObjectID);
                    // Checked again after the query, since a long query gives the user time to
                    // cancel.
                    if (GlobalItems.bCheckForCancel())
                    {
                        Logger.Log(@"***User aborted the bulk delete reporting operation");
                        oMDBConnection.Close();
                        return;
                    }



                }
                // Runs for every grid row. With 10 rows and 3 selected, this pass still moves the
                // bar 10 steps.
                Page5_Execute.Default.ProgressBar1.Value = Page5_Execute.Default.ProgressBar1.Value + 1;
                if (GlobalItems.bCheckForCancel())
                {
                    Logger.Log(@"***User aborted the bulk delete reporting operation");
                    oMDBConnection.Close();
                    return;
                }

            }

            Logger.Log(@"**** Completed dependency table creation for Connection's users****");
            // Reached only when no cancel was seen. The local connection is still open here, and
            // GenerateReport relies on it.
            GenerateReport();

        }
        /// <summary>
        /// Runs one server query and copies each result row into the local Dependencies table,
        /// keyed by the user ObjectID it is given. A null reader skips the user, with a debugger
        /// break in debug mode. Exceptions from the query or from an insert are not caught here.
        /// </summary>
        private void AddDependency(string strSQL, string strUserObjectID)
        {
            sqlCommand.CommandText = strSQL;
            // The reader stays open while rows are inserted through the separate OLE DB
            // connection, so the server and local commands never compete for one connection.
            var rstHandler = sqlCommand.ExecuteReader();
            string sqlStatement;
            if (null == rstHandler)
            {
                if (Logger.DebugMode)
                    Debugger.Break();
                return;
            }
            while (rstHandler.Read())
            {
                // The name is trimmed before QuerySafe, so a name made only of spaces counts as
                // blank. For example, "   " becomes "" and is replaced with "(blank display
                // name)".
                var strTargetHandlerObjectName = rstHandler[0].ToString().Trim().QuerySafe();
                if (strTargetHandlerObjectName.Length < 1)
                    strTargetHandlerObjectName = "(blank display name)";
                var strTargetHandlerObjectID = rstHandler[1].ToString().QuerySafe();
                // Spliced into the insert unquoted as a number. It always comes from the integer
                // literal each UNION branch selects.
                var iDependencyType = rstHandler[2].ToString();
                // One of the fixed labels the branches select, such as 'CALL HANDLER' or 'ROUTING
                // RULE FORWARDED'.
                var strDependencyTypeName = rstHandler[3].ToString().Trim();
                var strLinkDescription = rstHandler[4].ToString().Trim().QuerySafe();
                // The insert has no column list, so the values must follow the template table's
                // column order: user id, type, type label, object name, object id, link
                // description. GenerateReport later reads them by the names ObjectType,
                // ObjectTypeName, ObjectName, ObjectID and LinkDescription.
                sqlStatement = "INSERT INTO Dependencies VALUES('" + strUserObjectID + "', " + iDependencyType + ", '" +
                               strDependencyTypeName + "','" + strTargetHandlerObjectName + "','" + strTargetHandlerObjectID + "','" + strLinkDescription + "')";
                // One new command per result row, all on the shared local connection opened in
                // CreateReportDatabase.
                OLECmd = new OleDbCommand(sqlStatement, oMDBConnection);
                OLECmd.ExecuteNonQuery();
            }
            // Closing the reader releases the ODBC command, so the next user's query can run on
            // it.
            rstHandler.Close();
            rstHandler = null;

        }
        /// <summary>
        /// Writes the report file from the Dependencies table. It creates the file at the path
        /// typed on the options page and writes either the HTML template or a CSV header. Then it
        /// reads each selected user's rows and hands the open reader to the HTML or CSV writer. It
        /// closes the writer and the local connection on completion, on a cancel, or when the HTML
        /// template is missing.
        /// </summary>
        public void GenerateReport()
        {
            string strCommon;
            OleDbDataReader rstUserDependencies = null;
            Logger.Log(@"**** Starting dependency report file generation ****");
            // File.CreateText creates the file or truncates an existing one. Earlier report
            // contents at that path are lost even if the run is later cancelled.
            StreamWriter myWriter = File.CreateText(Page3_SelectReportOptions.Default.textReportFilePath.Text);
            if (Page3_SelectReportOptions.Default.radioGenerateHTMLReport.Checked)
            {
                var executablepath = Directory.GetParent(Application.ExecutablePath);
                // When the HTML template is missing, the report file just created is left empty.
                // Both the writer and the local connection are closed before returning.
                if (!File.Exists(executablepath + @"\ReportTemplate.htm"))
                {
                    MessageBox.Show(@"Could not find ReportTemplate.HTM file in the installation directory - try reinstalling the appliation.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    myWriter.Close();
                    oMDBConnection.Close();
                    return;
                }
                // The whole template is copied verbatim as the start of the report. Per-user
                // paragraphs are appended straight after it, and only the closing div, body and
                // html tags are written after the loop.
                var sr = File.OpenText(executablepath + @"\ReportTemplate.htm");
                myWriter.Write(sr.ReadToEnd());
                sr.Close();
                sr = null;
            }
            else
            { //write out header row for CSV
                // Six header names, matching the six quoted fields AddDependencyInfoToCSVOutput
                // writes for each row.
                myWriter.WriteLine(@"USER_ALIAS, USER_DISPLAY_NAME, USER_PRIMARY_EXTENSION, OBJECT_TYPE, OBJECT_NAME, LINK_DESCRIPTION");
            }
            foreach (DataGridViewRow myRow in Page4_SelectUsers.Default.ConnectionRecordsDataGrid.Rows)
            {
                // Same selection test as in CreateReportDatabase, so with an unchanged grid both
                // passes cover the same users.
                if (myRow.Cells["selected"].Value.Equals(true))
                {
                    //get dependency data from the access database
                    strCommon =
                        "SELECT * FROM Dependencies WHERE UserObjectID='" + myRow.Cells["ObjectID"].Value.ToString().QuerySafe() + "'";
                    // AddDependency stored the key with QuerySafe already applied. Applying
                    // QuerySafe here as well gives the same string, so the stored rows are found.
                    OLECmd = new OleDbCommand(strCommon, oMDBConnection);
                    rstUserDependencies = OLECmd.ExecuteReader();
                    if (Page3_SelectReportOptions.Default.radioGenerateHTMLReport.Checked)
                    {
                        AddDependencyInfoToHTMLOutput(myWriter, rstUserDependencies, myRow.Cells["Alias"].Value.ToString(), myRow.Cells["DisplayName"].Value.ToString(),
                                                      myRow.Cells["DTMFAccessID"].Value.ToString());

                    }
                    else
                    {
                        // The CSV writer is called only when rows exist, so users with no
                        // dependencies add no lines. The HTML writer is always called so it can
                        // print (NONE).
                        if (rstUserDependencies.HasRows)
                            AddDependencyInfoToCSVOutput(myWriter, rstUserDependencies, myRow.Cells["Alias"].Value.ToString(), myRow.Cells["DisplayName"].Value.ToString(),
                                                      myRow.Cells["DTMFAccessID"].Value.ToString());
                    }
                    // Each reader is closed before the next user's query runs on the same
                    // connection.
                    rstUserDependencies.Close();
                    OLECmd = null;
                }
                // Second pass over the same progress bar, again one step per grid row, selected or
                // not.
                Page5_Execute.Default.ProgressBar1.Value = Page5_Execute.Default.ProgressBar1.Value + 1;
                if (GlobalItems.bCheckForCancel())
                {
                    Logger.Log(@"***User aborted the bulk delete reporting operation");
                    myWriter.Close();
                    oMDBConnection.Close();
                    return;
                }
            }
            // Closes the div, body and html that the template opened, since the per-user
            // paragraphs sit between the template and these tags.
            if (Page3_SelectReportOptions.Default.radioGenerateHTMLReport.Checked)
            {
                //write out closing tags on HTM file
                myWriter.WriteLine("</div>");
                myWriter.WriteLine("</body>");
                myWriter.WriteLine(@"</html>");
            }
            myWriter.Close();
            // The null-conditional covers a grid with no selected rows, where no reader was ever
            // assigned.
            rstUserDependencies?.Close();
            rstUserDependencies = null;
            oMDBConnection.Close();
            Logger.Log(@"    Generated dependency report file: " + Page3_SelectReportOptions.Default.textReportFilePath.Text);
            Logger.Log(@"**** Completed dependency report file generation ****");
        }
        /// <summary>
        /// Writes one CSV line per dependency row. Every field is wrapped in double quotes. Only
        /// the user display name and the object name have embedded quotes doubled; for example, the
        /// name She said "hi" is written as "She said ""hi""". The other fields are written as they
        /// are.
        /// </summary>
        private void AddDependencyInfoToCSVOutput(StreamWriter myWriter, OleDbDataReader myDataReader, string strSubscriberAlias, string strSubscriberDisplayName, string strSubscriberExtension)
        {
            // Returns without writing anything when the reader has no rows for this user.
            if (!myDataReader.HasRows) return;
            while (myDataReader.Read())
            {
                myWriter.WriteLine("\"" + strSubscriberAlias + "\",\"" + strSubscriberDisplayName.Trim().Replace("\"", "\"\"") + "\",\"" + strSubscriberExtension + "\",\"" + myDataReader["ObjectTypeName"] + "\",\"" + myDataReader["ObjectName"].ToString().Trim().Replace("\"", "\"\"") + "\",\"" + myDataReader["LinkDescription"].ToString().Trim() + "\"");
            }
        }
        /// <summary>
        /// Writes one bold heading per user (alias, extension, display name), then either a (NONE)
        /// line or one indented paragraph per dependency. Each dependency links to its admin page
        /// in a new tab. All text, including the URL, is HTML-encoded, so an &amp; in the query
        /// string becomes &amp;amp; inside the href attribute. A &lt;br /&gt; always ends the
        /// user's section.
        /// </summary>
        private void AddDependencyInfoToHTMLOutput(StreamWriter myWriter, OleDbDataReader myDataReader, string strSubscriberAlias, string strSubscriberDisplayName, string strSubscriberExtension)
        {
            myWriter.WriteLine("<p class=MsoNormal><class=SpellE><b style='mso-bidi-font-weight:normal'>" + WebUtility.HtmlEncode(strSubscriberAlias) + ", " + WebUtility.HtmlEncode(strSubscriberExtension) + ", " + WebUtility.HtmlEncode(strSubscriberDisplayName) + "<o:p></o:p></b></p>");
            if (!myDataReader.HasRows) //if no dependency, say so
                myWriter.WriteLine("<p class=MsoNormal><style='mso-tab-count:1'>&nbsp&nbsp&nbsp&nbsp&nbsp (NONE)</p>");
            else
            {
                while (myDataReader.Read())
                {
                    // The stored numeric type is converted back to int to select the URL pattern.
                    // ObjectID becomes the object id in the link.
                    var strObjectURL = strGenerateURLForObject(Convert.ToInt32(myDataReader["ObjectType"]), myDataReader["ObjectID"].ToString());
                    myWriter.WriteLine("<p class=MsoNormal><style='mso-tab-count:1'>&nbsp&nbsp&nbsp&nbsp&nbsp " + WebUtility.HtmlEncode(myDataReader["ObjectTypeName"].ToString()) + @": <a target=""_blank"" href=""" + WebUtility.HtmlEncode(strObjectURL) + @""">" + WebUtility.HtmlEncode(myDataReader["ObjectName"].ToString()) + "</a>, " + WebUtility.HtmlEncode(myDataReader["LinkDescription"].ToString()) + "</p>");
                }
            }
            myWriter.WriteLine(@"<br />");
        }
        private string strGenerateURLForObject(int iObjectType, string strObjectID)
        {
            var strURL = "https://" + frmRemoteLogin.Default.txtServerName.Text.Trim() + ":8443/cuadmin/";
            switch (iObjectType)
            {
                case ((int)DependencyTypeEnum.InterviewHandler):
                    {
                        strURL += @"interview-handler.do?op=read&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.DirectoryHandlerDestination):
                    {
                        strURL += @"directory-handler.do?op=read&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.User):
                    {
                        strURL += @"user.do?op=read&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.UserTemplate):
                    {
                        strURL += @"user.do?op=readTemplate&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.CallHandler):
                    {
                        strURL += @"callhandler.do?op=read&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.CallHandlerTemplate):
                    {
                        strURL += @"callhandler.do?op=readTemplate&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.RoutingRuleDirectDestination):
                    {
                        strURL += @"routing-rule.do?op=readDirectRule&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.RoutingRuleForwardedDestination):
                    {
                        strURL += @"routing-rule.do?op=readForwardedRule&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.SMPPProviderOwner):
                    {
                        strURL += @"smpp-provider.do?op=read&objectId=" + strObjectID;
                        break;
                    }
                case ((int)DependencyTypeEnum.PersonalTransferRuleTarget):
                    {
                        // Personal transfer rule rows replace the whole URL rather than appending
                        // to the cuadmin base. They use a different path and pass the object id as
                        // userid.
                        strURL = "https://" + frmRemoteLogin.Default.txtServerName.Text.Trim() + @":8443/ciscopca/runas.do?userid=" + strObjectID + @"&startat=unitycallroutingrules/rulesets.do";
                        break;
                    }

                // A type with no case here is logged, with a debugger break in debug mode. The
                // base URL built above is returned unchanged, so the report still gets a link.
                default:
                    if (Logger.DebugMode)
                        Debugger.Break();
                    Logger.Log(@"(error) Invalid ObjectType for selected item in strGenerateURLForObject routine:" + iObjectType);
                    break;
            }
            return strURL;
        }
    }
}
