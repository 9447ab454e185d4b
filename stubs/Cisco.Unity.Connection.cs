// STAND-IN for Cisco.Unity.Connection, the part of the Unity Connection tools library that reaches
// the server's databases over ODBC; the library can't be had here. Only the members the program
// calls. It talks ODBC ("PostgreSQL Unicode" driver) to the stand-in Unity Connection server in
// stubs/unity-connection, a PostgreSQL server with the directory database (unitydirdb) and the
// mailbox store (unitymbxdb1).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Cisco.Utility;

namespace Cisco.Unity.Connection
{
    public class DbFetchResult
    {
        private string _errorDetails = string.Empty;

        public bool Successful { get; set; }

        public string ErrorDetails
        {
            get => _errorDetails;
            set => _errorDetails = value ?? string.Empty;
        }
    }

    public class ConnectionServer
    {
        private const string DefaultDatabaseName = "unitydirdb";
        private const string DefaultPort = "5432";
        private OdbcConnectionStringBuilder _connectionString;

        public ConnectionServer()
        {
            DatabaseFunctions = new ConnectionOdbcDatabaseFunctions(CxnDbConnection);
        }

        // Stays with an empty connection string until LoginDatabaseBlocking opens it.
        public OdbcConnection CxnDbConnection { get; } = new OdbcConnection();

        public ConnectionOdbcDatabaseFunctions DatabaseFunctions { get; }

        public string DatabaseServerName { get; private set; } = string.Empty;

        public string UnityVersionString { get; private set; } = string.Empty;

        // Opens the server's directory database (or pDatabaseName) as pAlias; an empty port is the default one.
        public bool LoginDatabaseBlocking(string pAlias, string pPassword, string pServerName, string pDatabaseName, string pPort)
        {
            _connectionString = new OdbcConnectionStringBuilder { Driver = "PostgreSQL Unicode" };
            _connectionString["Server"] = pServerName;
            _connectionString["Port"] = string.IsNullOrEmpty(pPort) ? DefaultPort : pPort;
            _connectionString["Database"] = string.IsNullOrEmpty(pDatabaseName) ? DefaultDatabaseName : pDatabaseName;
            _connectionString["Uid"] = pAlias;
            _connectionString["Pwd"] = pPassword;
            if (!OpenConnection())
            {
                return false;
            }

            DatabaseServerName = pServerName;
            DbFetchResult result = DatabaseFunctions.FillDataReader("SELECT version FROM vw_serverversion", out OdbcDataReader reader);
            if (result.Successful && reader.Read())
            {
                UnityVersionString = reader["version"].ToString();
            }
            reader?.Close();
            return true;
        }

        // Moves the connection, and so DatabaseFunctions, to another database of the same server.
        public bool ChangeActiveDatabase(string pDatabaseName)
        {
            if (_connectionString == null)
            {
                Logger.Log("(error) ChangeActiveDatabase called before logging in", true, true, false, false, false, false, false);
                return false;
            }
            CxnDbConnection.Close();
            _connectionString["Database"] = pDatabaseName;
            return OpenConnection();
        }

        private bool OpenConnection()
        {
            try
            {
                CxnDbConnection.Close();
                CxnDbConnection.ConnectionString = _connectionString.ConnectionString;
                CxnDbConnection.Open();
                return true;
            }
            catch (OdbcException ex)
            {
                Logger.Log("(error) opening database " + _connectionString["Database"] + " on " + _connectionString["Server"] + ": " + ex.Message,
                           true, true, false, false, false, false, false);
                return false;
            }
        }

        // Compares the server's version ("12.5.1.11900-69") with the one given, part by part.
        public bool IsConnectionVersionAtLeast(int pMajor, int pMinor, int pBuild, int pRevision)
        {
            int[] wanted = { pMajor, pMinor, pBuild, pRevision };
            string[] parts = UnityVersionString.Split('.', '-');
            for (int i = 0; i < wanted.Length; i++)
            {
                int.TryParse(i < parts.Length ? parts[i] : "0", out int part);
                if (part != wanted[i])
                {
                    return part > wanted[i];
                }
            }
            return true;
        }
    }

    public class ConnectionOdbcDatabaseFunctions
    {
        private readonly OdbcConnection _connection;
        private string _procedureName;
        private bool _logProcedureCall;
        private readonly List<KeyValuePair<string, string>> _procedureParams = new List<KeyValuePair<string, string>>();

        public ConnectionOdbcDatabaseFunctions(OdbcConnection pConnection)
        {
            _connection = pConnection;
        }

