/*
 * Routes setting reads and writes either to a process-wide in-memory table (Internal kind) or to
 * the XML, INI or Db4o setting service that GetService builds; each public method checks the kind
 * before touching Service.
 */
using System.Collections;
using Pririvia.Data.Services;

namespace Pririvia.Data.Managers
{
	/// <summary>
	/// Reads and writes settings through the setting service of its kind. The Internal kind keeps
	/// its settings in memory for the life of the process.
	/// </summary>
	public class SettingManager : BaseManager
	{
		/// <summary>
		/// Static, so every Internal manager in the process shares one table; Synchronized wraps it
		/// for calls from several threads.
		/// </summary>
		private static Hashtable _InternalSettings = Hashtable.Synchronized(new Hashtable());

		public SettingManager(ServiceTypeEnumeration serviceType) : base(serviceType)
		{
		}

		public SettingManager(ServiceTypeEnumeration serviceType, string databaseFile) : base(serviceType, databaseFile)
		{
		}

		protected override IDataService GetService()
		{
			IDataService service = null;
			switch (this.ServiceType)
			{
				case ServiceTypeEnumeration.Xml:
					service = new XmlSettingService(this.DatabaseFile);
					break;
				case ServiceTypeEnumeration.Ini:
					service = new IniSettingService(this.DatabaseFile);
					break;
				case ServiceTypeEnumeration.Db4o:
					service = new Db4oSettingService(this.DatabaseFile);
					break;
			}
			HookUpHandler(service);
			return service;
		}

		public override bool Connect()
		{
			// The Internal kind reports success without calling base.Connect, as it has no store
			// to open.
			return this.ServiceType == ServiceTypeEnumeration.Internal || base.Connect();
		}

		public string GetValue(string group, string section, string key, string defaultValue)
		{
			if (this.ServiceType == ServiceTypeEnumeration.Internal)
			{
				// The three parts joined by slashes form the key: group "App", section "UI", key
				// "Size" gives "App/UI/Size"; a key never set returns defaultValue.
				object value = _InternalSettings[group + "/" + section + "/" + key];
				return value == null ? defaultValue : (string)value;
			}
			return ((ISettingService)Service).GetSetting(group, section, key, defaultValue);
		}

		public void SetValue(string group, string section, string key, string data)
		{
			if (this.ServiceType == ServiceTypeEnumeration.Internal)
			{
				_InternalSettings[group + "/" + section + "/" + key] = data;
				return;
			}
			((ISettingService)Service).SetSetting(group, section, key, data);
		}
	}
}
