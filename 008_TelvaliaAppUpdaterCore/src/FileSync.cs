/*
 * Brings one file library on the client in line with a server manifest. Sync checks each listed
 * file, fills queues of files to download, install and delete and of folders to remove, then works
 * through those queues in order and finally mirrors correct files into an optional aux local
 * folder. Before a file is downloaded, it is looked up by checksum and size in up to three
 * manifest file caches (temp download, aux local, installation) and copied locally when found.
 * Otherwise DownloadFile fetches it in chunks from the web service, resuming a partial file left
 * in the working folder. The chunk size is kept in AppUpdaterHelper and adapts to how long each
 * chunk takes. Progress and errors go out through three events, while byte counters and cache
 * fields are instance state that each Sync call resets or rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using ClientBase = Telvalia.AppUpdaterCore; // FileSync names ClientFileProperties as ClientBase.ClientFileProperties

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// Keeps per-run state (caches, byte counters, last transfer rate), so one instance should run
    /// one Sync at a time.
    /// </summary>
    public class FileSync
    {
        /// <summary>
        /// Transfer rate of the last downloaded chunk in KB per second. Only DownloadFile updates
        /// it; it is shown in progress events and in the completion message.
        /// </summary>
        private double _dCurrentKBperSecond = 0.0;

        /// <summary>
        /// Temp download cache, recreated by every Sync call and searched first for reusable files.
        /// </summary>
        private ManifestFileCache _objTempManifestFileCache = null;
        /// <summary>
        /// Installation cache, created only when Sync is asked to use it; the check and install
        /// phases record files in it.
        /// </summary>
        private ManifestFileCache _objInstallationManifestFileCache = null;
        /// <summary>
        /// Aux local cache, set to null by Sync when the library has no aux local path, which
        /// switches off the aux local mirror step.
        /// </summary>
        private ManifestFileCache _objAuxLocalManifestFileCache = null;

        public delegate void FileActivityEventHandler(int pFileIndex, int pMaxFileCount, FileActivityTypes pFAT, ClientBase.ClientFileProperties pCFP, string strExtraData);
        public event FileActivityEventHandler FileActivityChanged = null;
        /// <summary>
        /// Sync also subscribes this method to each manifest file cache's own activity event, so
        /// cache activity reaches the same listeners. Index and count are -1 for plain information
        /// messages.
        /// </summary>
        protected void OnFileActivityChanged(int pFileIndex, int pMaxFileCount, FileActivityTypes pFAT, ClientBase.ClientFileProperties pCFP, string strExtraData)
        {
            if (FileActivityChanged != null)
                FileActivityChanged(pFileIndex, pMaxFileCount, pFAT, pCFP, strExtraData);
        }

        /// <summary>
        /// The client file properties are passed by ref, so a handler may replace the object that
        /// DownloadFile goes on using for the rest of the current file.
        /// </summary>
        public delegate void FileDownloadActivityEventHandler(long pDownloadedBytes, long pMaxDownloadedBytes, decimal pPercentageComplete, double pKBperSecond, TimeSpan pEstimatedTimeRemaining, ref ClientBase.ClientFileProperties pCFP);
        public event FileDownloadActivityEventHandler FileDownloadActivityChanged = null;
        protected void OnFileDownloadActivityChanged(long pDownloadedBytes, long pMaxDownloadedBytes, decimal pPercentageComplete, double pKBperSecond, TimeSpan pEstimatedTimeRemaining, ref ClientBase.ClientFileProperties pCFP)
        {
            if (FileDownloadActivityChanged != null)
                FileDownloadActivityChanged(pDownloadedBytes, pMaxDownloadedBytes, pPercentageComplete, pKBperSecond, pEstimatedTimeRemaining, ref pCFP);
        }

        public delegate void ReportErrorEventHandler(string pMessage, FileActivityTypes pFAT, ClientBase.ClientFileProperties pCFP);
        /// <summary>
        /// Failures are reported through this event rather than thrown; most failing Sync steps
        /// raise it and then return false.
        /// </summary>
        public event ReportErrorEventHandler ReportError = null;
        protected void OnReportError(string pMessage, FileActivityTypes pFAT, ClientBase.ClientFileProperties pCFP)
        {
            if (ReportError != null)
                ReportError(pMessage, pFAT, pCFP);
        }

        /// <summary>
        /// Set when the download phase starts; EstimatedRemainingDownloadTime measures elapsed time
        /// from this moment.
        /// </summary>
        private DateTime _FileLibraryStartTime = new DateTime();
        public DateTime FileLibraryStartTime { get { return _FileLibraryStartTime; } set { _FileLibraryStartTime = value; } }

        /// <summary>
        /// Sum of server sizes of the queued downloads. Files later found in a cache during the
        /// download loop are subtracted from it.
        /// </summary>
        private long _TotalBytesToBeDownloaded = 0;
        public long TotalBytesToBeDownloaded { get { return _TotalBytesToBeDownloaded; } set { _TotalBytesToBeDownloaded = value; } }

        /// <summary>
        /// Reset by Sync and increased by every chunk DownloadFile writes, including chunks of
        /// attempts that later fail.
        /// </summary>
        private long _TotalDownloadedBytes = 0;
        public long TotalDownloadedBytes { get { return _TotalDownloadedBytes; } set { _TotalDownloadedBytes = value; } }

        /// <summary>
        /// Server sizes of files copied from a manifest file cache instead of being downloaded.
        /// </summary>
        private long _TotalExistingBytes = 0;
        public long TotalExistingBytes { get { return _TotalExistingBytes; } set { _TotalExistingBytes = value; } }
        /// <summary>
        /// The average rate is downloaded bytes over elapsed seconds, which is then averaged with
        /// the current chunk size taken as a bytes-per-second figure. Example: 1,000,000 bytes in
        /// 10 s gives 100,000 B/s, and a 20,480-byte chunk makes the blend 60,240 B/s. With
        /// 4,000,000 bytes to download in total, the 3,000,000 left give 49.8 s, which is truncated
        /// to 49.
        /// </summary>
        public TimeSpan EstimatedRemainingDownloadTime
        {
            get
            {
                try
                {
                    TimeSpan span = DateTime.Now.Subtract(FileLibraryStartTime);
                    double dblSecondsSinceStart = span.TotalSeconds; // Elapsed Time (Seconds)
                    // calculate bytes per second
                    decimal decBytesPerSecond = new decimal(0);
                    // With no elapsed time the rate stays 0, so the division below throws and the
                    // catch returns a zero TimeSpan.
                    if (dblSecondsSinceStart > 0)
                    {
                        decBytesPerSecond = TotalDownloadedBytes / (decimal)dblSecondsSinceStart;
                        // shooting for an average, but sometimes the estimations is way off
                        decBytesPerSecond = (decBytesPerSecond + AppUpdaterHelper.CurrentChunkSize) / (new decimal(2)); 
                    }

                    decimal decEstimatedSecondsRemaining = (this.TotalBytesToBeDownloaded - this.TotalDownloadedBytes) / decBytesPerSecond;
                    // The int cast truncates fractions. A value too large for int throws and is
                    // caught below, like the division by a zero rate.
                    return new TimeSpan(0, 0, (int)decEstimatedSecondsRemaining);
                }
                catch
                {
                    return new TimeSpan();
                }
            }
        }

        /// <summary>
        /// Paths of further manifest file cache files. Callers fill this list before Sync, which
        /// loads them into the temp cache so their files can be reused as local copies.
        /// </summary>
        private List<string> _OtherManifestFileCaches = new List<string>();
        public List<string> OtherManifestFileCaches
        {
            get { return _OtherManifestFileCaches; }
        }

        /// <summary>
        /// Outcome of checking one file, sent as text with the Checked event. Undefined at the end
        /// of a check means the client file already matches, and it is then turned into Good.
        /// </summary>
        enum FileActionNeededTypes { Undefined, Delete, Downloaded, Existing, Good, Queued }

        /// <summary>
        /// Bounds and step for the adaptive chunk size in DownloadFile. A chunk taking under 1 s
        /// grows the size by 1 KB while it stays below 10 MB, and one taking over 1.5 s shrinks it
        /// by 1 KB while it stays above 2 KB. Times in between leave it unchanged. MAX_CHUNK_SIZE
        /// is also held back as a reserve in the free space checks.
        /// </summary>
        private const int MIN_CHUNK_SIZE = 2 * 1024; // 2 KB
        private const int MAX_CHUNK_SIZE = 10 * 1024 * 1024; // 10 MB
        private const int CHUNK_INCREMENT = 1024; // 1 KB
        private const double MAX_SECONDS_TO_INCREASE_CHUNK = 1.0; // 1 sec
        private const double MIN_SECONDS_TO_DECREASE_CHUNK = 1.5; // 1.5 sec
        /// <summary>
        /// Cache and library names for the temp download cache; files copied or downloaded into the
        /// temp folder are recorded under this library name.
        /// </summary>
        private const string TEMP_MANIFEST_FILE_CACHE_NAME = "APPUPDATER_TEMP_CACHE";
        private const string TEMP_MANIFEST_FILELIBRARY_NAME = "APPUPDATER_TEMP_FILELIBRARY";
        /// <summary>
        /// Public names used to load and save the installation and aux local caches.
        /// </summary>
        public const string INSTALL_MANIFEST_FILE_CACHE_NAME = "AppUpdater";
        public const string INSTALL_MANIFEST_FILELIBRARY_NAME = "FullApplicationScan";

        /// <summary>
        /// Tries the temp cache first, then aux local, then installation, and stops at the first
        /// that copies the file into the temp download path. The overload skips a null cache.
        /// </summary>
        private bool CopyFromManifestFileCacheIfFound(int pFileIndex, int pMaxFileCount, ClientBase.ClientFileProperties pCFP)
        {
            if (CopyFromManifestFileCacheIfFound(pFileIndex, pMaxFileCount, _objTempManifestFileCache, pCFP))
                return true;
            if (CopyFromManifestFileCacheIfFound(pFileIndex, pMaxFileCount, _objAuxLocalManifestFileCache, pCFP))
                return true;
            if (CopyFromManifestFileCacheIfFound(pFileIndex, pMaxFileCount, _objInstallationManifestFileCache, pCFP))
                return true;

            return false;
        }

        /// <summary>
        /// Looks up a cached file with the server's checksum and size and copies it to
        /// pCFP.TempDownloadFilePath. Every exception, thrown here or by a file call, ends in
        /// false. That covers no match, the client file already equal to the cached one, the cached
        /// file being the client file itself (compared case-insensitively), and the cached file
        /// missing on disk.
        /// </summary>
        private bool CopyFromManifestFileCacheIfFound(int pFileIndex, int pMaxFileCount, ManifestFileCache pMFC, ClientBase.ClientFileProperties pCFP)
        {
            if ((pMFC == null) || (pCFP == null))
                return false;
            try
            {
                FileCache objFileCache = pMFC.FindFile_ByCheckSum(pCFP.ServerFileProperties.CheckSum, pCFP.ServerFileProperties.Size);
                if (objFileCache == null)
                    throw new Exception("FileCache not found");

                // The client file already has the server content, so copying would add nothing.
                if ((pCFP.CheckSum == objFileCache.CheckSum) && (pCFP.Size == objFileCache.Size))
                    throw new Exception("Existing File Matches");

                // The cached file's location is its library's base directory, resolved for this
                // client, joined with its relative path.
                string strTargetPath = Path.Combine(PathResolver.ResolveClientPath(pMFC.GetLibraryBaseDirectoryPath(objFileCache.ParentFileLibraryName)), objFileCache.RelativeFilePath);
                if (pCFP.ClientFilePath.ToUpper() == strTargetPath.ToUpper())
                    throw new Exception("Same File");

                if (File.Exists(strTargetPath))
                {
                    // The temp folder for a nested file may not exist yet, and the copy overwrites
                    // any stale temp file.
                    CreateDirectory(Path.GetDirectoryName(pCFP.TempDownloadFilePath));
                    File.Copy(strTargetPath, pCFP.TempDownloadFilePath, true);

                    OnFileActivityChanged(pFileIndex, pMaxFileCount, FileActivityTypes.LocalCopy, pCFP, null);
                    // A clone of the cache entry made for the temp library is added to the temp
                    // cache, so later lookups find the staged copy there.
                    if (_objTempManifestFileCache != null)
                        _objTempManifestFileCache.AddFile(objFileCache.Clone(TEMP_MANIFEST_FILELIBRARY_NAME));
                }
                else
                {
                    throw new Exception("CFP file not found");
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs one library update in fixed phases: create folders, load caches, check each file,
        /// expand override rules, download, install, delete, then mirror to aux local. Returns
        /// false when a path cannot be resolved, disk space is short, downloads remain missing, or
        /// an install or delete fails. The first failing install or delete stops the run and leaves
        /// later queue entries untouched. With pInstallLocalFilesOnly the download phase is
        /// skipped. A downloaded temp file that still differs from the server throws
        /// ManifestOutOfSyncException to the caller.
        /// </summary>
        public bool Sync(Manifest pManifest, FileLibrary pFL, bool pInstallLocalFilesOnly, bool pUseInstallationManifestFileCache, bool pUpdateClientAuxLocal)
        {
            ClientBase.ClientFileProperties objCFP = null;

            // These queues hold, in order: files missing on the client and not yet staged, files
            // whose temp copy matches the server and can be moved in, files to delete, and folders
            // to delete. The last queue collects every file that ends up correct on the client and
            // feeds the aux local copy.
            List<ClientBase.ClientFileProperties> queuedFilesMissingToDownload = new List<ClientBase.ClientFileProperties>();
            List<ClientBase.ClientFileProperties> queuedFilesMissingReadyForInstall = new List<ClientBase.ClientFileProperties>();
            List<ClientBase.ClientFileProperties> queuedFilesToRemove = new List<ClientBase.ClientFileProperties>();
            List<string> queuedDirectoriesToRemove = new List<string>();
            List<ClientBase.ClientFileProperties> queuedToInstall = new List<ClientBase.ClientFileProperties>();

            FileProperties objFP = null;
            // Both counters are reset per call; TotalBytesToBeDownloaded is set only when the
            // download phase begins.
            TotalDownloadedBytes = 0; TotalExistingBytes = 0;

            // create folders
            CreateDirectory(PathResolver.AppUpdaterDownloadBasePath);
            CreateDirectory(PathResolver.AppUpdaterDownloadApplicationPath);
            CreateDirectory(PathResolver.AppUpdaterDownloadApplicationDataPath);
            CreateDirectory(PathResolver.AppUpdaterDownloadDesktopPath);
            CreateDirectory(PathResolver.AppUpdaterDownloadSystemPath);
            CreateDirectory(PathResolver.AppUpdaterDownloadWorkingPath);
            CreateDirectory(PathResolver.AppUpdaterDownloadAuxLocalPath);

            // The client and temp roots are later joined to relative paths by plain concatenation.
            // A relative path without a leading separator therefore yields a sibling path, which
            // IsPathInside rejects.
            string strClientPath = PathResolver.ResolveClientPath(pFL.ClientPath);
            if (string.IsNullOrEmpty(strClientPath)) { return false;} // no valid client path found, so abort file sync
            CreateDirectory(strClientPath);  // create client path if needed

            // Temp download root for this library; matching server files are staged here before
            // being moved into the client folder.
            string strTempDownloadPath = PathResolver.ResolveAppDownloaderPath(pFL.ClientPath);
            if (string.IsNullOrEmpty(strTempDownloadPath)) { return false;}
            CreateDirectory(strTempDownloadPath);

            // The aux local folder is optional. An empty result leaves the aux local cache null
            // and skips every aux local step below.
            string strAuxLocalPath = PathResolver.ResolveClientPath(pFL.ClientAuxLocalPath);
            if (!string.IsNullOrEmpty(strAuxLocalPath))
            {
                CreateDirectory(strAuxLocalPath);
            }

            // load  manifest file caches
            if (pUseInstallationManifestFileCache)
            {
                // Rooted at the client application path. When no cache file loads, the library is
                // registered with the resolved client path instead.
                _objInstallationManifestFileCache = new ManifestFileCache(INSTALL_MANIFEST_FILE_CACHE_NAME, PathResolver.ClientApplicationPath);
                if (FileActivityChanged != null)
                    _objInstallationManifestFileCache.FileActivityChanged += new ManifestFileCache.FileActivityEventHandler(OnFileActivityChanged);

                if (!_objInstallationManifestFileCache.LoadFileCacheFile(true, true, INSTALL_MANIFEST_FILELIBRARY_NAME))
                    _objInstallationManifestFileCache.AddLibrary(pFL.Name, strClientPath);
            }

            // Rebuilt on every call and rooted at the temp download folder. When its cache file
            // does not load, the temp library is registered instead.
            _objTempManifestFileCache = new ManifestFileCache(TEMP_MANIFEST_FILE_CACHE_NAME, strTempDownloadPath);
            if (FileActivityChanged != null)
                _objTempManifestFileCache.FileActivityChanged += new ManifestFileCache.FileActivityEventHandler(OnFileActivityChanged);

            if (!_objTempManifestFileCache.LoadFileCacheFile(true, false, TEMP_MANIFEST_FILELIBRARY_NAME))
                _objTempManifestFileCache.AddLibrary(TEMP_MANIFEST_FILELIBRARY_NAME, strClientPath);


            if (!String.IsNullOrEmpty(strAuxLocalPath))
            {
                // Rooted at PathResolver.ClientAuxLocalPath, the same root that the delete and
                // copy steps below join aux relative paths to.
                _objAuxLocalManifestFileCache = new ManifestFileCache(INSTALL_MANIFEST_FILE_CACHE_NAME, PathResolver.ClientAuxLocalPath);
                if (FileActivityChanged != null)
                    _objAuxLocalManifestFileCache.FileActivityChanged += new ManifestFileCache.FileActivityEventHandler(OnFileActivityChanged);
                if (!_objAuxLocalManifestFileCache.LoadFileCacheFile(true, true, INSTALL_MANIFEST_FILELIBRARY_NAME))
                    _objAuxLocalManifestFileCache.AddLibrary(INSTALL_MANIFEST_FILELIBRARY_NAME, strClientPath);
            }
            else
            {
                _objAuxLocalManifestFileCache = null;
            }

            // The library is added here with the unresolved pFL.ClientPath, whether or not the
            // cache loaded above.
            if (_objInstallationManifestFileCache != null)
                _objInstallationManifestFileCache.AddLibrary(pFL.Name, pFL.ClientPath);

            // Extra cache files are merged into the temp cache, so their entries are among the
            // first searched by CopyFromManifestFileCacheIfFound.
            foreach (string strManifestFileCacheToAdd in OtherManifestFileCaches)
                _objTempManifestFileCache.LoadOtherFileCacheFile(strManifestFileCacheToAdd);



            // Check pass. Every library file except those marked Never is classified. Nothing on
            // disk changes here apart from copies pulled from caches into the temp folder.
            for (int i = 0; i < pFL.FileList.Count; i++)
            {
                FileProperties objFileProperties = pFL.FileList[i];
                if (objFileProperties.FileOverrideType != FileOverrideTypes.Never)
                {
                    // Concatenation can leave the root through '..' segments; such entries are
                    // reported and skipped.
                    string strClientFilePath = strClientPath + objFileProperties.RelativeFilePath;
                    string strTempFilePath = strTempDownloadPath + objFileProperties.RelativeFilePath;
                    if (!IsPathInside(strClientPath, strClientFilePath) || !IsPathInside(strTempDownloadPath, strTempFilePath))
                    {
                        OnReportError("ERROR: File path is outside the library folder:" + objFileProperties.RelativeFilePath, FileActivityTypes.Checking, null);
                        continue;
                    }
                    // The Delete branch below treats a Size of -1 as a file with no client copy.
                    objCFP = new ClientBase.ClientFileProperties(strClientFilePath, objFileProperties, ref _objInstallationManifestFileCache, pFL.ClientAuxLocalPath, ref _objAuxLocalManifestFileCache);
                    OnFileActivityChanged(i, pFL.FileList.Count, FileActivityTypes.Checking, objCFP, null);
                    FileActionNeededTypes fileActionNeeded = FileActionNeededTypes.Undefined;

                    // Delete entries end as Delete even when there is nothing to remove, so they
                    // never reach the Good branch.
                    if (objFileProperties.FileOverrideType == FileOverrideTypes.Delete)
                    {
                        if (objCFP.Size != -1) // no -1 size files can not be deleted
                            queuedFilesToRemove.Add(objCFP);
                        fileActionNeeded = FileActionNeededTypes.Delete;
                    }
                    else
                    {
                        objCFP.TempDownloadFilePath = strTempFilePath;
                        // Files that already match skip this block and fall through as Undefined
                        // to the Good branch.
                        if (!objCFP.IsMatchWithServer)
                        {
                            // A cache copy is tried first. IsMatchWithTempDownload then also
                            // accepts a temp file left by an earlier download, which is counted as
                            // Downloaded rather than Existing.
                            bool blnCopiedFromCache = CopyFromManifestFileCacheIfFound(i, pFL.FileList.Count, objCFP);
                            if (objCFP.IsMatchWithTempDownload)
                            {
                                queuedFilesMissingReadyForInstall.Add(objCFP);
                                if (blnCopiedFromCache)
                                {
                                    TotalExistingBytes += objCFP.ServerFileProperties.Size;
                                    fileActionNeeded = FileActionNeededTypes.Existing;
                                }
                                else
                                    fileActionNeeded = FileActionNeededTypes.Downloaded;
                            }
                            else
                            {
                                // Neither the caches nor the temp folder held the right content.
                                // The file waits for the download phase, which tries the caches
                                // once more.
                                queuedFilesMissingToDownload.Add(objCFP);	
                                fileActionNeeded = FileActionNeededTypes.Queued;
                            }
                        }
                    }

                    // Good files are recorded in the installation cache and queued for the aux
                    // local copy, but nothing is moved for them.
                    if (fileActionNeeded == FileActionNeededTypes.Undefined)
                    {
                        fileActionNeeded = FileActionNeededTypes.Good;
                        if (_objInstallationManifestFileCache != null)
                            _objInstallationManifestFileCache.AddFile(pFL.Name, objCFP);
                        queuedToInstall.Add(objCFP);
                    }

                    OnFileActivityChanged(i, pFL.FileList.Count, FileActivityTypes.Checked, objCFP, fileActionNeeded.ToString());
                }
            }

            // process file overrides
            int currIndex = 0;
            // Override pass. Delete rules expand a wildcard file name against the client folder
            // and, when set, the aux local folder, while DeleteFolder rules queue whole folders.
            // Matches found here skip the check pass and go straight to the delete queue.
            if (pFL.FileOverrideList != null && pFL.FileOverrideList.Count > 0)
            {
                currIndex = 0;
                foreach (FileOverrideProperties objFileOverrideProperties in pFL.FileOverrideList)
                {
                    if (objFileOverrideProperties.FileOverrideType == FileOverrideTypes.Delete)
                    {
                        // The rule's folder part must lie inside the client root and exist, and
                        // its file name part is the search pattern. Example: a rule for
                        // "\logs\*.tmp" searches "<client>\logs" for "*.tmp", including subfolders
                        // when ApplyWildcardToSubDirectories is set.
                        if (IsPathInside(strClientPath, Path.GetDirectoryName(strClientPath + objFileOverrideProperties.RelativeFilePath)) && Directory.Exists(Path.GetDirectoryName(strClientPath + objFileOverrideProperties.RelativeFilePath)))
                        {
                            foreach (string strFilePath in Directory.GetFiles(Path.GetDirectoryName(strClientPath + objFileOverrideProperties.RelativeFilePath),
                                Path.GetFileName(objFileOverrideProperties.RelativeFilePath), objFileOverrideProperties.ApplyWildcardToSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                            {
                                // Stands for the found file with Size -1 and no checksum. Its
                                // RelativeFilePath holds the full path returned by GetFiles.
                                objFP = new FileProperties()
                                {
                                    CheckSum = string.Empty,
                                    FileOverrideExistType = FileOverrideExistTypes.Any,
                                    FileOverrideType = FileOverrideTypes.Delete,
                                    LastModified = DateTime.Now,
                                    RelativeFilePath = strFilePath,
                                    Size = -1
                                };
                                objCFP = new ClientBase.ClientFileProperties(strFilePath, objFP, ref _objInstallationManifestFileCache, pFL.ClientAuxLocalPath, ref _objAuxLocalManifestFileCache);
                                queuedFilesToRemove.Add(objCFP);
                                OnFileActivityChanged(currIndex, pFL.FileOverrideList.Count, FileActivityTypes.Checked, objCFP, FileActionNeededTypes.Delete.ToString());
                            }
                        }
                        if (!string.IsNullOrEmpty(strAuxLocalPath) && IsPathInside(strAuxLocalPath, Path.GetDirectoryName(strAuxLocalPath + objFileOverrideProperties.RelativeFilePath)) && Directory.Exists(Path.GetDirectoryName(strAuxLocalPath + objFileOverrideProperties.RelativeFilePath)))
                        {
                            foreach (string strFilePath in Directory.GetFiles(Path.GetDirectoryName(strAuxLocalPath + objFileOverrideProperties.RelativeFilePath),
                                Path.GetFileName(objFileOverrideProperties.RelativeFilePath), objFileOverrideProperties.ApplyWildcardToSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                            {
                                objFP = new FileProperties()
                                {
                                    CheckSum = string.Empty,
                                    FileOverrideExistType = FileOverrideExistTypes.Any,
                                    FileOverrideType = FileOverrideTypes.Delete,
                                    LastModified = DateTime.Now,
                                    RelativeFilePath = strFilePath,
                                    Size = -1
                                };
                                // Aux local matches are built without the cache references passed
                                // for client matches above.
                                objCFP = new ClientBase.ClientFileProperties(strFilePath, objFP);
                                queuedFilesToRemove.Add(objCFP);
                                OnFileActivityChanged(currIndex, pFL.FileOverrideList.Count, FileActivityTypes.Checked, objCFP, FileActionNeededTypes.Delete.ToString());
                            }
                        }
                                
                    }
                    // DeleteFolder needs the folder itself to exist inside the root. The delete
                    // phase removes it with all its contents.
                    if (objFileOverrideProperties.FileOverrideType == FileOverrideTypes.DeleteFolder)
                    {
                        if (IsPathInside(strClientPath, strClientPath + objFileOverrideProperties.RelativeFilePath) && Directory.Exists(strClientPath + objFileOverrideProperties.RelativeFilePath))
                            queuedDirectoriesToRemove.Add(strClientPath + objFileOverrideProperties.RelativeFilePath);

                        if (!string.IsNullOrEmpty(strAuxLocalPath) && IsPathInside(strAuxLocalPath, strAuxLocalPath + objFileOverrideProperties.RelativeFilePath) && Directory.Exists(strAuxLocalPath + objFileOverrideProperties.RelativeFilePath))
                            queuedDirectoriesToRemove.Add(strAuxLocalPath + objFileOverrideProperties.RelativeFilePath);
                                    
                    }
                    // currIndex counts rules, not matched files, so every match of one rule
                    // reports the same index.
                    currIndex++;
                }
            }

            
            // Saved once after checking, so entries for Good files persist even if a later phase
            // fails.
            if (_objInstallationManifestFileCache != null)
                _objInstallationManifestFileCache.SaveFileCacheFile();

            // download queued files
            if (!pInstallLocalFilesOnly)
            {
                FileLibraryStartTime = DateTime.Now;
                decimal decDownloadFileCount = queuedFilesMissingToDownload.Count;
                TotalBytesToBeDownloaded = queuedFilesMissingToDownload.Select(x => x.ServerFileProperties.Size).Sum(); // query the count of all Files to be Downloaded
                if (decDownloadFileCount > 0)
                {
                    // Free space is checked on the drive named by the first character of the temp
                    // path, with MAX_CHUNK_SIZE held back. Example: 500 MB free minus 10 MB leaves
                    // 490 MB, so a 600 MB download reports 110 MB missing and aborts.
                    DriveInfo downloadDriveInfo = new DriveInfo(strTempDownloadPath.Substring(0, 1));
                    long freeSpaceMinusMaxChunk = (downloadDriveInfo.AvailableFreeSpace - MAX_CHUNK_SIZE);

                    if (freeSpaceMinusMaxChunk < TotalBytesToBeDownloaded)
                    {
                        OnFileActivityChanged(-1, -1, FileActivityTypes.Information, null, string.Format("Not enough space to download files!  Need {0} more bytes on {1}.",
                            (TotalBytesToBeDownloaded - freeSpaceMinusMaxChunk).ToString("N0"), downloadDriveInfo.Name));
                        return false;
                    }

                    OnFileActivityChanged(-1, -1, FileActivityTypes.Information, null, string.Format("Free space on {1} is {0} bytes.",
                        freeSpaceMinusMaxChunk.ToString("N0"), downloadDriveInfo.Name));

                    OnFileActivityChanged(-1, -1, FileActivityTypes.Information, null, string.Format("Downloading {0} files with {1} bytes",
                        decDownloadFileCount.ToString("N0"), TotalBytesToBeDownloaded.ToString("N0")));
                    AppUpdaterHelper.SetActivityStatus(pManifest.Name, pFL.Name, string.Format("Downloading {0} files with {1} bytes", decDownloadFileCount, TotalBytesToBeDownloaded.ToString("N0")));
                }
                // Walks the queue backwards so RemoveAt(i) only shifts entries already handled.
                // Each file gets up to three attempts. A cache hit or a matching download ends its
                // loop, while three failed downloads leave it queued, which later blocks the
                // install phase.
                for (int i = queuedFilesMissingToDownload.Count - 1; i >= 0; i--)
                {
                    int intRetries = 3;
                    objCFP = queuedFilesMissingToDownload[i];
                    while (intRetries > 0)
                    {
                        // The caches are checked again because an earlier download in this loop
                        // may have added an identical file to the temp cache.
                        if (CopyFromManifestFileCacheIfFound(i, queuedFilesMissingToDownload.Count, objCFP))
                        {
                            // A cache hit moves its size from the to-download total to the
                            // existing total, keeping progress and time estimates in step.
                            TotalBytesToBeDownloaded -= objCFP.ServerFileProperties.Size;
                            TotalExistingBytes += objCFP.ServerFileProperties.Size;
                            intRetries = 0;
                            queuedFilesMissingReadyForInstall.Add(objCFP);
                            queuedFilesMissingToDownload.RemoveAt(i);
                        }
                        else if (DownloadFile(pManifest.Name, pFL, objCFP))
                        {
                            // A finished download whose temp file still differs from the server is
                            // not retried. Details of both sides are built, and the exception
                            // leaves Sync.
                            if (!objCFP.IsMatchWithTempDownload)
                            {
                                OnFileActivityChanged(i, queuedFilesMissingToDownload.Count, FileActivityTypes.ManifestOutOfSync, objCFP, null);
                                string strManifestDetails = string.Empty;
                                if (string.IsNullOrEmpty(objCFP.TempDownloadFilePath) || !File.Exists(objCFP.TempDownloadFilePath))
                                {
                                    strManifestDetails = "Exist=False~" + objCFP.TempDownloadFilePath;
                                }
                                else
                                {
                                    FileProperties fprop = AppUpdaterHelper.GetFileProperties(Path.GetDirectoryName(objCFP.TempDownloadFilePath), Path.GetFileName(objCFP.TempDownloadFilePath));
                                    // The details read
                                    // Server=modified~size~checksum;Client=modified~size~checksum;
                                    // for the file just downloaded.
                                    strManifestDetails = "Server=" + objCFP.ServerFileProperties.LastModified + "~" + objCFP.ServerFileProperties.Size + "~" + objCFP.ServerFileProperties.CheckSum + ";" +
                                        "Client=" + fprop.LastModified + "~" + fprop.Size + "~" + fprop.CheckSum + ";";
                                }
                                throw new ManifestOutOfSyncException(pManifest.Name, pFL.Name, objCFP.ServerFileProperties, strManifestDetails);
                            }
                            else
                            {
                                intRetries = 0;
                                queuedFilesMissingReadyForInstall.Add(objCFP);
                                queuedFilesMissingToDownload.RemoveAt(i);
                                // Recording the download lets later queue entries with the same
                                // checksum and size be copied instead of downloaded.
                                if (_objTempManifestFileCache != null)
                                    _objTempManifestFileCache.AddFile(TEMP_MANIFEST_FILELIBRARY_NAME, objCFP);

                                OnFileActivityChanged(i, queuedFilesMissingToDownload.Count, FileActivityTypes.Downloaded, objCFP, null);
                            }
                        }
                        else
                        {
                            // Only a DownloadFile failure uses up a retry.
                            OnReportError("ERROR: Failed to download:" + objCFP.ClientFilePath, FileActivityTypes.Downloading, objCFP);
                            intRetries--;
                        }

                    }
                }
                // Reports totals, the last chunk's rate and the chunk size reached, which stays in
                // AppUpdaterHelper for later downloads.
                if (decDownloadFileCount > 0)
                {
                    string downloadCompleteMessage = string.Format("Download Complete: {0} bytes, {1}KB/s, Chunk Size: {2} bytes, Existing {3} bytes",
                        TotalDownloadedBytes.ToString("N0"), ((int)_dCurrentKBperSecond).ToString("N0"), AppUpdaterHelper.CurrentChunkSize.ToString("N0"), TotalExistingBytes.ToString("N0"));
                    OnFileActivityChanged(100, 100, FileActivityTypes.Information, null, downloadCompleteMessage);
                    AppUpdaterHelper.SetActivityStatus(pManifest.Name, pFL.Name, downloadCompleteMessage);
                }
            }

            // install downloaded files and remove queued files
            if ((queuedFilesMissingToDownload.Count == 0) || (pInstallLocalFilesOnly))
            {
                OnFileActivityChanged(0, 100, FileActivityTypes.Information, null, null);
                if (queuedFilesMissingReadyForInstall.Count > 0)
                {
                    // Space check on the client drive, with the same MAX_CHUNK_SIZE reserve used
                    // before downloading.
                    long totalSizeOfFilesToBeMoved = queuedFilesMissingReadyForInstall.Select(x => x.ServerFileProperties.Size).Sum(); // query the count of all Files
                    DriveInfo installationDirInfo = new DriveInfo(strClientPath.Substring(0, 1));
                    long freeSpaceMinusMaxChunk = (installationDirInfo.AvailableFreeSpace - MAX_CHUNK_SIZE);

                    if (freeSpaceMinusMaxChunk < totalSizeOfFilesToBeMoved)
                    {
                        OnFileActivityChanged(-1, -1, FileActivityTypes.Information, null, string.Format("Not enough space to install files!  Need {0} more bytes on {1}.",
                            (totalSizeOfFilesToBeMoved - freeSpaceMinusMaxChunk).ToString("N0"), installationDirInfo.Name));
                        return false;
                    }
                    OnFileActivityChanged(-1, -1, FileActivityTypes.Information, null, string.Format("Free space on {1} is {0} bytes.",
                        freeSpaceMinusMaxChunk.ToString("N0"), installationDirInfo.Name));
                }

                // Files are moved, not copied, from temp into place. Any failure stops the run,
                // leaving earlier files installed and later ones still in temp.
                for (int i = 0; i < queuedFilesMissingReadyForInstall.Count; i++)
                {
                    objCFP = queuedFilesMissingReadyForInstall[i];
                    try
                    {
                        OnFileActivityChanged(i, queuedFilesMissingReadyForInstall.Count, FileActivityTypes.Installing, objCFP, null);
                        CreateDirectory(Path.GetDirectoryName(objCFP.ClientFilePath));
                        if (File.Exists(objCFP.ClientFilePath))
                        {
                            // Clears attributes such as read-only so the old file can be deleted
                            // first, because File.Move does not overwrite an existing target.
                            File.SetAttributes(objCFP.ClientFilePath, FileAttributes.Normal);
                            File.Delete(objCFP.ClientFilePath);
                        }
                        File.Move(objCFP.TempDownloadFilePath, objCFP.ClientFilePath);
                        // Saving after each file keeps the cache in line with what is already
                        // installed if a later move fails.
                        if (_objInstallationManifestFileCache != null) {
                            _objInstallationManifestFileCache.AddFile(pFL.Name, objCFP);
                            _objInstallationManifestFileCache.SaveFileCacheFile();
                        }

                        
                        
                        // The client properties take the server values, so the entry added to
                        // queuedToInstall describes the file as installed.
                        objCFP.CheckSum = objCFP.ServerFileProperties.CheckSum;
                        objCFP.LastModified = objCFP.ServerFileProperties.LastModified;
                        objCFP.Size = objCFP.ServerFileProperties.Size;
                        queuedToInstall.Add(objCFP);

                        OnFileActivityChanged(i, queuedFilesMissingReadyForInstall.Count, FileActivityTypes.Installed, objCFP, null);

                    }
                    catch (Exception ex)
                    {
                        OnReportError("ERROR: File could not be installed:" + objCFP.ClientFilePath + " " + ex.ToString(), FileActivityTypes.Installing, objCFP);
                        return false;
                    }
                }
                // Deletions run after installs, and any exception from a delete ends the run.
                for (int i = 0; i < queuedFilesToRemove.Count; i++)
                {
                    objCFP = queuedFilesToRemove[i];
                    OnFileActivityChanged(i, queuedFilesToRemove.Count, FileActivityTypes.Deleting, objCFP, null);

                    string strFilePath = string.Empty;
                    try
                    {
                        strFilePath = objCFP.ClientFilePath;
                        File.Delete(strFilePath);

                    }
                    catch (Exception ex)
                    {
                        OnReportError("ERROR: File could not be removed:" + strFilePath + " " + ex.ToString(), FileActivityTypes.Deleting, objCFP);
                        return false;
                    }

                    try
                    {
                        // Also removes the file's aux local copy when it has one, but only if the
                        // joined path stays inside the aux local root.
                        if (objCFP.ClientAuxLocalPathFileProperties != null)
                        {
                            strFilePath = Path.Combine(PathResolver.ClientAuxLocalPath, objCFP.ClientAuxLocalPathFileProperties.RelativeFilePath);
                            if (IsPathInside(PathResolver.ClientAuxLocalPath, strFilePath))
                                File.Delete(strFilePath);
                        }

                    }
                    catch (Exception ex)
                    {
                        OnReportError("ERROR: File could not be removed:" + strFilePath + " " + ex.ToString(), FileActivityTypes.Deleting, objCFP);
                        return false;
                    }

                    OnFileActivityChanged(i, queuedFilesToRemove.Count, FileActivityTypes.Deleted, objCFP, null);
                }
                // remove queued directories
                foreach (string c in queuedDirectoriesToRemove)
                {
                    try
                    {
                        Directory.Delete(c, true);

                    }
                    catch (Exception ex)
                    {
                        OnReportError("ERROR: Directory could not be removed:" + c + " " + ex.ToString(), FileActivityTypes.Deleting, objCFP);
                        return false;
                    }
                }
            }
            else
            {
                // Reached only when downloads remain queued after their retries.
                OnReportError("ERROR: Not all files where successfully downloaded.  Please try again.", FileActivityTypes.Downloading, null);
                return false;
            }

            // copy installed files to the aux local folder
            if (pUpdateClientAuxLocal && !string.IsNullOrEmpty(pFL.ClientAuxLocalPath) && _objAuxLocalManifestFileCache != null)
            {
                OnFileActivityChanged(0, 100, FileActivityTypes.Information, null, null);

                bool doShouldSaveFileCache = false;
                for (int i = 0; i < queuedToInstall.Count; i++)
                {
                    objCFP = queuedToInstall[i];
                    if (objCFP.ClientAuxLocalPathFileProperties != null)
                    {
                        string strAuxFilePath = Path.Combine(PathResolver.ClientAuxLocalPath, objCFP.ClientAuxLocalPathFileProperties.RelativeFilePath);
                        // An entry outside the root is reported and skipped without failing the
                        // run.
                        if (!IsPathInside(PathResolver.ClientAuxLocalPath, strAuxFilePath))
                        {
                            OnReportError("ERROR: File path is outside the aux local folder:" + strAuxFilePath, FileActivityTypes.ClientAuxLocal_Installing, objCFP);
                            continue;
                        }
                        
                        try
                        {
                            if (!objCFP.IsMatchWithAuxLocal)
                            {
                                OnFileActivityChanged(i, queuedToInstall.Count, FileActivityTypes.ClientAuxLocal_Installing, objCFP, null);

                                CreateDirectory(Path.GetDirectoryName(strAuxFilePath));
                                if (File.Exists(strAuxFilePath))
                                {
                                    // Resets attributes so the overwriting copy can replace a
                                    // read-only file.
                                    File.SetAttributes(strAuxFilePath, FileAttributes.Normal);
                                }
                                File.Copy(objCFP.ClientFilePath, strAuxFilePath, true);

                                OnFileActivityChanged(i, queuedToInstall.Count, FileActivityTypes.ClientAuxLocal_Installed, objCFP, null);
                            }

                            // The entry is added even when no copy was needed, so the cache lists
                            // every matching aux file. The cache file is saved once after the
                            // loop.
                            _objAuxLocalManifestFileCache.AddFile(INSTALL_MANIFEST_FILELIBRARY_NAME, objCFP.ClientAuxLocalPathFileProperties.RelativeFilePath, objCFP.ServerFileProperties.LastModified, objCFP.ServerFileProperties.Size, objCFP.ServerFileProperties.CheckSum);
                            doShouldSaveFileCache = true;
                        }
                        catch (Exception ex)
                        {
                            OnReportError("ERROR: File could not be installed:" + objCFP.ClientFilePath + " " + ex.ToString(), FileActivityTypes.ClientAuxLocal_Installing, objCFP);
                            
                            return false;
                        }
                    }
                }

                if (doShouldSaveFileCache)
                    _objAuxLocalManifestFileCache.SaveFileCacheFile();
            }

            return true;
        }

        /// <summary>
        /// Normalises both paths with GetFullPath, trims trailing separators and compares them
        /// case-insensitively. Equal paths count as inside; otherwise pPath must start with the
        /// base plus a separator, so "C:\app2" is not inside "C:\app". An empty base means the
        /// current directory, and any path error returns false.
        /// </summary>
        private static bool IsPathInside(string pBasePath, string pPath)
        {
            try
            {
                string strBase = Path.GetFullPath(string.IsNullOrEmpty(pBasePath) ? "." : pBasePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string strFull = Path.GetFullPath(pPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return strFull.Equals(strBase, StringComparison.OrdinalIgnoreCase)
                    || strFull.StartsWith(strBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the folder only when missing; Directory.CreateDirectory also creates any missing
        /// parent folders.
        /// </summary>
        public void CreateDirectory(string pPath)
        {
            if (!Directory.Exists(pPath))
                Directory.CreateDirectory(pPath);
        }
        /// <summary>
        /// Downloads the server file in chunks into the working folder, then moves it to
        /// pCFP.TempDownloadFilePath. A ".tag" file beside the partial download, stamped with the
        /// server's last-modified time, marks that download as resumable. If the tag exists and its
        /// time matches, downloading continues from the partial file's size; otherwise the working
        /// folder is cleared and the download starts over. Any exception raises ReportError and
        /// returns false.
        /// </summary>
        public bool DownloadFile(string pManifestName, FileLibrary pFL, ClientBase.ClientFileProperties pCFP)
        {
            FileStream objFS = null;
            BinaryWriter objBW = null;
            bool blnSuccess = false;

            try
            {
                // The tag test below treats a Size of -1 as no tag file.
                FileProperties objFPTempDownloadFile = AppUpdaterHelper.GetFileProperties(PathResolver.AppUpdaterDownloadWorkingPath, Path.GetFileName(pCFP.TempDownloadFilePath));
                FileProperties objFPTempDownloadFileTag = AppUpdaterHelper.GetFileProperties(PathResolver.AppUpdaterDownloadWorkingPath, objFPTempDownloadFile.RelativeFilePath + ".tag");
                string strFullTempFilePath = Path.Combine(PathResolver.AppUpdaterDownloadWorkingPath, objFPTempDownloadFileTag.RelativeFilePath);
                byte[] bytData = null;
                long lngIndex = 0;
                // Example: a previous run wrote 3,000,000 bytes and left a tag with the same
                // server time, so the next chunk is requested from offset 3,000,000.
                if ((objFPTempDownloadFileTag.Size != -1) && AppUpdaterHelper.IsMatch_LastModified(objFPTempDownloadFileTag.LastModified, pCFP.ServerFileProperties.LastModified))
                {
                    lngIndex = objFPTempDownloadFile.Size;
                }
                else
                {
                    // Clearing the whole working folder drops the partial files of other
                    // downloads, so only one download can be resumed at a time.
                    CleanTempDownloadDirectory();
                    File.WriteAllLines(strFullTempFilePath, new string[] { "" });
                    File.SetLastWriteTime(strFullTempFilePath, pCFP.ServerFileProperties.LastModified);
                    File.SetCreationTime(strFullTempFilePath, pCFP.ServerFileProperties.LastModified);
                    lngIndex = 0;
                }

                string strFilePath = Path.Combine(PathResolver.AppUpdaterDownloadWorkingPath, objFPTempDownloadFile.RelativeFilePath);

                // Append mode keeps bytes already written and creates the file if it is absent.
                using (objFS = new FileStream(strFilePath, FileMode.Append))
                using (objBW = new BinaryWriter(objFS))
                {

                    while (lngIndex < pCFP.ServerFileProperties.Size)
                    {
                        // The percentage is a fraction from 0 to 1 for this file, while the byte
                        // counts are totals for the whole run.
                        OnFileDownloadActivityChanged(TotalDownloadedBytes, TotalBytesToBeDownloaded, (decimal)lngIndex / (decimal)pCFP.ServerFileProperties.Size, _dCurrentKBperSecond, EstimatedRemainingDownloadTime, ref pCFP);

                        DateTime started = DateTime.Now;
                        // Requests up to CurrentChunkSize bytes starting at lngIndex. How long the
                        // call takes drives the chunk size change below.
                        bytData = AppUpdaterHelper.AppUpdaterWS.DownloadFile(AppUpdaterHelper.GenerateAgentID, pManifestName, pFL.Name,
                            pCFP.ServerFileProperties.RelativeFilePath, lngIndex, AppUpdaterHelper.CurrentChunkSize);
                        double elapsedSec = DateTime.Now.Subtract(started).TotalSeconds;

                        // An empty chunk ends the loop early. The shorter file is still moved into
                        // place, and the match check in Sync then throws
                        // ManifestOutOfSyncException.
                        if (bytData.Length == 0)
                            break;
                        objBW.Write(bytData);
                        // Flushing each chunk keeps the partial file on disk current, so a later
                        // run can resume from its size.
                        objBW.Flush();
                        if (elapsedSec > 0)
                            _dCurrentKBperSecond = ((double)bytData.Length / elapsedSec) / 1024;
                        TotalDownloadedBytes += bytData.Length;

                        // Example: at 20,480 bytes, a chunk fetched in 0.4 s raises the size to
                        // 21,504, and one taking 2 s lowers it to 19,456.
                        if (elapsedSec < MAX_SECONDS_TO_INCREASE_CHUNK && AppUpdaterHelper.CurrentChunkSize + CHUNK_INCREMENT < MAX_CHUNK_SIZE)
                            AppUpdaterHelper.CurrentChunkSize += CHUNK_INCREMENT;
                        else if (elapsedSec > MIN_SECONDS_TO_DECREASE_CHUNK && (AppUpdaterHelper.CurrentChunkSize - CHUNK_INCREMENT) > MIN_CHUNK_SIZE)
                            AppUpdaterHelper.CurrentChunkSize -= CHUNK_INCREMENT;
                        lngIndex += bytData.Length;
                    }
                }
                // Stamps the finished file with the server time, replaces any old temp copy, moves
                // the file into place and deletes the tag so it is not resumed again.
                CreateDirectory(Path.GetDirectoryName(pCFP.TempDownloadFilePath));
                File.SetLastWriteTime(strFilePath, pCFP.ServerFileProperties.LastModified);
                File.SetCreationTime(strFilePath, pCFP.ServerFileProperties.LastModified);
                File.Delete(pCFP.TempDownloadFilePath);
                File.Move(strFilePath, pCFP.TempDownloadFilePath);

                File.Delete(strFullTempFilePath);

                blnSuccess = true;
            }
            catch (Exception downloadFileException)
            {
                OnReportError(string.Format("FILE: '{0}' failed to download. {1}", pCFP.ServerFileProperties.RelativeFilePath, downloadFileException.Message), FileActivityTypes.Downloading, pCFP);
                blnSuccess = false;
            }
            finally
            {
                // The using blocks have already disposed both objects. Closing again does no harm,
                // and exceptions here are swallowed so they cannot change the result.
                try { if (objBW != null) { objBW.Close(); objBW = null; } }
                catch { }

                try { if (objFS != null) { objFS.Close(); objFS.Dispose(); objFS = null; } }
                catch { }
            }

            return blnSuccess;
        }


        /// <summary>
        /// Deletes the download subfolders with their contents. The first failure, such as a
        /// missing folder, stops the remaining deletes and is only reported.
        /// </summary>
        public void CleanDownloadFolders()
        {
            try
            {
                Directory.Delete(PathResolver.AppUpdaterDownloadApplicationPath, true);
                Directory.Delete(PathResolver.AppUpdaterDownloadApplicationDataPath, true);
                Directory.Delete(PathResolver.AppUpdaterDownloadDesktopPath, true);
                Directory.Delete(PathResolver.AppUpdaterDownloadSystemPath, true);
                Directory.Delete(PathResolver.AppUpdaterDownloadWorkingPath, true);
                Directory.Delete(PathResolver.AppUpdaterDownloadAuxLocalPath, true);
            }
            catch (Exception ex)
            {
                OnReportError("Error on clean up:" + ex.ToString(), FileActivityTypes.Information, null);
            }
        }
        /// <summary>
        /// Deletes every file directly in the working folder, including partial downloads and tag
        /// files, and leaves subfolders alone.
        /// </summary>
        private void CleanTempDownloadDirectory()
        {
            Array.ForEach(Directory.GetFiles(PathResolver.AppUpdaterDownloadWorkingPath), path => File.Delete(path));
        }
    }
}
