/*
 * Event-argument types passed between eapp forms and their hosts: before and after an object
 * changes, when forms are created, added, removed or discarded, and when a host window is looked
 * for. Most are plain holders of fields. Handlers can write back through the settable members,
 * such as Cancel, AllowChange, Form or DisplayWindow, for whoever raised the event to read.
 */
using System;
using eAppExternalLib;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
	#region MayObjectChangedArgs
	/// <summary>
	/// Summary description for MayObjectChangedArgs.
	/// </summary>
	public class MayObjectChangeArgs : EventArgs
	{
		/// <summary>
		/// Cancel and HasBeenHandled both start false, so a handler has to set them to veto or
		/// claim the change.
		/// </summary>
		private bool _Cancel =false;
		private bool _HasBeenHandled = false;
		private object _OldValue;		
		private object _NewValue;
		private string _Description;
		private string _Name;
		public bool HasBeenHandled
		{
			get{ return _HasBeenHandled;}
			set{ _HasBeenHandled = value;}
		}

		public string Name
		{
			get{ return _Name;}
			set{ _Name = value;}
		}
		public object OldValue
		{
			get{ return _OldValue;}
			set{ _OldValue = value;}
		}
		public object NewValue
		{
			get{ return _NewValue;}
			set{ _NewValue = value;}
		}
		public bool Cancel
		{
			get{ return _Cancel;}
			set{ _Cancel = value;}
		}
		public string Description
		{
			get{ return _Description;}
			set{ _Description = value;}
		}

		/// <summary>
		/// Copies the four values as given, with no checks for null.
		/// </summary>
		public MayObjectChangeArgs(string name, object oldValue, object newValue, string description)
		{
			_Name = name;
			_OldValue = oldValue;
			_NewValue = newValue;
			_Description = description;
		}
	}
	#endregion
	#region ObjectChangedArgs
	public class ObjectChangedArgs : EventArgs
	{
		private object _ObjectChanged;
		private string _Description;

		/// <summary>
		/// The parameterless constructor leaves both members null until they are assigned.
		/// </summary>
		public ObjectChangedArgs()
		{}

		public ObjectChangedArgs(object obj, string description)
		{
			_ObjectChanged = obj;
			_Description = description;
		}

		public string Description
		{
			get{ return _Description;}
			set{ _Description = value;}
		}

		public object ObjectChanged
		{
			get{ return _ObjectChanged;}
			set{ _ObjectChanged = value;}
		}
	}
	#endregion
	#region ChangingEventArgs
	public class ChangingEventArgs : EventArgs
	{
		/// <summary>
		/// Starts true, so the change reads as allowed unless a handler sets it to false.
		/// </summary>
		public bool AllowChange =true;

		public ChangingEventArgs()
		{}
	}
	#endregion
	#region FormAddedEventArgs
	public class FormAddedEventArgs : EventArgs
	{
		public EappForm EappForm;

		public FormAddedEventArgs(EappForm EappForm)
		{
			this.EappForm = EappForm;
		}
	}

	#endregion
	#region FormDiscardEventArgs
	/// <summary>
	/// Used with the FormDiscard event
	/// </summary>
	public class FormDiscardEventArgs : EventArgs
	{
		/// <summary>
		/// Only GroupId and ControlName are set by the constructor; TriggeringFormId and Form stay
		/// null until assigned.
		/// </summary>
		public string GroupId;
		public string TriggeringFormId;
		public string ControlName;
		public EappForm Form;

		/// <param name="GroupId"></param>
		public FormDiscardEventArgs(string GroupId, string controlName)
		{
			this.GroupId =GroupId;
			this.ControlName = controlName;
		}
	}
	#endregion
	#region FormRemovedEventArgs
	public class FormRemovedEventArgs : EventArgs
	{
		public EappForm EappForm;

		public FormRemovedEventArgs(EappForm EappForm)
		{
			this.EappForm = EappForm;
		}
	}
	#endregion
	#region CreateFormEventArg
	/// <summary>
	/// Used for the CreateForm event
	/// </summary>
	public class CreateFormEventArgs : EventArgs
	{
		/// <summary>
		/// Every constructor sets FormGroupID, FormData and IsAdding. SelectionCriteria and the
		/// triggering form id and control name are filled only by the overloads that take them, and
		/// Form is never set by a constructor.
		/// </summary>
		public string FormGroupID;
		public EappFormData FormData;
		public bool IsAdding;
		public string SelectionCriteria;
		public string TriggeringFormId;
		public string TriggeringControlName;
		public EappForm Form;

		public CreateFormEventArgs(string FormGroupID,
			EappFormData FormData,
			bool isAdding)
		{
			this.FormGroupID = FormGroupID;
			this.FormData = FormData;
			IsAdding = isAdding;
		}

		public CreateFormEventArgs(string FormGroupID,
			EappFormData FormData,
			bool isAdding,
			string Criteria)
		{
			this.FormGroupID = FormGroupID;
			this.FormData = FormData;
			IsAdding = isAdding;
			SelectionCriteria = Criteria;
		}

		public CreateFormEventArgs(string FormGroupID,
			EappFormData FormData,
			bool isAdding,
			string triggeringFormId,
			string triggeringControlName)
		{
			this.FormGroupID = FormGroupID;
			this.FormData = FormData;
			IsAdding = isAdding;
			this.TriggeringFormId = triggeringFormId;
			this.TriggeringControlName = triggeringControlName;
		}

		public CreateFormEventArgs(string FormGroupID,
			EappFormData FormData,
			bool isAdding,
			string Criteria,
			string triggeringFormId,
			string triggeringControlName)
		{
			this.FormGroupID = FormGroupID;
			this.FormData = FormData;
			IsAdding = isAdding;
			SelectionCriteria = Criteria;
			this.TriggeringFormId = triggeringFormId;
			this.TriggeringControlName = triggeringControlName;
		}
	}
	#endregion
	#region FindWindowEventArgs
	public class FindWindowEventArgs : EventArgs
	{
		/// <summary>
		/// Starts null; a handler puts the window to use here.
		/// </summary>
		public System.Windows.Forms.Form DisplayWindow = null;

		public FindWindowEventArgs()
		{}
	}
	#endregion
}
