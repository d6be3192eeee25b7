namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// When a client file is replaced by the server's (see ClientFileProperties), or, for Delete
    /// and DeleteFolder, removed. Sent in the manifest by name.
    /// </summary>
    public enum FileOverrideTypes
    {
        Always,
        Never,
        DateTimeAndSizeNotMatched,
        CheckSumAndSizeNotMatched,
        Newer,
        Delete,
        DeleteFolder
    }

    /// <summary>
    /// Whether an override applies to a client file that is there or missing.
    /// </summary>
    public enum FileOverrideExistTypes
    {
        Any,
        DoesNotExist,
        OnlyIfExist
    }
}
