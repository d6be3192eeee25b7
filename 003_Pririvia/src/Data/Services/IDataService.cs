/*
 * Declares the store kinds and the data-service contracts: every service connects, disconnects
 * and, through IPririviaBase, raises log, security and setting events; user services add profile,
 * user and ring operations, and agent services add agent, licence and hierarchy lookups.
 */
using System.Data;
using Pririvia.Framework;

namespace Pririvia.Data.Services
{
	/// <summary>
	/// SettingManager builds services for Xml, Ini and Db4o and handles Internal itself;
	/// UserManager builds Sql, Web and Db4o services.
	/// </summary>
	public enum ServiceTypeEnumeration
	{
		Internal,
		Xml,
		Ini,
		Db4o,
		Sql,
		Web
	}

	/// <summary>
	/// A store the managers connect to; its requests climb to the manager that made it.
	/// </summary>
	public interface IDataService : IPririviaBase
	{
		bool Connect();
		void Disconnect();
	}

	public interface IUserService : IDataService
	{
		void SaveKeyRing(int id, string keyRingXml);
		DataSet GetUserProfile(string username, string password);
		/// <summary>
		/// Overloaded by arity: one string is a tax id, two are username and password.
		/// </summary>
		DataSet GetUserProfile(string taxId);
		DataSet GetUserProfileByUsername(string username);
		void UpdateUser(int id, string username, string taxId, string password, string fullname, string email);
		int AddUser(string username, string taxId, string password, string fullname, string email);
		DataSet GetUserList();
		DataSet GetUserList(int ringId);
		void DeleteUser(int userId);
		int AddRing(string name, string ringXml);
		void DeleteRing(int ringId);
		void UpdateRing(int id, string name, string ringXml);
		DataSet GetRingList();
		DataSet GetUserRings(int userId);
		DataSet GetUserSystemRings(int userId);
		void AddUserRing(int userId, int ringId, bool isUserDefined);
		void RemoveUserRing(int userId, int ringId, bool isUserDefined);
	}

	public interface IAgentService : IUserService
	{
		string GetAgentTaxId(string agentNumber, string ssnLast4);
		DataSet GetAgentInformation(int userId, string companyCode, bool activeOnly);
		DataSet GetLicenseInformation(string agentNumber, bool activeOnly);
		DataSet GetUserListByHierarchy(int userId);
		DataTable GetAgentLinkListByHierarchy(int userId, string companyCode);
	}
}
