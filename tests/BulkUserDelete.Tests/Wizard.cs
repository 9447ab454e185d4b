using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BulkUserDelete.Tests
{
    // Runs the wizard's pages on one Windows Forms thread for all tests (DISPLAY must point at an X
    // server with a window manager), answers the message boxes and search dialogs they open, logs in
    // through the login form and reloads the stand-in server's sample data.
    internal static class Wizard
    {
        /// <summary>
        /// Never cleared, so LastMessage can be a message from an earlier step or test when a step
        /// shows no box.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Answers are used in order, one for each box; any left unused are taken by the boxes of
        /// later tests.
        /// </summary>
        public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        public static Action<FrmSelectObjectFromConnection> OnSearchDialog;
        /// <summary>
        /// Remembers forms already dealt with, so the 100 ms timer never answers or dispatches the
        /// same form twice.
        /// </summary>
        private static readonly HashSet<Form> _handledDialogs = new HashSet<Form>();
        private static Control _invoker;

        static Wizard()
        {
            // the thread touches no static of this class before the class is set up
            var ready = new ManualResetEvent(false);
            // An array so the thread can hand back the control; it is read only after ready is
            // set.
            var invoker = new Control[1];
            var thread = new Thread(() =>
            {
                invoker[0] = new Control();
                // The control needs a handle before Invoke can run actions on this thread.
                invoker[0].CreateControl();
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (sender, e) => AnswerDialogs();
                timer.Start();
                ready.Set();
                // Runs a message loop with no main form, so it never ends by itself; IsBackground
                // lets the test process exit anyway.
                Application.Run();
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            _invoker = invoker[0];
        }

        public static string RepoRoot
        {
            get
            {
                var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // If no folder above has stubs, Parent becomes null and this throws.
                while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                {
                    folder = folder.Parent;
                }
                return folder.FullName;
            }
        }

        // Runs the action on the pages' thread; its exception is thrown here.
        public static void Run(Action pAction)
        {
            Exception failure = null;
            // Invoke waits until the action has run. The exception is caught there and thrown
            // again on the caller's thread, with the original as InnerException.
            _invoker.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    pAction();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            }));
            if (failure != null)
            {
                throw new TargetInvocationException(failure.Message, failure);
            }
        }

        public static T Run<T>(Func<T> pFunction)
        {
            T result = default;
            Run(() => { result = pFunction(); });
            return result;
        }

        // Clicks a button of a shown page, answering the message boxes it opens from Answers (Cancel when empty),
        // then lets the pages handle what follows (Load, Activated).
        public static void Click(Button pButton)
        {
            Run(() =>
            {
                pButton.PerformClick();
                Settle();
            });
        }

        // Lets the pages handle pending events; waits for the window manager to activate a page just shown.
        public static void Settle(Form pShown = null)
        {
            // At least 4 rounds and at most 80. At 25 ms a round, that is at least 100 ms and
            // gives up after about 2 s if nothing becomes active.
            for (int i = 0; i < 80 && (i < 4 || Form.ActiveForm == null || (pShown != null && Form.ActiveForm != pShown)); i++)
            {
                Application.DoEvents();
                Thread.Sleep(25);
            }
        }

        private static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || _handledDialogs.Contains(form))
                {
                    continue;
                }
                // Matched by type name and read through reflection because the message box's form
                // type cannot be named here. The title is the fallback when the field is absent.
                if (form.GetType().Name == "MessageBoxForm")
                {
                    _handledDialogs.Add(form);
                    FieldInfo textField = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add(textField?.GetValue(form) as string ?? form.Text);
                    // Setting DialogResult closes the modal box with that answer.
                    form.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.Cancel;
                }
                else if (form is FrmSelectObjectFromConnection dialog && OnSearchDialog != null)
                {
                    // out of the timer's tick, so that the timer answers the message boxes the dialog opens
                    _handledDialogs.Add(form);
                    // Copied so that a later change of OnSearchDialog does not affect a dialog
                    // already dispatched.
                    Action<FrmSelectObjectFromConnection> handler = OnSearchDialog;
                    form.BeginInvoke(new MethodInvoker(() => handler(dialog)));
                }
            }
        }

        public static string LastMessage => Messages.Count == 0 ? "" : Messages[Messages.Count - 1];

        // Logs in through the login form as a user would; page 1 comes up.
        public static void Login(string pServerName = "localhost", string pPassword = "cucadmin1")
        {
            Run(() =>
            {
                // Hides every form so that the login form is the one that becomes active.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Hide();
                }
                frmRemoteLogin.Default.Show();
                frmRemoteLogin.Default.txtServerName.Text = pServerName;
                frmRemoteLogin.Default.txtUserName.Text = "cucadmin";
                frmRemoteLogin.Default.txtPassword.Text = pPassword;
            });
            Click(frmRemoteLogin.Default.buttonLogin);
        }

        // Loads the stand-in server's sample data again (this drops the program's connection: log in again).
        public static void ReloadServer()
        {
            var setup = new ProcessStartInfo("sh", "\"" + Path.Combine(RepoRoot, "stubs", "unity-connection", "setup.sh") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(setup))
            {
                // Reads the output before waiting, so a full output pipe cannot block the script
                // while this side waits for it to exit.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        // A query on the stand-in server, outside the program, to look at what a run changed.
        public static DataTable Query(string pSql, string pDatabase = "unitydirdb")
        {
            // Connects directly, not through the program's connection.
            using (var connection = new OdbcConnection("Driver={PostgreSQL Unicode};Server=localhost;Database=" + pDatabase + ";Uid=cucadmin;Pwd=cucadmin1;"))
            using (var adapter = new OdbcDataAdapter(pSql, connection))
            {
                var table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public static string Scalar(string pSql, string pDatabase = "unitydirdb")
        {
            DataTable table = Query(pSql, pDatabase);
            // Null only when there are no rows; a database null becomes an empty string.
            return table.Rows.Count == 0 ? null : table.Rows[0][0].ToString();
        }
    }
}
