/*
 * Exposes process-wide settings as static read-only properties backed by two data objects loaded
 * from files in the application base directory. The static constructor loads the environment data
 * eagerly. The company data is loaded lazily, and only the CompanyEnumeration and CompanyCode
 * getters trigger that load. Most properties simply forward one field of one of the two objects,
 * with no caching or validation of their own. Callers can replace either object at any time
 * through the two public Load methods, which do nothing when the given file does not exist.
 */
using System;
using System.IO;
using Pririvia.Configuration;
using Pririvia.Utilities;

// Class Environment
// Provides static access to runtime settings based on where we're running
// (production/development/QA/builds/etc) and what platform (Windows/Web)
namespace Pririvia.Framework
{
    public class Environment
    {
        /// <summary>
        /// Set only when an environment file exists; the getters that forward its fields read it
        /// without any null check.
        /// </summary>
        private static EnvironmentData _EnvironmentData;
        /// <summary>
        /// Null until a company file has been loaded; CompanyEnumeration and CompanyCode retry the
        /// load on every call while it stays null.
        /// </summary>
        private static CompanyData _CompanyData;
        /// <summary>
        /// Starts as CompanyData.dll in the base directory and is replaced by each user data path
        /// that is found to exist, so later lazy loads reuse that path.
        /// </summary>
        private static string _CompanyDataFileName;

        /// <summary>
        /// Runs once before the first static member is used; it fixes the default company path but
        /// does not load company data yet.
        /// </summary>
        static Environment()
        {
            string strEnvironmentDataFileName = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "EnvironmentData.dll" );
            _CompanyDataFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CompanyData.dll");

            LoadEnvironmentDataConfiguration( strEnvironmentDataFileName );
        }

        public static void LoadEnvironmentDataConfiguration(string strEnvironmentDataFileName)
        {
            // A missing file leaves any previously loaded environment data in place rather than
            // clearing it.
            if(File.Exists(strEnvironmentDataFileName))
            {
                _EnvironmentData = EnvironmentDataHelper.LoadEnvironmentData(strEnvironmentDataFileName);
            }
        }

        /// <summary>
        /// The remembered path and the data change together and only when the file exists; a
        /// missing file leaves both untouched.
        /// </summary>
        public static void LoadUserDataConfiguration(string strUserDataFileName)
        {
            if ( File.Exists( strUserDataFileName ) )
            {
                _CompanyDataFileName = strUserDataFileName;
                _CompanyData = CompanyDataHelper.LoadCompanyData( strUserDataFileName );
            }
        }

        public static EnvironmentEnumeration EnvironmentEnumeration
        {
            get
            {
                return _EnvironmentData.Environment;
            }
        }

        public static CompanyEnumeration CompanyEnumeration
        {
            get
            {
                // Because this check repeats on each read, a company file that appears after
                // startup is picked up by the next call; until then every call checks the file
                // again and falls back.
                if(_CompanyData == null)
                {
                    LoadUserDataConfiguration( _CompanyDataFileName );
                }

                if ( _CompanyData != null )
                {
                    return _CompanyData.Company;
                }
                else
                {
                    // Falls back to Pririvia when no company data could be loaded.
                    return CompanyEnumeration.Pririvia;
                }
            }
        }

        public static string BuildEvironmentAbbreviation
        {
            get
            {
                return _EnvironmentData.BuildEnvironmentAbbreviation;
            }
        }

        public static string BuildEnvironment
        {
            get
            {
                return _EnvironmentData.BuildEnvironment;
            }
        }

        public static string CompanyCode
        {
            get
            {
                if ( _CompanyData == null )
                {
                    LoadUserDataConfiguration( _CompanyDataFileName );
                }

                if ( _CompanyData != null )
                {
                    return _CompanyData.CompanyCode;
                }
                else
                {
                    // Callers get an empty string, not null, when no company data could be loaded.
                    return "";
                }
            }
        }

        /// <summary>
        /// The SQL host, port, data source, network library, catalog, user, password and encrypt
        /// settings all come straight from the environment data, so they change together whenever
        /// that data is reloaded.
        /// </summary>
        public static string SQLHost
        {
            get
            {
                return _EnvironmentData.SQLHost;
            }
        }

        public static ushort SQLPort
        {
            get
            {
                return _EnvironmentData.SQLPort;
            }
        }

        public static string SQLDataSource
        {
            get
            {
                return _EnvironmentData.SQLDataSource;
            }
        }

        public static string SQLNetLib
        {
            get
            {
                return _EnvironmentData.SQLNetLib;
            }
        }

        public static string SQLCatalog
        {
            get
            {
                return _EnvironmentData.SQLCatalog;
            }
        }

        public static string SQLUser
        {
            get
            {
                return _EnvironmentData.SQLUser;
            }
        }

