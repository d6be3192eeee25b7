using Pririvia.Framework.Logging;
using Pririvia.Framework.Security;
using Pririvia.Framework.Settings;

namespace Pririvia.Framework
{
	public delegate void LogEvent(object sender, LogEventArgs e);
	public delegate void SecurityCheckEvent(object sender, SecurityCheckEventArgs e);
	public delegate void SettingRequestEvent(object sender, SettingEventArgs e);

	public interface ILog
	{
		event LogEvent logged;
	}

	public interface ISecurity
	{
		event SecurityCheckEvent SecurityCheck;
	}

	public interface ISetting
	{
		event SettingRequestEvent SettingRequest;
	}

	/// <summary>
	/// An object of the framework's tree: its log, security and setting requests climb to its parent.
	/// </summary>
	public interface IPririviaBase : ILog, ISecurity, ISetting
	{
	}
}
