using System;
using System.IO;
using System.Security.Cryptography;

namespace Pririvia.Eapp.Utilities
{
    /// <summary>
    /// Overwrites files with random data a set number of times, then truncates and deletes them.
    /// Static overloads fill in a default of 3 passes and validate.
    /// </summary>
    public class WipeIndex
    {
        internal EappUtilitiesController Controller;

        public WipeIndex()
        {
            this.Controller = new EappUtilitiesController();
        }

        // This private const is the default value for a secure wipe
        private const int HOWMANYTIMESTOOVERWRITEFILE = 3;

        /// <summary>
        /// Defaults to 3 passes and validate retention.
        /// </summary>
        public static void Wipe(FileInfo file, FileManagement.TempFileTypes fileType)
        {
            Wipe(file, fileType, WipeIndex.HOWMANYTIMESTOOVERWRITEFILE, FileManagement.TempFileRetentionCheck.validate);
        }

        public static void Wipe(FileInfo file, FileManagement.TempFileTypes fileType, FileManagement.TempFileRetentionCheck validateRetention)
        {
            Wipe(file, fileType, WipeIndex.HOWMANYTIMESTOOVERWRITEFILE, validateRetention);
        }

        /// <summary>
        /// Recursive variant that also tries to delete the folder tree.
        /// </summary>
        public static void Wipe(DirectoryInfo folder)
        {
            Wipe(folder, WipeIndex.HOWMANYTIMESTOOVERWRITEFILE);
        }

        public static void Wipe(DirectoryInfo folder, FileManagement.TempFileTypes fileType)
        {
            Wipe(folder, WipeIndex.HOWMANYTIMESTOOVERWRITEFILE, fileType);
        }

        public static void Wipe(FileInfo fileInfo, FileManagement.TempFileTypes fileType, Int32 timesToWrite, FileManagement.TempFileRetentionCheck validateRetention)
        {
            if (fileInfo == null) return;

            // Each file gets a fresh instance with no subscribers. The progress and done events
            // fire only when ProcessFileWipe is called on an instance the caller has subscribed
            // to.
            new WipeIndex().ProcessFileWipe(fileInfo, fileType, timesToWrite, validateRetention);
        }

        /// <summary>
        /// Visits files, then subfolders depth-first. Files are passed as type none under supersede,
        /// so each file is wiped whatever its age. The folder Delete succeeds only on a folder that
        /// is already empty; its failure is swallowed and the folder stays.
        /// </summary>
        public static void Wipe(DirectoryInfo folder, Int32 timesToWrite) // force the entire folder to be disposed of all files considering each file is being disposed of individually
        {
            string suffix = FileManagement.GetTempFileTypeSuffixString(FileManagement.TempFileTypes.none); // fetches "all" switch back *.* which is how this direction works now short and sweet
            if (folder == null) return;

            if (folder.Exists)
            {
                foreach (FileInfo file in folder.GetFiles("*" + suffix, SearchOption.TopDirectoryOnly))
                {
                    Wipe(file, FileManagement.TempFileTypes.none, timesToWrite, FileManagement.TempFileRetentionCheck.supersede);
                }

                // Children are handled before the parent because Delete() without recursion needs
                // an empty folder.
                foreach (DirectoryInfo childFolder in folder.GetDirectories())
                {
                    Wipe(childFolder, timesToWrite);
                }

                try
                {
                    folder.Delete();
                }
                catch { } // allow orphaned tab folders,names and filenames to exist.
            }
        }

        /// <summary>
        /// Top level only, so subfolders are never searched. Every matching file still goes through
        /// the retention check.
        /// </summary>
        public static void Wipe(DirectoryInfo folder, Int32 timesToWrite, FileManagement.TempFileTypes fileType)
        {
            string suffix = FileManagement.GetTempFileTypeSuffixString(fileType);
            if (folder == null) return;

            if (folder.Exists)
            {
                foreach (FileInfo file in folder.GetFiles("*" + suffix, SearchOption.TopDirectoryOnly))
                {
                    Wipe(file, fileType, timesToWrite, FileManagement.TempFileRetentionCheck.validate);
                }
            }
        }

