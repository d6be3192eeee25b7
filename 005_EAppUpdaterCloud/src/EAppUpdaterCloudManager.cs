/*
 * Logs an agent into a cloud login API and turns the reply into an AppUpdaterResponse for the app
 * updater. GetEappUpdaterData stores the config, version and credentials in fields and then calls
 * CallStepFuntion. CallStepFuntion picks the endpoint with GetCloudEnviornmentURL, posts a JSON
 * login request with a bearer JWT, retries on gateway timeouts and stores the parsed reply in
 * _eAppLoginResponse. GetEappUpdaterData then checks the secure-authentication and authorization
 * parts and builds the user through ConvertToEappUser, GetUser, GetAgentUser and
 * BuildAgentCollection. These helpers read _eAppLoginResponse and the credential fields directly,
 * so they only work after a successful cloud call.
 */
using Pririvia;
using Pririvia.Application;
using Pririvia.Business;
using Pririvia.Eapp;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Framework.Security;
using EAppUpdaterCloud.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Welmezo.S3AppUpdater.DTO;
using Welmezo.S3AppUpdater.DTO.Enums;
using Telvalia.AppUpdaterCore;

namespace EAppUpdaterCloud
{
    /// <summary>
    /// EAppUpdaterCloudManager
    /// </summary>
    public class EAppUpdaterCloudManager
    {
        /// <summary>
        /// Cleared at the start of every CallStepFuntion call and filled only from a 200 reply. The
        /// conversion helpers read it without null checks.
        /// </summary>
        EAppLoginResponse _eAppLoginResponse = null;

        /// <summary>
        /// Sent to the cloud as existingEAppVersion.
        /// </summary>
        private string CurrentFileVersion { get; set; }

        /// <summary>
        /// GetEappUpdaterData : 
        /// </summary>
        /// <param name="configCompany"></param>
        /// <param name="configEnvironment"></param>
        /// <param name="currentFileVersion"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns>AppUpdaterResponse object</returns>
        public AppUpdaterResponse GetEappUpdaterData(CompanyEnumeration configCompany, EnvironmentEnumeration configEnvironment, string currentFileVersion, string userName, string password)
        {
            Logger.Info("EAppUpdaterCloudManager::GetEappUpdaterData Started.");

            // These fields have to be set before CallStepFuntion, because it and
            // GetCloudEnviornmentURL read them instead of taking parameters.
            _configEnvironment = configEnvironment;
            _configCompany = configCompany;
            this.CurrentFileVersion = currentFileVersion;
            _password = password;
            _userName = userName;

            // The defaults are what the caller gets on the secure-authentication failure path: an
            // empty user, an empty SGAPercent and SecureAuthenticationSuccess false.
            AppUpdaterResponse appUpdaterResponse = new AppUpdaterResponse()
            {
                EappUser = new EappUser(),
                SGAPercent = string.Empty,
                SecureAuthenticationSuccess = false
            };

            EappUser eappUser = null;


            // Call to cloud
            bool hasGetData = CallStepFuntion();

            // If all three attempts end in Gateway Timeout, CallStepFuntion still returns true
            // without setting _eAppLoginResponse. It clears that field first, so this null check
            // turns that case into a null result.
            bool isValidCloudReturnData = hasGetData && _eAppLoginResponse != null;
            if (!isValidCloudReturnData)
            {
                return null;
            }

            // The errors are copied before the checks below, so the secure-authentication failure
            // return still carries them. The authorization failure path returns null, and they are
            // lost there.
            if (!string.IsNullOrEmpty(_eAppLoginResponse.ErrorMessage) || _eAppLoginResponse.ErrorMessageData != null)
            {
                appUpdaterResponse.ErrorMessage = _eAppLoginResponse.ErrorMessage;
                appUpdaterResponse.ErrorMessageData = _eAppLoginResponse.ErrorMessageData;
            }

            if (_eAppLoginResponse.SecureAuthenticateData == null || !_eAppLoginResponse.SecureAuthenticateData.IsSuccess)
            {
                Logger.Error("EAppUpdaterCloudManager::GetEappUpdaterData Secure Authenication has failed.");
                return appUpdaterResponse;
            }

            appUpdaterResponse.SecureAuthenticationSuccess = true;
            appUpdaterResponse.PasswordLastSetUtc = _eAppLoginResponse.SecureAuthenticateData.PasswordLastSetUtc;
            appUpdaterResponse.DaysToExpire = _eAppLoginResponse.SecureAuthenticateData.DaysToExpire;
            appUpdaterResponse.ShowPasswordExpireMessage = _eAppLoginResponse.SecureAuthenticateData.ShowPasswordExpireMessage;
            
            // This path returns null just as a failed cloud call does, and the object already
            // marked SecureAuthenticationSuccess is discarded.
            if (_eAppLoginResponse.AuthorizationData == null || !_eAppLoginResponse.AuthorizationData.IsSuccess)
            {
                Logger.Error("EAppUpdaterCloudManager::GetEappUpdaterData Authorization Data has failed.");
                return null;
            }
            Logger.Info("EAppUpdaterCloudManager::GetEappUpdaterData Handle AuthorizationData.");
            // This can be null when UserDTO is missing or no agents were built, and it then
            // replaces the default empty EappUser.
            eappUser = ConvertToEappUser();

            Logger.Info("EAppUpdaterCloudManager::GetEappUpdaterData Handle AppUpdaterConfig.");
            appUpdaterResponse.EappUser = eappUser;
            appUpdaterResponse.AppUpdaterDownloadData = _eAppLoginResponse.AppUpdaterDownloadData;
            appUpdaterResponse.SGAPercent = _eAppLoginResponse.AuthorizationData.SGAPercent;
            Logger.Info("EAppUpdaterCloudManager::GetEappUpdaterData Completed.");
            return appUpdaterResponse;
        }


