/*
 * Runs parameterised SQL against an OLE DB connection that the caller has already opened, and
 * reports each outcome in an AccessDbFetchResult instead of throwing. One method executes a
 * statement that returns no result set. The other reads the ObjectID column from the first
 * returned row. Both methods first check that the connection is still open and that the query is
 * not empty, then bind the supplied values in order. On an InvalidOperationException they fill
 * ErrorDetails, plus a printable query-with-parameters string built by GetFullSQLQueryWithParams.
 */
using Cisco.Utility;
using System;
using System.Data;
using System.Data.OleDb;

namespace BulkUserDelete
{
    /// <summary>
    /// Result of one call: Successful is set only when execution finished. Otherwise ErrorDetails
    /// holds a message, and SQLQuery is filled only on the failures that print the query with its
    /// parameter values; the connection and empty-query checks leave it empty.
    /// </summary>
    public struct AccessDbFetchResult
    {
        public bool Successful { get; set; }
        public string ErrorDetails { get; set; }
        public string SQLQuery { get; set; }
    }

    internal class AccessDatabaseHelper
    {
        //You should use this class after opening a connection to the MS-ACCESS database 
        //and pass in the reference to that opened connection to the constructor.
        private OleDbConnection _oConnection;
        private string _currentAccessConnectionString;
        private readonly object _lockObject = new object();
        private readonly object _lockObjectSingleAdd = new object();

        /// <summary>
        /// Throws ArgumentException when the connection is null or not in the Open state, so a new
        /// helper always starts with a usable connection. Each method checks the state again
        /// because the connection may be closed afterwards.
        /// </summary>
        public AccessDatabaseHelper(OleDbConnection pConnection)
        {
            Logger.Log("[debug] Entering AccessDatabaseHelper constructor", true, true, false, true, false, false, false);

            //pass in a reference to an opened OleDbConnection that is opened to a valid Access database.
            //if not we throw an exception BE CAREFUL.
            if (pConnection == null || pConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) OleDBConnection passed to AccessDatbaseHelper constructor not open to an Access database.", true, true, false, false, false, false, false);
                throw new ArgumentException("OleDBConnection passed to AccessDatbaseHelper constructor not open to an Access database.");
            }

            this._oConnection = pConnection;
            this._currentAccessConnectionString = pConnection.ConnectionString;

            Logger.Log("[debug] AccessDatabaseHelper class constructed to existing datasource=" + pConnection.ConnectionString, true, false, false, true, false, false, false);
        }

