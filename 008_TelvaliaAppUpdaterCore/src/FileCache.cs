/*
 * Describes a cached file in a library: its relative path, modification time, size and checksum.
 */
using System;
using System.ServiceModel;

namespace Telvalia.AppUpdaterCore
{
    public class FileCache
    {
        public string ParentFileLibraryName { get; set; }
        public string RelativeFilePath { get; set; }
        public DateTime LastModified { get; set; }
        public long Size { get; set; }
        public string CheckSum { get; set; }

        /// <summary>
        /// Copies every field but assigns the new library name, so the same file can be listed
        /// under another library.
        /// </summary>
        public FileCache Clone(string pNewFileLibraryName)
        {
            FileCache fc = new FileCache();
            fc.ParentFileLibraryName = pNewFileLibraryName;
            fc.RelativeFilePath = RelativeFilePath;
            fc.LastModified = LastModified;
            fc.Size = Size;
            fc.CheckSum = CheckSum;
            return fc;
        }
    }
}