        /// <summary>
        /// ConvertToEappUser
        /// </summary>
        /// <returns>EappUser</returns>
        private EappUser ConvertToEappUser()
        {
            Logger.Info("EAppUpdaterCloudManager::ConvertToEappUser Started.");

            EappUser eappUser = null;

            if (_eAppLoginResponse.AuthorizationData.UserDTO == null)
            {
                Logger.Error("EAppUpdaterCloudManager::ConvertToEappUser Retrieval of user information from cloud failed.");
                return null;
            }

            //Convert AuthorizationData to Pririvia.User model
            Logger.Debug("EAppUpdaterCloudManager::ConvertToEappUser Convert data to PRIRIVIA User model.");
            User pririviaUser = GetUser(true);

            //Convert AuthorizationData to Pririvia.AgentUser model
            Logger.Debug("EAppUpdaterCloudManager::ConvertToEappUser Convert data to PRIRIVIA AgentUser model.");
            AgentUser pririviaAgentUser = GetAgentUser(pririviaUser);

            Logger.Debug("EAppUpdaterCloudManager::ConvertToEappUser Add Agent and License information.");
            // An EappUser is created only when at least one agent came back. Otherwise the method
            // returns null.
            if (pririviaAgentUser != null && pririviaAgentUser.AgentCollection.Count > 0)
            {
                eappUser = new EappUser(pririviaAgentUser);
            }
            Logger.Info("EAppUpdaterCloudManager::ConvertToEappUser Completed.");
            return eappUser;
        }


        /// <summary>
        /// GetUser : From cloud call response 'AuthorizationData'
        /// </summary>
        /// <param name="loadRings"></param>
        /// <returns>User</returns>
        private User GetUser(bool loadRings = false)
        {
            Logger.Info("EAppUpdaterCloudManager::GetUser Started.");

            UserDto cloudUser = _eAppLoginResponse.AuthorizationData.UserDTO;
            List<SecurityRingDto> securityRings = _eAppLoginResponse.AuthorizationData.SecurityRingDTO;
            List<SystemRingDto> systemRings = _eAppLoginResponse.AuthorizationData.SystemRingDto;

            User user = null;

            // The User is keyed by the cloud user's Id, but it carries the login name and password
            // given to GetEappUpdaterData, not values from the cloud.
            user = new User(cloudUser.Id, _userName, _password);
            user.FullName = cloudUser.FullName;
            user.Email = cloudUser.Email;
            user.TaxId = cloudUser.TaxId;

            if (loadRings)
            {
                if (systemRings != null && systemRings.Count > 0)
                {
                    Logger.Debug("EAppUpdaterCloudManager::GetUser Get Ring details.");
                    foreach (SystemRingDto srDTO in systemRings)
                    {
                        // Adds each ring from SystemRings.Rings whose Id matches a RingId from the
                        // cloud. Unknown ids are skipped, and a repeated RingId adds the same ring
                        // again. For example, RingIds [3, 9] with known rings 1 to 5 adds only
                        // ring 3.
                        foreach (SecurityRing sr in SystemRings.Rings)
                        {
                            if (sr.Id == srDTO.RingId)
                            {
                                user.KeyRing.Rings.Add(sr);
                            }
                        }
                    }
                }
            }

            Logger.Info("EAppUpdaterCloudManager::GetUser Completed.");
            return user;
        }