        /// <summary>Process a filewipe of a instance of a File.</summary>
        /// <returns></returns>
        public void ProcessFileWipe(FileInfo fileInfo, FileManagement.TempFileTypes fileType, Int32 timesToWrite, FileManagement.TempFileRetentionCheck validateRetention)
        {
            // fileInfo must be non-null. The static Wipe overload filters null, but direct callers
            // must do so themselves.
            var fileName = fileInfo.FullName;

            Controller.LogMethod(string.Format("WipeIndex::ProcessFileWipe(filename: {0}, fileType: {1}) - BEGIN", fileName, fileType.ToString()));
            Controller.Log(string.Format("Pririvia.Eapp.Utilities.WipeIndex::ProcessFileWipe(filename: {0}, fileType: {1}) - BEGIN", fileName, fileType.ToString()), Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_DEBUG_XML_UNIT_TEST);

            try
            {
                // Rechecked because the file can disappear between listing and wiping.
                if (File.Exists(fileName))
                {
                    // Writes cover whole 512-byte sectors. A 1000-byte file is 2 sectors, so each
                    // pass writes 1024 bytes and the file grows by 24 bytes until SetLength(0). An
                    // empty file gets no writes and is only truncated and deleted. A sector count
                    // above Int32.MaxValue makes Convert.ToInt32 throw, which lands in WipeError.
                    if (FileManagement.FileCanBeRemoved(fileType, fileInfo, validateRetention))
                    {
                        // Set the files attributes to normal in case it's read-only.
                        File.SetAttributes(fileName, FileAttributes.Normal);

                        // Write over the file with random data timesToWrite times.

                        // Calculate the total number of sectors in the file.
                        var sectors = Convert.ToInt32(Math.Truncate(Math.Ceiling(new FileInfo(fileName).Length / 512.0))); // 512.0 ... just to force the parameter type

                        //Create a dummy-buffer the size of a sector.
                        var dummyBuffer = new Byte[512];

                        // Create a cryptographic Random Number Generator.
                        // This is what I use to create the garbage data.
                        var rng = new RNGCryptoServiceProvider();

                        // Open a FileStream to the file.
                        using (var inputStream = new FileStream(fileName, FileMode.Open))
                        {
                            // Loop x times (x given by the timesToWrite parameter)
                            for (int currentPass = 0; currentPass <= timesToWrite - 1; currentPass++)
                            {
                                // Passes are reported 1-based, so with 3 passes the first is
                                // reported as 1 of 3.
                                UpdatePassInfo(currentPass + 1, timesToWrite);

                                // Each pass restarts at offset 0 so that every pass overwrites the
                                // same range.
                                inputStream.Position = 0;

                                // Loop all the sectors
                                for (int sectorsWritten = 0; sectorsWritten <= sectors - 1; sectorsWritten++)
                                {
                                    UpdateSectorInfo(sectorsWritten + 1, sectors);

                                    // Fill the dummy-buffer with random data
                                    rng.GetBytes(dummyBuffer);

                                    // Write it to the stream
                                    inputStream.Write(dummyBuffer, 0, dummyBuffer.Length);
                                }
                            }

                            // Truncate the file to 0 bytes.
                            // This will hide the original file-length if you try to recover the file.
                            inputStream.SetLength(0);

                            // Close the stream.
                            inputStream.Close();
                        }

                        // Delete the file.
                        File.Delete(fileName);

                        // Reached only after File.Delete has returned.
                        Controller.Log(String.Format("Pririvia.Eapp.Utilities.WipeIndex::ProcessFileWipe - File {0} was successfully deleted", fileName, timesToWrite.ToString()), Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_DEBUG_XML_UNIT_TEST);

                        // Raised only for files actually deleted. Files kept by retention raise
                        // nothing.
                        WipeDone();
                    }
                }

            }
            catch (Exception e)
            {
                // Any failure lands here, so a file can be left partly overwritten but not
                // deleted. The method then returns normally, and the folder loop goes on to the
                // next file.
                WipeError(e);
            }

            Controller.LogMethod(string.Format("Pririvia.Eapp.Utilities.WipeIndex::ProcessFileWipe(filename: {0}, fileType: {1}) - END", fileName, fileType.ToString()));
        }

