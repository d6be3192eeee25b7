  /*
   * Keeps, per named library, a list of file records holding the relative path, checksum, size and
   * timestamp. It also keeps a map from library name to base directory path. The two dictionaries
   * always share keys, because AddLibrary and Clear are the only code that adds or removes
   * libraries. The cache is filled from a tab-separated text file stored next to the manifest,
   * from another such file, from a recursive directory scan, or from a Manifest. It is written
   * back with SaveFileCacheFile. Scanning raises FileActivityChanged once per hashed file so that
   * callers can show progress.
   */
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  
  namespace Telvalia.AppUpdaterCore
  {
      public class ManifestFileCache
      {
          /// <summary>
          /// Appended to the manifest name to form FileName. During a directory scan, files with
          /// this extension are counted but never hashed or added.
          /// </summary>
          public const string MANIFEST_FILE_CACHE_EXTENSION = ".ManifestFileCache";
          /// <summary>
          /// Libraries whose name starts with this prefix are skipped by SaveFileCacheFile.
          /// Libraries loaded through LoadOtherFileCacheFile receive this prefix plus a GUID.
          /// </summary>
          public const string DO_NOT_SAVE_LIBRARY_NAME = "NOSAVE_";
          /// <summary>
          /// Maps library name to base path. The value is null for libraries that AddFile creates
          /// implicitly, and it is written out as an empty field on save.
          /// </summary>
          private Dictionary<string, string> _LibraryDictionary = new Dictionary<string, string>();
          /// <summary>
          /// Maps library name to its file records. AddFile keeps at most one record per relative
          /// path in each library.
          /// </summary>
          private Dictionary<string, List<FileCache>> _FileCacheDictionary = new Dictionary<string, List<FileCache>>();
          private string _ManifestName;
          private string _DirectoryPath;

        #region Events Delegate and Handlers
        /// <summary>
        /// Raised from LoadFromDirectoryRecursive with the running file index and the counted
        /// total.
        /// </summary>
        public delegate void FileActivityEventHandler(int pFileIndex, int pMaxFileCount, FileActivityTypes pFAT, ClientFileProperties pCFP, string strExtraData);
        public event FileActivityEventHandler FileActivityChanged;
        protected void OnFileActivityChanged(int pFileIndex, int pMaxFileCount, FileActivityTypes pFAT, ClientFileProperties pCFP, string strExtraData)
        {
            if (FileActivityChanged != null)
            {
                FileActivityChanged(pFileIndex, pMaxFileCount, pFAT, pCFP, strExtraData);
            }
        }


          public delegate void ReportErrorEventHandler(string pMessage, FileActivityTypes pFAT, ClientFileProperties pCFP);
          public event ReportErrorEventHandler ReportError;
          protected void OnReportError(string pMessage, FileActivityTypes pFAT, ClientFileProperties pCFP)
          {
              if (ReportError != null)
              {
                  ReportError(pMessage, pFAT, pCFP);
              }
          }
          #endregion Events Delegate and Handlers

          public ManifestFileCache(string pManifestName, string pDirectoryPath)
          {
              if (string.IsNullOrEmpty(pManifestName) == true) { throw new ArgumentNullException("pManifestName"); }
              // Both arguments must be non-empty, because FileName and the scan depend on them.
              if (string.IsNullOrEmpty(pDirectoryPath) == true) { throw new ArgumentNullException("pFilePath"); }

              _ManifestName = pManifestName;
              _DirectoryPath = pDirectoryPath;
          }

          /// <summary>
          /// For example, a manifest named "App" in "C:\Cache" gives
          /// "C:\Cache\App.ManifestFileCache".
          /// </summary>
          public string FileName
          {
              get
              {
                  return Path.Combine(_DirectoryPath, _ManifestName + MANIFEST_FILE_CACHE_EXTENSION);
              }
          }

          public Dictionary<string, string> LibraryDictionary
          {
              get { return _LibraryDictionary; }
          }

          public Dictionary<string, List<FileCache>> FileCacheDictionary
          {
              get { return _FileCacheDictionary; }
          }

          /// <summary>
          /// Returns null for an unknown library and also for a library created implicitly with a
          /// null path.
          /// </summary>
          public string GetLibraryBaseDirectoryPath(string pLibraryName)
          {
              if (_LibraryDictionary.ContainsKey(pLibraryName) == true)
              {
                  return _LibraryDictionary[pLibraryName];
              }

              return null;
          }

          /// <summary>
          /// A duplicate name is ignored, so the first base path wins. The file list is created
          /// together with the library entry to keep both dictionaries aligned.
          /// </summary>
          public void AddLibrary(string pLibraryName, string pBaseDirectoryPath)
          {
              if (_LibraryDictionary.ContainsKey(pLibraryName) == false)
              {
                  _LibraryDictionary.Add(pLibraryName, pBaseDirectoryPath);
                  _FileCacheDictionary.Add(pLibraryName, new List<FileCache>());
              }
          }

          public FileCache AddFile(string pLibraryName, string pRelativeFilePath, DateTime pLastModified, long pSize, string pCheckSum)
          {
              FileCache objFileCache = new FileCache
              {
                  ParentFileLibraryName = pLibraryName,
                  RelativeFilePath = pRelativeFilePath,
                  LastModified = pLastModified,
                  Size = pSize,
                  CheckSum = pCheckSum,
              };

              return AddFile(objFileCache);
          }

          /// <summary>
          /// The record takes the server's expected values, not measurements of the client file.
          /// </summary>
          public FileCache AddFile(string pLibraryName, ClientFileProperties pCFP)
          {
              FileCache objFileCache = new FileCache
              {
                  ParentFileLibraryName = pLibraryName,
                  RelativeFilePath = pCFP.ServerFileProperties.RelativeFilePath,
                  LastModified = pCFP.ServerFileProperties.LastModified,
                  Size = pCFP.ServerFileProperties.Size,
                  CheckSum = pCFP.ServerFileProperties.CheckSum,
              };

              return AddFile(objFileCache);
          }

          /// <summary>
          /// Returns null when the library name or path is empty, or when storing fails. All
          /// leading backslashes are trimmed, so "\bin\a.dll" is stored as "bin\a.dll". An unknown
          /// library is created with a null base path.
          /// </summary>
          public FileCache AddFile(FileCache pFileCache)
          {
              if (string.IsNullOrEmpty(pFileCache.ParentFileLibraryName) == true || string.IsNullOrEmpty(pFileCache.RelativeFilePath) == true) { return null; }
              if (pFileCache.RelativeFilePath.StartsWith("\\") == true) { pFileCache.RelativeFilePath = pFileCache.RelativeFilePath.TrimStart(new char[] { '\\' }); }

              if (_LibraryDictionary.ContainsKey(pFileCache.ParentFileLibraryName) == false)
              {
                  AddLibrary(pFileCache.ParentFileLibraryName, null);
              }

              FileCache objOldU3FileCache = null;
              //Hueristic to remove and replace FullApplicationScan (use to scan entire drive) entries.
              if (pFileCache.ParentFileLibraryName != "FullApplicationScan" && _FileCacheDictionary.ContainsKey("FullApplicationScan") == true)
              {
                  string strPath = string.Empty;
                  try
                  {
                      strPath = Path.Combine(PathResolver.ResolveClientPath(_LibraryDictionary[pFileCache.ParentFileLibraryName]), pFileCache.RelativeFilePath);
                      objOldU3FileCache = FindFile_ByName("FullApplicationScan", strPath.Replace(_LibraryDictionary["FullApplicationScan"], ""));
                      if (objOldU3FileCache != null)
                      {
                          RemoveFile(objOldU3FileCache);
                      }
                  }
                  catch { }
              }
              //End Hueristic to remove and replace FullApplicationScan (use to scan entire drive) entries.

              objOldU3FileCache = FindFile_ByName(pFileCache.ParentFileLibraryName, pFileCache.RelativeFilePath);
              // An existing record with the same relative path in this library is replaced by the
              // new one. Errors are logged and give null.
              try
              {
                  if (objOldU3FileCache != null)
                  {
                      _FileCacheDictionary[pFileCache.ParentFileLibraryName].Remove(objOldU3FileCache);
                  }

                  _FileCacheDictionary[pFileCache.ParentFileLibraryName].Add(pFileCache);
                  return pFileCache;
              }
              catch (Exception ex)
              {
                  Logger.Error(string.Format("Error on ManifestFileCache:AddFile. {0}~{1}~{2}", pFileCache.ParentFileLibraryName, pFileCache.RelativeFilePath, ex.ToString()));
                  return null;
              }
          }

          /// <summary>
          /// Searches every library and returns the first hit in dictionary order. The timestamp
          /// comparison is delegated to IsMatch_LastModified, so it need not be exact equality.
          /// </summary>
          public FileCache FindFile_ByNameSizeAndDate(string pRelativeFilePath, long pSize, DateTime pLastModified)
          {
              if (string.IsNullOrEmpty(pRelativeFilePath) == true) { return null; }

              return (from objFileCache in _FileCacheDictionary.Values.SelectMany(x => x)
                      where objFileCache.RelativeFilePath == pRelativeFilePath && objFileCache.Size == pSize && AppUpdaterHelper.IsMatch_LastModified(objFileCache.LastModified, pLastModified) == true
                      select objFileCache).FirstOrDefault();
          }

          /// <summary>
          /// The path comparison is ordinal and case-sensitive, so "Bin\a.dll" does not match
          /// "bin\a.dll".
          /// </summary>
          public FileCache FindFile_ByName(string pLibraryName, string pRelativeFilePath)
          {
              if (string.IsNullOrEmpty(pLibraryName) == true || string.IsNullOrEmpty(pRelativeFilePath) == true) { return null; }
              if (_FileCacheDictionary.ContainsKey(pLibraryName) == false) { return null; }

              return (from objFileCache in _FileCacheDictionary[pLibraryName]
                      where objFileCache.RelativeFilePath == pRelativeFilePath
                      select objFileCache).FirstOrDefault();
          }

          /// <summary>
          /// A pSize of 0 matches any size. For example, checksum "X" with size 0 finds a record
          /// with checksum "X" of 500 bytes. The library must already exist, because the indexer
          /// throws otherwise.
          /// </summary>
          public FileCache FindFile_ByCheckSum(string pLibraryName, string pCheckSum, long pSize)
          {
              if (string.IsNullOrEmpty(pCheckSum) == true) { return null; }

              return (from objFileCache in _FileCacheDictionary[pLibraryName]
                      where objFileCache.CheckSum == pCheckSum && (objFileCache.Size == pSize || pSize == 0)
                      select objFileCache).FirstOrDefault();
          }

          /// <summary>
          /// Tries each library in dictionary order and stops at the first match. Returns null if
          /// no library matches or the dictionary is empty.
          /// </summary>
          public FileCache FindFile_ByCheckSum(string pCheckSum, long pSize)
          {
              FileCache objFileCache = null;
              foreach (var library in _FileCacheDictionary.Keys)
              {
                  objFileCache = FindFile_ByCheckSum(library, pCheckSum, pSize);
                  if (objFileCache != null) { break; }
              }

              return objFileCache;
          }

          /// <summary>
          /// Does nothing when no record is found, because RemoveFile(null) returns at once.
          /// </summary>
          public void RemoveFile(string pLibraryName, string pRelativeFilePath)
          {
              RemoveFile(FindFile_ByName(pLibraryName, pRelativeFilePath));
          }

          /// <summary>
          /// Removal is by reference. Any exception, such as for a library that is not in the
          /// dictionary, is swallowed.
          /// </summary>
          public void RemoveFile(FileCache pFC)
          {
              try
              {
                  if (pFC == null) { return; }

                  if (_FileCacheDictionary[pFC.ParentFileLibraryName].Contains(pFC) == true)
                  {
                      _FileCacheDictionary[pFC.ParentFileLibraryName].Remove(pFC);
                  }
              }
              catch { }
          }

          /// <summary>
          /// Clears both maps together so that their keys stay aligned.
          /// </summary>
          public void Clear()
          {
              _LibraryDictionary.Clear();
              _FileCacheDictionary.Clear();
          }

          public bool LoadFileCacheFile()
          {
              return LoadFileCacheFile(false, false, null);
          }

          /// <summary>
          /// Without a cache file, this either scans (when asked and given a library name) or
          /// returns false. A scan returns true even when the directory is missing, since
          /// LoadFromDirectory then does nothing. Loaded data is merged into the current state
          /// without clearing it first.
          /// </summary>
          public bool LoadFileCacheFile(bool pScanIfFileNotFound, bool pIfScanSaveFile, string pLibraryName)
          {
              try
              {
                  if (File.Exists(FileName) == false)
                  {
                      if (pScanIfFileNotFound == true && string.IsNullOrEmpty(pLibraryName) == false)
                      {
                          LoadFromDirectory(pLibraryName);
                          if (pIfScanSaveFile == true)
                          {
                              SaveFileCacheFile();
                          }
                      }
                      else
                      {
                          return false;
                      }
                  }
                  else
                  {
                      LoadFileCacheFile(FileName, false);
                  }

                  return true;
              }
              catch (Exception ex)
              {
                  Logger.Error(string.Format("Error on ManifestFileCache:LoadFileCacheFile. {0}~{1}", FileName, ex.ToString()));
                  return false;
              }
          }

          /// <summary>
          /// Returns true even when the file does not exist. The loaded libraries are renamed with
          /// the no-save prefix, so they are merged for lookups but never written back.
          /// </summary>
          public bool LoadOtherFileCacheFile(string pManifestFileName)
          {
              try
              {
                  if (File.Exists(pManifestFileName) == true)
                  {
                      LoadFileCacheFile(pManifestFileName, true);
                  }

                  return true;
              }
              catch (Exception ex)
              {
                  Logger.Error(string.Format("Error on ManifestFileCache:LoadOtherFileCacheFile. {0}~{1}", FileName, ex.ToString()));
                  return false;
              }
          }

          /// <summary>
          /// Line format: a two-field header "libraryName&lt;TAB&gt;basePath", followed by
          /// four-field file lines "checksum&lt;TAB&gt;ticks&lt;TAB&gt;relativePath&lt;TAB&gt;size"
          /// that belong to the most recent header. Lines with other field counts, and file lines
          /// before any header, are skipped.
          /// </summary>
          private void LoadFileCacheFile(string pFileName, bool pIsOtherManifestFileCache)
          {
              using (var objStreamReader = new StreamReader(pFileName))
              {
                  string strLine;
                  string[] split;
                  string strLibraryName = null;
                  while ((strLine = objStreamReader.ReadLine()) != null)
                  {
                      split = strLine.Split('\t');

                      if (split.Length == 2) //FileLibrary
                      {
                          strLibraryName = split[0];
                          string strLibraryPath = split[1];
                          if (pIsOtherManifestFileCache == true)
                          {
                              // The GUID in "N" form is 32 hex digits, so each load creates
                              // distinct libraries, even when the same file is loaded twice.
                              strLibraryName = ManifestFileCache.DO_NOT_SAVE_LIBRARY_NAME + Guid.NewGuid().ToString("N") + strLibraryName;
                              // The ($Application) token is resolved to the folder that holds the
                              // loaded cache file.
                              strLibraryPath = strLibraryPath.Replace("($Application)", Path.GetDirectoryName(pFileName));
                          }
                          AddLibrary(strLibraryName, strLibraryPath);
                      }
                      else if (string.IsNullOrEmpty(strLibraryName) == false && split.Length == 4) //FileProperties
                      {
                          // A malformed number throws out of this loop. The public callers log it
                          // and return false, and the records read up to that point stay in the
                          // cache.
                          AddFile(strLibraryName, split[2], new DateTime(Convert.ToInt64(split[1])), long.Parse(split[3]), split[0]);
                      }
                  }
              }
          }

          /// <summary>
          /// The stored base path has ClientAuxLocalPath replaced by the ($AuxLocal) token, but the
          /// scan itself runs on the resolved path. The first pass only counts files, so the second
          /// pass can report index against a known total.
          /// </summary>
          public void LoadFromDirectory(string pLibraryName)
          {
              if (Directory.Exists(_DirectoryPath) == true)
              {
                  string strClientPath = PathResolver.ResolveClientPath(_DirectoryPath);
                  string savePath = _DirectoryPath;
                  if (string.IsNullOrEmpty(PathResolver.ClientAuxLocalPath) == false)
                  {
                      savePath = savePath.Replace(PathResolver.ClientAuxLocalPath, "($AuxLocal)");
                  }

                  AddLibrary(pLibraryName, savePath);

                  DirectoryInfo di = new DirectoryInfo(strClientPath);
                  int FileCount = 0;
                  int MaxFileCount = 0;

                  //FileCountOnly
                  LoadFromDirectoryRecursive(pLibraryName, strClientPath, di, true, ref FileCount, ref MaxFileCount);

                  //Real Scan
                  FileCount = 0;
                  LoadFromDirectoryRecursive(pLibraryName, strClientPath, di, false, ref FileCount, ref MaxFileCount);
              }
          }

          private void LoadFromDirectoryRecursive(string pLibraryName, string pDirectoryPath, DirectoryInfo di, bool FileCountOnly, ref int CurrentFileCount, ref int MaxFileCount)
          {
              FileProperties objFileProperties;
              foreach (System.IO.FileInfo fi in di.GetFiles())
              {
                  if (CurrentFileCount > MaxFileCount) { MaxFileCount = CurrentFileCount; }

                  if (FileCountOnly == false && fi.Extension != ManifestFileCache.MANIFEST_FILE_CACHE_EXTENSION)
                  {
                      OnFileActivityChanged(CurrentFileCount, MaxFileCount, FileActivityTypes.Scanning, new ClientFileProperties(fi.FullName, null), null);

                      objFileProperties = AppUpdaterHelper.GetFileProperties(System.IO.Path.GetDirectoryName(fi.FullName), System.IO.Path.GetFileName(fi.FullName));
                      // The resolved root text is removed from the full name, leaving a leading
                      // backslash that AddFile trims. For example, root "C:\App" and file
                      // "C:\App\bin\a.dll" give "bin\a.dll".
                      AddFile(pLibraryName, fi.FullName.Replace(pDirectoryPath, ""), objFileProperties.LastModified, objFileProperties.Size, objFileProperties.CheckSum);
                  }

                  CurrentFileCount++;
                  if (CurrentFileCount > MaxFileCount) { MaxFileCount = CurrentFileCount; }
              }

              foreach (System.IO.DirectoryInfo diSub in di.GetDirectories())
              {
                  LoadFromDirectoryRecursive(pLibraryName, pDirectoryPath, diSub, FileCountOnly, ref CurrentFileCount, ref MaxFileCount);
              }
          }

          /// <summary>
          /// Overwrites FileName in the format that LoadFileCacheFile reads, storing timestamps as
          /// DateTime ticks. A null base path is written as an empty field. Returns false after
          /// logging any I/O error.
          /// </summary>
          public bool SaveFileCacheFile()
          {
              try
              {
                  using (var streamWriter = new StreamWriter(FileName, false))
                  {
                      foreach (string strLibrary in _FileCacheDictionary.Keys)
                      {
                          if (strLibrary.StartsWith(DO_NOT_SAVE_LIBRARY_NAME) == false)
                          {
                              streamWriter.WriteLine(string.Format("{0}\t{1}", strLibrary, _LibraryDictionary[strLibrary]));

                              foreach (FileCache objFC in _FileCacheDictionary[strLibrary])
                              {
                                  streamWriter.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}", objFC.CheckSum, objFC.LastModified.Ticks, objFC.RelativeFilePath, objFC.Size));
                              }
                          }
                      }
                  }
                  return true;
              }
              catch (Exception ex)
              {
                  Logger.Error(string.Format("Error on ManifestFileCache:SaveFileCacheFile. {0}~{1}", FileName, ex.ToString()));
                  return false;
              }
          }

          /// <summary>
          /// Replaces the whole cache with the manifest's libraries, using each library's
          /// ClientPath as its base path, then saves. If an exception occurs after Clear, the
          /// in-memory cache is left partly filled.
          /// </summary>
          public bool SaveFileCacheFile(Manifest pManifest)
          {
              try
              {
                  Clear();
                  foreach (var objFileLibrary in pManifest.FileLibraryList)
                  {
                      AddLibrary(objFileLibrary.Name, objFileLibrary.ClientPath);
                      foreach (var objFileProperties in objFileLibrary.FileList)
                      {
                          AddFile(objFileLibrary.Name, objFileProperties.RelativeFilePath, objFileProperties.LastModified, objFileProperties.Size, objFileProperties.CheckSum);
                      }
                  }

                  return SaveFileCacheFile();
              }
              catch (Exception ex)
              {
                  Logger.Error(string.Format("Error on ManifestFileCache:SaveFileCacheFile(Manifest). {0}~{1}", FileName, ex.ToString()));
                  return false;
              }
          }
      }
  }
