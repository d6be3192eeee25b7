using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Pririvia.Eapp.Utilities
{
	/// <summary>
        /// This class representst all basic info and types needed to remove file from the system.
        /// The assumption is that all files have a suffix that can be found.
        /// </summary>
        public static class FileManagement
        {
            /// <summary>
            /// This is a separate controller instance from the one in PurgeTempFiles. Both use the
            /// eapp.log override.
            /// </summary>
            internal static EappUtilitiesController Controller = new EappUtilitiesController();

            /// <summary>
            /// Retention ages in days. A file qualifies when its CreationTime is earlier than now
            /// minus this many days. With 15, a file created 16 days ago is removed and one created
            /// 14 days ago stays. With 0, any file created before the check qualifies.
            /// </summary>
            private const int RETAINDAYS_DELETENOW = -1;
            private const int RETAINDAYS_NONE = 0;
            private const int RETAINDAYS_DBUSERSAVED = 30;
            private const int RETAINDAYS_EVENTLOG = 30;
            private const int RETAINDAYS_DISCREET = 15;
            private const int RETAINDAYS_INCOMPLETE = 7;

            /// <summary>
            /// Maps each type to its retention days. A type with no entry here (none, training) is
            /// never removable under validate; only supersede removes it.
            /// </summary>
            private static Dictionary<TempFileTypes, int> FileManagementCollection;

            /// <summary>
            /// This static method is initialized at the time of class load and declares
            /// and instantiates a set of tempfile qualifiers.
            /// </summary>
            static FileManagement()
            {
                // Dictionary.Add throws on a duplicate key. Adding a type twice makes this static
                // constructor fail, and every later use of the class then throws
                // TypeInitializationException.
                FileManagementCollection = new Dictionary<TempFileTypes, int>();

                //Begin retain N days
                FileManagementCollection.Add(FileManagement.TempFileTypes.bak, FileManagement.RETAINDAYS_NONE);
                // db and dbUserSaved share the .db suffix and the backup folder and differ only in
                // retention. The purge run uses only dbUserSaved.
                FileManagementCollection.Add(FileManagement.TempFileTypes.db, FileManagement.RETAINDAYS_NONE);

                FileManagementCollection.Add(FileManagement.TempFileTypes.bkp, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.dbUserSaved, FileManagement.RETAINDAYS_DBUSERSAVED);
                FileManagementCollection.Add(FileManagement.TempFileTypes.eventLog, FileManagement.RETAINDAYS_EVENTLOG);
                FileManagementCollection.Add(FileManagement.TempFileTypes.metrics, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.metricsTemp, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.off, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.sal, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.sum, FileManagement.RETAINDAYS_DISCREET);
                FileManagementCollection.Add(FileManagement.TempFileTypes.sur, FileManagement.RETAINDAYS_DISCREET);

                // Zero retention in the system temp folder: every .tif there qualifies, not just
                // the ones this tool wrote.
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifApp, FileManagement.RETAINDAYS_NONE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifNoteEapp, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifNoteSale, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifSumm, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifSur, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifSurChild, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifInitialPremium, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifSaleModeOption, FileManagement.RETAINDAYS_INCOMPLETE);
                FileManagementCollection.Add(FileManagement.TempFileTypes.tifCertificate, FileManagement.RETAINDAYS_INCOMPLETE);
                //End retain N days
            }

            /// <summary>
            /// This property returns the extension costant for each filetype strongly typed.
            /// temp file strongly typed file types
            /// </summary>
            /// <returns></returns>
            public static string GetTempFileTypeSuffixString(TempFileTypes myFileType)

            {
                // Returns the tail of a search pattern that callers build as "*" + suffix. For
                // example, ".sal" becomes "*.sal" and "EventLog.xml" becomes "*EventLog.xml".
                // Suffixes that are not plain extensions match on the end of the whole file name.
                string returnValue = string.Empty;

                switch (myFileType)
                {
                    case TempFileTypes.bak:
                        returnValue = ".bak";
                        break;
                    case TempFileTypes.db:
                        returnValue = ".db";
                        break;
                    case TempFileTypes.bkp:
                        returnValue = ".bkp";
                        break;
                    case TempFileTypes.dbUserSaved:
                        // Same suffix as db, so in the same folder both types match the same
                        // files.
                        returnValue = ".db";
                        break;
                    case TempFileTypes.eventLog:
                        // Not an extension. It matches any file name ending in EventLog.xml.
                        returnValue = "EventLog.xml";
                        break;
                    case TempFileTypes.metrics:
                        returnValue = ".metrics";
                        break;
                    case TempFileTypes.metricsTemp:
                        returnValue = ".metrics-tmp";
                        break;
                    case TempFileTypes.off:
                        returnValue = ".off";
                        break;
                    case TempFileTypes.sal:
                        returnValue = ".sal";
                        break;
                    case TempFileTypes.sum:
                        returnValue = ".sum";
                        break;
                    case TempFileTypes.sur:
                        returnValue = ".sur";
                        break;
                    case TempFileTypes.tifApp:
                        returnValue = ".tif";
                        break;
                    case TempFileTypes.tifNoteEapp:
                        // The Forms images share one folder and are told apart only by these name
                        // endings. Each ending must not also match another type's files, or the
                        // wrong retention is applied to them.
                        returnValue = "_eapp_notes.tif";
                        break;
                    case TempFileTypes.tifNoteSale:
                        returnValue = "_sale_notes_image.tif";
                        break;
                    case TempFileTypes.tifSumm:
                        returnValue = "_summary_image.tif";
                        break;
                    case TempFileTypes.tifInitialPremium:
                        returnValue = "_initialpremiumoption_image.tif";
                        break;
                    case TempFileTypes.tifSaleModeOption:
                        returnValue = "_salemodeoption_image.tif";
                        break;
                    case TempFileTypes.tifCertificate:
                        returnValue = "_certificateE_image.tif";
                        break;
                    case TempFileTypes.tifSur:
                        returnValue = "_survey_image.tif";
                        break;
                    case TempFileTypes.tifSurChild:
                        returnValue = "_surveychildren_image.tif";
                        break;
                    case TempFileTypes.training:
                        returnValue = "*.db";
                        break;
                    case TempFileTypes.none:
                    default:
                        // With the "*" prefix this gives "*.*", every file in the folder.
                        returnValue = ".*";
                        break;
                }

                return returnValue;
            }

            /// <summary>
            /// getTempFilePathByFileType:  This method looks at the set configuration of the application
            ///         and determine where the main folders off of the root are placed.  If there are,
            ///         mirrored folders or folders that need to be redirected, this translator method becomes
            ///         necessary.
            /// </summary>
            /// <returns></returns>
            public static string GetTempFilePathByFileType(TempFileTypes myFileType)
            {
                // none and any type not listed here, such as bak, yield an empty string. new
                // DirectoryInfo on an empty string throws ArgumentException, so purge code must
                // pass only listed types.
                string returnValue = string.Empty;

                switch (myFileType)
                {
                    case TempFileTypes.db:
                    case TempFileTypes.dbUserSaved:
                    case TempFileTypes.bkp:
                        // db, dbUserSaved and bkp all resolve to the configured data/backuppath
                        // setting. C:\\ is passed as that setting's default.
                        returnValue = Controller.RequestSetting("", "data", "backuppath", "C:\\");
                        break;
                    case TempFileTypes.eventLog:
                        // Depends on the process current directory at call time, which need not be
                        // the executable's folder.
                        returnValue = Directory.GetCurrentDirectory();
                        break;
                    case TempFileTypes.metrics:
                    case TempFileTypes.metricsTemp:
                        // Metrics, Presentations, Sales, Training Sales and Forms are subfolders
                        // of the per-machine data path below.
                        returnValue = GetApplicationDataPath() + "\\Metrics";
                        break;
                    case TempFileTypes.off:
                    case TempFileTypes.sur:
                        returnValue = GetApplicationDataPath() + "\\Presentations";
                        break;
                    case TempFileTypes.sal:
                        returnValue = GetApplicationDataPath() + "\\Sales";
                        break;
                    case TempFileTypes.training:
                        returnValue = GetApplicationDataPath() + "\\Training Sales";
                        break;
                    case TempFileTypes.tifApp:
                        // The current user's system temp folder, shared with other programs.
                        returnValue = Path.GetTempPath();
                        break;
                    case TempFileTypes.sum:
                    case TempFileTypes.tifNoteEapp:
                    case TempFileTypes.tifNoteSale:
                    case TempFileTypes.tifSumm:
                    case TempFileTypes.tifSur:
                    case TempFileTypes.tifSurChild:
                    case TempFileTypes.tifInitialPremium:
                    case TempFileTypes.tifSaleModeOption:
                    case TempFileTypes.tifCertificate:
                        returnValue = GetApplicationDataPath() + "\\Forms";
                        break;
                    case TempFileTypes.none:
                    default:
                        returnValue = string.Empty;
                        break;
                }

                return returnValue;
            }

            /// <summary>
            /// The file type is being strongly typed for better port and
            /// migration effort.
            /// </summary>
            /// <param name="fileType"></param>
            /// <returns></returns>
            public static bool FileCanBeRemoved(TempFileTypes fileType, FileInfo fileInfo, TempFileRetentionCheck validateRetention)
            {
                // supersede skips both the type lookup and the age check, so it removes any file.
                // Under validate, a type missing from the retention table always yields false.
                // fileInfo must be non-null because its CreationTime and FullName are read.
                bool returnValue = false;
                string overrideNote = string.Empty;

                if (TempFileRetentionCheck.supersede == validateRetention)
                {
                    // Presets a flagged retain meaning the presenter has switched
                    // to  a page that will instantly want to delete a file
                    // we want to double protect this from happening considering
                    // there is a lot of value on maintain sur generated finged files
                    // in the forms temp directory.

                    returnValue = true;
                    overrideNote = " (override)";
                }
                else
                {
                    if (FileManagementCollection.ContainsKey(fileType))
                    {
                        // Age is taken from CreationTime against local now. With 7 days, a file
                        // created 7 days and 1 hour ago qualifies and one created 6 days ago does
                        // not. Rewriting a file in place does not reset its CreationTime.
                        returnValue = fileInfo.CreationTime < DateTime.Now.AddDays((FileManagementCollection[fileType] * -1));
                    }
                }

                Controller.Log(String.Format("Pririvia.Eapp.Utilities.FileManagement::FileCanBeRemoved - File {0} can be removed? {1} {2}", fileInfo.FullName.ToString(), returnValue.ToString(), overrideNote.ToString()), Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_DEBUG_XML_UNIT_TEST);

                return returnValue;
            }

            /// <summary>
            /// Per-machine data root for the tool's working folders.
            /// </summary>
            private static string GetApplicationDataPath()
            {
                // Preserved for other environments
                string returnValue;

                // Major above 5 means NT 6.x or later. Earlier NT versions and non-NT platforms
                // use the executable's folder instead.
                if (System.Environment.OSVersion.Platform.Equals(PlatformID.Win32NT) && System.Environment.OSVersion.Version.Major > 5)
                {
                    returnValue = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

                    // Builds CommonApplicationData\eApp\<company, upper-cased>\<build environment
                    // abbreviation>, so each company and build gets its own tree.
                    returnValue = Path.Combine(returnValue, "eApp");
                    returnValue = Path.Combine(returnValue, EnvironmentDefinition.Company.ToString().ToUpper());
                    returnValue = Path.Combine(returnValue, Pririvia.Framework.Environment.BuildEvironmentAbbreviation);
                }
                else
                {
                    returnValue = System.Windows.Forms.Application.StartupPath;
                }

                return returnValue;
            }

            /// <summary>
            /// temp file date verification
            /// 
            /// validate - what qualified as a disposable temp file will be disposed based off of the file setting configuration
            /// supersede - Presets a flagged retain meaning the presenter has switched to a page that will instantly want to delete a file we want to double protect this from happening - considering there is a lot of value on maintain sur generated so non generated files will continue to be able to be disposed - the set of cert.tif's in forms temp directory.
            /// </summary>
            public enum TempFileRetentionCheck
            {
                /// <summary>
                /// validate applies the retention table; supersede removes without any age or type
                /// check.
                /// </summary>
                validate,
                supersede
            }

            /// <summary>
            /// These are the known file extensions we need to keep track of, for disposing, validation and logging.
            /// temp file strongly typed file types
            /// </summary>
            public enum TempFileTypes
            {
                /// <summary>None</summary>
                none,
                /// <summary>type bak</summary>
                bak,
                /// <summary>type db</summary>
                db,
                /// <summary>type db - user saved inside folder for DBUser</summary>
                dbUserSaved,
                /// <summary>type eventLog</summary>
                eventLog,
                /// <summary>type metrics</summary>
                metrics,
                /// <summary>type metricsTemp</summary>
                metricsTemp,
                /// <summary>type off</summary>
                off,
                /// <summary>type sal</summary>
                sal,
                /// <summary>type sum</summary>
                sum,
                /// <summary>type sur</summary>
                sur,
                /// <summary>type tifApp</summary>
                tifApp,
                /// <summary>type tifNoteEapp</summary>
                tifNoteEapp,
                /// <summary>type tifNoteSale</summary>
                tifNoteSale,
                /// <summary>type tifSumm</summary>
                tifSumm,
                /// <summary>type tifSur</summary>
                tifSur,
                /// <summary>type tifSurChild</summary>
                tifSurChild,
                /// <summary>type bkp</summary>
                bkp,
                /// <summary>type training</summary>
                training,
                /// <summary>type tifInitialPremium</summary>
                tifInitialPremium,
                /// <summary>type tifSaleModeOption</summary>
                tifSaleModeOption,
                /// <summary>type tifCertificate</summary>
                tifCertificate
            }
        }
}