        /// <summary>
        /// GetAgentUser
        /// </summary>
        /// <param name="pririviaUser"></param>
        /// <returns>AgentUser</returns>
        private AgentUser GetAgentUser(User pririviaUser)
        {
            Logger.Info("EAppUpdaterCloudManager::GetAgentUser Started.");

            AgentUser agentUser = null;
            if (pririviaUser != null)
            {
                agentUser = new AgentUser(pririviaUser);
                // BuildAgentCollection loops over the array with foreach, so
                // AuthorizationData.AgentCollection has to be non-null here.
                agentUser.AgentCollection.AddRange(BuildAgentCollection(this._eAppLoginResponse.AuthorizationData.AgentCollection));
            }

            Logger.Info("EAppUpdaterCloudManager::GetAgentUser Completed.");
            return agentUser;
        }


        /// <summary>
        /// BuildAgentCollection
        /// </summary>
        /// <param name="agents"></param>
        /// <returns></returns>
        private ArrayList BuildAgentCollection(AgentLicenseDto[] agents)
        {
            Logger.Info("EAppUpdaterCloudManager::BuildAgentCollection Started.");

            ArrayList agentCollection = new ArrayList();

            foreach (AgentLicenseDto agent in agents)
            {
                PririviaAgent pririviaAgnet = new PririviaAgent();
                pririviaAgnet.Number = agent.Number;
                pririviaAgnet.LastName = agent.LastName;
                pririviaAgnet.FirstName = agent.FirstName;
                pririviaAgnet.MiddleName = agent.MiddleName;
                pririviaAgnet.Address1 = agent.Address1;
                pririviaAgnet.City = agent.City;
                pririviaAgnet.State = agent.State;
                pririviaAgnet.Zip = agent.Zip;

                pririviaAgnet.ActiveSituation.Code = agent.Situation.Code;
                pririviaAgnet.ActiveSituation.ContractType = agent.Situation.ContractType;
                pririviaAgnet.ActiveSituation.StartDate = agent.Situation.StartDate;
                pririviaAgnet.ActiveSituation.EndDate = agent.Situation.EndDate;

                foreach (LicenseDto license in agent.LicenseCollection)
                {
                    Pririvia.Business.License pririviaLicense = new Pririvia.Business.License();
                    pririviaLicense.Type = license.Type;
                    // An empty start date becomes DateTime.MinValue and an empty end date becomes
                    // DateTime.MaxValue, so a missing bound leaves the license open on that side.
                    // Non-empty strings are parsed with Convert.ToDateTime using the current
                    // culture, and an unparseable date throws FormatException.
                    if (string.IsNullOrEmpty(license.StartDate))
                    {
                        pririviaLicense.StartDate = DateTime.MinValue;
                    }
                    else
                    {
                        pririviaLicense.StartDate = Convert.ToDateTime(license.StartDate);
                    }

                    if (string.IsNullOrEmpty(license.EndDate))
                    {
                        pririviaLicense.EndDate = DateTime.MaxValue;
                    }
                    else
                    {
                        pririviaLicense.EndDate = Convert.ToDateTime(license.EndDate);
                    }
                    
                    pririviaLicense.State = license.State;

                    pririviaAgnet.LicenseCollection.Add(pririviaLicense);
                }

                agentCollection.Add(pririviaAgnet);
            }

            Logger.Info("EAppUpdaterCloudManager::BuildAgentCollection Completed.");
            return agentCollection;
        }


        /// <summary>
        /// CreateRing
        /// </summary>
        /// <param name="ringDTO"></param>
        /// <returns>SecurityRing</returns>
        private SecurityRing CreateRing(SecurityRingDto ringDTO)
        {
            Logger.Info("EAppUpdaterCloudManager::CreateRing Started.");
            // For null or empty XML, GetKeyRing returns a new empty SecurityRing, so the id is
            // then set on an empty ring.
            SecurityRing ring = (SecurityRing)GetKeyRing(ringDTO.Xml);
            ring.Id = ringDTO.Id;
            Logger.Info("EAppUpdaterCloudManager::CreateRing Completed.");
            return ring;
        }


        private ISecurityRing GetKeyRing(string xml)
        {
            Logger.Info("EAppUpdaterCloudManager::GetKeyRing Started.");

            if (xml != null && xml != string.Empty)
            {
                //Construct an array of types for the Polymorphic Key class.
                Type[] types = { typeof(SecurityToken), typeof(EappSecurityToken), typeof(WebSecurityToken), typeof(UmsSecurityToken) };

                //Construct a new nametable for the XmlNamespaceManager.
                NameTable nt = new NameTable();

                //Construct a namespace manager for resolving the planned unique namespace.
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);

                //Construct the XmlParserContext for use in XmlTextReader.
                XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

                //Construct an XML document with a root node that will be XML Serialized using the 'document' type.
                XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, context);
                // With DTD processing prohibited and no resolver, the reader processes no DTD and
                // fetches no external resource while reading the ring XML.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;

