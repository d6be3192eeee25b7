using System;
using System.Collections;
using Pririvia.Framework;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Base of the eApp business objects: an id of its own, and the change events that climb from
	/// a person or money object through its form data, form and sale. A proposed change is first
	/// offered through MayObjectChange, where any listener may cancel it; a change made is told
	/// through ObjectChanged.
	/// </summary>
	[Serializable]
	public class EappBase : PririviaBase, IEappBusinessObject
	{
		[Pririvia.Framework.Delegate]
		[field: NonSerialized]
		public event ObjectChangedHandler ObjectChanged;

		[Pririvia.Framework.Delegate]
		[field: NonSerialized]
		public event MayObjectChangeHandler MayObjectChange;

		/// <summary>
		/// Tells the controls bound to IsLocked that a form locked or unlocked this object.
		/// </summary>
		[Pririvia.Framework.Delegate]
		[field: NonSerialized]
		public event EventHandler IsLockedChanged;

		private string _ObjectID = Guid.NewGuid().ToString();
		private ArrayList _LockedBy = new ArrayList();

		public string ObjectID
		{
			get { return _ObjectID; }
			set { _ObjectID = value; }
		}

		/// <summary>
		/// Locked while any form that holds this object has locked it.
		/// </summary>
		public bool IsLocked
		{
			get { return _LockedBy != null && _LockedBy.Count > 0; }
		}

		public virtual void Lock(String formId)
		{
			if (_LockedBy == null) _LockedBy = new ArrayList();
			if (!_LockedBy.Contains(formId)) _LockedBy.Add(formId);
			if (IsLockedChanged != null) IsLockedChanged(this, EventArgs.Empty);
		}

		public virtual void Unlock(String formId)
		{
			if (_LockedBy != null) _LockedBy.Remove(formId);
			if (IsLockedChanged != null) IsLockedChanged(this, EventArgs.Empty);
		}

		public virtual string GetHelpText(string property)
		{
			return string.Empty;
		}

		/// <summary>
		/// Offers the change to this object's own check and so to every listener above it; false
		/// when one of them cancelled it.
		/// </summary>
		protected bool IsAllowedToChange(string name, object oldValue, object newValue, string description)
		{
			MayObjectChangeArgs e = new MayObjectChangeArgs(name, oldValue, newValue, description);
			Handle_MayObjectChange(this, e);
			return !e.Cancel;
		}

		protected virtual void OnObjectChanged(ObjectChangedArgs e)
		{
			if (ObjectChanged != null) ObjectChanged(this, e);
		}

		protected virtual void Handle_MayObjectChange(object sender, MayObjectChangeArgs e)
		{
			if (MayObjectChange != null) MayObjectChange(sender, e);
		}

		protected virtual void Handle_ObjectChanged(object sender, ObjectChangedArgs e)
		{
			if (ObjectChanged != null) ObjectChanged(sender, e);
		}

		/// <summary>
		/// A child eApp object also passes its change events up to this one.
		/// </summary>
		public override void HookUpHandler(IPririviaBase o)
		{
			base.HookUpHandler(o);
			EappBase child = o as EappBase;
			if (child != null)
			{
				child.ObjectChanged -= new ObjectChangedHandler(Handle_ObjectChanged);
				child.ObjectChanged += new ObjectChangedHandler(Handle_ObjectChanged);
				child.MayObjectChange -= new MayObjectChangeHandler(Handle_MayObjectChange);
				child.MayObjectChange += new MayObjectChangeHandler(Handle_MayObjectChange);
			}
		}

		public override void UnhookHandler(IPririviaBase o)
		{
			base.UnhookHandler(o);
			EappBase child = o as EappBase;
			if (child != null)
			{
				child.ObjectChanged -= new ObjectChangedHandler(Handle_ObjectChanged);
				child.MayObjectChange -= new MayObjectChangeHandler(Handle_MayObjectChange);
			}
		}
	}
}
