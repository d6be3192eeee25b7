/*
 * Carries a security check from raiser to handler: the token and optional task go in, and the
 * handler writes back IsAuthorized and the User.
 */
using System;

namespace Pririvia.Framework.Security
{
	public class SecurityCheckEventArgs : EventArgs
	{
		private ISecurityToken _Token;
		private string _Task = "";
		/// <summary>
		/// Stays false unless a handler sets it, so an unhandled check reads as not authorized.
		/// </summary>
		private bool _IsAuthorized;
		private IUser _User;

		public SecurityCheckEventArgs(ISecurityToken token)
		{
			_Token = token;
		}

		public SecurityCheckEventArgs(ISecurityToken token, string task)
		{
			_Token = token;
			_Task = task;
		}

		public ISecurityToken Token
		{
			get { return _Token; }
		}

		public string Task
		{
			get { return _Task; }
		}

		public bool IsAuthorized
		{
			get { return _IsAuthorized; }
			set { _IsAuthorized = value; }
		}

		public IUser User
		{
			get { return _User; }
			set { _User = value; }
		}
	}
}
