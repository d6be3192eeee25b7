using System.Runtime.Serialization;

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// One entry of Manifest.SettingList. Nothing in the client reads its contents.
    /// </summary>
    [DataContract()]
    public class Setting
    {
    }
}
