/*
 * Represents one e-application form: its data, its parent and child forms, per-section enable
 * counts, its status, and the trigger links that decide when a child form should be dropped.
 * OnFormGenerated raises FormGenerated. When the request is adding a form and a handler supplies
 * the form, it also records on that form which form and control triggered it. SetDiscardFlag
 * removes those trigger records from matching children and marks a child for discard once this
 * form has no triggers left on it. FormCleanUp then raises FormGenerated with adding set to false
 * for each marked child. A Locked or Signed status makes the form veto changes to its data.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Pririvia.Framework;
using Pririvia.Eapp.Pdf;
using Pririvia.Framework.Logging;
using System.Diagnostics;
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormGeneratedEventHandler( object sender, CreateFormEventArgs e);
	public class EappForm : EappBase
	{
	 	public enum EappFormCreator
		{
			Electronic,
			Manual
		}
		[Pririvia.Framework.Delegate]
		public event FormGeneratedEventHandler FormGenerated;
		[Pririvia.Framework.Delegate]
		public event ObjectChangedHandler FormChanged;
		[Pririvia.Framework.Delegate]
		public event EventHandler FormStatusChanged;

		/// <summary>
		/// Forms linked under this form. SetDiscardFlag and FormCleanUp walk this list;
		/// AddChildForm keeps entries unique.
		/// </summary>
		private ArrayList _ChildFormCollection = new ArrayList();
		public ArrayList ChildFormCollection
		{
			get
			{
				return _ChildFormCollection;
			}
		}

		private ArrayList _ParentFormCollection = new ArrayList();
		public ArrayList ParentFormCollection
		{
			get
			{
				return _ParentFormCollection;
			}
		}

		/// <summary>
		/// The setter unhooks the old data object before replacing it and hooks up the new one;
		/// null is allowed and leaves nothing hooked.
		/// </summary>
		private EappFormData _FormData = new EappFormData();
		public EappFormData FormData
		{
			get
			{
				return _FormData;
			}
			set
			{
				if ( _FormData != null )
				{
					UnhookHandler( _FormData );
				}
				_FormData = value;
				if ( _FormData != null )
				{
					HookUpHandler( _FormData );
				}
			}
		}
        private EappFormData _CriteriaData = new EappFormData();
		public EappFormData CriteriaData
		{
			get
			{
                return _CriteriaData;
            }
            set
            {
                // Assigning criteria rebuilds the form data from it by writing the field directly.
                // The FormData setter's unhook and hook-up steps therefore do not run here;
                // WireUpEvents can attach handlers afterwards. A null value leaves the existing
                // form data in place.
                _CriteriaData = value;
                if ( _CriteriaData != null )
                {
                    _FormData = new EappFormData( _CriteriaData );
                }
            }
		}
		private string _FormName;
		public string FormName
		{
			get
			{
				return _FormName;
			}
			set
			{
				_FormName = value;
			}
		}
        private FormInformationData _FormInfo; 
		public FormInformationData FormInfo
		{
			get
			{
				return _FormInfo;
			}
			set
			{
				// Setting the info also renames the form to its ClassName; a null value keeps the
				// previous name.
				_FormInfo = value;
				if ( _FormInfo != null )
					_FormName = _FormInfo.ClassName;
			}
		}
		private EappFormCreator _HowCreated;
		public EappFormCreator HowCreated
		{
			get
			{
				return _HowCreated;
			}
			set
			{
				_HowCreated = value;
			}

		}
		private byte[] _Image;
		public byte[] Image
		{
			get
			{
				return _Image;
			}
			set
			{
				_Image = value;
			}
		}
		/// <summary>
		/// Starts true, so a child form that is never cleared is processed by its parent's
		/// FormCleanUp. FormCleanUp resets it to false after raising the event.
		/// </summary>
		private bool _Discard = true;
		public bool Discard
		{
			get
			{
				return _Discard;
			}
			set
			{
				_Discard = value;
			}
		}
		/// <summary>
		/// TriggerObject entries, each a pair of a triggering form id and a control name, recorded
		/// by AddFormReference. Parent forms read and prune this list in SetDiscardFlag.
		/// </summary>
		private ArrayList _FormReferences = new ArrayList();
		private ArrayList _AutoCompleteCollection = new ArrayList();
		public ArrayList AutoCompleteCollection
		{
			get
			{
				return _AutoCompleteCollection;
			}
			set
			{
				_AutoCompleteCollection = value;
			}
		}

		private ArrayList _BoundAutoCompleteCollection = new ArrayList();
		public ArrayList BoundAutoCompleteCollection
		{
			get
			{
				return _BoundAutoCompleteCollection;
			}
			set
			{
				_BoundAutoCompleteCollection = value;
			}
		}
        /// <summary>
        /// Maps a section name to an enable count stored as a string. EnableSection and
        /// DisableSection keep a name present only while its count is at least one.
        /// </summary>
        private SortedList _SectionList = new SortedList();
        public SortedList SectionList
        {
            get
            {
                return _SectionList;
            }
            set
            {
                _SectionList = value;
            }
        }

        private SignatureEmailAddress _SignatureEmailAddress = new SignatureEmailAddress();
        public SignatureEmailAddress SignatureEmailAddress
        {
            get
            {
                return _SignatureEmailAddress;
            }
            set
            {
                _SignatureEmailAddress = value;
            }
        }

        private FormStatusEnumeration _Status = FormStatusEnumeration.NotViewed;
        public FormStatusEnumeration Status
        {
            get
            {
                return _Status;
            }
            // Raises FormStatusChanged on every assignment, even when the value is unchanged.
            set
            {
                _Status = value;
                OnFormStatusChanged( new EventArgs() );
            }
        }
		#region Constructor
		public EappForm() : base()
		{

		}
		/// <summary>
		/// formInfo must not be null, because its ClassName is read first. The application date
		/// goes into the FormData created by the field initializer.
		/// </summary>
		public EappForm( FormInformationData formInfo, EappFormCreator howCreated, DateTime applicationDate) : base()
		{
			_FormName = formInfo.ClassName;
			_FormInfo = formInfo;
			_HowCreated = howCreated;
			FormData.ApplicationDate = applicationDate;
		}
        /// <summary>
        /// The auto-complete lists are stored as given, through the property setters, so null
        /// replaces the default empty lists.
        /// </summary>
        public EappForm(FormInformationData formInfo, EappFormCreator howCreated, DateTime applicationDate, ArrayList autoComplete, ArrayList boundAutoComplete) : base()
        {
            _FormName = formInfo.ClassName;
            _FormInfo = formInfo;
            _HowCreated = howCreated;
            FormData.ApplicationDate = applicationDate;
            AutoCompleteCollection = autoComplete;
            BoundAutoCompleteCollection = boundAutoComplete;
        }
		#endregion Constructor
		#region Property Get/Set

        public DateTime ApplicationSignatureDate
        {
            get
            {
                return FormData.ApplicationSignatureDate;
            }
        }
        public DateTime ApplicationDate
        {
            get
            {
                return FormData.ApplicationDate;
            }
        }

       

		
		#endregion
		#region Methods
        protected override void Handle_ObjectChanged(object sender, ObjectChangedArgs e)
        {
            base.Handle_ObjectChanged(sender, e);
        }
        /// <summary>
        /// Counts how many times a section has been enabled. For example, an absent "Main" is
        /// stored as "1", and a stored "2" becomes "3". The value is replaced by removing and
        /// re-adding the key. A "Section" change notification follows in both cases.
        /// </summary>
        public void EnableSection(string secName)
        {
            if (SectionList != null)
            {
                if (!string.IsNullOrEmpty(secName) && SectionList.Contains(secName))
                {
                    int sizes = int.Parse(SectionList[secName].ToString());
                    sizes += 1;
                    SectionList.Remove(secName);
                    SectionList.Add(secName, sizes.ToString());
                }
                else
                    SectionList.Add(secName, "1");

                Handle_ObjectChanged(this, new ObjectChangedArgs(SectionList, "Section"));
            }
        }
        /// <summary>
        /// Reverses EnableSection. A stored "2" becomes "1". A stored "1" drops to zero, and the
        /// key stays removed. Names that are not present change nothing and send no notification.
        /// </summary>
        public void DisableSection(string secName)
        {
            if (SectionList != null)
            {
                if (!string.IsNullOrEmpty(secName) && SectionList.Contains(secName))
                {
                    int sizes = int.Parse(SectionList[secName].ToString());
                    sizes -= 1;
                    SectionList.Remove(secName);
                    if (sizes <= 0)
                        sizes = 0;
                    else
                        SectionList.Add(secName, sizes.ToString());
                    Handle_ObjectChanged(this, new ObjectChangedArgs(SectionList, "Section"));
                }
            }
        }
		public void AddParentForm( EappForm parent )
		{
			if ( !ParentFormCollection.Contains( parent ) )
			{
				ParentFormCollection.Add( parent );
			}
		}
		public void AddChildForm( EappForm child )
		{
			if ( !ChildFormCollection.Contains( child ) )
			{
				ChildFormCollection.Add( child );
			}
		}
		public void RemoveParentForm( EappForm parent )
		{
			if ( ParentFormCollection.Contains( parent ) )
			{
				ParentFormCollection.Remove( parent );
			}
		}
		public void RemoveChildForm( EappForm child )
		{
			if ( ChildFormCollection.Contains( child ) )
			{
				ChildFormCollection.Remove( child );
                // Detaching a child also clears its section list. Later EnableSection and
                // DisableSection calls on that child then return without doing anything.
                child.SectionList = null;
			}
		}
		/// <summary>
		/// Clears the image to an empty array and unlocks the data under this form's ObjectID. It
		/// sets the status only when it differs, so FormStatusChanged fires only on a real change.
		/// </summary>
		public void Unlock()
		{
			Image = new byte[0];
			FormData.Unlock( ObjectID );
			if ( Status != FormStatusEnumeration.Normal )
				Status = FormStatusEnumeration.Normal;
		}
		/// <summary>
		/// Two forms match when both FormName and HowCreated are equal. This is an overload, not an
		/// override of object.Equals, so ArrayList.Contains and Remove in this class do not use it.
		/// </summary>
		public bool Equals( EappForm EappForm )
		{
			LogMethod( "EappForm::Equals(1) - Begin" );
			bool retVal = true;
			if ( FormName != EappForm.FormName )
				retVal = false;
			if ( retVal )
				if ( HowCreated != EappForm.HowCreated )
				retVal = false;
			LogMethod( "EappForm::Equals(1) - End" );
			return retVal;
		}
		public void GenerateXML()
		{
			LogMethod( "EappForm::GenerateXML(1) - Begin" );
			// The output file is named after this form's ObjectID inside a fixed directory.
			string xmlFilePath = "C:\\temp\\" + ObjectID.ToString() + ".xml";
			FormData.FormDataStore.GenerateXML( xmlFilePath );
			LogMethod( "EappForm::GenerateXML(1) - End" );
		}
		public void SaveData()
		{
		}
		public void LoadData()
		{
			LogMethod( "EappForm::LoadData(1) - Begin" );
            string trackId = FormData.ApplicationDate.ToString();
            // An empty TrackID in the data store is seeded with this form's ObjectID; an existing
            // value is left alone.
            trackId = FormData.FormDataStore.Get( "Form", "TrackID" ).Value.ToString();
            if ( trackId == "" )
            {
                FormData.FormDataStore.Set( "Form", "TrackID", "", "", ObjectID.ToString() );
            }
			LogMethod( "EappForm::LoadData(1) - End" );
		}
		/// <summary>
		/// For each child in the event's group, this walks its trigger list backwards so RemoveAt
		/// does not skip entries. References from this form with the event's control are removed.
		/// References from this form with other controls are counted, and references from other
		/// forms are ignored. Example: a child holding (this, A) and (this, B) keeps one trigger
		/// after control A, so it is not discarded; after control B it is marked. e.Form ends as
		/// the last child touched.
		/// </summary>
		public void SetDiscardFlag( FormDiscardEventArgs e )
		{
			LogMethod( "EappForm::SetDiscardFlag(1) - Begin" );
			foreach ( EappForm child in ChildFormCollection )
			{
				int triggerCount = 0;
				if (child._FormReferences != null && child.FormInfo.GroupId == e.GroupId )
				{
					for ( int i = child._FormReferences.Count - 1; i >= 0; i-- )
					{
						TriggerObject reference = child._FormReferences[i] as TriggerObject;
						if ( reference != null )
						{
							if ( reference.TriggerFormId == ObjectID )
							{
								if ( reference.TriggerControlName == e.ControlName )
								{
									child._FormReferences.RemoveAt( i );
									e.Form = child;
								}
								else 
								{
									triggerCount++;
								}
							}
						}
					}
					if (triggerCount == 0 ) 
					{
						child.Discard = true;
						e.Form = child;
					}
				}
			}
			LogMethod( "EappForm::SetDiscardFlag(1) - End" );
		}
		/// <summary>
		/// Same pruning and discard rule as the event-args overload, but it reports no form back to
		/// the caller.
		/// </summary>
		public void SetDiscardFlag( string groupId, string controlName )
		{
			LogMethod( "EappForm::SetDiscardFlag(1) - Begin" );
			foreach ( EappForm child in ChildFormCollection )
			{
				int triggerCount = 0;
				if (child._FormReferences != null && child.FormInfo.GroupId == groupId )
				{
					for ( int i = child._FormReferences.Count - 1; i >= 0; i-- )
					{
						TriggerObject reference = child._FormReferences[i] as TriggerObject;
						if ( reference != null )
						{
							if ( reference.TriggerFormId == ObjectID )
							{
								if ( reference.TriggerControlName == controlName )
								{
									child._FormReferences.RemoveAt( i );
								}
								else
								{
									triggerCount++;
								}
							}
						}
					}
					if (triggerCount == 0 ) 
					{
						child.Discard = true;
					}
				}
			}
			LogMethod( "EappForm::SetDiscardFlag(1) - End" );
		}
		public void FormCleanUp()
		{
			LogMethod( "EappForm::FormCleanUp(1) - Begin" );
			// Iterating from the end keeps earlier indexes valid if a FormGenerated handler
			// removes the current child from ChildFormCollection.
			for ( int i = ChildFormCollection.Count - 1; i >= 0; i-- )
			{
				CreateFormEventArgs e = null;
				EappForm child = (EappForm)ChildFormCollection[i];
				if ( child.Discard )
				{
					// The event carries the child's group, criteria data and adding set to false.
					// AdditionalCriteria is passed only when the child's form info has one.
					if ( child.FormInfo.AdditionalCriteria == null )
					{
						e = new CreateFormEventArgs( child.FormInfo.GroupId, child.CriteriaData, false);
					}
					else
					{
						e = new CreateFormEventArgs( child.FormInfo.GroupId, child.CriteriaData, false, child.FormInfo.AdditionalCriteria);
					}			
					OnFormGenerated( e );
					child.Discard = false;
                    System.Diagnostics.Debug.Print("eAppForm.formcleanup() form name: " + child._FormName);
				}
			}
			LogMethod( "EappForm::FormCleanUp(1) - End" );
		}

		public void AddForm( CreateFormEventArgs e )
		{
			OnFormGenerated( e );
		}
		#endregion Method
		#region Events
		#region Event Handlers
		/// <summary>
		/// A Locked or Signed form cancels any proposed change to its data and logs a high-priority
		/// message. Otherwise the base class decides.
		/// </summary>
		protected override void Handle_MayObjectChange( object sender, MayObjectChangeArgs e )
		{
			if ( Status == FormStatusEnumeration.Locked || Status == FormStatusEnumeration.Signed )
			{
				Log( "You may not change this object because a form holding the object is locked or signed.", PriorityEnumeration.High );
        
				e.Cancel = true;
			}
			else
			{
				base.Handle_MayObjectChange( sender, e );
			}
		}
		#endregion
		#region Event Invokers
		public virtual void OnFormChanged( ObjectChangedArgs e )
		{
			if ( FormChanged != null )
				FormChanged( this, e );

		}
		/// <summary>
		/// Handlers run first, so one of them can supply e.Form. Only after that, and only when
		/// adding, is this form's ObjectID recorded on that form together with the triggering
		/// control name.
		/// </summary>
		protected virtual void OnFormGenerated( CreateFormEventArgs e )
		{
			if ( FormGenerated != null )
			{
				FormGenerated( this, e );
			}
			if ( e.IsAdding )
			{
				if ( e.Form != null )
				{
					e.Form.AddFormReference( ObjectID, e.TriggeringControlName );
				}
			}
		}
		protected virtual void OnFormStatusChanged( EventArgs e )
		{
			if ( FormStatusChanged != null  )
			{
				FormStatusChanged( this, e );
			}
		}


		#endregion
		/// <summary>
		/// Detaches this form's handlers from the current data object. This mirrors WireUpEvents.
		/// </summary>
		public void UnWireEvents()
		{
			if ( _FormData != null )
			{
				UnhookHandler( _FormData );
				_FormData.ObjectChanged -= new ObjectChangedHandler( Handle_ObjectChanged );
				_FormData.MayObjectChange -= new MayObjectChangeHandler( Handle_MayObjectChange ); 

			}
		}
		/// <summary>
		/// Each handler is removed before it is added, so calling this more than once leaves one
		/// subscription per event. It then asks the data object to wire its own events.
		/// </summary>
		public void WireUpEvents()
		{
			if ( _FormData != null )
			{
				HookUpHandler( _FormData );
				_FormData.ObjectChanged -= new ObjectChangedHandler( Handle_ObjectChanged );
				_FormData.ObjectChanged += new ObjectChangedHandler( Handle_ObjectChanged );
				_FormData.MayObjectChange -= new MayObjectChangeHandler( Handle_MayObjectChange ); 
				_FormData.MayObjectChange += new MayObjectChangeHandler( Handle_MayObjectChange );
				_FormData.WireUpEvents();
			}
		}
        /// <summary>
        /// Builds the request with this form's ObjectID alongside the triggering control name, then
        /// raises it through OnFormGenerated.
        /// </summary>
        public void GeneratedForm( string formGroupId, EappFormData formData, bool adding, string criteria, string triggeringControlName)
        {
            OnFormGenerated(new CreateFormEventArgs( formGroupId, formData, adding, criteria, this.ObjectID, triggeringControlName));
        }
        public void GeneratedForm(CreateFormEventArgs cfea)
        {
            OnFormGenerated(cfea);
        }
        public void DiscardForm(string groupId, string controlName)
        {
            SetDiscardFlag(groupId, controlName);
        }
        public void CleanUpForm()
        {
            FormCleanUp();
        }

        /// <summary>
        /// Records a (form id, control name) pair once; an identical existing pair is skipped.
        /// Entries that are not TriggerObject are ignored during the search.
        /// </summary>
        public void AddFormReference(string triggeringFormId, string triggeringControlName)
        {
            // Check form references
            bool exists = false;
            if (_FormReferences != null)
            {
                foreach (object obj in _FormReferences)
                {
                    TriggerObject tObj = obj as TriggerObject;
                    if (tObj != null)
                    {
                        if ((tObj.TriggerFormId == triggeringFormId) && (tObj.TriggerControlName == triggeringControlName))
                        {
                            exists = true;
                            break;
                        }
                    }
                }

                if (!exists)
                {
                    _FormReferences.Add(new TriggerObject(triggeringFormId, triggeringControlName));
                }
            }
        }

		#endregion Events
    }

	/// <summary>
	/// Identifies the form and control that caused a form to be generated. Both fields default to
	/// empty strings.
	/// </summary>
	public class TriggerObject
	{
		public string TriggerFormId = "";
		public string TriggerControlName = "";
		public TriggerObject()
		{

		}
		public TriggerObject( string triggerFormId, string triggerControlName )
		{
			TriggerFormId = triggerFormId;
			TriggerControlName = triggerControlName;

		}
	}
}
