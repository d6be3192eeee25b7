/*
 * Holds one named setting value with up to three comment lines, and orders settings by group, then
 * section, then key, ignoring Data and Comments.
 */
using System;

namespace Pririvia.Business
{
	/// <summary>
	/// One stored setting. Settings are compared on group, section and key.
	/// </summary>
	[Serializable]
	public class Setting : IComparable
	{
		public string Group;
		public string Section;
		public string Key;
		public string Data;
		public string[] Comments = new string[3];

		public Setting()
		{
		}

		public Setting(string group, string section, string key, string data)
		{
			Group = group;
			Section = section;
			Key = key;
			Data = data;
		}

		public Setting(string group, string section, string key, string data, string[] comments) : this(group, section, key, data)
		{
			Comments = comments;
		}

		/// <summary>
		/// Ordinal comparison, so case matters: "a" sorts after "B"; an argument that is not a
		/// Setting throws InvalidCastException.
		/// </summary>
		public int CompareTo(object obj)
		{
			Setting other = (Setting)obj;
			int result = string.Compare(Group, other.Group, StringComparison.Ordinal);
			if (result == 0) result = string.Compare(Section, other.Section, StringComparison.Ordinal);
			if (result == 0) result = string.Compare(Key, other.Key, StringComparison.Ordinal);
			return result;
		}
	}
}
