using System;
using System.Data;
using System.Data.SqlClient;
using Pririvia.Business;
using Pririvia.Framework;
using Pririvia.Framework.Logging;

namespace Pririvia.Data.Services
{
	public class SqlUserService : SqlBaseService, IUserService
	{
		#region Constructors and Destructors
		public SqlUserService()
			:base()
		{							
		}
		#endregion

		#region Base SQL Implementations
		protected override string GetCatalog()
		{			
			return "CAS";
		}

		protected override string GetPassword()
		{			
			return "<db-password>";
		}

		protected override string GetUserID()
		{			
			return "AgentProfileWebLogin";
		}
		#endregion

		#region IUserService Members

		public void SaveKeyRing(int id, string keyRingXml)
		{
			LogMethod("SaveKeyRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_save_keyring";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Value = id;

				// define command parameters: key ring xml
				par = cmm.Parameters.Add("@key_ring", SqlDbType.VarChar, 4000); 
				par.Value = keyRingXml;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to save the key ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("SaveKeyRing() : end");
		}
		/// <summary>
		/// this function will retrive profile of aiUserProfile table
		/// </summary>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public DataSet GetUserProfile(string username, string password)
		{
			LogMethod("GetUserProfile() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_profile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user name
				par = cmm.Parameters.Add("@user_name", SqlDbType.VarChar, 50); 
				par.Value = username;

				// define command parameters: password
				par = cmm.Parameters.Add("@password", SqlDbType.VarChar, 50); 
				par.Value = password;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve profile 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed get user profile." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserProfile() : end");
			return ds;
		}

        /// <summary>
        /// added new function for overload  to retrive user profile 
        /// </summary>
        /// <param name="taxId"></param>
        /// <returns></returns>
        public DataSet GetUserProfile(string taxId)
        {
            LogMethod("GetUserProfile(2) : begin");
            SqlCommand cmm = new SqlCommand();
            SqlParameter par = new SqlParameter();
            SqlDataAdapter da = new SqlDataAdapter();
            DataSet ds = new DataSet();

            try
            {
                // setup command object string
                cmm.CommandText = "ai_get_user_profile";

                // set command timeout
                cmm.CommandTimeout = 60;

                // set command type
                cmm.CommandType = CommandType.StoredProcedure;

                // provide connection to command
                cmm.Connection = Connection;

                // define command parameters: return value
                par = cmm.Parameters.Add("@retvalue", SqlDbType.Int);
                par.Direction = ParameterDirection.ReturnValue;

                // define command parameters: user name
                par = cmm.Parameters.Add("@user_name", SqlDbType.VarChar, 50);
                par.Value = "";

                // define command parameters: password
                par = cmm.Parameters.Add("@password", SqlDbType.VarChar, 50);
                par.Value = "";

                // define command parameters: taxId
                par = cmm.Parameters.Add("@ssn", SqlDbType.VarChar, 20);
                par.Value = taxId;

                // create data adapter 
                da.SelectCommand = cmm;
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                // retrieve profile 
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                Log("Failed get user profile." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
                ds = null;
            }

            LogMethod("GetUserProfile(2) : end");
            return ds;
        }

		public void UpdateUser(int id, string username, string taxId, string password, string fullname, string email)
		{
			LogMethod("UpdateUser() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_update_aiUserProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Value = id;

				// define command parameters: user name
				par = cmm.Parameters.Add("@user_name", SqlDbType.VarChar, 50); 
				par.Value = username;

				// define command parameters: password
				par = cmm.Parameters.Add("@password", SqlDbType.VarChar, 50); 
				par.Value = password;	
			
				// define command parameters: full name
				par = cmm.Parameters.Add("@full_name", SqlDbType.VarChar, 50); 
				par.Value = fullname;

				// define command parameters: tax id
				par = cmm.Parameters.Add("@ssn", SqlDbType.VarChar, 9); 
				par.Value = taxId;		

				// define command parameters: email
				par = cmm.Parameters.Add("@email_address", SqlDbType.VarChar, 50); 
				par.Value = email;			

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed update user profile." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("UpdateUser() : end");
		}

		public int AddUser(string username, string taxId, string password, string fullname, string email)
		{
			LogMethod("AddUser() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			int id = 0;

			try
			{
				// setup command object string
				cmm.CommandText = "ai_insert_aiUserProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Direction = ParameterDirection.Output;

				// define command parameters: user name
				par = cmm.Parameters.Add("@user_name", SqlDbType.VarChar, 50); 
				par.Value = username;

				// define command parameters: password
				par = cmm.Parameters.Add("@password", SqlDbType.VarChar, 50); 
				par.Value = password;	
			
				// define command parameters: full name
				par = cmm.Parameters.Add("@full_name", SqlDbType.VarChar, 50); 
				par.Value = fullname;

				// define command parameters: email
				par = cmm.Parameters.Add("@email_address", SqlDbType.VarChar, 50); 
				par.Value = email;		
				
				// define command parameters: tax id
				par = cmm.Parameters.Add("@ssn", SqlDbType.VarChar, 9); 
				par.Value = taxId;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

				// execute command		
				cmm.ExecuteNonQuery();
				
				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
				if (retValue == 0) // SUCCESS
				{
					id = (int)cmm.Parameters["@id"].Value;
				}
			}
			catch(Exception ex)
			{
				Log("Failed add user." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				id = -1;
			}		
			
			LogMethod("AddUser() : end");
			return id;	
		}

		public DataSet GetUserList()
		{
			LogMethod("GetUserList() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_profile_list";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve user list 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed to get user list." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserList() : end");
			return ds;
		}

		public DataSet GetUserList(int ringId)
		{
			LogMethod("GetUserList(2) : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_profile_list_by_ring_id";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: ring Id
				par = cmm.Parameters.Add("@ring_Id", SqlDbType.Int); 
				par.Value = ringId;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve user list 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed to get user list." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserList(2) : end");
			return ds;
		}

		public void DeleteUser(int id)
		{
			LogMethod("DeleteUser() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_delete_aiUserProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Value = id;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to delete user." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("DeleteUser() : end");
		}

		public int AddRing (string name, string ringXml)
		{
			LogMethod("AddRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			int id = 0;

			try
			{
				// setup command object string
				cmm.CommandText = "ai_insert_aiRingProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Direction = ParameterDirection.Output;

				// define command parameters: ring name
				par = cmm.Parameters.Add("@name", SqlDbType.VarChar, 50); 
				par.Value = name;

				// define command parameters: ring xml
				par = cmm.Parameters.Add("@ring_xml", SqlDbType.VarChar, 6000); 
				par.Value = ringXml;	
			
				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command		
				cmm.ExecuteNonQuery();
				
				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
				if (retValue == 0) // SUCCESS
				{
					id = (int)cmm.Parameters["@id"].Value;
				}
			}
			catch(Exception ex)
			{
				Log("Failed to add ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				id = -1;
			}		
			
			LogMethod("AddRing() : end");
			return id;	
		}

		public void DeleteRing(int ringId)
		{
			LogMethod("DeleteRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_delete_aiRingProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: ring id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Value = ringId;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to delete ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("DeleteRing() : end");
		}

		public DataSet GetUserRings(int userId)
		{
			LogMethod("GetUserRings() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_rings";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user Id
				par = cmm.Parameters.Add("@user_Id", SqlDbType.Int); 
				par.Value = userId;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve user rings 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed to get user ring list." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserRings() : end");
			return ds;
		}

		public DataSet GetUserSystemRings(int userId)
		{
			LogMethod("GetUserSystemRings() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_system_rings";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user Id
				par = cmm.Parameters.Add("@user_Id", SqlDbType.Int); 
				par.Value = userId;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve user system rings 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed to get user system ring list." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserSystemRings() : end");
			return ds;
		}

		public DataSet GetRingList()
		{
			LogMethod("GetRingList() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_ring_profile_list";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve ring list 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed to get ring list." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetRingList() : end");
			return ds;
		}

		public void AddUserRing(int userId, int ringId, bool isUserDefined)
		{
			LogMethod("AddUserRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_insert_aiUserRing";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user id
				par = cmm.Parameters.Add("@user_Id", SqlDbType.Int); 
				par.Value = userId;

				// define command parameters: ring id
				par = cmm.Parameters.Add("@ring_Id", SqlDbType.Int); 
				par.Value = ringId;

				// define command parameters: is user defined id
				par = cmm.Parameters.Add("@is_user_defined", SqlDbType.Int); 
				par.Value = isUserDefined;	
			
				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to add user ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("AddUserRing() : end");
		}

		public void RemoveUserRing(int userId, int ringId, bool isUserDefined)
		{
			LogMethod("RemoveUserRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_delete_aiUserRing";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user id
				par = cmm.Parameters.Add("@user_Id", SqlDbType.Int); 
				par.Value = userId;
		
				// define command parameters: ring id
				par = cmm.Parameters.Add("@ring_Id", SqlDbType.Int); 
				par.Value = ringId;

				// define command parameters: is user defined id
				par = cmm.Parameters.Add("@is_user_defined", SqlDbType.Int); 
				par.Value = isUserDefined;	
			
				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to remove user ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("RemoveUserRing() : end");
		}

		public void UpdateRing(int ringId, string name, string ringXml)
		{
			LogMethod("UpdateRing() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();

			try
			{
				// setup command object string
				cmm.CommandText = "ai_update_aiRingProfile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: ring id
				par = cmm.Parameters.Add("@id", SqlDbType.Int); 
				par.Value = ringId;

				// define command parameters: ring name
				par = cmm.Parameters.Add("@name", SqlDbType.VarChar, 50); 
				par.Value = name;

				// define command parameters: ring xml
				par = cmm.Parameters.Add("@ring_xml", SqlDbType.VarChar, 6000); 
				par.Value = ringXml;		
			
				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// execute command
				cmm.ExecuteNonQuery();

				// Get the status code from the return value parameter
				int retValue = (int)cmm.Parameters["@retvalue"].Value; 
			}
			catch(Exception ex)
			{
				Log("Failed to update security ring." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
			}
			
			LogMethod("UpdateRing() : end");
		}

		public DataSet GetUserProfileByUsername(string username)
		{
			LogMethod("GetUserProfileByUsername() : begin");
			SqlCommand cmm = new SqlCommand();
			SqlParameter par = new SqlParameter();
			SqlDataAdapter da = new SqlDataAdapter();
			DataSet ds = new DataSet();
			
			try
			{
				// setup command object string
				cmm.CommandText = "ai_get_user_profile";

				// set command timeout
				cmm.CommandTimeout = 60;

				// set command type
				cmm.CommandType = CommandType.StoredProcedure;

				// provide connection to command
				cmm.Connection = Connection;

				// define command parameters: return value
				par = cmm.Parameters.Add("@retvalue", SqlDbType.Int); 
				par.Direction = ParameterDirection.ReturnValue; 

				// define command parameters: user name
				par = cmm.Parameters.Add("@user_name", SqlDbType.VarChar, 50); 
				par.Value = username;

				// define command parameters: password
				par = cmm.Parameters.Add("@password", SqlDbType.VarChar, 50); 
				par.Value = null;

				// define command parameters: taxId
				par = cmm.Parameters.Add("@ssn", SqlDbType.VarChar, 20); 
				par.Value = null;

				// create data adapter 
				da.SelectCommand = cmm;
				da.MissingSchemaAction = MissingSchemaAction.AddWithKey;	

				// retrieve profile 
				da.Fill(ds);
			}
			catch(Exception ex)
			{
				Log("Failed get user profile." + System.Environment.NewLine + ex.Message, PriorityEnumeration.ERROR);
				ds = null;
			}

			LogMethod("GetUserProfileByUsername() : end");
			return ds;
		}

		#endregion
	}
}
