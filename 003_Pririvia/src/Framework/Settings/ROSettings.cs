/*
 * Reads one key from the configuration section named group/section, returning defaultValue when
 * the key is absent or when fetching or casting the section throws.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace Pririvia.Framework.Settings
{
	public class ROSettings
	{
		public static string Get_Value( string group, string section, string key, string defaultValue )
		{
			string sReturn = defaultValue;
			try
			{
				NameValueCollection profile = (NameValueCollection)ConfigurationManager.GetSection(group+"/"+section);
				sReturn = profile[key];
				if( sReturn==null ) sReturn = defaultValue;
			}
			catch {}
			return(sReturn);
		}
	}
}
