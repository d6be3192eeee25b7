using System;
using Pririvia.Business;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A signed-in user kept in the eApp database, so that he can sign in again offline; found
	/// by user name and password.
	/// </summary>
	[Serializable]
	public class EappUser
	{
		private string username = string.Empty;
		private string password = string.Empty;
		private AgentUser _AgentUser;

		public EappUser()
		{
		}

		public EappUser(AgentUser agentUser)
		{
			_AgentUser = agentUser;
			username = agentUser.Name;
			password = agentUser.Password;
		}

		public AgentUser AgentUser
		{
			get { return _AgentUser; }
			set { _AgentUser = value; }
		}
	}
}
