/*
 * Reads and writes string settings in an XML file, where each setting is found by group, section
 * and key name under a Settings root with version 2.0. GetSetting and SetSetting each reload the
 * whole file on every call. When the loaded root is not a version 2.0 Settings element, they call
 * ConvertFile and then run again on the rewritten file. ConvertFile reshapes the file through an
 * embedded XSLT, swaps the files, and stamps the result through SetSetting. Connect and Disconnect
 * hold no state, because each call opens the file itself.
 */
using System;
using System.IO;
using Pririvia.Framework;
using Pririvia.Data.Services;
using System.Xml;
using System.Reflection;
using System.Xml.Xsl;

namespace Pririvia.Data.Services {
    public class XmlSettingService : PririviaBase, ISettingService {
        /// <summary>
        /// A relative default, so it resolves against the process's current working directory.
        /// </summary>
        private string _XmlFile = "options.xml";

        public XmlSettingService() {
        }

        public XmlSettingService(string xmlFile) {
            // A null or empty path keeps the default file name.
            if (!string.IsNullOrEmpty(xmlFile)) {
                _XmlFile = xmlFile;
            }
        }

        /// <summary>
        /// Retrieves setting from application configuration file
        /// </summary>
        /// <param name="group">Group containing desired settings</param>
        /// <param name="section">Section containing desired settings</param>
        /// <param name="key">Name of desired key</param>
        /// <param name="defaultValue">Default value to return in case of problem</param>
        /// <returns>Setting or default</returns>
        public string GetSetting(string group, string section, string key, string defaultValue) {
            // Declare variables
            string result = defaultValue;
            // Create an XmlTextReader to point to the options.xml file
            XmlTextReader reader = new XmlTextReader(_XmlFile);
            // Clearing the resolver stops the reader from fetching external resources such as DTDs
            // while it loads the file.
            reader.XmlResolver = null;
            // Create an XmlDocument object to load into
            XmlDocument xmlDoc = new XmlDocument();
            // Does the options.xml file exist?
            if (File.Exists(_XmlFile)) {
                // Load the XML document
                xmlDoc.Load(reader);
                // Close the reader
                reader.Close();
            }
            // Check if document is new version XmlNode
            XmlNode node;
            // A missing file leaves the document empty, so DocumentElement is null and the default
            // value is returned without any conversion.
            XmlElement root = xmlDoc.DocumentElement;
            if (root != null) {
                // This absolute path matches only when the root element itself is Settings with
                // version='2.0'. A root with any other name, or with no version, triggers
                // conversion.
                node = root.SelectSingleNode("/Settings[@version='2.0']");
                if (node == null) {
                    ConvertFile();
                    // The retry reloads the converted file, which now has a 2.0 root, so the
                    // recursion stops after one level.
                    return GetSetting(group, section, key, defaultValue);
                }
                // The names are inserted into the XPath inside single quotes. For example, group
                // UI, section Main and key Width select
                // /Settings[@version='2.0']/Group[@name='UI']/Section[@name='Main']/Setting[@name='Width'].
                // The first match wins.
                node = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']/Section[@name='" + section + "']/Setting[@name='" + key + "']");
                if (node != null) {
                    // When no Setting matches, result keeps defaultValue.
                    result = node.Attributes["value"].Value;
                }
            }
            // Return the value
            return result;
        }

        /// <summary>
        /// Writes the transformed content to a new_ file beside the original. It then renames the
        /// original to old_ and moves the new file into the original's place, so the original is
        /// kept as a backup.
        /// </summary>
        public void ConvertFile() {
            XslCompiledTransform x = new XslCompiledTransform();
            StringReader s = new StringReader(SimpleXSL());
            XmlTextReader reader = new XmlTextReader(s);
            x.Load(reader);
            // With the default options.xml, the directory part is empty, so the temp file is
            // new_options.xml in the working directory. With data\options.xml, it is
            // data\new_options.xml.
            string tempFile = Path.Combine(Path.GetDirectoryName(_XmlFile), "new_" + Path.GetFileName(_XmlFile));
            string oldFile = Path.Combine(Path.GetDirectoryName(_XmlFile), "old_" + Path.GetFileName(_XmlFile));
            x.Transform(_XmlFile, tempFile);
            // File.Move throws when the destination exists, so this step needs no old_ backup to
            // be present already.
            File.Move(_XmlFile, oldFile);
            File.Move(tempFile, _XmlFile);
            // Mark File
            SetSetting("OptionFile", "Conversion", "Date", DateTime.Now.ToString());
            // GetCallingAssembly names the assembly of the method that called ConvertFile.
            SetSetting("OptionFile", "Conversion", "Assembly", Assembly.GetCallingAssembly().FullName);
        }

