/*
 * Appends event records to an XML log in the current working directory, and reads an event text to
 * id lookup from a second XML file there. RecordEvent gets the log document from GetEventLog,
 * which loads the file or creates it, then builds an Event element with one child per argument
 * plus a timestamp. It appends that element under the EventLog root and saves the whole document.
 * GetEventList does not depend on the log.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Pririvia.Misc.EventLogger
{
    /// <summary>
    ///This class is used to write events to a log file
    /// </summary>
    public class EventLogger
    {
        /// <summary>
        /// The path is fixed when the instance is created, so a later change of working directory
        /// does not move the log.
        /// </summary>
        public string LogName = Directory.GetCurrentDirectory() + "\\" + "EventLog.xml";

        public Dictionary<string, int> GetEventList()
        {
            // Unlike LogName, this path is worked out from the working directory on every call.
            string eventListPath = Directory.GetCurrentDirectory() + "\\" + "EventList.xml";

            // Read list of event id and text
            Dictionary<string, int> eventList = new Dictionary<string, int>();
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops Load from fetching external entities or DTDs that the file
            // references.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(eventListPath);
            XmlNodeList eventListData = xmlDoc.SelectNodes("/EventList/Event");
            foreach (XmlNode node in eventListData)
            {
                string text = node.InnerText;
                // Throws if an Event has no id attribute, and Convert.ToInt32 throws
                // FormatException for an id that is not a number.
                string id = node.Attributes["id"].Value;
                // The text is the key, so two events with the same text make Add throw; for
                // example, <Event id="5">Login</Event> gives "Login" -> 5.
                eventList.Add(text, Convert.ToInt32(id));
            }
            xmlDoc = null;

            return eventList;
        }

        public void RecordEvent(string userid, string sid, string execpath, string eventid, string message, string program, string method, string paramlist)
        {
            XmlDocument xmlDoc = GetEventLog();

            // Create Event node and several child node to store information about event
            XmlNode nodeUserid = xmlDoc.CreateElement("UserId");
            nodeUserid.InnerText = userid;
            XmlNode nodeSid = xmlDoc.CreateElement("SID");
            nodeSid.InnerText = sid;
            XmlNode nodeExecpath = xmlDoc.CreateElement("ExecPath");
            nodeExecpath.InnerText = execpath;
            XmlNode nodeEventid = xmlDoc.CreateElement("EventId");
            nodeEventid.InnerText = eventid;
            XmlNode nodeMessage = xmlDoc.CreateElement("Message");
            // CDATA keeps markup characters in the message as literal text.
            XmlCDataSection exceptionData = xmlDoc.CreateCDataSection(message);
            XmlNode nodeProgram = xmlDoc.CreateElement("Program");
            nodeProgram.InnerText = program;
            XmlNode nodeMethod = xmlDoc.CreateElement("Method");
            nodeMethod.InnerText = method;
            XmlNode nodeParamlist = xmlDoc.CreateElement("ParameterList");
            nodeParamlist.InnerText = paramlist;
            XmlNode nodeTimestamp = xmlDoc.CreateElement("Timestamp");
            // Uses local time in the current culture's default format.
            nodeTimestamp.InnerText = DateTime.Now.ToString();

            XmlNode eventElement = xmlDoc.CreateElement("Event");
            eventElement.AppendChild(nodeUserid);
            eventElement.AppendChild(nodeSid);
            eventElement.AppendChild(nodeExecpath);
            eventElement.AppendChild(nodeEventid);
            eventElement.AppendChild(nodeMessage);
            nodeMessage.AppendChild(exceptionData);
            eventElement.AppendChild(nodeProgram);
            eventElement.AppendChild(nodeMethod);
            eventElement.AppendChild(nodeParamlist);
            eventElement.AppendChild(nodeTimestamp);

            // Append Event node to event log
            xmlDoc.SelectSingleNode("//EventLog").AppendChild(eventElement);

            // Rewrites the entire file on each event.
            xmlDoc.Save(LogName);
        }

        /// <summary>
        /// Read file as Xml Document, create Xml Document if not already exist
        /// </summary>
        /// <returns>XmlDocument</returns>
        private XmlDocument GetEventLog()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            if (File.Exists(LogName))
            {
                // A malformed existing file makes Load throw.
                xmlDoc.Load(LogName);
            }
            else
            {
                XmlNode xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(xmlDeclaration);
                XmlNode root = xmlDoc.CreateElement("EventLog");
                xmlDoc.AppendChild(root);
                // Writes an empty root so the file exists before the first event is added.
                xmlDoc.Save(Directory.GetCurrentDirectory() + "\\" + "EventLog.xml");
            }
            return xmlDoc;
        }
    }

}
