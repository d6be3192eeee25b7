/*
 * Implements the agent and user data service by calling a remote proxy, _agentServiceProxy, held
 * in the base class. Proxy failures are caught: the tax id call logs an error and returns an empty
 * string, the DataSet calls return null, and GetAgentUser logs and returns null. GetAgentUser
 * receives an AgentUser as a binary-serialized byte array. It deserializes that array through a
 * binder that admits only the type families listed in IsAllowed.
 */
namespace Pririvia.Data.Services
{
	using System;
	using System.IO;
	using System.Data;

	using Pririvia.Framework;
	using Pririvia.Framework.Logging;
	using Pririvia.Business;
    
	public class WebAgentService : Pririvia.Data.Services.WebUserService, Pririvia.Data.Services.IAgentService, Pririvia.Data.Services.IUserService
	{
		public WebAgentService() : base()
		{
		}

	public string GetAgentTaxId(string agentNumber, string ssnLast4)
	{
		LogMethod ("GetAgentTaxId() : begin");
		string strTaxId="";
		try
		{
		strTaxId=_agentServiceProxy.GetAgentTaxId(agentNumber,ssnLast4);
		}
		catch (Exception e)
		{
			// On failure the error is logged and the initial empty string is returned.
			Log ("Failed to get agent data."+System.Environment.NewLine+e.Message,PriorityEnumeration.ERROR);
		}
		LogMethod ("GetAgentTaxId() : end");
		return strTaxId;
	}

	public DataSet GetAgentInformation(int userId, string companyCode, bool activeOnly)
	{
        LogMethod("GetAgentInformation() : begin");
        DataSet ds=new DataSet();
        try
        {
            ds = this._agentServiceProxy.GetAgentInformation(userId, companyCode, activeOnly);
        }
        catch
        {
            ds = null;
        }
        
        LogMethod("GetAgentInformation() : end");
		
		return ds;
	}

	public DataSet GetLicenseInformation(string agentNumber,bool activeOnly)
	{
        LogMethod("GetLicenseInformation() : begin");

        DataSet ds=new DataSet();
        try
        {
            ds = this._agentServiceProxy.GetLicenseInformation(agentNumber, activeOnly);
        }
        catch
        {
            ds = null;
        }
		
        LogMethod("GetLicenseInformation() : end");
		
		return ds;
	}

    public System.Data.DataSet GetUserListByHierarchy(int userId)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    public DataTable GetAgentLinkListByHierarchy(int userId, string companyCode)
    {
        throw new Exception("The method or operation is not implemented.");
    }


    public Pririvia.Business.AgentUser GetAgentUser(string username, string password)
	{
		
		AgentUser agentUser=null;
		
		try
        {
            //get the serialized object
            byte[] binaryData = this._agentServiceProxy.GetAgentUser(username, password);
            // A null payload leaves agentUser null without logging anything.
            if (binaryData != null)
            {
                //create a stream and a serializer
                MemoryStream ms = new MemoryStream(binaryData);
                ms.Position = 0;
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Every type named in the stream passes through AgentUserBinder. A rejected type
                // throws SerializationException, which the catch below logs before returning null.
                bf.Binder = new AgentUserBinder();
                agentUser = (AgentUser)bf.Deserialize(ms);
            }
            }
			catch(Exception e)
			{
				Log(e.Message,PriorityEnumeration.ERROR);
				agentUser=null;
			}
				
	
		
		return agentUser;
	}

	private sealed class AgentUserBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Builds an assembly-qualified name and passes false for throwOnError, so an unknown
			// type yields null and is rejected like a disallowed one.
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if (type == null || !IsAllowed(type))
			{
				throw new System.Runtime.Serialization.SerializationException("Type not allowed: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Arrays are judged by their element type, and generic types by every type argument plus
		/// the generic definition. For example, List&lt;Pririvia.Business.License&gt; passes:
		/// License is in a "Pririvia." namespace and List&lt;&gt; is in System.Collections.Generic.
		/// Dictionary&lt;string,object&gt; fails, because object matches no rule.
		/// </summary>
		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				foreach (Type arg in type.GetGenericArguments())
				{
					if (!IsAllowed(arg))
					{
						return false;
					}
				}
				type = type.GetGenericTypeDefinition();
				return type.Namespace == "System.Collections.Generic" || type == typeof(Nullable<>)
					|| (type.Namespace != null && type.Namespace.StartsWith("Pririvia."));
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
			{
				return true;
			}
			// Other types pass only if they come from System.Collections or from a namespace
			// starting with "Pririvia."; a namespace named exactly "Pririvia" fails the prefix
			// test.
			return type.Namespace == "System.Collections" || (type.Namespace != null && type.Namespace.StartsWith("Pririvia."));
		}
	}

	}//eof WebAgentService
}//eof namespace Pririvia.Data.Services