        /// <summary>
        /// The stylesheet emits a Settings version='2.0' root. It copies each Group and Section
        /// under a root named Settings by name, turns each Key element into a Setting whose value
        /// is the text of its Data child, and copies existing Setting name and value attributes.
        /// Anything else is dropped, and a root with another name yields an empty Settings element.
        /// </summary>
        private string SimpleXSL() {
            return "<?xml version='1.0' encoding='utf-8'?>\r\n<xsl:stylesheet version='1.0'\r\n    xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>\r\n<xsl:template match='/'>\r\n\t<Settings version='2.0'>\r\n\t<xsl:for-each select='Settings/Group'>\r\n\t \t<xsl:element name='Group'>\r\n\t\t\t<xsl:attribute name='name'><xsl:value-of select='@name'/></xsl:attribute>\r\n\t\t\t<xsl:for-each select='Section'>\r\n\t\t\t \t<xsl:element name='Section'>\r\n\t\t\t\t\t<xsl:attribute name='name'><xsl:value-of select='@name'/></xsl:attribute>\r\n\t\t\t\t\t<xsl:for-each select='Key'>\r\n\t\t\t\t\t \t<xsl:element name='Setting'>\r\n\t\t\t\t\t\t\t<xsl:attribute name='name'><xsl:value-of select='@name'/></xsl:attribute>\r\n\t\t\t\t\t\t\t<xsl:attribute name='value'><xsl:value-of select='Data'/></xsl:attribute>\r\n\t\t\t\t\t\t</xsl:element>\r\n\t\t\t \t\t</xsl:for-each>\r\n\t\t\t\t\t<xsl:for-each select='Setting'>\r\n\t\t\t\t\t \t<xsl:element name='Setting'>\r\n\t\t\t\t\t\t\t<xsl:attribute name='name'><xsl:value-of select='@name'/></xsl:attribute>\r\n\t\t\t\t\t\t\t<xsl:attribute name='value'><xsl:value-of select='@value'/></xsl:attribute>\r\n\t\t\t\t\t\t</xsl:element>\r\n\t\t\t \t\t</xsl:for-each>\r\n\t\t\t\t</xsl:element>\r\n\t \t\t</xsl:for-each>\r\n\t\t</xsl:element>\r\n\t</xsl:for-each>\r\n\t</Settings>\r\n</xsl:template>\r\n</xsl:stylesheet> \t\t\t\t\r\n\t\t\t\t";
        }

