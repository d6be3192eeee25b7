using System;
using System.Data;
using System.Data.SqlClient;

using Pririvia.Framework;
using Pririvia.Framework.Security;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Settings;

namespace Pririvia.Data.Services
{
    public class SqlBaseService : PririviaBase, IDataService
    {
        protected SqlConnection Connection;

        private string _ApplicationName; 
        #region constructors
        public SqlBaseService()
        {
            _ApplicationName = null;
        }
        public SqlBaseService(string strApplicationName)
        {
            _ApplicationName = strApplicationName;
        }
        #endregion

        #region methods
        #region connection setup - DO NOT EDIT
        protected virtual string GetIntergratedSecurity()
        {
            return "";
        }

        protected virtual string GetCatalog()
        {
            return "";
        }

        protected virtual string GetUserID()
        {
            return "";
        }

        protected virtual string GetPassword()
        {
            return "";
        }
        protected virtual string GetDataSource()
        {
            return Pririvia.Framework.Environment.SQLDataSource;
        }

        protected virtual string GetNetworkLibrary()
        {
            return Pririvia.Framework.Environment.SQLNetLib;
        }

        protected virtual string GetEncrypt()
        {
            return Pririvia.Framework.Environment.SQLEncrypt;
        }

        protected string GetApplicationName()
        {
            if (String.IsNullOrEmpty(_ApplicationName))
                return "UNKNOWN";
            else
                return _ApplicationName;
        }

        protected virtual string GetConnectionString()
        {
            String ConnString;

            ConnString = "Data Source=";
            ConnString += GetDataSource() + ";";

            ConnString += "Network Library=";
            ConnString += GetNetworkLibrary() + ";";

            ConnString += "Initial Catalog=";
            ConnString += GetCatalog() + ";";
            ConnString += "Application Name=";
            ConnString += GetApplicationName() + ";";

            string IntergratedSecurity = this.GetIntergratedSecurity();
            if (IntergratedSecurity == string.Empty)
            {
                ConnString += "User ID=";
                ConnString += GetUserID() + ";";

                ConnString += "Password=";
                ConnString += GetPassword() + ";";
            }
            else
            {
                ConnString += "Integrated Security=";
                ConnString += IntergratedSecurity + ";";
            }

            ConnString += "Encrypt=";
            ConnString += GetEncrypt();

            return ConnString;
        }

        public virtual bool Connect()
        {
            bool result = false;

            try
            {
                Disconnect();

                Connection = new SqlConnection();
                Connection.ConnectionString = GetConnectionString();
                Connection.Open();

                result = true;
            }
            catch (Exception ex)
            {
                Log("Failed to connect to server." + System.Environment.NewLine
                                      + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = false;
            }

            return result;
        }

        public virtual void Disconnect()
        {
            if (Connection != null)
            {
                if (Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
                Connection.Dispose();
                Connection = null;
            }
        }
        
        #endregion
        #endregion
    }
}
