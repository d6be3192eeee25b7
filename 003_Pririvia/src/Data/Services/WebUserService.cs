/*
 * Forwards user profile and user ring requests to a remote agent service through a generated
 * proxy, which the constructor points at the base class's address plus this class's own path and
 * gives credentials from environment settings. The forwarding methods share one pattern: log a
 * begin marker, call the proxy, catch any exception and log it as an error, then log an end
 * marker. Failures therefore never reach the caller as exceptions; queries returning a DataSet
 * return null instead, AddUser returns -1, and the void calls give no signal at all.
 */
using System;
using System.Data;
using System.Net;

using Pririvia.Framework;
using Pririvia.Framework.Security;
using Pririvia.Framework.Settings;

using Pririvia.Data.Services.AgentServiceProxy;

namespace Pririvia.Data.Services
{
    public class WebUserService : WebBaseService, IUserService
    {
        /// <summary>
        /// Created once per instance in the constructor and used by every forwarding method;
        /// protected so subclasses can issue further calls on the same configured proxy.
        /// </summary>
        protected AgentService _agentServiceProxy;

        #region constructors
        public WebUserService()
        {
            _agentServiceProxy = new AgentService();
            // GetWebserviceUrl calls the virtual GetWebserviceFilePath, which this class
            // overrides, so the address ends with the agent service path rather than the base
            // class's empty path.
            _agentServiceProxy.Url = GetWebserviceUrl();

            string userName = GetWebserviceAuthUser();
            string password = GetWebserviceAuthPassword();

            // These credentials travel with every call made through this proxy, so changing the
            // environment settings later has no effect on an already constructed instance.
            _agentServiceProxy.Credentials = new NetworkCredential(userName, password);
        }
        #endregion

        /// <summary>
        /// Appended directly after host and port by the base URL builder, so it must begin with a
        /// slash.
        /// </summary>
        protected override string GetWebserviceFilePath()
        {
            return "/AgentServices/AgentService.asmx";
        }

        #region UserProfile methods
        public void SaveKeyRing(int id, string keyRingXml)
        {
            //not used in web services
        }

