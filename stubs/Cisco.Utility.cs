// STAND-IN for Cisco.Utility, part of the Unity Connection tools library that Bulk User Delete was
// built against and that can't be had here. Only the members the program calls, doing the work
// their callers expect: the program's log (Logger), the CSV failure logs (LoggingEx), the
// QuerySafe string extension, and the connection to the program's settings database.
//
// What the seven flags of Logger.Log mean here:
//   1 pAddTimeStamp     the line starts with the date and time
//   2 pShowInTextBox    the line also shows in the rich text box attached with AttachRichTextEditControl
//   3 pWriteToConsole   the line is also written to standard output
//   4 pDebugOnly        a "[debug]" line: written only while DebugMode is on
//   5 pShowMessageBox   the user must see it: it is also shown in a message box
//   6, 7                no caller sets them; they have no effect
// Every line that is written goes at once to the log file, CurrentLogFileName, in the Logs folder
// beside the program.
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Cisco.Utility
{
    public static class Logger
    {
        private static StreamWriter _logWriter;
        private static RichTextBox _textBox;
        private static string _logFileName;

        public static bool DebugMode { get; set; }

        public static string CurrentLogFileName
        {
            get
            {
                if (_logFileName == null)
                {
                    string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                    Directory.CreateDirectory(folder);
                    _logFileName = Path.Combine(folder, "BulkUserDelete_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
                }
                return _logFileName;
            }
        }

        public static bool Log(string pText)
        {
            return Log(pText, true, true, false, false, false, false, false);
        }

        public static bool Log(string pText, bool pAddTimeStamp, bool pShowInTextBox, bool pWriteToConsole, bool pDebugOnly, bool pShowMessageBox,
                               bool pUnused6, bool pUnused7)
        {
            if (pDebugOnly && !DebugMode)
            {
                return false;
            }

            string line = pAddTimeStamp ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + pText : pText;
            try
            {
                if (_logWriter == null)
                {
                    _logWriter = new StreamWriter(CurrentLogFileName, true) { AutoFlush = true };
                }
                _logWriter.WriteLine(line);
            }
            catch (IOException)
            {
                return false;
            }

            if (pWriteToConsole)
            {
                Console.WriteLine(line);
            }

            if (pShowInTextBox && _textBox != null && !_textBox.IsDisposed)
            {
                _textBox.AppendText(line + Environment.NewLine);
                _textBox.ScrollToCaret();
                _textBox.Refresh();
            }

            if (pShowMessageBox)
            {
                MessageBox.Show(pText, "Bulk User Delete", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return true;
        }

        public static void AttachRichTextEditControl(RichTextBox pTextBox)
        {
            _textBox = pTextBox;
        }

        // Writes what is pending to the log file and closes it; the next line opens it again.
        public static void FlushLogging()
        {
            _logWriter?.Dispose();
            _logWriter = null;
        }
    }

    // A log of its own, written as CSV, such as the failures of a CSV import.
    public class LoggingEx : IDisposable
    {
        private readonly string _folder;
        private StreamWriter _writer;

        public LoggingEx(string pFolder)
        {
            _folder = pFolder;
        }

        public string CurrentLogFileName { get; private set; }

        public bool StartLogging(string pLogName, string pServerName, string pFileExtension, bool pAddDateToName)
        {
            StopLogging();
            string name = pLogName + "_" + pServerName;
            if (pAddDateToName)
            {
                name += "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            }
            CurrentLogFileName = Path.Combine(_folder, name + "." + pFileExtension);
            try
            {
                _writer = new StreamWriter(CurrentLogFileName, false);
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        public bool LogAsCsv(string pLine)
        {
            if (_writer == null)
            {
                return false;
            }
            _writer.WriteLine(pLine);
            return true;
        }

        // Writes the fields of a row, quoted, with the reason as the last field.
        public bool LogAsCsv(string[] pFields, string pReason)
        {
            var fields = (pFields ?? new string[0]).Concat(new[] { pReason });
            return LogAsCsv(string.Join(",", fields.Select(oField => "\"" + (oField ?? "").Replace("\"", "\"\"") + "\"")));
        }

        public void StopLogging()
        {
            _writer?.Dispose();
            _writer = null;
        }

        public void Dispose()
        {
            StopLogging();
        }
    }

    public static class StringExtensions
    {
        // Doubles single quotes so the text can stand inside a quoted SQL string.
        public static string QuerySafe(this string pText)
        {
            return pText.Replace("'", "''");
        }
    }

    // The program's own settings database (table ReplacementObjects), Settings.mdb beside the program.
    public static class SettingsAccessDatabaseFunctions
    {
        private static OleDbConnection _connection;

        public static OleDbConnection OleDbConnection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" +
                                                      Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.mdb"));
                    _connection.Open();
                }
                return _connection;
            }
        }
    }
}
