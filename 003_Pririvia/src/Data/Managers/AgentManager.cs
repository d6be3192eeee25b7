/*
 * Loads agent users, their agent numbers and their licenses through an agent data service chosen
 * by the service type. GetService builds the Sql, Db4o or Web agent service and hooks up its
 * handlers. The other methods cast Service to IAgentService, or to Db4oAgentService for the Db4o
 * type, which returns whole objects instead of DataSets. For DataSet results, rows are mapped to
 * PririviaAgent and License objects by column position, and null dates become DateTime.MinValue or
 * MaxValue. The two public flags filter results and must be set before the loading calls.
 */
namespace Pririvia.Data.Managers
{
	using System;
	using System.Collections;
	using System.Data;

	using Pririvia.Framework;
	using Pririvia.Framework.Logging;
	using Pririvia.Business;
	using Pririvia.Data.Services;


	public class AgentManager : UserManager
	{
        #region Fields

        #region Flags
        /// <summary>
        /// Passed to GetAgentInformation as its active-only argument; IncludeActiveLicensesOnly
        /// goes to GetLicenseInformation in the same way.
        /// </summary>
        public Boolean IncludeActiveAgentsOnly=false;
        public Boolean IncludeActiveLicensesOnly=false;
        #endregion

        #endregion
		#region Constructors
		public AgentManager(ServiceTypeEnumeration serviceType) : base(serviceType)
		{		
		}

		public AgentManager(string strApplicationName,ServiceTypeEnumeration serviceType) : base(strApplicationName,serviceType)
		{		
		}

		public AgentManager(ServiceTypeEnumeration serviceType,string databaseFile) : base(serviceType,databaseFile)
		{		
		}

		public AgentManager(string strApplicationName,ServiceTypeEnumeration serviceType,string databaseFile) : base(strApplicationName,serviceType,databaseFile)
		{		
		}
		#endregion

		protected override IDataService GetService()
		{
			LogMethod ("GetService() : begin");
			IDataService service=null;
			// A service type not listed leaves service null, and that null is still passed to
			// HookUpHandler and returned.
			switch (this.ServiceType)
			{
				case ServiceTypeEnumeration.Sql:
					service = new SqlAgentService();
					break;
				case ServiceTypeEnumeration.Db4o:
					service = new Db4oAgentService(this.DatabaseFile);
					break;
				case ServiceTypeEnumeration.Web:
					service=new WebAgentService();
					break;
			}
			
			HookUpHandler(service);
			
			LogMethod ("GetService() : end");
			
			return service;
		}//GetService

        public DataTable GetAgentLinkListByHierarchy(int userProfileId, string companyCode)
        {
            return ((IAgentService)this.Service).GetAgentLinkListByHierarchy(userProfileId, companyCode);
        }

        

        
        protected void LoadAgentInformation(Pririvia.Business.AgentUser agentUser, string companyCode)
		{
			LogMethod("LoadAgentInformation() : begin");

			if(agentUser!=null)
			{
                // Expects at least two tables, agent numbers first and licenses second. With fewer
                // tables, or a null DataSet, the user gets no agents.
                DataSet ds = ((IAgentService)Service).GetAgentInformation(agentUser.Id, companyCode, this.IncludeActiveAgentsOnly);
               
                if (ds!=null && ds.Tables.Count>1)
				{
					ds.Tables[0].TableName="AgentNumbers";
					ds.Tables[1].TableName="Licenses";
					DataColumn parentCol= ds.Tables["AgentNumbers"].Columns["agent_Number"];
					DataColumn childCol = ds.Tables["Licenses"].Columns["ab_agtNum"];
	
					// The last argument, false, creates no constraints, so license rows with no
					// matching agent row are allowed and are simply never attached.
					DataRelation relation=new DataRelation("AgentNumbersToLicenses",
													parentCol,
													childCol,
													false);
					ds.Relations.Add(relation);

					foreach (DataRow agentRow in ds.Tables["AgentNumbers"].Rows)
					{
						PririviaAgent agent = new PririviaAgent();
						// Columns are read by position and cast straight to string, so a DBNull in
						// any of these columns throws InvalidCastException.
						agent.Number=((string)agentRow[1]).Trim();
						agent.LastName=((string)agentRow[2]).Trim();
                        agent.FirstName = ((string)agentRow[3]).Trim();
                        agent.MiddleName = ((string)agentRow[4]).Trim();
                        agent.Address1 = ((string)agentRow[5]).Trim();
                        agent.City = ((string)agentRow[6]).Trim();
						agent.State = ((string)agentRow[7]).Trim();
                        agent.Zip= ((string)agentRow[8]).Trim();
						agent.ActiveSituation.Code=((string)agentRow[9]).Trim();
						agent.ActiveSituation.ContractType=((string)agentRow[10]).Trim();
                        
                        object val=agentRow[11];
						// A missing agent start or end date becomes DateTime.MaxValue.
						agent.ActiveSituation.StartDate=val==DBNull.Value?DateTime.MaxValue:(DateTime)val;
						val=agentRow[12];
						agent.ActiveSituation.EndDate=val==DBNull.Value?DateTime.MaxValue:(DateTime)val;

						// Returns only the license rows whose ab_agtNum equals this row's
						// agent_Number.
						DataRow[] results=agentRow.GetChildRows(ds.Relations["AgentNumbersToLicenses"]);
						foreach (DataRow licenseRow in results)
						{
							License lic=new License();
							lic.Type=((string)licenseRow[1]).Trim();
							
							val=licenseRow[2];
							// For licenses, a missing start date becomes DateTime.MinValue and a
							// missing end date becomes DateTime.MaxValue, so an open-ended license
							// covers every date.
							lic.StartDate=val==DBNull.Value?DateTime.MinValue:(DateTime)val;
							val=licenseRow[3];
							lic.EndDate=val==DBNull.Value?DateTime.MaxValue:(DateTime)val;
							lic.State=((string)licenseRow[4]).Trim();
							agent.LicenseCollection.Add(lic);
						}

						// Agents are appended, so calls for different company codes collect their
						// agents in the same collection.
						agentUser.AgentCollection.Add(agent);
					}
				}
			}
			LogMethod("LoadAgentInformation() : end");
		}//LoadAgentInformation

