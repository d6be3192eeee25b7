/*
 * Defines the updater's exception types: plain exceptions for local failures, and FaultException
 * subclasses that WCF can carry to a client as SOAP faults, each tagged with its own fault code.
 * ManifestOutOfSyncException also carries the manifest, library and file details needed to report
 * which entry disagrees with the server.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Security;

namespace Telvalia.AppUpdaterCore
{
    [Serializable]
    public class AppUpdaterException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public AppUpdaterException() { }
        public AppUpdaterException(string message) : base(message) { }
        /// <summary>
        /// Deserialization constructor, used by the runtime to rebuild the exception from
        /// serialized data.
        /// </summary>
        public AppUpdaterException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public AppUpdaterException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Deriving from FaultException lets a service throw this and have the client receive a fault
    /// whose code reads AppUpdaterMaintenanceException rather than a generic failure.
    /// </summary>
    [Serializable]
    public class AppUpdaterMaintenanceException : FaultException
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //
        public AppUpdaterMaintenanceException() { }
        /// <summary>
        /// The fault code name is what a client can test to tell a maintenance fault apart from
        /// other faults; the parameterless constructor sets no custom code.
        /// </summary>
        public AppUpdaterMaintenanceException(string message)
            : base(message, new FaultCode("AppUpdaterMaintenanceException"))
        { }
    }

    [Serializable]
    public class FileSyncException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public FileSyncException() { }
        public FileSyncException(string message) : base(message) { }
        public FileSyncException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public FileSyncException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class ManifestOutOfSyncException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //
        public string ManifestName;
        public string FileLibraryName;
        public FileProperties FilePropertiesOutOfSync;
        public string DebugInfo;

        /// <summary>
        /// The message is built from the manifest name alone, so a manifest named Main gives 'Main
        /// is out of sync on the server.'; the other details live only in the public fields.
        /// </summary>
        public ManifestOutOfSyncException(string strManifestName, string strFileLibraryName, FileProperties fpOutOfSync, string strDebugInfo)
            : base(strManifestName + " is out of sync on the server.")
        { 
            ManifestName = strManifestName;
            FileLibraryName = strFileLibraryName;
            FilePropertiesOutOfSync = fpOutOfSync;
            DebugInfo = strDebugInfo;
        }
    }

    [Serializable]
    public class AppUpdaterEncryptionException : FaultException
    {
        public AppUpdaterEncryptionException() { }
        /// <summary>
        /// Same pattern as the maintenance fault, with the code AppUpdaterEncryptionException
        /// marking encryption failures.
        /// </summary>
        public AppUpdaterEncryptionException(string message)
            : base(message, new FaultCode("AppUpdaterEncryptionException"))
        { }
    }
}
