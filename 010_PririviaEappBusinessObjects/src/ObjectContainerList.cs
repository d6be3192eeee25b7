/*
 * Keeps ObjectContainer entries by string key and merges their change events into two list-level
 * events. Add, the string indexer's setter and WireUpEvents subscribe the list to each container
 * they store. Remove, Clear and the setter unsubscribe a container before dropping or replacing
 * it, so a discarded container no longer reports through the list. Subscriptions are made
 * remove-then-add, so repeating them never adds a handler twice. Of the storing paths, only Add
 * raises ObjectChanged for the insertion itself.
 */
using System;
using System.Collections.Specialized;

namespace Pririvia.Eapp.BusinessObjects
{
    [Serializable]
    public class ObjectContainerList : NameObjectCollectionBase
    {
        /// <summary>
        /// The event's backing field is left out of serialization, so subscribers are not written
        /// out with the collection and a deserialized copy starts with none.
        /// </summary>
        [Pririvia.Framework.Delegate]
        [field: NonSerialized]
        public event ObjectChangedHandler ObjectChanged;

        [Pririvia.Framework.Delegate]
        [field: NonSerialized]
        public event MayObjectChangeHandler MayObjectChange;

        /// <summary>
        /// Virtual, so a subclass can change what is passed on; the sender given by the container
        /// is kept.
        /// </summary>
        protected virtual void Handle_ObjectChanged(object sender, ObjectChangedArgs e)
        {
            if (this.ObjectChanged == null)
                return;
            this.ObjectChanged(sender, e);
        }

        protected virtual void Handle_MayObjectChange(object sender, MayObjectChangeArgs e)
        {
            if (this.MayObjectChange == null)
                return;
            this.MayObjectChange(sender, e);
        }

        public void WireUpEvents()
        {
            // The cast expects each stored value to be an ObjectContainer, and a null entry is
            // skipped.
            foreach (ObjectContainer container in this.BaseGetAllValues())
            {
                if (container == null)
                    continue;
                container.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                container.ObjectChanged += new ObjectChangedHandler(this.Handle_ObjectChanged);
                container.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
                container.MayObjectChange += new MayObjectChangeHandler(this.Handle_MayObjectChange);
                // Also re-hooks each container to the EappBase it holds, so the whole forwarding
                // chain is restored in one call.
                container.WireUpEvents();
            }
        }

        public ObjectContainer this[int index]
        {
            get
            {
                return (ObjectContainer)this.BaseGet(index);
            }
        }

        public ObjectContainer this[string key]
        {
            get
            {
                return (ObjectContainer)this.BaseGet(key);
            }
            set
            {
                if (this.BaseGet(key) is ObjectContainer container)
                {
                    container.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                    container.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
                }
                // When the key is new, BaseSet adds the entry and bypasses the duplicate check in
                // Add; no ObjectChanged is raised whether the entry is added or replaced.
                this.BaseSet(key, value);
                if (value == null)
                    return;
                value.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                value.ObjectChanged += new ObjectChangedHandler(this.Handle_ObjectChanged);
                value.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
                value.MayObjectChange += new MayObjectChangeHandler(this.Handle_MayObjectChange);
            }
        }

        public string[] AllKeys
        {
            get
            {
                return this.BaseGetAllKeys();
            }
        }

        public Array AllValues
        {
            get
            {
                return this.BaseGetAllValues();
            }
        }

        public string[] AllStringValues
        {
            get
            {
                // Null entries become null strings instead of causing an exception.
                return Array.ConvertAll(this.BaseGetAllValues(), value => value == null ? null : value.ToString());
            }
        }

        public bool HasKeys
        {
            get
            {
                return this.BaseHasKeys();
            }
        }

        public bool ContainsKey(string key)
        {
            bool found = false;
            // A linear scan using string ==, which is ordinal and case-sensitive, so n keys take
            // up to n comparisons.
            foreach (string existingKey in this.BaseGetAllKeys())
            {
                if (key == existingKey)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public void Add(ObjectContainer value)
        {
            // The container's own Key becomes the list key, and a null value throws
            // NullReferenceException here.
            this.Add(value.Key, value);
        }

        public void Add(string key, ObjectContainer value)
        {
            // A key that is already present is ignored silently, and the existing container stays
            // in place.
            if (this.ContainsKey(key))
                return;
            this.BaseAdd(key, value);
            // A null container is stored but gets no subscription and raises no event.
            if (value == null)
                return;
            value.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
            value.ObjectChanged += new ObjectChangedHandler(this.Handle_ObjectChanged);
            value.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
            value.MayObjectChange += new MayObjectChangeHandler(this.Handle_MayObjectChange);
            // Reports the insertion to the list's own subscribers, with the list as sender.
            this.Handle_ObjectChanged(this, new ObjectChangedArgs(value.ObjectHeld, value.Key));
        }

        public void Remove(string key)
        {
            if (this.BaseGet(key) is ObjectContainer container)
            {
                container.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                container.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
            }
            // An unknown key leaves the collection unchanged, and removal raises no ObjectChanged.
            this.BaseRemove(key);
        }

        public void Remove(int index)
        {
            if (this.BaseGet(index) is ObjectContainer container)
            {
                container.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                container.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
            }
            this.BaseRemoveAt(index);
        }

        public void Clear()
        {
            foreach (ObjectContainer container in this.BaseGetAllValues())
            {
                if (container == null)
                    continue;
                container.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
                container.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
            }
            // Handlers are detached before the entries are dropped, because afterwards the
            // containers can no longer be reached from here.
            this.BaseClear();
        }
    }
}