        // Runs a query, with its ? markers taking pValues in order; pLogQuery writes it to the debug log.
        public DbFetchResult FillDataReader(string pQuery, out OdbcDataReader pDataReader, bool pLogQuery = true, params object[] pValues)
        {
            pDataReader = null;
            if (pLogQuery)
            {
                Logger.Log("[debug] FillDataReader: " + pQuery, true, false, false, true, false, false, false);
            }
            var command = new OdbcCommand(pQuery, _connection);
            foreach (object value in pValues)
            {
                command.Parameters.AddWithValue("?", value ?? DBNull.Value);
            }
            try
            {
                pDataReader = command.ExecuteReader();
                return new DbFetchResult { Successful = true };
            }
            catch (Exception ex) when (ex is OdbcException || ex is InvalidOperationException)
            {
                Logger.Log("(error) in FillDataReader for query=" + pQuery + ": " + ex.Message, true, true, false, false, false, false, false);
                return new DbFetchResult { ErrorDetails = ex.Message };
            }
        }

        public DbFetchResult FillDataTableBlocking(string pQuery, out DataTable pDataTable)
        {
            pDataTable = null;
            try
            {
                using (var adapter = new OdbcDataAdapter(pQuery, _connection))
                {
                    var table = new DataTable();
                    adapter.Fill(table);
                    pDataTable = table;
                }
                return new DbFetchResult { Successful = true };
            }
            catch (Exception ex) when (ex is OdbcException || ex is InvalidOperationException)
            {
                Logger.Log("(error) in FillDataTableBlocking for query=" + pQuery + ": " + ex.Message, true, true, false, false, false, false, false);
                return new DbFetchResult { ErrorDetails = ex.Message };
            }
        }

        // Starts a call of a stored procedure; parameters follow by name with AddCommandParam.
        public void StartNewCommand(string pProcedureName, bool pLogCall)
        {
            _procedureName = pProcedureName.Trim();
            _logProcedureCall = pLogCall;
            _procedureParams.Clear();
        }

        // The value goes as text: the server's procedures take text parameters and convert them.
        public void AddCommandParam(string pName, OdbcType pType, string pValue)
        {
            _procedureParams.Add(new KeyValuePair<string, string>(pName, pValue));
        }

        public DbFetchResult ExecuteProc()
        {
            string call = "SELECT " + _procedureName + "(" + string.Join(", ", _procedureParams.Select(oParam => oParam.Key + " => ?")) + ")";
            if (_logProcedureCall)
            {
                Logger.Log("[debug] ExecuteProc: " + _procedureName + "(" + string.Join(", ", _procedureParams.Select(oParam => oParam.Key + "=" + oParam.Value)) + ")",
                           true, false, false, true, false, false, false);
            }
            using (var command = new OdbcCommand(call, _connection))
            {
                foreach (KeyValuePair<string, string> param in _procedureParams)
                {
                    command.Parameters.Add("?", OdbcType.VarChar).Value = (object)param.Value ?? DBNull.Value;
                }
                try
                {
                    command.ExecuteNonQuery();
                    return new DbFetchResult { Successful = true };
                }
                catch (OdbcException ex)
                {
                    return new DbFetchResult { ErrorDetails = ex.Message };
                }
            }
        }

        // Finds the one user whose alias, or extension (alternate extensions too with pIncludeAlternateExtensions), is the one given.
        public bool FindUserByAliasOrExtension(string pAlias, string pExtension, bool pIncludeAlternateExtensions, ref int pMatchCount, ref string pObjectId,
                                               ref string pErrorText)
        {
            string query = "SELECT objectid FROM vw_subscriber WHERE lower(alias) = lower(?) UNION " +
                           "SELECT vw_subscriber.objectid FROM vw_subscriber INNER JOIN vw_dtmfaccessid ON vw_dtmfaccessid.parent_subscriberobjectid = vw_subscriber.objectid " +
                           "WHERE vw_dtmfaccessid.dtmfaccessid = ?" + (pIncludeAlternateExtensions ? "" : " AND vw_dtmfaccessid.idindex = 0");
            DbFetchResult result = FillDataReader(query, out OdbcDataReader reader, true, pAlias ?? "", pExtension ?? "");
            if (!result.Successful)
            {
                pErrorText = "(error) searching for user by alias or extension: " + result.ErrorDetails;
                return false;
            }
            var objectIds = new List<string>();
            while (reader.Read())
            {
                objectIds.Add(reader["objectid"].ToString());
            }
            reader.Close();

            pMatchCount = objectIds.Count;
            if (objectIds.Count == 1)
            {
                pObjectId = objectIds[0];
                return true;
            }
            pErrorText = (objectIds.Count == 0 ? "No user found" : "More than one user found") + " for alias=" + pAlias + ", extension=" + pExtension;
            return false;
        }

        // An extension is at least pMinimumLength digits; * and # are allowed with pAllowStarAndPound, letters with pAllowLetters.
        public static bool IsValidExtension(string pExtension, int pMinimumLength, bool pAllowStarAndPound, bool pAllowLetters)
        {
            if (string.IsNullOrEmpty(pExtension) || pExtension.Length < pMinimumLength)
            {
                return false;
            }
            return pExtension.All(oChar => char.IsDigit(oChar) || (pAllowStarAndPound && (oChar == '*' || oChar == '#')) ||
                                           (pAllowLetters && char.IsLetter(oChar)));
        }
    }
}
