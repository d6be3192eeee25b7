/*
 * Looks up an AgentUser by name and password in the inherited db4o container, with both values as
 * query constraints. The first match is returned, and no match logs a warning and returns null.
 */
using System.Security;
using com.db4o.query;
using Pririvia.Framework.Security;
using Pririvia.Framework.Logging;
using PriorityEnumeration = Pririvia.Framework.Logging.PriorityEnumeration;
using Pririvia.Business;

namespace Pririvia.Data.Services
{
	public class Db4oAgentService  : Db4oUserService
	{		
		public Db4oAgentService(string databaseFile) : base(databaseFile)
		{						
		}
		
		public AgentUser GetAgentUser(string username, string password)
		{
			AgentUser user = null;
			// load user by username and password
			Query query = DbContainer.Query();
			query.Constrain(typeof(AgentUser));
			// _Name and _Password must match the stored AgentUser field names.
			query.Descend("_Name").Constrain(username);
			query.Descend("_Password").Constrain(password);
			com.db4o.ObjectSet results = query.Execute();
			if (results.HasNext())
			{
				user = results.Next() as AgentUser;				
			}
			else
			{
				Log("Failed to find user [" + username + "].", PriorityEnumeration.WARN);
			}

			return user;
		}
	}
}
