  /*
   * Serializable description of an application release: name, application name, version, a
   * checksum string, a list of settings and a list of file libraries. It is a plain data contract
   * with no logic. ManifestFileCache.SaveFileCacheFile(Manifest) reads its FileLibraryList to
   * rebuild the on-disk file cache.
   */
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  
  namespace Telvalia.AppUpdaterCore
  {
      [DataContract()]
      public class Manifest
      {
          public Manifest()
          {
          }
  
          /// <summary>
          /// Both lists start empty, so a new Manifest never exposes null lists, though the setters
          /// accept null.
          /// </summary>
          private List<Setting> _SettingList = new List<Setting>();
          private List<FileLibrary> _FileLibraryList = new List<FileLibrary>();
          private string _Name;
          private string _ApplicationName;
          private string _Version;
          private string _ManifestCheckSum;
  
          [DataMember()]
          public string Name
          {
              get { return _Name; }
              set { _Name = value; }
          }

          [DataMember()]
          public string ApplicationName
          {
              get { return _ApplicationName; }
              set { _ApplicationName = value; }
          }

          [DataMember()]
          public string Version
          {
              get { return _Version; }
              set { _Version = value; }
          }

          [DataMember()]
          public string ManifestCheckSum
          {
              get { return _ManifestCheckSum; }
              set { _ManifestCheckSum = value; }
          }
  
          [DataMember()]
          public List<Setting> SettingList
          {
              get { return _SettingList; }
              set { _SettingList = value; }
          }
  
          [DataMember()]
          public List<FileLibrary> FileLibraryList
          {
              get { return _FileLibraryList; }
              set { _FileLibraryList = value; }
          }
  
      }
  }