        /// <summary>
        /// Saves setting to application configuration file
        /// </summary>
        /// <param name="group">Group containing setting</param>
        /// <param name="section">Section containing setting</param>
        /// <param name="key">Name of key to save changes to</param>
        /// <param name="newValue">New value for setting</param>
        public void SetSetting(string group, string section, string key, string newValue) {
            XmlTextReader reader = new XmlTextReader(_XmlFile);
            reader.XmlResolver = null;
            XmlDocument xmlDoc = new XmlDocument();
            if (File.Exists(_XmlFile)) {
                xmlDoc.Load(reader);
                reader.Close();
            }
            // Check if document is new version
            XmlNode node;
            XmlElement root = xmlDoc.DocumentElement;
            if (root != null) {
                // Same version check as GetSetting. After conversion the call restarts and
                // returns, so the rest of the method always works on a 2.0 document or an empty
                // one.
                node = root.SelectSingleNode("/Settings[@version='2.0']");
                if (node == null) {
                    ConvertFile();
                    SetSetting(group, section, key, newValue);
                    return;
                }
            }

            XmlNode xnDeclaration;
            // A file that was loaded has child nodes. A missing file leaves the document empty,
            // and the else branch builds the whole structure from nothing.
            if (xmlDoc.HasChildNodes) {
                root = xmlDoc.DocumentElement;
                XmlNode xnSettings;
                xnSettings = root.SelectSingleNode("/Settings[@version='2.0']");
                if (xnSettings == null) {
                    XmlElement xeSettings = xmlDoc.CreateElement("", "Settings", "");
                    xeSettings.SetAttribute("version", "2.0");
                    xmlDoc.AppendChild(xeSettings);
                    xnSettings = root.SelectSingleNode("/Settings[@version='2.0']");
                }
                XmlNode xnGroup;
                // Each level is looked up by name and created under its parent when missing. The
                // lookup then runs again so the next level appends to the node that is now in the
                // document.
                xnGroup = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']");
                if (xnGroup == null) {
                    XmlElement xeGroup = xmlDoc.CreateElement("", "Group", "");
                    xeGroup.SetAttribute("name", group);
                    xnSettings.AppendChild(xeGroup);
                    xnGroup = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']");
                }
                xnGroup = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']");
                XmlNode xnSection;
                xnSection = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']/Section[@name='" + section + "']");
                if (xnSection == null) {
                    XmlElement xeSection = xmlDoc.CreateElement("", "Section", "");
                    xeSection.SetAttribute("name", section);
                    xnGroup.AppendChild(xeSection);
                    xnSection = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']/Section[@name='" + section + "']");
                }
                XmlNode xnSetting;
                xnSetting = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']/Section[@name='" + section + "']/Setting[@name='" + key + "']");
                // A new Setting gets both its name and value. An existing one only has its value
                // attribute overwritten.
                if (xnSetting == null) {
                    XmlElement xeSetting = xmlDoc.CreateElement("", "Setting", "");
                    xeSetting.SetAttribute("name", key);
                    xeSetting.SetAttribute("value", newValue);
                    xnSection.AppendChild(xeSetting);
                    xnSetting = root.SelectSingleNode("/Settings[@version='2.0']/Group[@name='" + group + "']/Section[@name='" + section + "']/Setting[@name='" + key + "']");
                }
                else {
                    xnSetting.Attributes["value"].Value = newValue;
                }
                // Saves the entire document back over the file, including unrelated groups.
                xmlDoc.Save(_XmlFile);
            }
            else {
                // Root element does not exist
                xnDeclaration = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                // The declaration becomes child 0 and Settings child 1. The index lookups below
                // rely on this append order.
                xmlDoc.AppendChild(xnDeclaration);
                XmlElement xeSettings = xmlDoc.CreateElement("", "Settings", "");
                xeSettings.SetAttribute("version", "2.0");
                xmlDoc.AppendChild(xeSettings);
                XmlElement xeSetting;
                XmlElement xeGroup = xmlDoc.CreateElement("", "Group", "");
                xeGroup.SetAttribute("name", group);
                // Item(1) is the Settings element, Item(1).ChildNodes.Item(0) the Group just
                // added, and the next level down the new Section.
                xmlDoc.ChildNodes.Item(1).AppendChild(xeGroup);
                XmlElement xeSection = xmlDoc.CreateElement("", "Section", "");
                xeSection.SetAttribute("name", section);
                xmlDoc.ChildNodes.Item(1).ChildNodes.Item(0).AppendChild(xeSection);
                xeSetting = xmlDoc.CreateElement("", "Setting", "");
                xeSetting.SetAttribute("name", key);
                xeSetting.SetAttribute("value", newValue);
                xmlDoc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes.Item(0).AppendChild(xeSetting);
                // Save it
                xmlDoc.Save(_XmlFile);
            }
        }
        #region IService Members

        /// <summary>
        /// Always reports success, because settings are read from the file on each call and no
        /// connection is held.
        /// </summary>
        public bool Connect() {
            return true;
        }

        public void Disconnect() {
            return;
        }

        #endregion
    }
}
