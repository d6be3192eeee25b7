/*
 * Wires a settings store and a rotating log file into the base event plumbing. Setup builds an
 * XML-backed SettingManager, configures the Logger from System/Logging settings with fallbacks,
 * then creates an internal SettingManager and hooks up both managers. Each setting request goes to
 * one of the two managers, log events are forwarded to the Logger, and security checks are granted
 * from the current User's key ring.
 */
namespace Pririvia.Utilities
{
    using System;
    using System.Data;
    using System.Xml;
    using System.IO;
    using Pririvia.Framework.Logging;
    using Pririvia.Framework.Settings;
    using Pririvia.Framework.Security;
    using Pririvia.Framework;
    using Pririvia.Data.Services;
    using Pririvia.Data.Managers;

    /// <summary>
    /// Summary description for TopController.
    /// </summary>
    public class TopController : PririviaBase
    {
        /// <summary>
        /// When set, setting requests with an empty group are stored under this user's Name, and
        /// security checks are granted only for tokens on its KeyRing.
        /// </summary>
        public IUser User;
        #region Declarations

        #region Declarations of local variables
        private SettingManager _SettingManager;
        private SettingManager _InternalSettingManager;
        private Logger _Logger;

        private string _SettingsFile = "options.xml";

        /// <summary>
        /// Default number of log generations.
        /// </summary>
        private int _MaxLogGenerations = 10;

        /// <summary>
        /// Default log generation size in megabytes.
        /// </summary>
        private double _GenerationFileSize = 1.0;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// The log limits are stored before Setup runs, so they act as fallbacks when the settings
        /// hold no valid values.
        /// </summary>
        public TopController(string settingsFile, int maxLogGenerations, double generationFileSize)
        {
            _GenerationFileSize = generationFileSize;
            _MaxLogGenerations = maxLogGenerations;
            Setup(settingsFile);
        }

        public TopController(string settingsFile)
        {
            _SettingsFile = settingsFile;
            Setup();
        }

        public TopController()
        {
            Setup();
        }

        public virtual void Setup(string settingsFile)
        {
            _SettingsFile = settingsFile;
            Setup();
        }

        public virtual void Setup()
        {
            // OnSettingRequest reads every non-internal group from this manager, and the logger
            // settings below are requested before the internal manager exists.
            _SettingManager = new SettingManager(ServiceTypeEnumeration.Xml, _SettingsFile);
            _Logger = new Logger(GetLogFile("LogFile.log"), GetMinLogPriority("INFO"));
            _Logger.MaxLogGenerations = GetMaxLogGenerations(_MaxLogGenerations);
            _Logger.GenerationFileSize = GetGenerationFileSize(_GenerationFileSize);

            _InternalSettingManager = new SettingManager(ServiceTypeEnumeration.Internal);

            HookUpHandler(_InternalSettingManager);
            HookUpHandler(_SettingManager);
        }
        #endregion

        #region Methods

        #region Protected methods

        protected virtual string GetLogFile(string defaultLogFile)
        {
            return RequestSetting("System", "Logging", "File", defaultLogFile);
        }

        protected virtual PriorityEnumeration GetMinLogPriority(string defaultPriority)
        {
            return Logger.ParsePriority(RequestSetting("System", "Logging", "MinPriority", defaultPriority));
        }

        protected virtual double GetGenerationFileSize(double defaultValue)
        {
            double size = defaultValue;
            try
            {
                // A missing or non-numeric setting makes Convert throw, and the empty catch keeps
                // the default, so "abc" yields the passed-in value, e.g. 1.0.
                size = Convert.ToDouble(RequestSetting("System", "Logging", "GenerationFileSize", defaultValue.ToString()));
            }
            catch { }
            return size;
        }

        protected virtual int GetMaxLogGenerations(int defaultValue)
        {
            int generations = defaultValue;
            try
            {
                generations = Convert.ToInt32(RequestSetting("System", "Logging", "MaxLogGenerations", defaultValue.ToString()));
            }
            catch { }
            return generations;
        }

        protected override void OnLogged(object sender, LogEventArgs args)
        {
            // Log events raised before Setup assigns _Logger skip the file and reach only the base
            // handler.
            if (_Logger != null)
            {
                _Logger.LogIt(sender, args);
            }
            base.OnLogged (sender, args);
        }

        protected override void OnSettingRequest(object sender, SettingEventArgs e)
        {
            string group = e.Group;
            // If we have a user.
            if (User != null && string.IsNullOrEmpty(e.Group))
            {
                group = User.Name;
            }

            SettingManager manager;
            // Only the exact group "Internal" goes to the internal manager; every other group, a
            // user name included, goes to the XML settings.
            if (group == "Internal")
            {
                manager = _InternalSettingManager;
            }
            else
            {
                manager = _SettingManager;
            }
            // The manager is connected and disconnected around each single read or write. If the
            // connection fails, e.Data is left as it came in and an error is logged.
            if (manager.Connect())
            {
                if (e.Updating)
                {
                    manager.SetValue(group, e.Section, e.Key, e.Data);
                }
                else
                {
                    e.Data = manager.GetValue(group, e.Section, e.Key, e.Data);
                }
                manager.Disconnect();
            }
            else
            {
                Log("Failed to connect to setting manager.", PriorityEnumeration.ERROR);
            }
        }

        protected override void OnSecurityCheck(object sender, SecurityCheckEventArgs e)
        {
            // Without a user, or when the token is not on the key ring, e is left untouched, so
            // IsAuthorized keeps whatever value it had.
            if (User != null)
            {
                if (User.KeyRing.Contains(e.Token))
                {
                    e.User = User;
                    e.IsAuthorized = true;
                }
            }
        }
        #endregion
        #endregion

    }
}