        /// <summary>
        /// Executes a statement that returns no rows, such as an UPDATE or DELETE. pQuery must not
        /// be null because its Length is read directly; an empty string gives a failed result with
        /// "Invalid empty query passed".
        /// </summary>
        public AccessDbFetchResult SetReplacementObject(string pQuery, params object[] pParams)
        {
            Logger.Log("[debug] Entering SetReplacementObject in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);

            AccessDbFetchResult ret = new AccessDbFetchResult()
            {
                Successful = false,
                ErrorDetails = "",
                SQLQuery = ""
            };

            if (this._oConnection == null || this._oConnection.State != ConnectionState.Open)
            {
               
                Logger.Log("(error) database connection in SetReplacementObject is not attached to an open database.", true, true, false, false, false, false, false);
                ret.ErrorDetails = "Connection to access database not active";
                return ret;
            }

            if (pQuery.Length == 0)
            {
                Logger.Log("(error) database connection in SetReplacementObject is not attached to an open database.", true, true, false, false, false, false, false);
                ret.ErrorDetails = "Invalid empty query passed";
                return ret;
            }

            using (OleDbCommand oCmd = new OleDbCommand())
            {
                oCmd.Parameters.Clear();
               
                oCmd.CommandType = CommandType.Text;
                oCmd.Connection = this._oConnection;
                oCmd.CommandText = pQuery;
              
                // OLE DB text commands bind parameters by position, not by name, so each value in
                // pParams fills the next ? placeholder in pQuery. The empty names play no part in
                // matching, and the order of pParams must follow the placeholders.
                foreach (object param in pParams)
                {
                    oCmd.Parameters.AddWithValue(String.Empty, param);
                }

                // Only InvalidOperationException is turned into a failed result; any other
                // exception from ExecuteNonQuery leaves this method and reaches the caller.
                try
                {
                    oCmd.ExecuteNonQuery();
                }
                catch (InvalidOperationException oex)
                {
                    ret.ErrorDetails = oex.Message;
                    ret.SQLQuery = this.GetFullSQLQueryWithParams(pQuery, oCmd);
                    Cisco.Utility.Logger.Log("(error) in SetReplacementObject on AccessDatabaseHelper.cs:" + ret.ErrorDetails, true, true, false, false, false, false, false);
                    return ret;
                }
              
                oCmd.Dispose();

                // Successful is true even when the statement changed zero rows, because the row
                // count from ExecuteNonQuery is not examined.
                ret.Successful = true;
            } 

            return ret;
        }

        /// <summary>
        /// Runs a query and copies the ObjectID column of its first row into strObjectID, which is
        /// set to empty first so it has a value on every return path. A query that matches nothing
        /// still reports success: a lookup with no matching row returns Successful = true with
        /// strObjectID = "", so callers must test the string, not only the flag.
        /// </summary>
        public AccessDbFetchResult getReplacementObjectID(string pQuery, out string strObjectID, params object[] pParams) 
        {
            strObjectID = String.Empty;

            Logger.Log("[debug] Entering getReplacementObjectID in AccessDatabaseHelper.cs", true, false, false, true, false, false, false);

            AccessDbFetchResult ret = new AccessDbFetchResult()
            {
                Successful = false,
                ErrorDetails = "",
                SQLQuery = ""
            };

            if (this._oConnection == null || this._oConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) database connection in getReplacementObjectID is not attached to an open database.", true, true, false, false, false, false, false);
                ret.ErrorDetails = "Connection to access database not active";
                return ret;
            }

            if (pQuery.Length == 0)
            {
                Logger.Log("(error) database connection in getReplacementObjectID is not attached to an open database.", true, true, false, false, false, false, false);
                ret.ErrorDetails = "Invalid empty query passed";
                return ret;
            }

            OleDbDataReader oReader = null;

            using (OleDbCommand oCmd = new OleDbCommand())
            {
                oCmd.Parameters.Clear();
                oCmd.CommandType = CommandType.Text;
                oCmd.Connection = this._oConnection;
                oCmd.CommandText = pQuery;
                foreach (object param in pParams)
                {
                    oCmd.Parameters.AddWithValue(String.Empty, param);
                }

                try
                {

                    oReader = oCmd.ExecuteReader();
                }
                catch (InvalidOperationException oex)
                {
                    ret.ErrorDetails = oex.Message;
                    ret.SQLQuery = this.GetFullSQLQueryWithParams(pQuery, oCmd);
                    Cisco.Utility.Logger.Log("(error) in getReplacementObjectID on AccessDatabaseHelper.cs:" + ret.ErrorDetails, true, true, false, false, false, false, false);
                    return ret;
                }


                // Only the first row is read and any further rows are ignored. A result set
                // without an ObjectID column makes the reader's indexer throw instead of producing
                // a failed result.
                if (oReader != null && oReader.HasRows == true)
                {
                    // there are rows return so read the first one 
                    oReader.Read();

                    // get the column value for row
                    strObjectID = oReader["ObjectID"].ToString();
                }
                else if (oReader == null)
                {
                    // this indicates a query error
                    
                    ret.ErrorDetails = "Query returned NULL result set";
                    ret.SQLQuery = this.GetFullSQLQueryWithParams(pQuery, oCmd);
                    Cisco.Utility.Logger.Log("(warning) empty data reader created in FillDataReader on ConnectionOBECDatabaseFunctions for query=" + pQuery, true, true, false, false, false, false, false);
                    return ret;
                }

                // The reader is disposed here on the success path, before the enclosing using
                // disposes the command.
                if (oReader != null)
                {
                    oReader.Dispose();
                }

                ret.Successful = true;

            }

            return ret;
        }

        // for debugging
        private String GetFullSQLQueryWithParams(string pBaseSqlQuery, OleDbCommand pCommand, string pIndentString = "    ")
        {
            string sql = pBaseSqlQuery;

            if (pCommand.Parameters.Count > 0)
            {
                sql += Environment.NewLine + "Parameters:" + Environment.NewLine;
                foreach (OleDbParameter param in pCommand.Parameters)
                {
                    sql += string.Format("{0}{1} = {2}{3}", pIndentString, param.ParameterName, param.Value, Environment.NewLine);
                }
            }

            return sql;
        }
    }
}
