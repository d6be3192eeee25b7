using System.ServiceModel;

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// The updater service's contract, as AppUpdaterHelper and FileSync call it. Every call names
    /// the caller by AppUpdaterHelper.GenerateAgentID. A service in maintenance answers with an
    /// AppUpdaterMaintenanceException fault, and one that cannot decrypt a request with an
    /// AppUpdaterEncryptionException fault.
    /// </summary>
    [ServiceContract]
    public interface IAppUpdaterWS
    {
        [OperationContract]
        string ServiceStatus(string AgentID);

        [OperationContract]
        Manifest GetManifest(string AgentID, string ManifestName);

        /// <summary>
        /// Asks the service to rebuild the manifest after a download did not match it.
        /// </summary>
        [OperationContract]
        Manifest RefreshManifest(string AgentID, string ManifestName, string FileLibraryName, FileProperties FilePropertyOutOfSync);

        [OperationContract]
        string GetManifestCheckSum(string AgentID, string ManifestName);

        [OperationContract]
        bool SetActivityStatus(string AgentID, string ManifestName, string LibraryName, string Status);

        [OperationContract]
        bool CloseActivityStatus(string AgentID);

        /// <summary>
        /// Up to ChunkSize bytes of the file from byte Index on; empty at or past its end.
        /// </summary>
        [OperationContract]
        byte[] DownloadFile(string AgentID, string ManifestName, string LibraryName, string RelativeFilePath, long Index, int ChunkSize);
    }
}
