/*
 * Carries a user's id, login name, password, contact fields and key ring through plain properties;
 * AgentUser copies these fields when it is built from a User.
 */
using System;
using Pririvia.Framework.Security;

namespace Pririvia.Business
{
	/// <summary>
	/// A user of the system with the rings of rights he holds.
	/// </summary>
	[Serializable]
	public class User : IUser
	{
		private int _Id;
		private string _Name;
		private string _Password;
		private string _FullName;
		private string _Email;
		private string _TaxId;
		/// <summary>
		/// Starts as an empty ring so a new user's KeyRing is not null; UserManager adds the rings
		/// it reads to this instance.
		/// </summary>
		private SecurityRing _KeyRing = new SecurityRing();

		public User()
		{
		}

		public User(int id, string name, string password)
		{
			_Id = id;
			_Name = name;
			_Password = password;
		}

		public int Id
		{
			get { return _Id; }
			set { _Id = value; }
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		public string FullName
		{
			get { return _FullName; }
			set { _FullName = value; }
		}

		public string Email
		{
			get { return _Email; }
			set { _Email = value; }
		}

		public string TaxId
		{
			get { return _TaxId; }
			set { _TaxId = value; }
		}

		public SecurityRing KeyRing
		{
			get { return _KeyRing; }
			set { _KeyRing = value; }
		}
	}
}