        /// <summary>
        /// Occurs when a new pass is started.
        /// </summary>
        public event PassInfoEventHandler PassInfoEvent;
        private void UpdatePassInfo(int currentPass, int totalPasses)
        {
            if (PassInfoEvent != null)
            {
                PassInfoEvent(new PassInfoEventArgs(currentPass, totalPasses));
            }
        }

        /// <summary>
        /// Occurs when a new sector is being overwritten.
        /// </summary>
        public event SectorInfoEventHandler SectorInfoEvent;
        private void UpdateSectorInfo(int currentSector, int totalSectors)
        {
            if (SectorInfoEvent != null)
            {
                SectorInfoEvent(new SectorInfoEventArgs(currentSector, totalSectors));
            }
        }

        /// <summary>
        /// Occurs after the file has been securely wiped.
        /// </summary>
        public event WipeDoneEventHandler WipeDoneEvent;
        private void WipeDone()
        {
            if (WipeDoneEvent != null)
            {
                WipeDoneEvent(new WipeDoneEventArgs());
            }
        }

        /// <summary>
        /// Occurs when an error happens while wiping the file.
        /// </summary>
        public event WipeErrorEventHandler WipeErrorEvent;
        private void WipeError(Exception e)
        {
            // Logged at FATAL priority before any subscriber is told.
            Controller.Log(String.Format("WipeIndex :: ERROR! \r\n Message: {0} \r\n StackTrace: {1}", e.Message.ToString(), e.StackTrace.ToString()), Pririvia.Framework.Logging.PriorityEnumeration.LOG_PRIORITY_FATAL);

            if (WipeErrorEvent != null)
            {
                WipeErrorEvent(new WipeErrorEventArgs(e));
            }
        }
    }

    /// <summary>Pass info event.</summary>
    public class PassInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Immutable: values are fixed at construction.
        /// </summary>
        private readonly int _currentPass;
        private readonly int _totalPasses;

        /// <summary>The current pass number.</summary>
        public int CurrentPass
        {
            get { return _currentPass; }
        }

        /// <summary>The total number of passes.</summary>
        public int TotalPasses
        {
            get { return _totalPasses; }
        }

        /// <summary>Creates pass info event arguments.</summary>
        public PassInfoEventArgs(int currentPass, int totalPasses)
        {
            _currentPass = currentPass;
            _totalPasses = totalPasses;
        }
    }

    /// <summary>Sector info event</summary>
    public class SectorInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Immutable. Sector numbers are 1-based, out of the per-pass total.
        /// </summary>
        private readonly int _currentSector;
        private readonly int _totalSectors;

        /// <summary>The current sector number.</summary>
        public int CurrentSector
        {
            get { return _currentSector; }
        }

        /// <summary>The total number of sectors.</summary>
        public int TotalSectors
        {
            get { return _totalSectors; }
        }

        /// <summary>Creates sector info event arguments.</summary>
        public SectorInfoEventArgs(int currentSector, int totalSectors)
        {
            _currentSector = currentSector;
            _totalSectors = totalSectors;
        }
    }

    /// <summary>wipe done</summary>
    public class WipeDoneEventArgs : EventArgs
    {
    }

    /// <summary>wipe error</summary>
    public class WipeErrorEventArgs : EventArgs
    {
        private readonly Exception _error;

        /// <summary>The error that occurred.</summary>
        public Exception WipeError
        {
            get { return _error; }
        }

        /// <summary>Creates wipe error event arguments.</summary>
        public WipeErrorEventArgs(Exception error)
        {
            _error = error;
        }
    }

    #region Delegates

    /// <summary>A delegate for the PassInfoEvent</summary>
    public delegate void PassInfoEventHandler(PassInfoEventArgs e);

    /// <summary>A delegate for the SectorInfoEvent</summary>
    public delegate void SectorInfoEventHandler(SectorInfoEventArgs e);

    /// <summary>A delegate for the WipeDoneEvent</summary>
    public delegate void WipeDoneEventHandler(WipeDoneEventArgs e);

    /// <summary>A delegate for the WipeErrorEvent</summary>
    public delegate void WipeErrorEventHandler(WipeErrorEventArgs e);

    #endregion
}