                //Deserialize the KeyRing.
                XmlSerializer serializer = new XmlSerializer(typeof(SecurityRing), types);
                // This path returns directly, so the "Completed" log line is written only for
                // empty XML.
                return (SecurityRing)serializer.Deserialize(reader);
            }
            Logger.Info("EAppUpdaterCloudManager::GetKeyRing Completed.");
            return new SecurityRing();
        }


        /// <summary>
        /// CallStepFuntion : Get User details from cloud.
        /// </summary>
        private bool CallStepFuntion()
        {
            Logger.Info("EAppUpdaterCloud Manager::CallStepFuntion Started.");
            string downloadDataResponse = string.Empty;
            // Clearing the field first means a reply from an earlier call cannot survive a failed
            // or timed-out call.
            _eAppLoginResponse = null;

            using (HttpClient client = new HttpClient())
            {
                string cloudEnvironmentURL = GetCloudEnviornmentURL();
                string trackingId = string.Empty;
                // trackingId is filled through ref by the token call and then sent as the
                // TrackingNumber header.
                string jwtToken = EappUtilities.GenerateJWTToken(EappCommunityVar.GetKeyForRAE(Pririvia.Framework.Environment.BuildEnvironment), _userName, ref trackingId);
                string auth = $"Bearer {jwtToken}";

                client.DefaultRequestHeaders.Add("Authorization", auth);
                client.DefaultRequestHeaders.Add("TrackingNumber", trackingId); 

                // The limit applies to each POST, so the three attempts below can take up to about
                // six minutes.
                client.Timeout = TimeSpan.FromSeconds(120);
                try
                {
                    var request = new EAppLoginRequest()
                    {
                        username = _userName,
                        password = _password,
                        sgapercentformat = 1,
                        s3BusinessUnit = _configCompany.ToString(),
                        existingEAppVersion = CurrentFileVersion
                    };
                    // Only a 504 reply causes another attempt. Any other status sets iRetry to 3,
                    // so the loop ends after that reply is handled.
                    int iRetry = 0;
                    // Retry for Gateway Timeout
                    while (iRetry < 3)
                    {
                        String requestString = Newtonsoft.Json.JsonConvert.SerializeObject(request);
                        var requestData = new StringContent(requestString, Encoding.UTF8, "application/json");

                        // Result blocks until the request finishes. A timeout or network failure
                        // surfaces as an exception, which the catch below turns into false.
                        var response = client.PostAsync(cloudEnvironmentURL, requestData).Result;
                        if (response.StatusCode == HttpStatusCode.GatewayTimeout)
                            iRetry++;
                        else
                        {
                            iRetry = 3;
                            // Together with the OK test, only status 200 goes on. Any other
                            // non-504 status returns false.
                            if (response.StatusCode != HttpStatusCode.OK || !response.IsSuccessStatusCode)
                            {
                                Logger.Error("Cloud call to pull data failed.");
                                return false;
                            }

                            downloadDataResponse = response.Content.ReadAsStringAsync().Result;

                            var jsonSettings = new JsonSerializerSettings()
                            {
                                ContractResolver = new CamelCasePropertyNamesContractResolver()
                            };

                            _eAppLoginResponse = JsonConvert.DeserializeObject<EAppLoginResponse>(downloadDataResponse, jsonSettings);

                            if (_eAppLoginResponse == null)
                            {
                                Logger.Error("Invalid response from cloud.");
                                return false;
                            }

                            // When the reply includes log entries, they are written to the local
                            // log as one block, one entry per line.
                            if (_eAppLoginResponse.LogEntries != null && _eAppLoginResponse.LogEntries.Length != 0)
                            {
                                string logEntries = string.Join(System.Environment.NewLine, _eAppLoginResponse.LogEntries);
                                Logger.Info("Start of Log Entries from cloud");
                                Logger.Info(logEntries);
                                Logger.Info("End of Log Entries from cloud");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the request or parsing ends the call with false, and
                    // _eAppLoginResponse may be left null or half-used.
                    Logger.Error($"EAppUpdaterCloud Manager::CallStepFuntion Exception: {ex.Message}, InnerException: {ex.InnerException}.");
                    Logger.Error("EAppUpdaterCloud Manager::CallStepFuntion failed.");
                    return false;
                }
            }
            Logger.Info("EAppUpdaterCloud Manager::CallStepFuntion Completed.");
            return true;
        }

        private string GetCloudEnviornmentURL()
        {
            string S3Environment = string.Empty;
            string url = string.Empty;
            Logger.Info("EAppUpdaterCloud Manager::GetCloudEnviornmentURL Started.");

            // Environments are matched by the enum's name as a string. Model checks an options
            // file first, Stage maps to Test, a name equal to PlatinumProd's string value maps to
            // PlatinumProd, and anything else maps to AwsDev.
            if (_configEnvironment.ToString() == "Model")
            {
                DataSet dataLicense = new DataSet();
                bool awsDevFlag = false;
                // In Model, the options.xml beside the executable switches to AwsDev when a Setting
                // row has name "AWSDEV" and value exactly "true". Both comparisons are
                // case-sensitive.
                if (File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, "options.xml")))
                {
                    // This read uses the Windows Forms startup path, while the CLOUDAPI lookup
                    // below uses the AppDomain base directory.
                    dataLicense.ReadXml(Path.Combine(System.Windows.Forms.Application.StartupPath, "options.xml"));
                }
                if (dataLicense.Tables["Setting"] != null)
                {
                    foreach (DataRow option in dataLicense.Tables["Setting"].Rows)
                    {
                        if (option["name"].ToString() == "AWSDEV")
                        {
                            if (option["value"].ToString() == "true")
                            {
                                S3Environment = EnumHelper.GetStringValue(S3Environments.AwsDev);
                                awsDevFlag = true;
                                break;
                            }
                        }
                    }
                }
                // If the host matches neither pattern, S3Environment stays empty and none of the
                // URL branches below applies. The URL is then empty unless CLOUDAPI is set.
                if (!awsDevFlag)  //If there is no Option.xml file set as 'AWSDev'
                {
                    //Based on the AppUpdaterHost
                    if (Pririvia.Framework.Environment.AppUpdaterHost.Contains("devweb01.example"))  //Dev
                        S3Environment = EnumHelper.GetStringValue(S3Environments.Master);
                    else if (Pririvia.Framework.Environment.AppUpdaterHost.Contains("testweb01.example"))
                        S3Environment = EnumHelper.GetStringValue(S3Environments.Test);
                }
            }
            else if (_configEnvironment.ToString() == "Stage")
            {
                S3Environment = EnumHelper.GetStringValue(S3Environments.Test);
            }
            else if (_configEnvironment.ToString() == EnumHelper.GetStringValue(S3Environments.PlatinumProd))
            {
                S3Environment = EnumHelper.GetStringValue(S3Environments.PlatinumProd);
            }
            else
            {
                S3Environment = EnumHelper.GetStringValue(S3Environments.AwsDev);
            }
            // Master and Test both resolve to the same endpoint.
            if (S3Environment == EnumHelper.GetStringValue(S3Environments.PlatinumProd))
            {
                //Prod
                url = "https://prod-api.example/AppUpdaterAPI/agentlogin";
            }
            else if (S3Environment == EnumHelper.GetStringValue(S3Environments.Master))
            {
                //Dev               
                url = "https://dev-api.example/AppUpdaterAPI/agentlogin";
            }
            else if (S3Environment == EnumHelper.GetStringValue(S3Environments.Test))
            {
                //Test
                url = "https://dev-api.example/AppUpdaterAPI/agentlogin";
            }
            else if (S3Environment == EnumHelper.GetStringValue(S3Environments.AwsDev))
            {
                url = "https://awsdev-api.example/AppUpdaterAPI/agentlogin";
            }
            // A Setting row "CLOUDAPI" in the options.xml beside the program gives the API's address.
            DataSet options = new DataSet();
            // The override is applied in every environment, after the mapping above. If several
            // CLOUDAPI rows exist, the last one wins. For example, a value of X gives
            // X/AppUpdaterAPI/agentlogin.
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "options.xml")))
                options.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "options.xml"));
            if (options.Tables["Setting"] != null)
                foreach (DataRow option in options.Tables["Setting"].Select("name = 'CLOUDAPI'"))
                    url = option["value"].ToString() + "/AppUpdaterAPI/agentlogin";
            Logger.Info("SetUpCloudEnviornments: Current Enviornment: " + S3Environment + " ApiURI: " + url);
            return url;
        }

        /// <summary>
        /// Set by GetEappUpdaterData and read by CallStepFuntion, GetCloudEnviornmentURL and
        /// GetUser. The password is sent in the request body and is also stored in the User that is
        /// built.
        /// </summary>
        private EnvironmentEnumeration _configEnvironment;
        private CompanyEnumeration _configCompany;
        private string _password;
        private string _userName;
    }
}