        /// <summary>
        /// The empty DataSet created first is replaced by the proxy's result on success or by null
        /// on failure, so callers should treat null as a failed call.
        /// </summary>
        public DataSet GetUserProfile(string username, string password)
        {
            LogMethod("GetUserProfile() : begin");
            DataSet result = new DataSet();

            try
            {
                result = _agentServiceProxy.GetUserProfile(username, password);
            }
            catch (Exception ex)
            {
                Log("Failed get user profile." + System.Environment.NewLine
                     + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = null;
            }

            LogMethod("GetUserProfile() : end");
            return result;
        }

        /// <summary>
        /// Same pattern as the username and password lookup but keyed by tax id; the "(1)" in the
        /// log markers tells the two overloads apart in the log.
        /// </summary>
        public DataSet GetUserProfile(string taxId)
        {
            LogMethod("GetUserProfile(1) : begin");
            DataSet result = new DataSet();

            try
            {
                result = _agentServiceProxy.GetUserProfile(taxId);
            }
            catch (Exception ex)
            {
                Log("Failed get user profile." + System.Environment.NewLine
                     + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = null;
            }

            LogMethod("GetUserProfile(1) : end");
            return result;
        }

        /// <summary>
        /// Any failure is logged and swallowed, so a caller cannot tell whether the remote update
        /// happened.
        /// </summary>
        public void UpdateUser(int id, string username, string taxId, string password,
            string fullname, string email)
        {
            LogMethod("UpdateUser() : begin");

            try
            {
				_agentServiceProxy.UpdateUser(id, username, taxId, password, fullname, email);
            }
            catch (Exception ex)
            {
                Log("Failed update user profile." + System.Environment.NewLine
                         + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
            }

            LogMethod("UpdateUser() : end");
        }

        /// <summary>
        /// Returns the proxy's integer result on success and -1 when the call throws; the starting
        /// 0 is overwritten on both paths.
        /// </summary>
        public int AddUser(string username, string taxId, string password,
    string fullname, string email)
        {
            LogMethod("AddUser() : begin");
            int result = 0;

            try
            {
				result = _agentServiceProxy.AddUser(username, taxId, password, fullname, email);
            }
            catch (Exception ex)
            {
                Log("Failed add user." + System.Environment.NewLine
                        + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = -1;
            }

            LogMethod("AddUser() : end");
            return result;
        }

        public DataSet GetUserList()
        {
            LogMethod("GetUserList() : begin");

            DataSet result = new DataSet();

            LogMethod("GetUserProfileList() : end");
            return result;
        }

        public void DeleteUser(int userId)
        {
            LogMethod("DelteUser() : begin");

            LogMethod("DeleteUser() : end");
        }
        #endregion

        #region IUserRingService Members


        public int AddRing(string name, string ringXml)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void DeleteRing(int ringId)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
        #region UserRing methods
        /// <summary>
        /// Returns the proxy's DataSet of rings for the user, or null after logging if the call
        /// throws.
        /// </summary>
        public DataSet GetUserRings(int userId)
        {
            LogMethod("GetUserRings() : begin");

            DataSet result = new DataSet();

            try
            {
                result = _agentServiceProxy.GetUserRings(userId);
            }
            catch (Exception ex)
            {
                Log("Failed get user rings." + System.Environment.NewLine
                     + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = null;
            }

            LogMethod("GetUserRings() : end");
            return result;
        }

        /// <summary>
        /// Same shape as GetUserRings but asks the proxy for the user's system rings; null means
        /// the call failed.
        /// </summary>
        public DataSet GetUserSystemRings(int userId)
        {
            LogMethod("GetUserSystemRings() : begin");

            DataSet result = new DataSet();

            try
            {
                result = _agentServiceProxy.GetUserSystemRings(userId);
            }
            catch (Exception ex)
            {
                Log("Failed get user system rings." + System.Environment.NewLine
                     + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
                result = null;
            }

            LogMethod("GetUserSystemRings() : end");
            return result;
        }

        public DataSet GetRingList()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The isUserDefined flag is passed through unchanged; a failed call is logged and
        /// otherwise ignored.
        /// </summary>
        public void AddUserRing(int userId, int ringId, bool isUserDefined)
        {
            LogMethod("AddUserRing() : begin");

            try
            {
                _agentServiceProxy.AddUserRing(userId, ringId, isUserDefined);
            }
            catch (Exception ex)
            {
                Log("Failed to add a user ring." + System.Environment.NewLine
                     + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
            }

            LogMethod("AddUserRing() : end");
        }

        /// <summary>
        /// Mirrors AddUserRing: the same three arguments go to the proxy, and failures are logged
        /// and swallowed.
        /// </summary>
        public void RemoveUserRing(int userId, int ringId, bool isUserDefined)
        {
            LogMethod("RemoveUserRing() : begin");

            try
            {
				_agentServiceProxy.RemoveUserRing(userId, ringId, isUserDefined);
            }
            catch (Exception ex)
            {
                Log("Failed to remove a user ring." + System.Environment.NewLine
                         + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
            }

            LogMethod("RemoveUserRing() : end");
        }
        #endregion

        #region Ring methods
        public void UpdateRing(int id, string name, string ringXml)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

		/// <summary>
		/// Looks a profile up by username alone; like the other lookups it returns null after
		/// logging when the proxy call throws.
		/// </summary>
		public DataSet GetUserProfileByUsername(string username)
		{
			LogMethod("GetUserProfileByUsername() : begin");
			DataSet result = new DataSet();

			try
			{
				result = _agentServiceProxy.GetUserProfileByUsername(username);
			}
			catch (Exception ex)
			{
				Log("Failed get user profile." + System.Environment.NewLine
					 + ex.Message, Framework.Logging.PriorityEnumeration.ERROR);
				result = null;
			}

			LogMethod("GetUserProfileByUsername() : end");
			return result;
		}


        #region IUserService Members


        public DataSet GetUserList(int ringId)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
