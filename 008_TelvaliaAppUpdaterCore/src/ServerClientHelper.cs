  /*
   * ClientFileProperties pairs the measured state of a local file with the server's expected
   * FileProperties and decides whether the file can be kept. Setting ClientFilePath measures the
   * file. It reuses a checksum from the install cache when name, size and date match, and
   * otherwise hashes the file. It also looks up the file's copy under the aux local path. The
   * match properties apply override and existence rules, and as a side effect they may align file
   * timestamps. FileLibrary and FileOverrideProperties are serializable manifest data.
   */
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Runtime.Serialization;
  using System.ServiceModel;
  using System.ServiceModel.Security;
  using System.Xml.Serialization;
  
  namespace Telvalia.AppUpdaterCore
  {
      public class ClientFileProperties
      {
          /// <summary>
          /// These fields are null when the two-argument constructor is used, which disables the
          /// cache and aux lookups in the ClientFilePath setter.
          /// </summary>
          private ManifestFileCache _objInstallManifestFileCache;
          private ManifestFileCache _objAuxLocalManifestFileCache;
          private string _strAuxLocalPath;
  
          public ClientFileProperties(string strClientFilePath, FileProperties objServerFileProperties)
          {
              _ServerFileProperties = objServerFileProperties;

              ClientFilePath = strClientFilePath;
          }

          /// <summary>
          /// The caches and aux path are stored before ClientFilePath is assigned, because its
          /// setter reads them.
          /// </summary>
          public ClientFileProperties(string strClientFilePath, FileProperties objServerFileProperties, ref ManifestFileCache objInstallManifestFileCache, string strAuxLocalPath, ref ManifestFileCache objAuxLocalManifestFileCache)
          {
              _ServerFileProperties = objServerFileProperties;
              _objInstallManifestFileCache = objInstallManifestFileCache;
              _objAuxLocalManifestFileCache = objAuxLocalManifestFileCache;
              _strAuxLocalPath = strAuxLocalPath;

              ClientFilePath = strClientFilePath;
          }
  
          private string _ClientFilePath;
          public string ClientFilePath
          {
              get { return _ClientFilePath; }
              // A missing file is marked by Size -1, a fixed placeholder date and an empty
              // checksum. The DoesNotExist and OnlyIfExist rules read Size -1 as meaning absent.
              set 
              { 
                  _ClientFilePath = value;
                  if (File.Exists(_ClientFilePath) == true)
                  {
                      _LastModified = File.GetLastWriteTimeUtc(_ClientFilePath);
                      _Size = new FileInfo(_ClientFilePath).Length;

                      // A cache hit on path, size and date avoids hashing the whole file.
                      if (_objInstallManifestFileCache != null && _ServerFileProperties != null)
                      {
                          FileCache objFileCache = _objInstallManifestFileCache.FindFile_ByNameSizeAndDate(_ServerFileProperties.RelativeFilePath, _Size, _LastModified);
                          if (objFileCache != null)
                          {
                              _CheckSum = objFileCache.CheckSum;
                          }
                      }

                      if (string.IsNullOrEmpty(_CheckSum) == true) 
                      {
                          _CheckSum = AppUpdaterHelper.GetFileCheckSum(_ClientFilePath);
                      }
                  }
                  else
                  {
                      _LastModified = new DateTime(1990, 1, 1);
                      _Size = -1;
                      _CheckSum = string.Empty;
                  }

                  if (_objAuxLocalManifestFileCache != null && _ServerFileProperties != null && string.IsNullOrEmpty(_strAuxLocalPath) == false)
                  {
                      string strFindAuxPath = PathResolver.ClientAuxLocalPath;
                      // The aux copy's path is made relative to ClientAuxLocalPath by stripping
                      // that root, then looked up through the aux cache's FullApplicationScan
                      // library.
                      string strFilePath = (Path.Combine(PathResolver.ResolveClientPath(_strAuxLocalPath), _ServerFileProperties.RelativeFilePath)).Replace(strFindAuxPath, "");

                      _ClientAuxLocalPathFileProperties = AppUpdaterHelper.GetFileProperties(
                          strFindAuxPath,
                          strFilePath,
                          ref _objAuxLocalManifestFileCache,
                          "FullApplicationScan",
                          _ServerFileProperties.FileOverrideType,
                          _ServerFileProperties.FileOverrideExistType);
                  }
                } 
            }
 
        /// <summary>
        /// Read only by IsMatchWithTempDownload.
        /// </summary>
        private string _TempDownloadFilePath;
        public string TempDownloadFilePath
        {
            get { return _TempDownloadFilePath; }
            set { _TempDownloadFilePath = value; }
        }

        private FileProperties _ClientAuxLocalPathFileProperties;
        public FileProperties ClientAuxLocalPathFileProperties
        {
            get { return _ClientAuxLocalPathFileProperties; }
            set { _ClientAuxLocalPathFileProperties = value; }
        }
        
        private DateTime _LastModified = new DateTime(1981, 12, 22);
        public DateTime LastModified
        {
            get { return _LastModified; }
            set { _LastModified = value; }
        }

        private long _Size;
        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        private string _CheckSum = string.Empty; 
        public string CheckSum
        {
            get { return _CheckSum; }
            set { _CheckSum = value; }
        }

        private FileProperties _ServerFileProperties;
        public FileProperties ServerFileProperties
        {
            get { return _ServerFileProperties; }
            set { _ServerFileProperties = value; }
        }

        /// <summary>
        /// True means the client file needs no overwrite. Reading this property may change the
        /// file's timestamp on disk.
        /// </summary>
        public bool IsMatchWithServer
        {
            get
            {
                return IsMatchWithFileProperties(_ServerFileProperties, false);
            }
        }

        public bool IsMatchWithAuxLocal
        {
            get
            {
                return IsMatchWithFileProperties(_ClientAuxLocalPathFileProperties, true);
            }
        }

        /// <summary>
        /// Returns true when no overwrite is needed, either because the override rule says so or
        /// because the existence rule does not apply. A null pFP gives false.
        /// </summary>
        private bool IsMatchWithFileProperties(FileProperties pFP, bool UpdateAuxLocal)
        {
            if (pFP == null) { return false; }

            TimeSpan diff = _LastModified.Subtract(pFP.LastModified);

            // Same size and a gap under one day whose minutes part is zero and seconds part is
            // within ±2 counts as the same time, unless the times are exactly equal. For example,
            // 1h00m02s qualifies but 0h01m00s does not. The client file then takes the server
            // date, and diff is reset.
            if (_Size == pFP.Size && diff.Minutes == 0 && Math.Abs(diff.Seconds) <= 2 && Math.Floor(Math.Abs(diff.TotalDays)) == 0 && diff.TotalSeconds != 0)
            {
                if (AppUpdaterHelper.SetFileDate(_ClientFilePath, pFP.LastModified))
                {
                    _LastModified = pFP.LastModified;
                    diff = new TimeSpan(0);
                }
            }

            bool blnOverwrite = false;
            switch (pFP.FileOverrideType)
            {
                case FileOverrideTypes.Always:
                    blnOverwrite = true;
                    break;
                case FileOverrideTypes.Never:
                    blnOverwrite = false;
                    break;
                case FileOverrideTypes.DateTimeAndSizeNotMatched:
                    // Overwrite if either the timestamp, as judged by IsMatch_LastModified, or the
                    // size differs.
                    blnOverwrite = !AppUpdaterHelper.IsMatch_LastModified(_LastModified, pFP.LastModified) || !(_Size == pFP.Size);
                    break;
                case FileOverrideTypes.CheckSumAndSizeNotMatched:
                    blnOverwrite = (_CheckSum != pFP.CheckSum || !(_Size == pFP.Size));

                    // When content matches but the dates differ, the dates are aligned. In normal
                    // mode the client file takes the server date. In aux mode the aux copy takes
                    // the client date, and the shared pFP object is updated in memory.
                    if (blnOverwrite == false && diff.TotalSeconds != 0)
                    {
                        if (UpdateAuxLocal == false)
                        {
                            if (AppUpdaterHelper.SetFileDate(_ClientFilePath, pFP.LastModified))
                            {
                                _LastModified = pFP.LastModified;
                            }
                        }
                        else
                        {
                            if (AppUpdaterHelper.SetFileDate(Path.Combine(PathResolver.ClientAuxLocalPath, pFP.RelativeFilePath), _LastModified))
                            {
                                pFP.LastModified = _LastModified;
                            }
                        }
                    }
                    break;
                case FileOverrideTypes.Newer:
                    // Overwrite only when the server copy is strictly newer.
                    blnOverwrite = _LastModified < pFP.LastModified;
                    break;
                default:
                    blnOverwrite = false;
                    break;
            }

            bool blnMatchExistType = false;
            switch (pFP.FileOverrideExistType)
            {
                case FileOverrideExistTypes.Any:
                    blnMatchExistType = true;
                    break;
                case FileOverrideExistTypes.DoesNotExist:
                    blnMatchExistType = _Size == -1 ? true : false; 
                    break;
                case FileOverrideExistTypes.OnlyIfExist:
                    blnMatchExistType = _Size == -1 ? false : true; 
                    break;
                default:
                    blnMatchExistType = false;
                    break;
            }

            // For example, an Always rule with OnlyIfExist on a missing file gives overwrite true
            // and exist-match false, so the result is true and the file is left alone.
            return !blnOverwrite || !blnMatchExistType;
        }

        /// <summary>
        /// Compares only size and checksum with the server, not the date. Gives false when no temp
        /// path is set or the file is missing.
        /// </summary>
        public bool IsMatchWithTempDownload
        {
            get
            {
                if (_TempDownloadFilePath == null) { return false; }
                if (File.Exists(_TempDownloadFilePath) == false) { return false; }

                FileProperties objFileProperties = AppUpdaterHelper.GetFileProperties(Path.GetDirectoryName(_TempDownloadFilePath), Path.GetFileName(_TempDownloadFilePath));
                return objFileProperties.Size == _ServerFileProperties.Size && objFileProperties.CheckSum == _ServerFileProperties.CheckSum;
            }
        }
    }
 
 
    /// <summary>
    /// One library of a manifest. SaveFileCacheFile(Manifest) uses Name as the library key,
    /// ClientPath as the base path, and FileList as the file records.
    /// </summary>
    [DataContract()]
    public class FileLibrary
    {
        public FileLibrary()
        {
        }

        /// <summary>
        /// Lists start empty so that serialization and iteration never see null on a new instance.
        /// </summary>
        private List<FileProperties> _FileList = new List<FileProperties>();
        private List<FileOverrideProperties> _FileOverrideList = new List<FileOverrideProperties>();
        private string _Name;
        private string _ClientPath;
        private string _ClientAuxLocalPath;
        private string _FileLibraryCheckSum;

        [DataMember()]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [DataMember()]
        public string ClientPath
        {
            get { return _ClientPath; }
            set { _ClientPath = value; }
        }

        [DataMember()]
        public string ClientAuxLocalPath
        {
            get { return _ClientAuxLocalPath; }
            set { _ClientAuxLocalPath = value; }
        }

        [DataMember()]
        public string FileLibraryCheckSum
        {
            get { return _FileLibraryCheckSum; }
            set { _FileLibraryCheckSum = value; }
        }

        [DataMember()]
        public List<FileProperties> FileList
        {
            get { return _FileList; }
            set { _FileList = value; }
        }

        [DataMember()]
        public List<FileOverrideProperties> FileOverrideList
        {
            get { return _FileOverrideList; }
            set { _FileOverrideList = value; }
        }

    } 

 
    /// <summary>
    /// Override rule for a relative path, serializable both as a data contract and as XML
    /// attributes. It carries the same two enum kinds that IsMatchWithFileProperties switches on
    /// through FileProperties.
    /// </summary>
    [DataContract()]
    public class FileOverrideProperties
    {
 
        private string _RelativeFilePath;
        private FileOverrideTypes _FileOverrideType;
        private FileOverrideExistTypes _FileOverrideExistType;
        private bool _ApplyWildcardToSubDirectories;

        [DataMember()]
        [XmlAttribute("RelativeFilePath")]
        public string RelativeFilePath
        {
            get { return _RelativeFilePath; }
            set { _RelativeFilePath = value; }
        }

        [DataMember()]
        [XmlAttribute("FileOverrideType")]
        public FileOverrideTypes FileOverrideType
        {
            get { return _FileOverrideType; }
            set { _FileOverrideType = value; }
        }

        [DataMember()]
        [XmlAttribute("FileOverrideExistType")]
        public FileOverrideExistTypes FileOverrideExistType
        {
            get { return _FileOverrideExistType; }
            set { _FileOverrideExistType = value; }
        }

        [DataMember()]
        [XmlAttribute("ApplyWildcardToSubDirectories")]
        public bool ApplyWildcardToSubDirectories
        {
            get { return _ApplyWildcardToSubDirectories; }
            set { _ApplyWildcardToSubDirectories = value; }
        }

    } 
}
