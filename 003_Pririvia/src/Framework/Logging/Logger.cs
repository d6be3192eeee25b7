/*
 * Appends formatted log lines to one file and rotates it into numbered generations once it passes
 * a size limit. LogIt filters each message by priority number, creates the file when missing,
 * rotates it when too large, then opens, writes and closes the file for that single line.
 * RotateLogs renames the live file aside, deletes surplus generations, shifts the rest up by one,
 * and moves the renamed file to the .0 slot. The parameterless constructor reads the file name and
 * level from ROSettings; the others take them as arguments.
 */
using System;
using System.IO;

using Pririvia.Framework.Logging;
using Pririvia.Framework.Settings;

namespace Pririvia.Framework.Logging
{
    public class Logger
    {

        /// <summary>
        /// Created once when the class is first used and written on every line, so lines from
        /// different runs that share a file can be told apart.
        /// </summary>
        private static string _sessionId = Guid.NewGuid().ToString();
        private StreamWriter sw;
        private string _logFile;
        private PriorityEnumeration _logLevel;
        private int _MaxLogGenerations = 5;
        private int _GenerationFileSize = 1 * 1048576;

        public string LogFile
        {
            get
            {
                return _logFile;
            }
            set
            {
                // An existing file is stored as its full path; a file that does not exist yet
                // keeps the text as given, so a relative name resolves against the current
                // directory each time it is used.
                string lFile = value;
                if (System.IO.File.Exists(lFile))
                {
                    System.IO.FileInfo mFile = new FileInfo(lFile);
                    lFile = mFile.FullName;
                }
                _logFile = lFile;
            }
        }

        public PriorityEnumeration LogLevel
        {
            get
            {
                return this._logLevel;
            }
            set
            {
                this._logLevel = value;
            }
        }

        public int MaxLogGenerations
        {
            get
            {
                return this._MaxLogGenerations;
            }
            set
            {
                this._MaxLogGenerations = value;
            }
        }

        public double GenerationFileSize
        {
            get { return this._GenerationFileSize / 1048576d; }
            // The value is in mebibytes: setting 2.5 stores (int)(2.5 * 1048576) = 2621440 bytes,
            // truncating any fractional byte.
            set { this._GenerationFileSize = (int)(value * 1048576d); }
        }

        /// <summary>
        /// Matching is case-insensitive through ToUpper; any other text, including the OFF default
        /// used by the parameterless constructor, yields INFO.
        /// </summary>
        public static PriorityEnumeration ParsePriority(string priority)
        {
          PriorityEnumeration level = Pririvia.Framework.Logging.PriorityEnumeration.INFO;
          switch (priority.ToUpper())
          {
            case("DEBUG"):
              level = Framework.Logging.PriorityEnumeration.DEBUG;
              break;
            case("LOW"):
              level = Pririvia.Framework.Logging.PriorityEnumeration.LOW;
              break;
            case("NORMAL"):
              level = Pririvia.Framework.Logging.PriorityEnumeration.NORMAL;
              break;
            case("INFO"):
              level = Pririvia.Framework.Logging.PriorityEnumeration.INFO;
              break;
            case("WARN"):
              level = Pririvia.Framework.Logging.PriorityEnumeration.WARN;
              break;
            case("ERROR"):
              level = Pririvia.Framework.Logging.PriorityEnumeration.ERROR;
              break;
            case("FATAL"):
              level = Framework.Logging.PriorityEnumeration.FATAL;
              break;
          }
          return level;
        }
		public Logger()
		{
			this.LogFile = Pririvia.Framework.Settings.ROSettings.Get_Value("Application","Logging", "LogFile", "logFile.log");
			string level = Pririvia.Framework.Settings.ROSettings.Get_Value("Application","Logging", "Level", "OFF");
			this._logLevel = ParsePriority(level);
		}

