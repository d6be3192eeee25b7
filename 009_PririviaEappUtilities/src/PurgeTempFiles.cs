/*
 * Deletes aged temporary files of each known type by passing the folder that FileManagement maps
 * the type to into WipeIndex.Wipe. Every call uses the folder overload, so only top-level files
 * whose names end in the type's suffix are matched. Each file must pass its type's retention check
 * under validate, and each removed file is overwritten three times with random data, truncated and
 * deleted. PurgeAllTempFiles runs the per-type methods in a fixed order, and they share only the
 * logging controller.
 */
using System.IO;

using Pririvia.Framework;

namespace Pririvia.Eapp.Utilities
{
    public class PurgeTempFiles
    {
        /// <summary>
        /// A separate controller instance, so logging here goes through the GetLogFile override
        /// that asks for "eapp.log".
        /// </summary>
        internal static EappUtilitiesController Controller = new EappUtilitiesController();

        /// <summary>
        /// Runs all removal methods.
        /// </summary>
        /// <returns></returns>
        public static void PurgeAllTempFiles()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeAllTempFiles() - BEGIN");
            Controller.Log("Pririvia.Eapp.Utilities.PurgeTempFiles::PurgeAllTempFiles - START", Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_DEBUG_XML_UNIT_TEST);

            // Steps run one after another. A per-file error is caught and logged inside
            // ProcessFileWipe and the run goes on, but an exception raised while listing a folder
            // would propagate and skip the remaining steps.
            PurgeFilesDb();
            PurgeFilesBKP();
            PurgeFilesEventLog();
            PurgeFilesMetrics();
            PurgeFilesOff();
            PurgeFilesSal();
            PurgeFilesSum();
            PurgeFilesSur();
            PurgeFilesTiff();
            PurgeFilesTraining();

            Controller.Log("Pririvia.Eapp.Utilities.PurgeTempFiles::PurgeAllTempFiles - END", Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_DEBUG_XML_UNIT_TEST);
            Controller.LogMethod("PurgeTempfiles::PurgeAllTempFiles() - END");
        }

        /// <summary>
        /// Removes *.db
        /// </summary>
        public static void PurgeFilesDb()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesDb() - BEGIN");

            // Uses dbUserSaved rather than db. Both map to the backuppath setting (default C:\)
            // and the suffix .db, but only dbUserSaved has a nonzero retention, so a .db file goes
            // once its creation time is more than 30 days back.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.dbUserSaved)), FileManagement.TempFileTypes.dbUserSaved);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesDb() - END");
        }

        /// <summary>
        /// Removes *.bkp
        /// </summary>
        public static void PurgeFilesBKP()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesBKP() - BEGIN");

            // .bkp files in the same backuppath folder, kept for 15 days.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.bkp)), FileManagement.TempFileTypes.bkp);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesBKP() - END");
        }

        /// <summary>
        /// Removes *EventLog.xml
        /// </summary>
        public static void PurgeFilesEventLog()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesEventLog() - BEGIN");

            // The folder is the process's current directory at the moment this runs, so which
            // *EventLog.xml files are found depends on it; they are kept 30 days.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.eventLog)), FileManagement.TempFileTypes.eventLog);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesEventLog() - END");
        }

        /// <summary>
        /// Removes *.metrics and *.metrics-tmp
        /// </summary>
        public static void PurgeFilesMetrics()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesMetrics() - BEGIN");

            // Both metrics types keep 15 days. On Windows NT with major version above 5 the folder
            // is CommonApplicationData\eApp plus the upper-cased company and environment
            // abbreviation, then Metrics; otherwise it is the startup folder plus Metrics.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.metrics)), FileManagement.TempFileTypes.metrics);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.metricsTemp)), FileManagement.TempFileTypes.metricsTemp);

            // Repeats the sweep for files lying directly in the startup folder, which the Metrics
            // subfolder path never reaches.
            WipeIndex.Wipe(new DirectoryInfo(System.Windows.Forms.Application.StartupPath), FileManagement.TempFileTypes.metrics);
            WipeIndex.Wipe(new DirectoryInfo(System.Windows.Forms.Application.StartupPath), FileManagement.TempFileTypes.metricsTemp);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesMetrics() - END");
        }

        /// <summary>
        /// Removes *.off
        /// </summary>
        public static void PurgeFilesOff()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesOff() - BEGIN");

            // .off files, 15 days, in the Presentations folder and again in the startup folder.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.off)), FileManagement.TempFileTypes.off);
            WipeIndex.Wipe(new DirectoryInfo(System.Windows.Forms.Application.StartupPath), FileManagement.TempFileTypes.off);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesOff() - END");
        }

        /// <summary>
        /// Removes *.sal
        /// </summary>
        public static void PurgeFilesSal()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesSal() - BEGIN");

            // .sal files in the Sales folder, 15 days.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.sal)), FileManagement.TempFileTypes.sal);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesSal() - END");
        }

        /// <summary>
        /// Removes *.sum
        /// </summary>
        public static void PurgeFilesSum()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesSum() - BEGIN");

            // .sum files sit in the Forms folder with the images, not beside .off and .sur; 15
            // days.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.sum)), FileManagement.TempFileTypes.sum);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesSum() - END");
        }

        /// <summary>
        /// Removes *.sur
        /// </summary>
        public static void PurgeFilesSur()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesSur() - BEGIN");

            // Same two folders as PurgeFilesOff, 15 days.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.sur)), FileManagement.TempFileTypes.sur);
            WipeIndex.Wipe(new DirectoryInfo(System.Windows.Forms.Application.StartupPath), FileManagement.TempFileTypes.sur);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesSur() - END");
        }


        /// <summary>
        /// Removes the tif images generated on behalf of generating pdf
        /// </summary>
        public static void PurgeFilesTiff()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesTiff() - BEGIN");

            // tifApp has retention 0, so every file in the user temp folder ending in .tif and
            // created before now is wiped, whatever made it. On Windows a three-letter extension
            // pattern like *.tif also matches .tiff.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifApp)), FileManagement.TempFileTypes.tifApp);
            // The remaining image types use distinct name endings in the Forms folder and a 7-day
            // retention.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifNoteEapp)), FileManagement.TempFileTypes.tifNoteEapp);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifNoteSale)), FileManagement.TempFileTypes.tifNoteSale);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifSumm)), FileManagement.TempFileTypes.tifSumm);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifSur)), FileManagement.TempFileTypes.tifSur);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifSurChild)), FileManagement.TempFileTypes.tifSurChild);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifInitialPremium)), FileManagement.TempFileTypes.tifInitialPremium);
            // Passes tifInitialPremium's folder, which is the same Forms folder that
            // tifSaleModeOption and tifCertificate map to. The suffix and retention still come
            // from the type in the second argument.
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifInitialPremium)), FileManagement.TempFileTypes.tifSaleModeOption);
            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.tifInitialPremium)), FileManagement.TempFileTypes.tifCertificate);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesTiff() - END");
        }


        /// <summary>
        /// Sweeps the Training Sales folder under the application data path with the training
        /// suffix.
        /// </summary>
        public static void PurgeFilesTraining()
        {
            Controller.LogMethod("PurgeTempfiles::PurgeFilesTraining() - BEGIN");

            WipeIndex.Wipe(new DirectoryInfo(FileManagement.GetTempFilePathByFileType(FileManagement.TempFileTypes.training)), FileManagement.TempFileTypes.training);

            Controller.LogMethod("PurgeTempfiles::PurgeFilesTraining() - END");
        }
    }
}