		protected void LoadLicenseInformation(PririviaAgent agent)
		{
			LogMethod("LoadLicenseInformation() : begin");

			if(agent!=null)
			{
                // Here the licenses are in the first table and start at column 0, unlike the
                // license table in LoadAgentInformation.
                DataSet ds = ((IAgentService)this.Service).GetLicenseInformation(agent.Number, this.IncludeActiveLicensesOnly);
				
                int i=0;
				// A null DataSet adds no licenses.
				while(ds!=null && i<ds.Tables[0].Rows.Count)
				{
					//two tables, index by position not name
					License license=new License();
					license.Type=((string)ds.Tables[0].Rows[i][0]).Trim();
					
					object dateValue=ds.Tables[0].Rows[i][1];
					license.StartDate=dateValue==DBNull.Value?DateTime.MinValue:(DateTime)dateValue;
					dateValue=ds.Tables[0].Rows[i][2];
					license.EndDate=dateValue==DBNull.Value?DateTime.MaxValue:(DateTime)dateValue;
					license.State=((string)ds.Tables[0].Rows[i][3]).Trim();
					i++;
					agent.LicenseCollection.Add(license);
				}
			}
			LogMethod("LoadLicenseInformation() : end");
		}//LoadLicenseInformation



        /// <summary>
        /// For Sql and Web, the user is found under company code "A", and then the agents for codes
        /// "N" and "E" are added to the same AgentCollection. The result therefore holds agents
        /// from all three codes. If no user matches, null is returned and the two extra loads do
        /// nothing.
        /// </summary>
        public Pririvia.Business.AgentUser GetAgentUser(string username, string password)
        {
            LogMethod("GetAgentUser(1) : begin");

            AgentUser agentUser = null;

            switch (this.ServiceType)
            {
                case ServiceTypeEnumeration.Sql:
                case ServiceTypeEnumeration.Web:
                    agentUser = GetAgentUser(username, password, "A");
                    LoadAgentInformation(agentUser, "N");
                    LoadAgentInformation(agentUser, "E");
                    break;
                case ServiceTypeEnumeration.Db4o:
                    agentUser = ((Db4oAgentService)this.Service).GetAgentUser(username, password);
                    break;
            }
            LogMethod("GetAgentUser(1) : end");
            return agentUser;
        }//GetAgentUser

        public Pririvia.Business.AgentUser GetAgentUser(string username, string password, string companyCode)
        {
            LogMethod("GetAgentUser(2) : begin");
            
            AgentUser agentUser = null;
            // Db4o returns a whole stored AgentUser and does not use companyCode.
            if(this.ServiceType==ServiceTypeEnumeration.Db4o)
            {
                agentUser = ((Db4oAgentService)this.Service).GetAgentUser(username, password);
            }
            else
            {
                // GetUser comes from the base class; a null user gives a null result with no agent
                // loading.
                User user = GetUser(username, password);
                if (user != null)
                {
                    agentUser = new AgentUser(user);
                    LoadAgentInformation(agentUser, companyCode);
                }
            }

            LogMethod("GetAgentUser(2) : end");
            return agentUser;

        }//GetAgentUser

		
		public string GetAgentTaxId(string agentNumber, string ssnLast4)
		{
			LogMethod	("GetAgentTaxId() : begin");

			string taxId= ((IAgentService)this.Service).GetAgentTaxId(agentNumber,ssnLast4);

			LogMethod			("GetAgentTaxId() : end");

			return taxId;
		}//GetAgentTaxId

		
		/// <summary>
		/// For Db4o, the whole stored user list is returned and userId is not used.
		/// </summary>
		public ArrayList GetAgentUserHierarchy(int userId)
		{
			LogMethod("GetAgentUserHierarchy() : begin");

			ArrayList users=new ArrayList();
			
			if(this.ServiceType==ServiceTypeEnumeration.Db4o)
			{
				users=((Db4oAgentService)this.Service).GetUserList();
			}
		
			else
			{
                DataSet ds = ((IAgentService)this.Service).GetUserListByHierarchy(userId);
				
				if(ds!=null)
				{
					for (int i=0;i<ds.Tables[0].Rows.Count;i++)
					{
						// Each row of the first table becomes a profile through the inherited
						// LoadUserProfile.
						users.Add(LoadUserProfile(ds,i,false));
					}
				}
			}
			
			LogMethod("GetAgentUserHierarchy() : end");
			return users;
		}//GetAgentUserHierarchy
	}
}//eof Pririvia.Data.Managers