        public static string SQLPassword
        {
            get
            {
                return _EnvironmentData.SQLPassword;
            }
        }

        public static string SQLEncrypt
        {
            get
            {
                return _EnvironmentData.SQLEncrypt;
            }
        }

        public static string NTPHost
        {
            get
            {
                return _EnvironmentData.NTPHost;
            }
        }

        public static ushort NTPPort
        {
            get
            {
                return _EnvironmentData.NTPPort;
            }
        }

        /// <summary>
        /// The web application and web service properties read _CompanyData directly without the
        /// lazy load. They need company data loaded first, for example by reading
        /// CompanyEnumeration or CompanyCode, or by calling LoadUserDataConfiguration.
        /// </summary>
        public static string WebApplicationProtocol
        {
            get
            {
                return _CompanyData.WebApplicationProtocol;
            }
        }

        public static string WebApplicationHost
        {
            get
            {
               return _CompanyData.WebApplicationHost;
            }
        }

        public static string WebserviceProtocol
        {
            get
            {
                return _CompanyData.WebserviceProtocol;
            }
        }

        public static string WebserviceHost
        {
            get
            {
                return _CompanyData.WebserviceHost;
            }
        }

        public static ushort WebservicePort
        {
            get
            {
                return _CompanyData.WebservicePort;
            }
        }

        public static string WebserviceFilePath
        {
            get
            {
                return _CompanyData.WebserviceFilePath;
            }
        }

        public static string WebserviceAuthUser
        {
            get
            {
                return _CompanyData.WebserviceAuthUser;
            }
        }

        public static string WebserviceAuthPassword
        {
            get
            {
                return _CompanyData.WebserviceAuthPassword;
            }
        }

        /// <summary>
        /// The servlet protocol, host, host IP and path prefix come from the environment data, not
        /// the company data.
        /// </summary>
        public static string ServletProtocol
        {
            get
            {
                return _EnvironmentData.ServletProtocol;
            }
        }

        public static string ServletHost
        {
            get
            {
                return _EnvironmentData.ServletHost;
            }
        }

        public static string ServletHostIP
        {
            get
            {
                return _EnvironmentData.ServletHostIP;
            }
        }

        public static string ServletPathPrefix
        {
            get
            {
                return _EnvironmentData.ServletPathPrefix;
            }
        }

        /// <summary>
        /// Each IP server host below is paired with the port property that follows it and carries
        /// the same suffix.
        /// </summary>
        public static string IPServerHostPRIRIVIA
        {
            get
            {
                return _EnvironmentData.IPServerHostPRIRIVIA;
            }
        }

        public static ushort IPServerPortPRIRIVIA
        {
            get
            {
                return _EnvironmentData.IPServerPortPRIRIVIA;
            }
        }

        public static string IPServerHostNIL
        {
            get
            {
                return _EnvironmentData.IPServerHostNIL;
            }
        }

        public static ushort IPServerPortNIL
        {
            get
            {
                return _EnvironmentData.IPServerPortNIL;
            }
        }

        public static string IPServerHostUHL
        {
            get
            {
                return _EnvironmentData.IPServerHostUHL;
            }
        }

        public static ushort IPServerPortUHL
        {
            get
            {
                return _EnvironmentData.IPServerPortUHL;
            }
        }

        public static string RSyncEnvironment
        {
            get
            {
                return _EnvironmentData.RSyncEnvironment;
            }
        }

        public static string MainframeDirectory
        {
            get
            {
                return _EnvironmentData.MainframeDirectory;
            }
        }

        /// <summary>
        /// The key and vector are forwarded from the environment data as they are, with no
        /// conversion here.
        /// </summary>
        public static string EncryptionKey
        {
            get
            {
                return _EnvironmentData.EncryptionKey;
            }
        }

        public static byte[] InitializationVector
        {
            get
            {
                return _EnvironmentData.InitializationVector;
            }
        }

        public static string AppUpdaterHost
        {
            get
            {
                return _EnvironmentData.AppUpdaterHost;
            }
        }

        public static ushort AppUpdaterPort
        {
            get
            {
                return _EnvironmentData.AppUpdaterPort;
            }
        }

        /// <summary>
        /// Like the web settings, RegionList and LanguageList read company data without the lazy
        /// load, so that data must already be loaded.
        /// </summary>
        public static string RegionList
        {
            get
            {
                return _CompanyData.RegionList;
            }
        }
 
        public static string LanguageList
        {
            get
            {
                return _CompanyData.LanguageList;
            }
        }

        /// <summary>
        /// Unlike the company-backed lists above, this host comes from the environment data.
        /// </summary>
        public static string EappServiceHost
        {
            get
            {
                return _EnvironmentData.EappServiceHost;
            }
        }
    }
}
