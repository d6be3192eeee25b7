using System;
using System.Collections;

namespace Pririvia.Business
{
	/// <summary>
	/// A user together with the agent numbers he sells under.
	/// </summary>
	[Serializable]
	public class AgentUser : User
	{
		private ArrayList _AgentCollection = new ArrayList();

		public AgentUser()
		{
		}

		public AgentUser(User user) : base(user.Id, user.Name, user.Password)
		{
			FullName = user.FullName;
			Email = user.Email;
			TaxId = user.TaxId;
			KeyRing = user.KeyRing;
		}

		public ArrayList AgentCollection
		{
			get { return _AgentCollection; }
			set { _AgentCollection = value; }
		}
	}
}
