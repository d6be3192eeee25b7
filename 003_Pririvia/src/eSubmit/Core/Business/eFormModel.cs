/*
 * Serializes the root of an eDataNode tree as an eFormModel element with a form name, Id, locks
 * and keyed child nodes, and flattens its leaf values into a sorted key/value list. Reading walks
 * the XML element by element. Each ChildNode is resolved through eDataNode's node-request
 * mechanism, loaded recursively with LoadXml and attached under its key with Set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pririvia.eSubmit.Core.Controller;
using Pririvia.Utilities;
using System.Xml;

namespace Pririvia.eSubmit.Core.Business
{
    [Serializable]
    public class eFormModel : eDataNode, IFormModel
    {
        private string _FormName;

        [XmlAttribute]
        public string FormName
        {
            get { return _FormName; }
            set { _FormName = value; }
        }

        public eFormModel()
        {
            _FormName = "";
        }

        public eFormModel(string formName)
        {
            _FormName = formName;
        }

        public override void ReadXml(XmlReader reader)
        {
            string version = "";

            // The version is read, but both switch branches call ReadXml10, so every element goes
            // to the same reader whatever version it carries.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "eFormModel")
                {
                    version = reader.GetAttribute("Version");
                }
                // The loop ends at the eFormModel end element, or at the element itself if it is
                // empty.
                if (reader.IsEmptyElement || reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == "eFormModel")
                    {
                        ReadXml10(reader);
                        return;
                    }
                }

                switch (version)
                {
                    case "1.0":
                        ReadXml10(reader);
                        break;
                    default:
                        ReadXml10(reader);
                        break;
                }
            }
        }

        public override void ReadXml10(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "eFormModel":
                        _FormName = reader.GetAttribute("FormName");
                        // Requires an Id attribute holding a valid Guid; new Guid throws
                        // otherwise.
                        Id = new Guid(reader.GetAttribute("Id"));
                        break;
                    case "Lock":
                        string lockId = reader.ReadString();
                        if (!LockCollection.Contains(lockId))
                            LockCollection.Add(lockId);
                        break;
                    case "ChildNode":
                        string key = reader.GetAttribute("Key");
                        // Advances to the nested eDataNode element so that its Id attribute can be
                        // read before the child is loaded.
                        while (reader.Read())
                        {
                            if (reader.LocalName == "eDataNode")
                                break;
                        }
                        string id = reader.GetAttribute("Id");
                        Guid nodeId = new Guid(id);
                        RequestNodeEventArgs args = new RequestNodeEventArgs(nodeId, new eDataNode());
                        // When the request is not already found and nothing handles RequestNode,
                        // this searches the tree for a node with that Id. A node already present
                        // is reused; a null result falls back to a fresh node below.
                        OnRequestNode(args);
                        eDataNode node = null;
                        if (args.Node != null)
                        {
                            node = args.Node;
                        }
                        else
                        {
                            node = new eDataNode();
                        }
                        node.LoadXml(reader);
                        // With a one-key path, Set raises DataChanging on this model and attaches
                        // the node unless a handler cancels, in which case the child is dropped.
                        Set(new eDataContext(key), node);
                        break;
                    default:
                        break;
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("eFormModel");
            writer.WriteAttributeString("Version", "1.0");
            // No IsLeafNode or Data is written, so the model's own Data value is never saved.
            writer.WriteAttributeString("FormName", _FormName);
            writer.WriteAttributeString("Id", Id.ToString());
            // Write Lock collection
            for (int x = 0; x < LockCollection.Count; x++)
            {
                writer.WriteElementString("Lock", LockCollection[x]);
            }
            // Write child nodes
            for (int x = 0; x < ChildNodes.Count; x++)
            {
                writer.WriteStartElement("ChildNode");
                writer.WriteAttributeString("Key", ChildNodes.Keys[x]);
                ChildNodes.Values[x].WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Flattens the leaf values of the model into a key / value list.
        /// </summary>
        /// <returns>Leaf values keyed by their dotted path.</returns>
        public SortedList<string, string> ToCollection()
        {
            // The empty base key keeps top-level keys free of a leading dot: a child "Person" with
            // leaves "Name" and "Age" gives "Person.Age" and "Person.Name", and a null leaf maps
            // to "". A model with no children is itself a leaf and yields one entry with key "".
            SortedList<string, string> collection = new SortedList<string, string>();
            ToCollection("", collection);
            return collection;
        }
    }
}
