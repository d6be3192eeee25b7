/*
 * Declares reading a setting by group, section and key with a fallback value, and writing one.
 */
using Pririvia;
using Pririvia.Framework;
using Pririvia.Business;

namespace Pririvia.Data.Services
{
	public interface ISettingService : IDataService
	{

        string GetSetting(string group, string section, string key, string defaultValue);
        void SetSetting(string group, string section, string key, string data);

	}
}
