/*
 * Records one update activity as a WCF data contract: an ID, first and last activity times, the
 * manifest, library and certificate names, and two status strings.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.IO.Compression;

namespace Telvalia.AppUpdaterCore
{
    [DataContract]
    public class Activity
    {
        public Activity(string strID)
        { 
            ID = strID;
            // Both times start at local DateTime.Now, read twice, so they can differ by a tick.
            FirstActivityTime = DateTime.Now;
            LastActivityTime = DateTime.Now;
        }

        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public DateTime FirstActivityTime { get; set; }
        [DataMember]
        public DateTime LastActivityTime { get; set; }
        [DataMember]
        public string ManifestName { get; set; }
        [DataMember]
        public string LibraryName { get; set; }
        [DataMember]
        public string CertificateName { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public string InternalStatus { get; set; }
    }
}
