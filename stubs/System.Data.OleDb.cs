// STAND-IN for System.Data.OleDb and the Microsoft Access (Jet) engine behind it.
// Mono does not implement OleDb, and the Access engine can't be had here, so these types take the
// place of System.Data's own (the compiler prefers types of this compilation: warning CS0436).
// They hand the SQL to SQLite through its ODBC driver ("SQLite3", Debian's libsqliteodbc): the
// "Data Source" of the connection string is the database file, an SQLite file that keeps the
// .mdb name the program looks for; backslashes in its path are taken as the folder separator.
// Only the members that the program calls are here.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        internal readonly OdbcConnection Odbc = new OdbcConnection();

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; } = string.Empty;

        public ConnectionState State => Odbc.State;

        public void Open()
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            if (!builder.TryGetValue("Data Source", out object file))
            {
                throw new InvalidOperationException("The connection string names no Data Source.");
            }
            // a Windows path ("folder\\file.mdb") names the same file here
            Odbc.ConnectionString = "Driver=SQLite3;Database=" + file.ToString().Replace('\\', System.IO.Path.DirectorySeparatorChar) + ";";
            Odbc.Open();
        }

        public void Close()
        {
            Odbc.Close();
        }

        public void Dispose()
        {
            Odbc.Dispose();
        }
    }

    public sealed class OleDbParameter
    {
        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : IEnumerable<OleDbParameter>
    {
        private readonly List<OleDbParameter> _parameters = new List<OleDbParameter>();

        public int Count => _parameters.Count;

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new OleDbParameter { ParameterName = parameterName, Value = value };
            _parameters.Add(parameter);
            return parameter;
        }

        public void Clear()
        {
            _parameters.Clear();
        }

        public IEnumerator<OleDbParameter> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; } = CommandType.Text;

        public OleDbConnection Connection { get; set; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        private OdbcCommand CreateOdbcCommand()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The command's connection is not open.");
            }
            var command = new OdbcCommand(CommandText, Connection.Odbc);
            foreach (OleDbParameter parameter in Parameters)
            {
                command.Parameters.AddWithValue("?", parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        public int ExecuteNonQuery()
        {
            using (OdbcCommand command = CreateOdbcCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            using (OdbcCommand command = CreateOdbcCommand())
            {
                var table = new DataTable();
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return new OleDbDataReader(table);
            }
        }

        public void Dispose()
        {
        }
    }

    // The rows are read at once, so HasRows is known before the first Read, as with OleDb.
    public sealed class OleDbDataReader : IDisposable
    {
        private readonly DataTable _table;
        private int _row = -1;

        internal OleDbDataReader(DataTable table)
        {
            _table = table;
        }

        public bool HasRows => _table.Rows.Count > 0;

        public object this[string name] => _table.Rows[_row][name];

        public object this[int ordinal] => _table.Rows[_row][ordinal];

        public bool Read()
        {
            return ++_row < _table.Rows.Count;
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
