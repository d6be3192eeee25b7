/*
 * Provides a base for data services that reach a remote web service rather than holding a database
 * connection, so Connect always reports success and Disconnect does nothing. Subclasses build the
 * service address from protocol, host and port, read from environment settings through overridable
 * getters, plus a file path that is empty unless a subclass overrides it.
 */
using System;
using Pririvia.Framework;
using Pririvia.Framework.Security;
using Pririvia.Framework.Logging;

namespace Pririvia.Data.Services
{
	public class WebBaseService : PririviaBase, IDataService
	{
		#region constructors
		public WebBaseService()
		{
		}
		#endregion

		#region methods

		public bool Connect()
		{
			return true;
		}

		public void Disconnect()
		{
		}

		protected virtual string GetWebserviceProtocol()
		{
			return Pririvia.Framework.Environment.WebserviceProtocol;
		}

		protected virtual string GetWebserviceHost()
		{
			return Pririvia.Framework.Environment.WebserviceHost;
		}

		protected virtual UInt16 GetWebservicePort()
		{
			return Pririvia.Framework.Environment.WebservicePort;
		}

		protected virtual string GetWebserviceFilePath()
		{
			return "";
		}

		protected virtual string GetWebserviceAuthUser()
		{
			return Pririvia.Framework.Environment.WebserviceAuthUser;
		}

		protected virtual string GetWebserviceAuthPassword()
		{
			return Pririvia.Framework.Environment.WebserviceAuthPassword;
		}

		/// <summary>
		/// Joins the parts as protocol, then "://", then host, then ":" and the port, then the file
		/// path; the port is always written out, even when it is the protocol's usual one.
		/// </summary>
		protected virtual string GetWebserviceUrl()
		{
			string webserviceUrl;

			webserviceUrl = GetWebserviceProtocol();
			webserviceUrl += "://";
			webserviceUrl += GetWebserviceHost();
			webserviceUrl += ":" + GetWebservicePort().ToString();
			webserviceUrl += GetWebserviceFilePath();

			return webserviceUrl;
		}
		#endregion
	}
}
