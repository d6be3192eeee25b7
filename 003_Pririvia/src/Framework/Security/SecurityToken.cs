/*
 * Defines the token, ring and user contracts and a serializable token whose equality and hash rest
 * on Id alone; the three subclasses add only a type, which XmlSerializer tells apart when
 * UserManager reads rings.
 */
using System;

namespace Pririvia.Framework.Security
{
	public interface ISecurityToken
	{
		int Id { get; }
		string Description { get; }
	}

	public interface ISecurityRing
	{
		int Id { get; }
		bool IsUserDefined { get; }
		bool Contains(ISecurityToken token);
		void Remove(ISecurityToken token);
	}

	public interface IUser
	{
		string Name { get; }
		SecurityRing KeyRing { get; }
	}

	/// <summary>
	/// A right that a ring may hold. Tokens are equal when their ids are.
	/// </summary>
	[Serializable]
	public class SecurityToken : ISecurityToken
	{
		private string _Description;
		private int _Id;

		/// <summary>
		/// The parameterless constructor lets XmlSerializer create tokens while reading a ring.
		/// </summary>
		public SecurityToken()
		{
		}

		public SecurityToken(string description, int id)
		{
			_Description = description;
			_Id = id;
		}

		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		public int Id
		{
			get { return _Id; }
			set { _Id = value; }
		}

		public override bool Equals(object obj)
		{
			// Any ISecurityToken with the same Id matches, whatever its class or description: a
			// WebSecurityToken and an EappSecurityToken both with Id 7 are equal.
			ISecurityToken token = obj as ISecurityToken;
			return token != null && token.Id == _Id;
		}

		public override int GetHashCode()
		{
			// Hashes by Id so equal tokens share a hash, as hashed collections require.
			return _Id;
		}

		public override string ToString()
		{
			return _Description;
		}
	}

	[Serializable]
	public class EappSecurityToken : SecurityToken
	{
		public EappSecurityToken() { }
		public EappSecurityToken(string description, int id) : base(description, id) { }
	}

	[Serializable]
	public class WebSecurityToken : SecurityToken
	{
		public WebSecurityToken() { }
		public WebSecurityToken(string description, int id) : base(description, id) { }
	}

	[Serializable]
	public class UmsSecurityToken : SecurityToken
	{
		public UmsSecurityToken() { }
		public UmsSecurityToken(string description, int id) : base(description, id) { }
	}
}
