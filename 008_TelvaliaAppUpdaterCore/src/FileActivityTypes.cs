namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// What a FileSync or ManifestFileCache event reports about a file; FileActivityStrings turns
    /// each into its text.
    /// </summary>
    public enum FileActivityTypes
    {
        Information,
        Checking,
        Checked,
        ClientAuxLocal_Installing,
        ClientAuxLocal_Installed,
        Deleting,
        Deleted,
        LocalCopy,
        Downloading,
        Downloaded,
        Installing,
        Installed,
        ManifestOutOfSync,
        Scanning
    }
}
