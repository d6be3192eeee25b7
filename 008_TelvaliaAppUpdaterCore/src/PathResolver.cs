using System;
using System.IO;

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// Client and download folders of the updater. A library path may hold the tokens
    /// "($Application)" and "($AuxLocal)". Resolved folders end with a separator, because FileSync
    /// appends relative file paths to them directly.
    /// </summary>
    public static class PathResolver
    {
        public const string APPLICATION_TOKEN = "($Application)";
        public const string AUXLOCAL_TOKEN = "($AuxLocal)";

        private static string _ClientApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string _ClientAuxLocalPath = string.Empty;

        /// <summary>
        /// The program's folder; "($Application)" stands for it. Defaults to the folder of the
        /// running program.
        /// </summary>
        public static string ClientApplicationPath
        {
            get { return EndWithSeparator(_ClientApplicationPath); }
            set { _ClientApplicationPath = value; }
        }

        /// <summary>
        /// The aux-local folder (a removable drive); "($AuxLocal)" stands for it. Empty when there
        /// is none, and then libraries under "($AuxLocal)" resolve to an empty path.
        /// </summary>
        public static string ClientAuxLocalPath
        {
            get { return EndWithSeparator(_ClientAuxLocalPath); }
            set { _ClientAuxLocalPath = value; }
        }

        public static string AppUpdaterDownloadBasePath
        {
            get { return ClientApplicationPath + "AppUpdaterDownload" + Path.DirectorySeparatorChar; }
        }

        public static string AppUpdaterDownloadApplicationPath
        {
            get { return AppUpdaterDownloadBasePath + "Application" + Path.DirectorySeparatorChar; }
        }

        public static string AppUpdaterDownloadApplicationDataPath
        {
            get { return AppUpdaterDownloadBasePath + "ApplicationData" + Path.DirectorySeparatorChar; }
        }

        public static string AppUpdaterDownloadDesktopPath
        {
            get { return AppUpdaterDownloadBasePath + "Desktop" + Path.DirectorySeparatorChar; }
        }

        public static string AppUpdaterDownloadSystemPath
        {
            get { return AppUpdaterDownloadBasePath + "System" + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Holds the one partial download and its ".tag" file.
        /// </summary>
        public static string AppUpdaterDownloadWorkingPath
        {
            get { return AppUpdaterDownloadBasePath + "Working" + Path.DirectorySeparatorChar; }
        }

        public static string AppUpdaterDownloadAuxLocalPath
        {
            get { return AppUpdaterDownloadBasePath + "AuxLocal" + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The tokens become the application and aux-local folders; a path without a token is
        /// taken as it is. Empty for an empty path, or for "($AuxLocal)" while there is no aux-local
        /// folder.
        /// </summary>
        public static string ResolveClientPath(string pClientPath)
        {
            return Resolve(pClientPath, ClientApplicationPath, ClientAuxLocalPath);
        }

        /// <summary>
        /// The download folder that mirrors a library's client path: "($Application)" maps into
        /// AppUpdaterDownloadApplicationPath and "($AuxLocal)" into AppUpdaterDownloadAuxLocalPath.
        /// Empty for a path without a token, which has no download folder.
        /// </summary>
        public static string ResolveAppDownloaderPath(string pClientPath)
        {
            if (string.IsNullOrEmpty(pClientPath) || (!pClientPath.Contains(APPLICATION_TOKEN) && !pClientPath.Contains(AUXLOCAL_TOKEN)))
            {
                return string.Empty;
            }
            return Resolve(pClientPath, AppUpdaterDownloadApplicationPath, AppUpdaterDownloadAuxLocalPath);
        }

        private static string Resolve(string pPath, string pApplicationPath, string pAuxLocalPath)
        {
            if (string.IsNullOrEmpty(pPath))
            {
                return string.Empty;
            }
            if (pPath.Contains(AUXLOCAL_TOKEN))
            {
                if (string.IsNullOrEmpty(pAuxLocalPath))
                {
                    return string.Empty;
                }
                pPath = pPath.Replace(AUXLOCAL_TOKEN, pAuxLocalPath);
            }
            return EndWithSeparator(pPath.Replace(APPLICATION_TOKEN, pApplicationPath));
        }

        private static string EndWithSeparator(string pPath)
        {
            if (string.IsNullOrEmpty(pPath) || pPath.EndsWith(Path.DirectorySeparatorChar.ToString()) || pPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                return pPath;
            }
            return pPath + Path.DirectorySeparatorChar;
        }
    }
}
