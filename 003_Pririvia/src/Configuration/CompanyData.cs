/*
 * Holds one company's settings for reaching its web application and web service, plus its region
 * and language lists, as a plain object for XmlSerializer. The Company enum is written as an
 * attribute on the CompanyData root, and every other property is written as a child element of the
 * same name, so these names must match the configuration XML exactly. Each property only reads or
 * writes its backing field, with no validation or defaults of its own.
 */
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Pririvia.Configuration
{
    /// <summary>
    /// Summary description for CompanyData.
    /// </summary>
    [XmlRoot("CompanyData")]
    public class CompanyData
    {
        #region VARIABLE DECLARATIONS

        /// <summary>
        /// Serialized as the Company attribute, so the enum member names must match the attribute
        /// text.
        /// </summary>
        private CompanyEnumeration _Company;
        private string _CompanyCode;

        private string _WebApplicationProtocol;
        private string _WebApplicationHost;

        private string _WebserviceProtocol;
        private string _WebserviceHost;
        /// <summary>
        /// Unsigned 16-bit, so only 0 to 65535 fits; a negative or non-numeric WebservicePort
        /// element makes deserialization fail, and a missing one leaves 0.
        /// </summary>
        private ushort _WebservicePort;
        private string _WebserviceFilePath;
        private string _WebserviceAuthUser;
        private string _WebserviceAuthPassword;

        /// <summary>
        /// Kept as one unparsed string; nothing in this class splits it into separate regions.
        /// </summary>
        private string _RegionList;
        private string _LanguageList;

        #endregion

        #region PROPERTIES
        [XmlAttribute("Company")]
        public CompanyEnumeration Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        /// <summary>
        /// When an element is absent from the XML, XmlSerializer leaves the string property null
        /// rather than empty.
        /// </summary>
        [XmlElement("CompanyCode")]
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }

        [XmlElement("WebApplicationProtocol")]
        public string WebApplicationProtocol
        {
            get { return _WebApplicationProtocol; }
            set { _WebApplicationProtocol = value; }
        }

        [XmlElement("WebApplicationHost")]
        public string WebApplicationHost
        {
            get { return _WebApplicationHost; }
            set { _WebApplicationHost = value; }
        }

        [XmlElement("WebserviceProtocol")]
        public string WebserviceProtocol
        {
            get { return _WebserviceProtocol; }
            set { _WebserviceProtocol = value; }
        }

        [XmlElement("WebserviceHost")]
        public string WebserviceHost
        {
            get { return _WebserviceHost; }
            set { _WebserviceHost = value; }
        }

        [XmlElement("WebservicePort")]
        public ushort WebservicePort
        {
            get { return _WebservicePort; }
            set { _WebservicePort = value; }
        }

        [XmlElement("WebserviceFilePath")]
        public string WebserviceFilePath
        {
            get { return _WebserviceFilePath; }
            set { _WebserviceFilePath = value; }
        }

        [XmlElement("WebserviceAuthUser")]
        public string WebserviceAuthUser
        {
            get { return _WebserviceAuthUser; }
            set { _WebserviceAuthUser = value; }
        }

        [XmlElement("WebserviceAuthPassword")]
        public string WebserviceAuthPassword
        {
            get { return _WebserviceAuthPassword; }
            set { _WebserviceAuthPassword = value; }
        }

        [XmlElement("RegionList")]
        public string RegionList
        {
            get { return _RegionList; }
            set { _RegionList = value; }
        }

        [XmlElement("LanguageList")]
        public string LanguageList
        {
            get { return _LanguageList; }
            set { _LanguageList = value; }
        }

        #endregion
    }
}
