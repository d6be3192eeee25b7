// Stand-in for the file-library updater service (not the real service). It implements
// IAppUpdaterWS over a folder:
//   <folder>/<ManifestName>/...          the files of manifest <ManifestName>, served as one
//                                        library of that name installed into "($Application)"
//   <folder>/<ManifestName>.overrides    optional override rules, one a line:
//                                        RelativeFilePath<TAB>FileOverrideType[<TAB>FileOverrideExistType[<TAB>ApplyWildcardToSubDirectories]]
//   <folder>/MAINTENANCE                 while present, every call fails with an
//                                        AppUpdaterMaintenanceException fault (its text is the message)
// Manifests are computed from the files on every call (relative path, UTC last write, size,
// lower-case MD5).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using Telvalia.AppUpdaterCore;

namespace UpdaterService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AppUpdaterService : IAppUpdaterWS
    {
        public const string MAINTENANCE_FILE_NAME = "MAINTENANCE";
        public const string OVERRIDES_EXTENSION = ".overrides";

        private readonly string _RootPath;
        private readonly Dictionary<string, Activity> _Activities = new Dictionary<string, Activity>();

        public AppUpdaterService(string pRootPath)
        {
            _RootPath = Path.GetFullPath(pRootPath);
        }

        /// <summary>
        /// Opens a host on net.tcp://127.0.0.1:pPort/ with the client's binding settings and the
        /// ServiceMessageEncrypting behaviour.
        /// </summary>
        public static ServiceHost StartHost(int pPort, string pRootPath)
        {
            var objBinding = AppUpdaterHelper.CreateBinding();

            var objHost = new ServiceHost(new AppUpdaterService(pRootPath));
            var objEndpoint = objHost.AddServiceEndpoint(typeof(IAppUpdaterWS), objBinding, "net.tcp://127.0.0.1:" + pPort + "/");
            objEndpoint.Behaviors.Add(new ServiceMessageEncrypting());
            objHost.Description.Behaviors.Add(new FaultExceptionHandler());
            objHost.Open();
            return objHost;
        }

        public string ServiceStatus(string AgentID)
        {
            CheckMaintenance();
            return string.Format("Running, {0} active", _Activities.Count);
        }

        public Manifest GetManifest(string AgentID, string ManifestName)
        {
            CheckMaintenance();
            return BuildManifest(ManifestName);
        }

        public Manifest RefreshManifest(string AgentID, string ManifestName, string FileLibraryName, FileProperties FilePropertyOutOfSync)
        {
            // Manifests are always computed afresh, so a refresh is a new computation.
            CheckMaintenance();
            return BuildManifest(ManifestName);
        }

        public string GetManifestCheckSum(string AgentID, string ManifestName)
        {
            CheckMaintenance();
            return BuildManifest(ManifestName).ManifestCheckSum;
        }

        public bool SetActivityStatus(string AgentID, string ManifestName, string LibraryName, string Status)
        {
            CheckMaintenance();
            Activity objActivity;
            if (!_Activities.TryGetValue(AgentID, out objActivity))
            {
                objActivity = new Activity(AgentID);
                _Activities.Add(AgentID, objActivity);
            }
            objActivity.ManifestName = ManifestName;
            objActivity.LibraryName = LibraryName;
            objActivity.Status = Status;
            objActivity.LastActivityTime = DateTime.Now;
            Console.WriteLine("{0} {1}/{2}: {3}", AgentID, ManifestName, LibraryName, Status);
            return true;
        }

        public bool CloseActivityStatus(string AgentID)
        {
            CheckMaintenance();
            return _Activities.Remove(AgentID);
        }

        public byte[] DownloadFile(string AgentID, string ManifestName, string LibraryName, string RelativeFilePath, long Index, int ChunkSize)
        {
            CheckMaintenance();
            string strManifestPath = GetManifestPath(ManifestName);
            string strFilePath = Path.GetFullPath(Path.Combine(strManifestPath, RelativeFilePath));
            if (!strFilePath.StartsWith(strManifestPath) || !File.Exists(strFilePath))
            {
                throw new FaultException("File not found: " + RelativeFilePath);
            }
            using (var objStream = File.OpenRead(strFilePath))
            {
                if (Index >= objStream.Length)
                {
                    return new byte[0];
                }
                objStream.Seek(Index, SeekOrigin.Begin);
                var arrData = new byte[Math.Min((long)ChunkSize, objStream.Length - Index)];
                int iRead = 0;
                while (iRead < arrData.Length)
                {
                    iRead += objStream.Read(arrData, iRead, arrData.Length - iRead);
                }
                return arrData;
            }
        }

        private void CheckMaintenance()
        {
            string strMarker = Path.Combine(_RootPath, MAINTENANCE_FILE_NAME);
            if (File.Exists(strMarker))
            {
                string strMessage = File.ReadAllText(strMarker).Trim();
                throw new AppUpdaterMaintenanceException(strMessage.Length > 0 ? strMessage : "The updater service is under maintenance.");
            }
        }

        /// <summary>
        /// The manifest's folder with a trailing separator; a fault for a name that is not a
        /// folder directly under the root.
        /// </summary>
        private string GetManifestPath(string pManifestName)
        {
            if (string.IsNullOrEmpty(pManifestName) || pManifestName.IndexOfAny(new[] { '/', '\\' }) >= 0 || pManifestName.StartsWith(".")
                || !Directory.Exists(Path.Combine(_RootPath, pManifestName)))
            {
                throw new FaultException("Manifest not found: " + pManifestName);
            }
            return Path.Combine(_RootPath, pManifestName) + Path.DirectorySeparatorChar;
        }

        private Manifest BuildManifest(string pManifestName)
        {
            string strManifestPath = GetManifestPath(pManifestName);
            var objLibrary = new FileLibrary { Name = pManifestName, ClientPath = PathResolver.APPLICATION_TOKEN };
            var objCheckSumText = new StringBuilder();
            foreach (string strFilePath in Directory.GetFiles(strManifestPath, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
            {
                var objFileProperties = new FileProperties
                {
                    RelativeFilePath = strFilePath.Substring(strManifestPath.Length),
                    LastModified = File.GetLastWriteTimeUtc(strFilePath),
                    Size = new FileInfo(strFilePath).Length,
                    CheckSum = AppUpdaterHelper.GetFileCheckSum(strFilePath),
                    FileOverrideType = FileOverrideTypes.CheckSumAndSizeNotMatched,
                    FileOverrideExistType = FileOverrideExistTypes.Any
                };
                objLibrary.FileList.Add(objFileProperties);
                objCheckSumText.AppendFormat("{0}\t{1}\t{2}\t{3}\n", objFileProperties.RelativeFilePath, objFileProperties.LastModified.Ticks, objFileProperties.Size, objFileProperties.CheckSum);
            }

            string strOverridesPath = Path.Combine(_RootPath, pManifestName + OVERRIDES_EXTENSION);
            if (File.Exists(strOverridesPath))
            {
                foreach (string strLine in File.ReadAllLines(strOverridesPath).Where(x => x.Trim().Length > 0))
                {
                    string[] arrFields = strLine.Split('\t');
                    objLibrary.FileOverrideList.Add(new FileOverrideProperties
                    {
                        RelativeFilePath = arrFields[0],
                        FileOverrideType = (FileOverrideTypes)Enum.Parse(typeof(FileOverrideTypes), arrFields[1]),
                        FileOverrideExistType = arrFields.Length > 2 ? (FileOverrideExistTypes)Enum.Parse(typeof(FileOverrideExistTypes), arrFields[2]) : FileOverrideExistTypes.Any,
                        ApplyWildcardToSubDirectories = arrFields.Length > 3 && bool.Parse(arrFields[3])
                    });
                    objCheckSumText.AppendLine(strLine);
                }
            }

            objLibrary.FileLibraryCheckSum = AppUpdaterHelper.GetStringCheckSum(objCheckSumText.ToString());
            var objManifest = new Manifest { Name = pManifestName, ManifestCheckSum = objLibrary.FileLibraryCheckSum };
            objManifest.FileLibraryList.Add(objLibrary);
            return objManifest;
        }
    }

    /// <summary>
    /// Sends a FaultException thrown by an operation as that fault, code included, as .NET does by
    /// itself; Mono's dispatcher would otherwise answer every exception with an internal-error
    /// fault.
    /// </summary>
    public class FaultExceptionHandler : IServiceBehavior, IErrorHandler
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher objDispatcher in serviceHostBase.ChannelDispatchers)
            {
                objDispatcher.ErrorHandlers.Add(this);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var objFaultException = error as FaultException;
            if (objFaultException != null)
            {
                fault = Message.CreateMessage(version, objFaultException.CreateMessageFault(), objFaultException.Action);
            }
        }
    }
}