        /// <summary>
        /// The level stays at the enum's default of 0, DEBUG, so every message is written.
        /// </summary>
        public Logger(string file)
        {
          this.LogFile = file;
        }
        public Logger(string file, PriorityEnumeration level)
        {
          this.LogFile = file;
          this._logLevel = level;
        }
        public void LogIt(string message, PriorityEnumeration level)
        {
          this.LogIt(this, new LogEventArgs(message, level));
        }
        public void LogIt(object sender, LogEventArgs e)
        {
            string logMessage = e.Message;
            PriorityEnumeration priority = e.Level;
            // For example, a WARN (4) message under an INFO (3) logger is written, and a LOW (1)
            // one is not.
            if ((int)this._logLevel <= (int)priority)
            {
                if (!File.Exists(this._logFile))
                {
                    try
                    {
                        FileStream f = File.Create(this._logFile);
                        f.Close();
                    }
                    catch { }
                }
                else if (this._MaxLogGenerations > 0)
                {
                    FileInfo mFile = new FileInfo(this._logFile);
                    // The size check runs only for a file that already existed and only when
                    // generations are enabled, so a file created just above is never rotated in
                    // the same call.
                    if (mFile.Length >= this._GenerationFileSize)
                    {
                        RotateLogs();
                    }
                    mFile = null;
                }

                try
                {
                    lock (this)
                    {
                        this.sw = File.AppendText(this._logFile);
                        // The fields come out as time, session id, sender type padded to 30,
                        // priority padded to 10, then the message; the time is day/month/year with
                        // milliseconds.
                        sw.WriteLine("{0} : {4} : {3} :{1}: {2}", DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss:fff"), priority.ToString().PadRight(10), logMessage, sender.GetType().ToString().PadRight(30), _sessionId);
                        sw.Flush();
                        sw.Close();
                    }
                }
                catch { }
            }
        }
        public void RotateLogs()
        {
            bool didMove = true;
            try
            {
                // Renaming first moves the live file out of the way so the next write starts a new
                // one; if the rename fails, for instance because a .rotating file already exists,
                // nothing else is done.
                File.Move(this._logFile, this._logFile + ".rotating");
            }
            catch
            {
                didMove = false;
            }
            if (didMove)
            {
                lock (this)
                {
                    try
                    {
                        // rename old generations
                        string[] files = Directory.GetFiles(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(this._logFile)), System.IO.Path.GetFileName(this._logFile) + ".*");

                        int ext;
                        for (int i = 0; i < files.Length; i++)
                        {
                            ext = 0;
                            try
                            {
                                // Takes the text after the last dot; a name whose suffix is not a
                                // number, such as the .rotating file, keeps ext at 0.
                                string e = files[i].Substring((files[i].LastIndexOf('.') + 1));
                                ext = Convert.ToInt32(e);
                            }
                            catch { }
                            // With 5 generations this deletes .4 and any higher number, freeing
                            // the top slot for the shift below.
                            if (ext >= (this._MaxLogGenerations - 1))
                            {
                                File.Delete(files[i]);
                            }
                        }
                        // Shifts from the highest slot down so no move lands on a newer file: with
                        // 5 generations .3 goes to .4, then .2 to .3, down to .0 to .1; a move is
                        // skipped when its target still exists.
                        for (int i = this._MaxLogGenerations - 2; i >= 0; i--)
                        {
                            string oldFileName = this._logFile + "." + i.ToString();
                            string newFileName = this._logFile + "." + (i + 1).ToString();
                            if (File.Exists(oldFileName) && !File.Exists(newFileName))
                            {
                                try
                                {
                                    File.Move(oldFileName, newFileName);
                                }
                                catch
                                {
                                }
                            }
                        }
                        try
                        {
                            File.Move(this._logFile + ".rotating", this._logFile + ".0");
                        }
                        catch
                        {
                        }
                    }
                    catch { 
                        // Rename and hope for the best on the next try
                        if (File.Exists(this._logFile + ".rotating"))
                          File.Move(this._logFile + ".rotating", this._logFile + ".error." + DateTime.Now.ToString("yyyy.MM.dd.hh.mm.ss"));

                    }
                }
            }
        }
    }
}
