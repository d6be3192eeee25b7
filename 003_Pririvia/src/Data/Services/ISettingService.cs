using com.db4o;
using com.db4o.query;

using Pririvia;
using Pririvia.Framework;
using Pririvia.Business;

namespace Pririvia.Data.Services
{
	public interface ISettingService
	{

        string GetSetting(string group, string section, string key, string defaultValue);
        void SetSetting(string group, string section, string key, string data);

	}
}
