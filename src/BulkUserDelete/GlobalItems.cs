using System.Diagnostics;
using System.Windows.Forms;
using Cisco.Unity.Connection;
using Cisco.Utility;

namespace BulkUserDelete
{
    public enum SearchObjectType
    {
        Subscriber,
        Cos,
        DistributionList,
        Switch,
        Partition
    }

    public enum SAObjType
    {
        User = 1
    }

    public enum DependencyTypeEnum
    {
        CallHandler = 1,
        CallHandlerTemplate,
        User,
        UserTemplate,
        InterviewHandler,
        DirectoryHandlerDestination,
        RoutingRuleDirectDestination,
        RoutingRuleForwardedDestination,
        SMPPProviderOwner,
        PersonalTransferRuleTarget
    }

    // Items shared by all pages of the wizard
    public static class GlobalItems
    {
        private static bool _exiting;

        // The Connection server logged into on the login form
        public static ConnectionServer CurrentConnectionServer { get; } = new ConnectionServer();

        public static bool bRunningInDebugger => Debugger.IsAttached;

        // Ends the program, asking the user first if pAskUser is set.
        public static void FinalExit(bool pAskUser, Form pOwner)
        {
            // Application.Exit closes every open page, and each page's FormClosed handler calls
            // back in here; this flag makes those nested calls return at once.
            if (_exiting)
            {
                return;
            }

            if (pAskUser && MessageBox.Show(pOwner, "Are you sure you want to exit Bulk User Delete?", "Exit", MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Set before logging and exiting so that the nested calls already see it.
            _exiting = true;
            Logger.Log("[debug] Exiting Bulk User Delete", true, false, false, true, false, false, false);
            Logger.FlushLogging();
            Application.Exit();
        }

        // Returns true once the Cancel button of Page5_Execute was pressed and the user confirms to stop;
        // the page then stays canceled, so that the rest of its run does not start.
        public static bool bCheckForCancel()
        {
            // Pumps pending messages so that a Cancel click made during a long run is seen before
            // the flag is read.
            Application.DoEvents();
            if (!Page5_Execute.Default.bCanceled)
            {
                return false;
            }

            // Answering No clears the flag, so later checks return false until Cancel is pressed
            // again.
            Page5_Execute.Default.bCanceled = MessageBox.Show("Are you sure you want to stop the operation?  Press Yes to cancel the operation, no to continue.", "Cancel operation?",
                                                              MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            return Page5_Execute.Default.bCanceled;
        }
    }
}
