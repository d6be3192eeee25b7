/*
 * Holds one object under a string key and passes its change notifications on. Assigning ObjectHeld
 * first lets MayObjectChange subscribers veto the change. It then moves the forwarding hookup from
 * the old object to the new one and raises ObjectChanged with this container as sender. When the
 * held object is an EappBase, its own ObjectChanged and MayObjectChange events reach this
 * container's subscribers with the original sender kept.
 */
using Pririvia.Framework;

namespace Pririvia.Eapp.BusinessObjects
{
    public class ObjectContainer
    {
        private object _Object = null;
        private string _Key;

        [Delegate]
        public event ObjectChangedHandler ObjectChanged;

        [Delegate]
        public event MayObjectChangeHandler MayObjectChange;

        public object ObjectHeld
        {
            get
            {
                return this._Object;
            }
            set
            {
                // A veto drops the assignment silently: the old object stays, and no event or
                // exception reports the refusal.
                if (!this.IsAllowedToChange(value))
                    return;
                // Unhook before replacing, so the old object no longer reaches this container's
                // subscribers.
                this.UnWireEvents();
                this._Object = value;
                this.WireUpEvents();
                this.OnObjectChanged();
            }
        }

        public string Key
        {
            get
            {
                return this._Key;
            }
            set
            {
                this._Key = value;
            }
        }

        protected bool IsAllowedToChange(object newValue)
        {
            // Every subscriber gets the same args object, so Cancel is read only after all of them
            // have run.
            MayObjectChangeArgs e = new MayObjectChangeArgs(this._Key, this._Object, newValue, this._Key);
            if (this.MayObjectChange != null)
                this.MayObjectChange(this, e);
            return !e.Cancel;
        }

        public ObjectContainer(object o, string key)
        {
            // Unlike the setter, construction neither asks for a veto nor raises ObjectChanged.
            this._Object = o;
            this.WireUpEvents();
            this._Key = key;
        }

        public void UnWireEvents()
        {
            if (!(this._Object is EappBase eappBase))
                return;
            eappBase.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
            eappBase.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
        }

        public void WireUpEvents()
        {
            if (!(this._Object is EappBase eappBase))
                return;
            // Removing first keeps a repeated call from adding a second subscription, because
            // removing a handler that is not attached does nothing.
            eappBase.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
            eappBase.ObjectChanged += new ObjectChangedHandler(this.Handle_ObjectChanged);
            eappBase.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
            eappBase.MayObjectChange += new MayObjectChangeHandler(this.Handle_MayObjectChange);
        }

        private void Handle_MayObjectChange(object sender, MayObjectChangeArgs e)
        {
            if (this.MayObjectChange == null)
                return;
            // The sender stays the held object, so a handler can tell a change inside it from a
            // replacement, which reports the container as sender.
            this.MayObjectChange(sender, e);
        }

        private void Handle_ObjectChanged(object sender, ObjectChangedArgs e)
        {
            if (this.ObjectChanged == null)
                return;
            this.ObjectChanged(sender, e);
        }

        protected void OnObjectChanged()
        {
            if (this.ObjectChanged == null)
                return;
            this.ObjectChanged(this, new ObjectChangedArgs(this._Object, this._Key));
        }
    }
}
