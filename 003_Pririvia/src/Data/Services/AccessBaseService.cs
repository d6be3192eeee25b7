/*
 * Opens an OLE DB connection to a database file, building the connection string from an
 * overridable provider name and the file path given at construction. Connect reports failure by
 * logging and returning false instead of throwing, and Disconnect closes whatever Connection last
 * holds.
 */
using System;
using System.Data.OleDb;
using Pririvia.Framework;

namespace Pririvia.Data.Services
{
    public class AccessBaseService : PririviaBase, IDataService
    {
        protected OleDbConnection Connection = null;

        protected string DatabaseFile;

        public AccessBaseService(string databaseFile)
        {
            DatabaseFile = databaseFile;
        }

        protected virtual string GetProvider()
        {
            return "Microsoft.Jet.OLEDB.4.0";
        }

        /// <summary>
        /// For a file "data.mdb" and the default provider, this yields
        /// "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=data.mdb;".
        /// </summary>
        protected virtual string GetConnectionString()
        {
            string connectionString = "Provider=";
            connectionString += GetProvider() + ";";
            connectionString += "Data Source=";
            connectionString += DatabaseFile + ";";
            return connectionString;
        }

        public virtual bool Connect()
        {
            bool response = false;
            try
            {
                // A new connection object is created on every call.
                Connection = new OleDbConnection();
                Connection.ConnectionString = GetConnectionString();
                Connection.Open();
                response = true;
            }
            catch (Exception e)
            {
                Log("Failed to connect to server." + System.Environment.NewLine + e.Message, Framework.Logging.PriorityEnumeration.ERROR);
                response = false;
            }
            return response;
        }

        public virtual void Disconnect()
        {
            if (Connection != null)
            {
                Connection.Close();
            }
        }
    }
}
