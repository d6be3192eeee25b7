/*
 * Calls the agent-profile SOAP web service: each public method sends its arguments under a named
 * SOAP operation through Call and casts the first returned element to its own return type. Every
 * action, request and response uses the ServiceNamespace namespace. The operations cover agent tax
 * ids, agent and licence data, user profiles, adding and updating users, and the rings tied to a
 * user.
 */
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Pririvia.Data.Services.AgentServiceProxy
{
	/// <summary>
	/// Client of the agent-profile web service (AgentServices/AgentService.asmx).
	/// </summary>
	[WebServiceBinding(Name = "AgentServiceSoap", Namespace = AgentService.ServiceNamespace)]
	public class AgentService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Prefixed to each operation name to form its SOAP action, so GetAgentTaxId is sent with
		/// this value plus "GetAgentTaxId", and also used as the request and response namespace.
		/// </summary>
		public const string ServiceNamespace = "http://pririvia.com/AgentServices/";

		/// <summary>
		/// Hands the operation name and arguments to SoapHttpClientProtocol.Invoke, which finds the
		/// client method by that name (or its MessageName) to read its SOAP attributes and returns
		/// the response values; index 0 holds the return value.
		/// </summary>
		private object[] Call(string method, params object[] args)
		{
			return Invoke(method, args);
		}

		[SoapDocumentMethod(ServiceNamespace + "GetAgentTaxId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public string GetAgentTaxId(string agentNumber, string ssnLast4)
		{
			return (string)Call("GetAgentTaxId", agentNumber, ssnLast4)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetAgentInformation", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetAgentInformation(int userId, string companyCode, bool activeOnly)
		{
			return (DataSet)Call("GetAgentInformation", userId, companyCode, activeOnly)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetLicenseInformation", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetLicenseInformation(string agentNumber, bool activeOnly)
		{
			return (DataSet)Call("GetLicenseInformation", agentNumber, activeOnly)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetAgentUser", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		[return: System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
		public byte[] GetAgentUser(string username, string password)
		{
			// The return attribute tells the serializer the result travels as base64Binary, so the
			// bytes arrive already decoded.
			return (byte[])Call("GetAgentUser", username, password)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetUserProfile", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetUserProfile(string username, string password)
		{
			return (DataSet)Call("GetUserProfile", username, password)[0];
		}

		/// <summary>
		/// Two C# methods are named GetUserProfile; MessageName gives this one-argument overload
		/// its own name, GetUserProfileByTaxId, which Call passes to Invoke to tell the two apart.
		/// </summary>
		[WebMethod(MessageName = "GetUserProfileByTaxId")]
		[SoapDocumentMethod(ServiceNamespace + "GetUserProfileByTaxId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetUserProfile(string taxId)
		{
			return (DataSet)Call("GetUserProfileByTaxId", taxId)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetUserProfileByUsername", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetUserProfileByUsername(string username)
		{
			return (DataSet)Call("GetUserProfileByUsername", username)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "UpdateUser", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public void UpdateUser(int id, string username, string taxId, string password, string fullname, string email)
		{
			// Void operations ignore the returned array.
			Call("UpdateUser", id, username, taxId, password, fullname, email);
		}

		[SoapDocumentMethod(ServiceNamespace + "AddUser", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public int AddUser(string username, string taxId, string password, string fullname, string email)
		{
			// The first returned value is unboxed as an int; a null or non-int value throws
			// NullReferenceException or InvalidCastException.
			return (int)Call("AddUser", username, taxId, password, fullname, email)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetUserRings", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetUserRings(int userId)
		{
			return (DataSet)Call("GetUserRings", userId)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "GetUserSystemRings", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public DataSet GetUserSystemRings(int userId)
		{
			return (DataSet)Call("GetUserSystemRings", userId)[0];
		}

		[SoapDocumentMethod(ServiceNamespace + "AddUserRing", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public void AddUserRing(int userId, int ringId, bool isUserDefined)
		{
			Call("AddUserRing", userId, ringId, isUserDefined);
		}

		[SoapDocumentMethod(ServiceNamespace + "RemoveUserRing", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace)]
		public void RemoveUserRing(int userId, int ringId, bool isUserDefined)
		{
			Call("RemoveUserRing", userId, ringId, isUserDefined);
		}
	}
}
