/*
 * Describes one build environment's hosts, ports and SQL connection parts as XML-serializable
 * properties; EnvironmentDataHelper.LoadEnvironmentData fills it through
 * CompanyDataHelper.LoadData.
 */
using System.Xml.Serialization;

namespace Pririvia.Configuration
{
    /// <summary>
    /// Where the program runs: the hosts and ports of the build environment, read from
    /// EnvironmentData.dll. Environment is an attribute of the root element, the rest child elements.
    /// </summary>
    [XmlRoot("EnvironmentData")]
    public class EnvironmentData
    {
        /// <summary>
        /// Parsed by enum member name, as in Environment="Production"; a name that matches no
        /// member makes deserialization fail.
        /// </summary>
        [XmlAttribute("Environment")]
        public EnvironmentEnumeration Environment { get; set; }
        /// <summary>
        /// Each child element is named exactly as its property, since no attribute renames it.
        /// </summary>
        public string BuildEnvironment { get; set; }
        public string BuildEnvironmentAbbreviation { get; set; }
        public string SQLHost { get; set; }
        /// <summary>
        /// Ports are ushort, so the XML value must lie between 0 and 65535 or deserialization
        /// fails.
        /// </summary>
        public ushort SQLPort { get; set; }
        public string SQLDataSource { get; set; }
        public string SQLNetLib { get; set; }
        public string SQLCatalog { get; set; }
        public string SQLUser { get; set; }
        public string SQLPassword { get; set; }
        public string SQLEncrypt { get; set; }
        public string NTPHost { get; set; }
        public ushort NTPPort { get; set; }
        public string ServletProtocol { get; set; }
        public string ServletHost { get; set; }
        public string ServletHostIP { get; set; }
        public string ServletPathPrefix { get; set; }
        public string IPServerHostPRIRIVIA { get; set; }
        public ushort IPServerPortPRIRIVIA { get; set; }
        public string IPServerHostNIL { get; set; }
        public ushort IPServerPortNIL { get; set; }
        public string IPServerHostUHL { get; set; }
        public ushort IPServerPortUHL { get; set; }
        public string RSyncEnvironment { get; set; }
        public string MainframeDirectory { get; set; }
        public string EncryptionKey { get; set; }
        /// <summary>
        /// XmlSerializer reads and writes a byte array as base64 text in its element.
        /// </summary>
        public byte[] InitializationVector { get; set; }
        public string AppUpdaterHost { get; set; }
        public ushort AppUpdaterPort { get; set; }
        public string EappServiceHost { get; set; }
    }
}
