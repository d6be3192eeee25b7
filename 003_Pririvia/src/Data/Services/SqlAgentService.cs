/*
 * Reads agent, license and user-hierarchy data from SQL Server through stored procedures on the
 * Connection inherited from SqlUserService, one procedure per method. Each method builds a
 * SqlCommand with typed parameters and runs it: the tax-id lookup uses ExecuteNonQuery and reads
 * an output parameter, and the other methods fill a DataSet or DataTable through SqlDataAdapter.
 * Each call is wrapped in begin and end LogMethod traces. Errors are caught inside each method:
 * GetAgentTaxId then returns an empty string and the others return null, so callers must test the
 * result instead of expecting exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Settings;

namespace Pririvia.Data.Services
{
	public class SqlAgentService : SqlUserService, IAgentService
	{
		public SqlAgentService()
		{
		}

        public string GetAgentTaxId(string agentNumber, string ssnLast4)
        {
            LogMethod("GetAgentTaxId() : begin");
            string retValue = "";

            SqlCommand cmd = new SqlCommand();
            SqlParameter param = new SqlParameter();
            SqlDataAdapter da = new SqlDataAdapter();
            DataSet ds = new DataSet();

            try
            {
                cmd.CommandText = "ai_get_agent_ssn";
                cmd.CommandTimeout = 60;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = Connection;

                // A ReturnValue parameter receives the procedure's RETURN status, which can be
                // read only after the command has executed.
                param = cmd.Parameters.Add("@retvalue", SqlDbType.Int);
                param.Direction = ParameterDirection.ReturnValue;

                param = cmd.Parameters.Add("@agent_number", SqlDbType.VarChar, 20);
                param.Value = agentNumber;
                param = cmd.Parameters.Add("@agent_ssn_last4", SqlDbType.Char, 4);
                param.Value = ssnLast4;

                param = cmd.Parameters.Add("@agent_ssn", SqlDbType.VarChar, 20);
                param.Direction = ParameterDirection.Output;

                da.SelectCommand = cmd;
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                // Unlike SqlDataAdapter.Fill, ExecuteNonQuery does not open the connection itself,
                // so Connection must already be open here.
                cmd.ExecuteNonQuery();

                int returnValue = (int)cmd.Parameters["@retvalue"].Value;

                // Both checks are needed: the value is cast to string only when the status is
                // success and the output is not DBNull.
                if (returnValue == 0 && cmd.Parameters["@agent_ssn"].Value != System.DBNull.Value)
                {
                    retValue = (string)cmd.Parameters["@agent_ssn"].Value;
                }
            }
            catch (Exception e)
            {
                this.Log("Failed to get agent data." + System.Environment.NewLine + e.Message, PriorityEnumeration.ERROR);
            }

            LogMethod("GetAgentTaxId() : end");

            return retValue;

        }
		
		public DataSet GetAgentInformation(int userId, string companyCode, bool activeOnly)
		{
			LogMethod("GetAgentInformation() : begin");

			SqlCommand cmd = new SqlCommand();
			SqlParameter param = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();

			try 

			{
				cmd.CommandText = "ai_get_agent";
                cmd.CommandTimeout = 60;
				cmd.CommandType =CommandType.StoredProcedure;
				cmd.Connection = Connection;

				param = cmd.Parameters.Add("@retvalue",SqlDbType.Int);
				param.Direction = ParameterDirection.ReturnValue;
				param = cmd.Parameters.Add("@agent_profile_id", SqlDbType.Int);
				param.Value = userId;
				param = cmd.Parameters.Add("@company_code", SqlDbType.Char, 1);	
				param.Value = companyCode;
				param = cmd.Parameters.Add("@is_active_only", SqlDbType.Bit);
				param.Value = activeOnly;

				da.SelectCommand = cmd;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				// Fill opens a closed connection and closes it again. AddWithKey brings in
				// primary-key information so the filled tables have PrimaryKey set.
				da.Fill(ds);
			}
			catch(Exception e)
			{
				Log("Failed to get agent information." + System.Environment.NewLine + e.Message, PriorityEnumeration.ERROR);
				// Failure is reported as null, not as an empty DataSet.
				ds = null;
			}

			LogMethod("GetAgentInformation() : end");

			return ds;
		}

		/// <summary>
		/// Same pattern as GetAgentInformation, but the catch writes nothing to the log, so a
		/// failure shows only as a null result.
		/// </summary>
		public DataSet GetLicenseInformation(string agentNumber, bool activeOnly)
		{
			LogMethod("GetLicenseInformation() : begin");

			SqlCommand cmd = new SqlCommand();
			SqlParameter param = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
                cmd.CommandText = "ai_get_agent_license";
				cmd.CommandTimeout = 60;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Connection = Connection;

				param = cmd.Parameters.Add("@retvalue", SqlDbType.Int);
				param.Direction = ParameterDirection.ReturnValue;

				// Declared VarChar(10), while GetAgentTaxId declares the same name as VarChar(20),
				// so a longer agent number is truncated here.
				param = cmd.Parameters.Add("@agent_number", SqlDbType.VarChar, 10);		
				param.Value = agentNumber;						
												
				param = cmd.Parameters.Add("@is_active_only", SqlDbType.Bit);
				param.Value = activeOnly;						
												  
				da.SelectCommand = cmd;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				da.Fill(ds);
			}
			catch
			{
				ds = null;
			}
			LogMethod("GetLicenseInformation() : end");

			return ds;
		}

		/// <summary>
		/// Returns the user profiles from the hierarchy procedure for userId, or null after logging
		/// an error.
		/// </summary>
		public DataSet GetUserListByHierarchy(int userId)
		{
			LogMethod("GetUserListByHierarchy() : begin");

			SqlCommand cmd = new SqlCommand();
			SqlParameter param = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();

			try
			{
                cmd.CommandText = "ai_get_user_profile_list_hierarchy";
				cmd.CommandTimeout = 60;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Connection = Connection;

				param = cmd.Parameters.Add("@retvalue", SqlDbType.Int);
				param.Direction = ParameterDirection.ReturnValue;
				param = cmd.Parameters.Add("@userid", SqlDbType.Int);
				param.Value = userId;


				da.SelectCommand = cmd;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				da.Fill(ds);
			}
			catch (Exception e)
			{
				Log("Failed to get user list." + System.Environment.NewLine + e.Message,PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserListByHierarchy() : end");

			return ds;
		}
        /// <summary>
        /// This method will return the list of Agents the given user has acces to
        /// </summary>
        public DataTable GetAgentLinkListByHierarchy(int userId, string companyCode)
        {
            LogMethod("GetAgentListByHierarchy() : begin");
            SqlCommand cmd = new SqlCommand();
            SqlParameter param = new SqlParameter();
            SqlDataAdapter da = new SqlDataAdapter();
            DataTable dt = new DataTable();

            try
            {
                // No CommandTimeout is set, so the SqlCommand default of 30 seconds applies
                // instead of the 60 used above. No return-value parameter is added either.
                cmd.CommandText = "linklist_for_userprofile";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = Connection;

                param = cmd.Parameters.Add("@user_id", SqlDbType.Int);
                param.Value = userId;
                param.Direction = ParameterDirection.Input;

                param = cmd.Parameters.Add("@Company_Code", SqlDbType.Char);
                param.Value = companyCode;
                param.Direction = ParameterDirection.Input;

                da.SelectCommand = cmd;
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                // Filling a DataTable keeps only the first result set the procedure returns.
                da.Fill(dt);
            }
            catch (Exception e)
            {
                Log("Failed to get Agent link list." + System.Environment.NewLine + e.Message, PriorityEnumeration.ERROR);
                dt = null;
            }
            LogMethod("GetAgentLinkListByHierarchy : end");
            return dt;
        }
	}
}
