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
            if (binaryData != null)
            {
                //create a stream and a serializer
                MemoryStream ms = new MemoryStream(binaryData);
                ms.Position = 0;
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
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

	}//eof WebAgentService
}//eof namespace Pririvia.Data.Services
