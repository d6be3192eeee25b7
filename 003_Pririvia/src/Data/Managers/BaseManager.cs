/*
 * Base for data managers that hold a data service, create it on first use and open or close it.
 * Subclasses pick the service by overriding GetService. This class's version returns null, so
 * Connect returns false until a subclass supplies one. The constructors record the service type
 * and, in some overloads, an application name and a database file for subclasses to use.
 */
using Pririvia.Data.Services;
using Pririvia.Framework;

namespace Pririvia.Data.Managers
{
	public class BaseManager : PririviaBase
	{
		#region Variables

		protected string DatabaseFile;
		protected IDataService Service;
		protected ServiceTypeEnumeration ServiceType;
		protected string ApplicationName;

		#endregion
		#region Constructors

		public BaseManager()
		{
			this.ServiceType = ServiceTypeEnumeration.Internal;
			this.DatabaseFile = "";
		}

		/// <summary>
		/// Overloads without a database file set it to an empty string, and those without an
		/// application name leave it null.
		/// </summary>
		public BaseManager( ServiceTypeEnumeration serviceType )
		{
			this.ServiceType = serviceType;
			this.DatabaseFile = "";
		}

		public BaseManager( string strApplicationName, ServiceTypeEnumeration serviceType )
		{
			this.ServiceType = serviceType;
			this.DatabaseFile = "";
			this.ApplicationName = strApplicationName;
		}

		public BaseManager( ServiceTypeEnumeration serviceType, string databaseFile )
		{
			this.ServiceType = serviceType;
			this.DatabaseFile = databaseFile;
		}

		public BaseManager( string strApplicationName, ServiceTypeEnumeration serviceType, string databaseFile )
		{
			this.ServiceType = serviceType;
			this.DatabaseFile = databaseFile;
			this.ApplicationName = strApplicationName;
		}

		#endregion
		#region Methods

		public virtual bool Connect()
		{
			bool success = false;
			// The service is created once, on the first Connect, and the same instance is reused
			// by later Connect and Disconnect calls.
			if( Service == null ) Service = GetService();
			if( Service != null )
			{
				success = Service.Connect();
			}
			return( success );
		}

		public virtual void Disconnect()
		{
			if( Service != null )
			{
				Service.Disconnect();
			}
		}

		protected virtual IDataService GetService()
		{
			return( null );			
		}

		#endregion	
	}
}
