/*
 * Event data for one setting, identified by group, section and key, plus a flag saying whether it
 * is being updated. Every value is fixed at construction except Data, which starts as the supplied
 * default and is the only value a handler can replace.
 */
using System;

namespace Pririvia.Framework.Settings
{
	public class SettingEventArgs : EventArgs
	{
		#region Variables

		private bool _Updating;
		private string _Group = "";
		private string _Section = "";
		private string _Key = "";
		private string _Data = "";

		#endregion
		#region Constructors

		/// <summary>
		/// Arguments are stored as given, so a null argument replaces the empty-string initializer
		/// with null.
		/// </summary>
		public SettingEventArgs( bool updating, string group, string section, string key, string defaultValue)
		{
			_Updating = updating;
			_Group = group;
			_Section = section;
			_Key = key;
			_Data = defaultValue;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Updating.
		/// </summary>
		public bool Updating
		{
			get { return _Updating; }
		}

		/// <summary>
		/// Group.
		/// </summary>
		public string Group
		{
			get { return _Group; }
		}

		/// <summary>
		/// Section.
		/// </summary>
		public string Section
		{
			get { return _Section; }
		}

		/// <summary>
		/// Key.
		/// </summary>
		public string Key
		{
			get { return _Key; }
		}

		/// <summary>
		/// Data.
		/// </summary>
		public string Data
		{
			get { return _Data; }
			set { _Data = value; }
		}

		#endregion
	}
}
