using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Framework.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Pririvia.eSubmit.Core.Business
{
    /// <summary>
    /// Tree node holding form data, either as a leaf value or as keyed child nodes.
    /// </summary>
    [Serializable]
    public class eDataNode : PririviaBase, IXmlSerializable
    {
        /// <summary>
        /// Unique identifier.
        /// </summary>
        private System.Guid _Id = System.Guid.NewGuid();

        /// <summary>
        /// List of locks in place.
        /// </summary>
        private List<string> _LockCollection = new List<string>();

        [field: NonSerialized]
        [Pririvia.Framework.Delegate]
        public event DataChangingEventHandler DataChanging;
        [field: NonSerialized]
        [Pririvia.Framework.Delegate]
        public event DataChangingEventHandler DataChanged;
        [field: NonSerialized]
        [Pririvia.Framework.Delegate]
        public event DataChangingEventHandler LockChanged;

        [field: NonSerialized]
        [Pririvia.Framework.Delegate]
        public event RequestNodeEventHandler RequestNode;

        private SortedList<string, eDataNode> _ChildNodes = new SortedList<string, eDataNode>();
        private object _Data;
        private bool _IsLeafNode = true;

        /// <summary>
        /// Raises a node request, letting it bubble up through the tree.
        /// </summary>
        /// <param name="args">Request arguments.</param>
        protected void OnRequestNode(RequestNodeEventArgs args)
        {
            HandleRequestNode(this, args);
        }

        /// <summary>
        /// Handles a node request.
        /// </summary>
        /// <param name="sender">The node received the request.</param>
        /// <param name="e">Request arguments.</param>
        protected virtual void HandleRequestNode(object sender, RequestNodeEventArgs e)
        {
            if (!e.Found)
            {
                if (RequestNode != null)
                {
                    RequestNode(sender, e);
                }
                else
                {
                    e.Node = FindNode(e.NodeId);
                }
            }
        }

        /// <summary>
        /// Returns the specific node referenced by Id.
        /// </summary>
        /// <param name="nodeId">Id of the node to request.</param>
        /// <returns>A reference to the node referenced by id.</returns>
        public eDataNode FindNode(Guid nodeId)
        {
            eDataNode node = null;
            if (Id.Equals(nodeId))
            {
                node = this;
            }
            else
            {
                foreach (eDataNode n in ChildNodes.Values)
                {
                    if (n.Id.Equals(nodeId))
                    {
                        node = n;
                    }
                    else
                    {
                        node = n.FindNode(nodeId);
                    }
                    if (node != null) break;
                }
            }
            return node;
        }

        /// <summary>
        /// Bubbles the data changed event.
        /// </summary>
        protected virtual void HandleDataChanged(object sender, DataChangingEventArgs e)
        {
            if (DataChanged != null)
            {
                eDataContext context = new eDataContext(e.Context.Keys);
                eDataNode node = sender as eDataNode;
                List<string> nodeKeys = new List<string>();
                foreach (string key in _ChildNodes.Keys)
                {
                    nodeKeys.Add(key);
                }
                foreach (string key in nodeKeys)
                {
                    if (node == _ChildNodes[key])
                    {
                        e.Context = key + context;
                        OnDataChanged(e);
                        if (e.Cancel)
                            break;
                    }
                }
                e.Context = context;
            }
        }

        /// <summary>
        /// Bubbles the data changing event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void HandleDataChanging(object sender, DataChangingEventArgs e)
        {
            if (DataChanging != null)
            {
                eDataContext context = new eDataContext(e.Context.Keys);
                eDataNode node = sender as eDataNode;
                List<string> nodeKeys = new List<string>();
                foreach (string key in _ChildNodes.Keys)
                {
                    nodeKeys.Add(key);
                }
                foreach (string key in nodeKeys)
                {
                    if (node == _ChildNodes[key])
                    {
                        e.Context = key + context;
                        OnDataChanging(e);
                        if (e.Cancel)
                            break;
                    }
                }
                e.Context = context;
            }
        }

        /// <summary>
        /// Bubbles the lock changed events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void HandleLockChanged(object sender, DataChangingEventArgs e)
        {
            if (LockChanged != null)
            {
                eDataContext context = new eDataContext(e.Context.Keys);
                eDataNode node = sender as eDataNode;
                List<string> nodeKeys = new List<string>();
                foreach (string key in _ChildNodes.Keys)
                {
                    nodeKeys.Add(key);
                }
                foreach (string key in nodeKeys)
                {
                    if (node == _ChildNodes[key])
                    {
                        e.Context = key + context;
                        OnLockChanged(e);
                        if (e.Cancel)
                            break;
                    }
                }
                e.Context = context;
            }
        }

        /// <summary>
        /// Allows the DataChanged event to bubble up by raising the event.
        /// </summary>
        protected void OnDataChanged(DataChangingEventArgs e)
        {
            // Copy a reference to the delegate field now into a temporary field for thread safety 
            DataChangingEventHandler dataChanged = DataChanged;

            // If any methods are registered for the event, call them.
            if (dataChanged != null)
            {
                foreach (DataChangingEventHandler nextHandler in dataChanged.GetInvocationList())
                {
                    DataChangingEventHandler d = (DataChangingEventHandler)nextHandler;

                    // Get the target ISynchronizeInvoke object if any. 
                    System.ComponentModel.ISynchronizeInvoke synch = d.Target as System.ComponentModel.ISynchronizeInvoke;

                    // If the ISynchronizeInvoke object is not null then the target implements the interface.
                    if (synch != null && synch.InvokeRequired)
                    {
                        // Marshal the call to the thread that created the target and then return.
                        synch.Invoke(d, new object[] { this, e });
                    }
                    else
                    {
                        // The target does not implement ISynchronizeInvoke, or it's not required.
                        // So just call it.
                        d(this, e);
                    }
                    if (e.Cancel)
                        break;
                }
            }
        }

        /// <summary>
        /// Allows the DataChanging event to bubble up by raising the event.
        /// </summary>
        protected void OnDataChanging(DataChangingEventArgs e)
        {
            // Copy a reference to the delegate field now into a temporary field for thread safety 
            DataChangingEventHandler dataChanging = DataChanging;

            // If any methods are registered for the event, call them.
            if (dataChanging != null)
            {
                foreach (DataChangingEventHandler nextHandler in dataChanging.GetInvocationList())
                {
                    DataChangingEventHandler d = (DataChangingEventHandler)nextHandler;

                    // Get the target ISynchronizeInvoke object if any. 
                    System.ComponentModel.ISynchronizeInvoke synch = d.Target as System.ComponentModel.ISynchronizeInvoke;

                    try
                    {
                        // If the ISynchronizeInvoke object is not null then the target implements the interface.
                        if (synch != null && synch.InvokeRequired)
                        {
                            // Marshal the call to the thread that created the target and then return.
                            synch.Invoke(d, new object[] { this, e });
                        }
                        else
                        {
                            // The target does not implement ISynchronizeInvoke, or it's not required.
                            // So just call it.
                            d(this, e);
                        }
                    }
                    catch (Exception x)
                    {
                        Log(x.Message, PriorityEnumeration.ERROR);
                    }
                    if (e.Cancel)
                        break;
                }
            }
        }

        /// <summary>
        /// Allows the LockChanged event to bubble up by raising the event.
        /// </summary>
        protected void OnLockChanged(DataChangingEventArgs e)
        {
            // Copy a reference to the delegate field now into a temporary field for thread safety 
            DataChangingEventHandler dataChanging = LockChanged;

            // If any methods are registered for the event, call them.
            if (dataChanging != null)
            {
                foreach (DataChangingEventHandler nextHandler in dataChanging.GetInvocationList())
                {
                    DataChangingEventHandler d = (DataChangingEventHandler)nextHandler;

                    // Get the target ISynchronizeInvoke object if any. 
                    System.ComponentModel.ISynchronizeInvoke synch = d.Target as System.ComponentModel.ISynchronizeInvoke;

                    try
                    {
                        // If the ISynchronizeInvoke object is not null then the target implements the interface.
                        if (synch != null && synch.InvokeRequired)
                        {
                            // Marshal the call to the thread that created the target and then return.
                            synch.Invoke(d, new object[] { this, e });
                        }
                        else
                        {
                            // The target does not implement ISynchronizeInvoke, or it's not required.
                            // So just call it.
                            d(this, e);
                        }
                    }
                    catch (Exception x)
                    {
                        Log(x.Message, PriorityEnumeration.ERROR);
                    }
                    if (e.Cancel)
                        break;
                }
            }
        }

        /// <summary>
        /// Add the collection of leaf objects to a basic collection object.
        /// </summary>
        /// <param name="baseKey">The base key to build upon as the recursion decends into the tree structure.</param>
        /// <param name="collection">The collection to populate.</param>
        public void ToCollection(string baseKey, IDictionary collection)
        {
            if (IsLeafNode)
            {
                collection.Add(baseKey, _Data == null ? "" : _Data.ToString());
            }
            else
            {
                foreach (string key in _ChildNodes.Keys)
                {
                    _ChildNodes[key].ToCollection(baseKey + (string.IsNullOrEmpty(baseKey) ? "" : ".") + key, collection);
                }
            }
        }

        public SortedList<string, eDataNode> ChildNodes
        {
            get { return _ChildNodes; }
            set { _ChildNodes = value; }
        }

        public bool IsLeafNode
        {
            get { return _IsLeafNode; }
            set { _IsLeafNode = value; }
        }

        protected List<string> LockCollection
        {
            get { return _LockCollection; }
        }

        /// <summary>
        /// Gets / sets the unique id.
        /// </summary>
        public System.Guid Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Gets / sets the data for this node.
        /// </summary>
        public object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this node has lock associated with it.
        /// </summary>
        public bool IsLocked
        {
            get { return _LockCollection.Count > 0; }
        }

        /// <summary>
        /// Default constructor, sets the data to null.
        /// </summary>
        public eDataNode()
        {
        }

        /// <summary>
        /// Constructor to allow setting the data at the given path in the constructor.
        /// </summary>
        /// <param name="context">Path to set the data at.</param>
        /// <param name="data">Data to set.</param>
        public eDataNode(eDataContext context, object data)
        {
            SetData(context, data);
        }

        /// <summary>
        /// Constructor to allow setting the data (but no path) in the constructor.
        /// </summary>
        /// <param name="data">Data to set.</param>
        public eDataNode(object data)
        {
            SetData(data);
        }

        #region Management Methods

        public void HookupChildEvents()
        {
            foreach (eDataNode node in _ChildNodes.Values)
            {
                node.HookupChildEvents();
                HookUpHandler(node);
            }
        }

        /// <summary>
        /// Locks this node and all child nodes.
        /// </summary>
        /// <param name="context">Path to traverse.</param>
        /// <param name="lockId">Proposed lock id.</param>
        public void Lock(eDataContext context, string lockId)
        {
            if (context == null || context.Count == 0)
            {
                if (!_LockCollection.Contains(lockId))
                {
                    _LockCollection.Add(lockId);
                }
                foreach (eDataNode node in _ChildNodes.Values)
                {
                    node.Lock(context, lockId);
                }
                OnLockChanged(new DataChangingEventArgs(new eDataContext(), _LockCollection, _LockCollection));
            }
            else
            {
                string firstKey = context.GetFirstKey();
                if (_ChildNodes.ContainsKey(firstKey))
                {
                    _ChildNodes[firstKey].Lock(firstKey - context, lockId);
                }
            }
        }

        /// <summary>
        /// Unlocks the node and all child nodes.
        /// </summary>
        /// <param name="context">Path to traverse.</param>
        /// <param name="lockId">Lock id to unlock.</param>
        public void Unlock(eDataContext context, string lockId)
        {
            if (context == null || context.Count == 0)
            {
                if (_LockCollection.Contains(lockId))
                {
                    _LockCollection.Remove(lockId);
                }
                foreach (eDataNode node in _ChildNodes.Values)
                {
                    node.Unlock(context, lockId);
                }
                OnLockChanged(new DataChangingEventArgs(new eDataContext(), _LockCollection, _LockCollection));
            }
            else
            {
                string firstKey = context.GetFirstKey();
                if (_ChildNodes.ContainsKey(firstKey))
                {
                    _ChildNodes[firstKey].Unlock(firstKey - context, lockId);
                }
            }
        }

        public bool SetData(object data)
        {
            bool response = false;
            if (!IsLocked)
            {
                if (_Data != data)
                {
                    DataChangingEventArgs args = new DataChangingEventArgs(new eDataContext(), _Data, data);
                    OnDataChanging(args);
                    if (!args.Cancel)
                    {
                        _IsLeafNode = true;
                        _Data = data;
                        OnDataChanged(args);
                        response = true;
                    }
                }
            }
            else
            {
                Log("This data is locked.", PriorityEnumeration.WARN);
            }
            return response;
        }

        public bool SetData(eDataContext context, object data)
        {
            bool result = false;
            //this check looks redundant, but we need to check up the tree too.
            if (!IsLocked)
            {
                if (data is eDataNode)
                {
                    //This is not actually a fair thing to do - maybe eData is not an object, but we cant change the object
                    //or all the dependant stuff like binding would break.
                    result = Set(context, (eDataNode)data);
                }
                else
                {
                    if (context == null || context.Count == 0)
                    {
                        result = SetData(data);
                    }
                    else
                    {
                        string firstKey = context.GetFirstKey();
                        eDataContext newContext = firstKey - context;
                        if (_ChildNodes.ContainsKey(firstKey))
                        {
                            if (newContext.Count == 0 && !_ChildNodes[firstKey].IsLeafNode)
                            {
                                Add(firstKey, new eDataNode());
                            }
                            result = _ChildNodes[firstKey].SetData(newContext, data);
                        }
                        else
                        {
                            //child node needs to be created
                            Add(firstKey, new eDataNode());
                            result = _ChildNodes[firstKey].SetData(newContext, data);
                        }
                    }
                }
            }
            else
            {
                Log("This data is locked.", PriorityEnumeration.WARN);
            }
            return result;
        }

        public bool Set(eDataContext context, eDataNode node)
        {
            bool result = false;
            if (context == null || context.Count == 0)
            {
                Log("Context is empty while trying to set a node", PriorityEnumeration.WARN);
            }
            else
            {
                string firstKey = context.GetFirstKey();
                eDataContext newContext = firstKey - context;
                if (newContext.Count == 0)
                {
                    eDataNode existingNode = null;
                    if (_ChildNodes.ContainsKey(firstKey))
                    {
                        existingNode = _ChildNodes[firstKey];
                    }
                    DataChangingEventArgs args = new DataChangingEventArgs(context, existingNode, node);
                    OnDataChanging(args);
                    if (args.Cancel)
                    { //we don't handle the cancel afterwards.
                        result = false;
                    }
                    else
                    {
                        Add(firstKey, node);
                        result = true;
                    }
                }
                else
                {
                    if (!_ChildNodes.ContainsKey(firstKey))
                    {
                        Add(firstKey, new eDataNode(newContext, null));
                    }
                    result = _ChildNodes[firstKey].Set(newContext, node);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the child node specified by the path.
        /// </summary>
        /// <param name="context">Path to resolve.</param>
        /// <returns>Node at end of path.</returns>
        public eDataNode Get(eDataContext context)
        {
            eDataNode result = null;
            if (context == null || context.Count == 0)
            {
                result = this;
            }
            else if (_IsLeafNode && context.Count > 0 && _Data != null)
            {
                Log("Leaf node encountered unexpectedly", PriorityEnumeration.WARN);
                result = null;
            }
            else
            {
                string firstKey = context.GetFirstKey();
                if (!_ChildNodes.ContainsKey(firstKey))
                {
                    result = null;
                }
                else
                {
                    result = _ChildNodes[firstKey].Get(firstKey - context);
                }
            }
            return result;
        }

        public void Add(string key, eDataNode childNode)
        {
            _IsLeafNode = false;
            Remove(key);
            UnhookHandler(childNode);
            _ChildNodes.Add(key, childNode);
            HookUpHandler(childNode);
            OnDataChanged(new DataChangingEventArgs(new eDataContext(key), _ChildNodes[key], _ChildNodes[key]));
        }

        public void Remove(string key)
        {
            if (_ChildNodes.ContainsKey(key))
            {
                OnDataChanged(new DataChangingEventArgs(new eDataContext(key), _ChildNodes[key], null));
                UnhookHandler(_ChildNodes[key]);
                _ChildNodes.Remove(key);
            }
        }
        #endregion

        #region Event Hookup Members

        public override void HookUpHandler(IPririviaBase o)
        {
            eDataNode node = o as eDataNode;
            if (node != null)
            {
                node.DataChanged -= new DataChangingEventHandler(HandleDataChanged);
                node.DataChanging -= new DataChangingEventHandler(HandleDataChanging);
                node.LockChanged -= new DataChangingEventHandler(HandleLockChanged);
                node.RequestNode -= new RequestNodeEventHandler(HandleRequestNode);

                node.DataChanged += new DataChangingEventHandler(HandleDataChanged);
                node.DataChanging += new DataChangingEventHandler(HandleDataChanging);
                node.LockChanged += new DataChangingEventHandler(HandleLockChanged);
                node.RequestNode += new RequestNodeEventHandler(HandleRequestNode);
            }
            base.HookUpHandler(o);
        }

        public override void UnhookHandler(IPririviaBase o)
        {
            eDataNode node = o as eDataNode;
            if (node != null)
            {
                node.DataChanged -= new DataChangingEventHandler(HandleDataChanged);
                node.DataChanging -= new DataChangingEventHandler(HandleDataChanging);
                node.LockChanged -= new DataChangingEventHandler(HandleLockChanged);
                node.RequestNode -= new RequestNodeEventHandler(HandleRequestNode);
            }
            base.UnhookHandler(o);
        }

        #endregion

        #region IXmlSerializable Members


        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            if (reader.Read())
            {
                LoadXml(reader);
            }
        }

        public virtual void LoadXml(XmlReader reader)
        {
            string version = "";

            do
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "eDataNode" && !reader.IsEmptyElement)
                {
                    version = reader.GetAttribute("Version");
                }
                if (reader.IsEmptyElement || reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == "eDataNode")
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
            } while (reader.Read());
        }

        public virtual void ReadXml10(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element && (!reader.IsEmptyElement || reader.LocalName == "eDataNode"))
            {
                switch (reader.LocalName)
                {
                    case "eDataNode":
                        _Id = new Guid(reader.GetAttribute("Id"));
                        _IsLeafNode = Convert.ToBoolean(reader.GetAttribute("IsLeafNode"));
                        break;
                    case "Lock":
                        string lockId = reader.ReadString();
                        if (!_LockCollection.Contains(lockId))
                            _LockCollection.Add(lockId);
                        return;
                    case "ChildNode":
                        string key = reader.GetAttribute("Key");
                        while (reader.Read())
                        {
                            if (reader.LocalName == "eDataNode")
                                break;
                        }
                        string id = reader.GetAttribute("Id");
                        Guid nodeId = new Guid(id);
                        RequestNodeEventArgs args = new RequestNodeEventArgs(nodeId, new eDataNode());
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
                        Set(new eDataContext(key), node);
                        break;
                    case "Data":
                        string type = reader.GetAttribute("Type");
                        Type dataType = Type.GetType(type);
                        XmlSerializer valueSerializer = new XmlSerializer(dataType);
                        reader.Read();
                        _Data = valueSerializer.Deserialize(reader);
                        break;
                    default:
                        break;
                }
            }
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("eDataNode");
            writer.WriteAttributeString("Version", "1.0");
            writer.WriteAttributeString("Id", _Id.ToString());
            writer.WriteAttributeString("IsLeafNode", _IsLeafNode.ToString());
            // Write Lock collection
            for (int x = 0; x < _LockCollection.Count; x++)
            {
                writer.WriteElementString("Lock", _LockCollection[x]);
            }
            if (_IsLeafNode)
            {
                // Now we don't write out null data values
                if (_Data != null)
                {
                    writer.WriteStartElement("Data");
                    // Assembly-qualified, so Type.GetType finds a type of any assembly on load.
                    writer.WriteAttributeString("Type", _Data.GetType().AssemblyQualifiedName);
                    XmlSerializer valueSerializer = new XmlSerializer(_Data.GetType());
                    valueSerializer.Serialize(writer, _Data);
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Write child nodes
                for (int x = 0; x < _ChildNodes.Count; x++)
                {
                    writer.WriteStartElement("ChildNode");
                    writer.WriteAttributeString("Key", _ChildNodes.Keys[x]);
                    _ChildNodes.Values[x].WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion

    }

}
