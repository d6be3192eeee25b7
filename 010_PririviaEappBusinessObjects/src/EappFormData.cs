/*
 * Holds the state of one application form: coverages, people, addresses, the Money object and the
 * agent sit in a name-keyed sorted object collection, while plain values such as the application
 * date, state and language sit in a section-and-key data store. Typed properties read through
 * GetObject and write through SetObject, which moves change handlers from the old value to the new
 * one and drops a slot that is set to null. Changes routed through the three-argument SetObject
 * must pass IsAllowedToChange and are then applied by Handle_ObjectChanged, which rebuilds the
 * affected coverages from fresh criteria built from the current people, bill type, state and date.
 * Handle_MayObjectChange words the warning text for pending changes or cancels a duplicate person.
 * The remaining members answer coverage questions, total CWA amounts per disposition code, set
 * disclosure flags and copy coverage summaries into the data store.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Pririvia.Business;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Eapp.Pdf;
using Newtonsoft.Json;

namespace Pririvia.Eapp.BusinessObjects
{
	public class EappFormData : EappBase	
	{

		// 2007-07-31 : Begin
		public DateTime ApplicationSignatureDate 
		{
			get { return _ApplicationSignatureDate; }
			set { _ApplicationSignatureDate = value; }
		}
		/// <summary>
		/// Defaults to DateTime.MinValue until assigned; no other member of this class reads it.
		/// </summary>
		private DateTime _ApplicationSignatureDate = DateTime.MinValue;
		// 2007-07-31 : End

		public SortedList ObjectCollection
		{			
			// Built only when the backing field is null. It seeds the Agent, OwnerAddress,
			// Owner2Address and Money fields under those names, then merges every entry of the
			// private coverage and person lists. SortedList.Add throws on a key that is already
			// present, so those two lists must not share a key with each other or with the four
			// seeded names.
			get
			{
				if (_ObjectCollection == null)
				{
					_ObjectCollection = new SortedList();
					_ObjectCollection.Add("Agent", _Agent);
					_ObjectCollection.Add("OwnerAddress", _OwnerAddress);
					_ObjectCollection.Add("Owner2Address", _Owner2Address);
                    _ObjectCollection.Add("Money", _Money);
                

					foreach (DictionaryEntry de in _ApplicationCoveragesCollection)
						_ObjectCollection.Add(de.Key, de.Value);

					foreach (DictionaryEntry de in _PersonsCollection)
						_ObjectCollection.Add(de.Key, de.Value);

					CheckObjects();
				}
					
				
				
				return _ObjectCollection;
			}
		}

        public ArrayList ApplicationCoveragesCollection
        {
            get
            {
                // Builds a new list on every read, holding only the coverages that are present, in
                // a fixed order: base life, spouse life, child life slots 1 to 9, accident,
                // hospital, critical illness, cancer, then the second cancer plan. Changing the
                // returned list does not change the form, and this order decides which coverage
                // GetApplicationCoveragesDispositionCode reads.
                ArrayList coverages = new System.Collections.ArrayList();

                AddCoverage(coverages, LifeCoverage);
                AddCoverage(coverages, LifeSpouseCoverage);
                AddCoverage(coverages, LifeChild1Coverage);
                AddCoverage(coverages, LifeChild2Coverage);
                AddCoverage(coverages, LifeChild3Coverage);
                AddCoverage(coverages, LifeChild4Coverage);
                AddCoverage(coverages, LifeChild5Coverage);
                AddCoverage(coverages, LifeChild6Coverage);
                AddCoverage(coverages, LifeChild7Coverage);
                AddCoverage(coverages, LifeChild8Coverage);
                AddCoverage(coverages, LifeChild9Coverage);
                AddCoverage(coverages, AccidentCoverage);
                AddCoverage(coverages, HospitalCoverage);
                AddCoverage(coverages, CriticalIllnessCoverage);
                AddCoverage(coverages, CancerCoverage);
                AddCoverage(coverages, Cancer2Coverage);                

                return coverages;
            }
        }

        private void AddCoverage(ArrayList coverages, ApplicationCoverage coverage)
        {
            if (coverage != null)
                coverages.Add(coverage);
        }
		
		public ObjectContainerList ObjectContainerCollection
		{
			get 
			{
				// Created on first read if missing, and recreated if it was set to null.
				if (_ObjectContainerCollection == null) _ObjectContainerCollection = new ObjectContainerList();
				return _ObjectContainerCollection;
			}
			set { _ObjectContainerCollection = value; }
				
		}

		/// <summary>
		/// Setting any of the life slots stores the value and then raises OnObjectChanged under the
		/// slot's key, so listeners also learn of a direct assignment.
		/// </summary>
		public ApplicationCoverage LifeCoverage
		{
			get { return GetCoverage("Life1Coverage");}
			set 
			{ 
				SetObject("Life1Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Coverage"));
			}
		}

		public ApplicationCoverage LifeSpouseCoverage
		{
			get { return GetCoverage("Life1SpouseCoverage");}
			set 
			{
				SetObject("Life1SpouseCoverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1SpouseCoverage"));
			}
		}

		public ApplicationCoverage LifeChild1Coverage
		{
			get { return GetCoverage("Life1Child1Coverage");}
			set
			{
				SetObject("Life1Child1Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child1Coverage"));
			}
		}

		public ApplicationCoverage LifeChild2Coverage
		{
			get { return GetCoverage("Life1Child2Coverage");}
			set 
			{
				SetObject("Life1Child2Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child2Coverage"));
			}
		}

		public ApplicationCoverage LifeChild3Coverage
		{
			get { return GetCoverage("Life1Child3Coverage");}
			set 
			{
				SetObject("Life1Child3Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child3Coverage"));
			}
		}

		public ApplicationCoverage LifeChild4Coverage
		{
			get { return GetCoverage("Life1Child4Coverage");}
			set 
			{
				SetObject("Life1Child4Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child4Coverage"));
			}
		}

		public ApplicationCoverage LifeChild5Coverage
		{
			get { return GetCoverage("Life1Child5Coverage");}
			set 
			{
				SetObject("Life1Child5Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child5Coverage"));
			}
		}

		public ApplicationCoverage LifeChild6Coverage
		{
			get { return GetCoverage("Life1Child6Coverage");}
			set 
			{
				SetObject("Life1Child6Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child6Coverage"));
			}
		}

		public ApplicationCoverage LifeChild7Coverage
		{
			get { return GetCoverage("Life1Child7Coverage");}
			set 
			{
				SetObject("Life1Child7Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child7Coverage"));
			}
		}

		public ApplicationCoverage LifeChild8Coverage
		{
			get { return GetCoverage("Life1Child8Coverage");}
			set 
			{
				SetObject("Life1Child8Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child8Coverage"));
			}
		}

		public ApplicationCoverage LifeChild9Coverage
		{
			get { return GetCoverage("Life1Child9Coverage");}
			set 
			{
				SetObject("Life1Child9Coverage", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Life1Child9Coverage"));
			}
		}

		/// <summary>
		/// Unlike the life slots, the accident, hospital, cancer, second cancer and critical
		/// illness setters only store the value and raise no change event.
		/// </summary>
		public ApplicationCoverage AccidentCoverage
		{
			get { return GetCoverage("Accident1Coverage");}
			set { SetObject("Accident1Coverage", value); }
		}

		public ApplicationCoverage HospitalCoverage
		{
			get { return GetCoverage("Hospital1Coverage");}
			set { SetObject("Hospital1Coverage", value); }
		}

		public ApplicationCoverage CancerCoverage
		{
			get { return GetCoverage("Cancer1Coverage");}
			set { SetObject("Cancer1Coverage", value); }
		}

		public ApplicationCoverage Cancer2Coverage
		{
			get { return GetCoverage("Cancer2Coverage");}
			set { SetObject("Cancer2Coverage", value); }
		}

		public ApplicationCoverage CriticalIllnessCoverage
		{
			get { return GetCoverage("CriticalIllness1Coverage");}
			set { SetObject("CriticalIllness1Coverage", value);}
		}

		public EappAddress OwnerAddress
		{
			get 
			{
				// A missing or null entry comes back as null; a value of another type under this
				// key makes the cast throw.
				return (EappAddress) GetObject("OwnerAddress");
			}
			set
			{
				SetObject("OwnerAddress", value);
				OnObjectChanged(new ObjectChangedArgs(value, "OwnerAddress"));
			}
		}

		public EappAddress Owner2Address
		{
			get 
			{
				return (EappAddress) GetObject("Owner2Address");
			}
			set
			{
				SetObject("Owner2Address", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Owner2Address"));
			}
		}



		public EappPerson Owner1
		{
			get 
			{
				return GetPerson("Owner1");
			}
			set
			{
				SetObject("Owner1", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Owner1"));
			}
		}


		public EappPerson Owner2
		{
			get 
			{
				return GetPerson("Owner2");
			}
			set
			{
				SetObject("Owner2", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Owner2"));
			}
		}

        public EappAddress PayorAddress 
        {
            get
            {
                // Payor and PayorAddress have no slot of their own here; they read and write
                // through the Money object, so Money must already be set or these accessors throw.
                return Money.PayorAddress;
            }
            set
            {
                Money.PayorAddress = value;
            }
        }

        public EappPerson Payor
        {
            get
            {
                return Money.Payor;
            }
            set
            {
                Money.Payor = value;
            }
        }

		public EappPerson Insured1
		{
			
			get 
			{
				return GetPerson("Insured1");
			}
			set
			{
				SetObject("Insured1", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Insured1"));
			}
		}


		public EappPerson Spouse1
		{
			
			get 
			{
				return GetPerson("Spouse1");
			}
			set
			{
				SetObject("Spouse1", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Spouse1"));
			}
		}


		public EappPerson Child1
		{
			
			get 
			{
				return GetPerson("Child1");
			}
			set
			{
				SetObject("Child1", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child1"));
			}
		}


		public EappPerson Child2
		{
			
			get 
			{
				return GetPerson("Child2");
			}
			set
			{
				SetObject("Child2", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child2"));
			}
		}


		public EappPerson Child3
		{
			
			get 
			{
				return GetPerson("Child3");
			}
			set
			{
				SetObject("Child3", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child3"));
			}
		}


		public EappPerson Child4
		{
			
			get 
			{
				return GetPerson("Child4");
			}
			set
			{
				SetObject("Child4", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child4"));
			}
		}


		public EappPerson Child5
		{
			
			get 
			{
				return GetPerson("Child5");
			}
			set
			{
				SetObject("Child5", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child5"));
			}
		}


		public EappPerson Child6
		{
			
			get 
			{
				return GetPerson("Child6");
			}
			set
			{
				SetObject("Child6", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child6"));
			}
		}


		public EappPerson Child7
		{
			
			get 
			{
				return GetPerson("Child7");
			}
			set
			{
				SetObject("Child7", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child7"));
			}
		}


		public EappPerson Child8
		{
			
			get 
			{
				return GetPerson("Child8");
			}
			set
			{
				SetObject("Child8", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child8"));
			}
		}


		public EappPerson Child9
		{
			
			get 
			{
				return GetPerson("Child9");
			}
			set
			{
				SetObject("Child9", value);
				OnObjectChanged(new ObjectChangedArgs(value, "Child9"));
			}
		}

		/// <summary>
		/// Read only when ObjectCollection is built lazily, to seed the Money slot. The copy
		/// constructor fills it, but the Money property reads and writes the collection instead.
		/// </summary>
		private EappMoney _Money = null;

		public DateTime ApplicationDate 
		{
			get 
			{
				DateTime dt;
				// The date is kept as text in the Form section of the data store. On the first
				// read of an empty entry the current time is taken and written back, so every
				// later read returns that same moment instead of a new one.
				string s = FormDataStore.Get("Form", "ApplicationDate").Value;
				if (String.IsNullOrEmpty(s)) 
				{
					dt = DateTime.Now;
					// Writing and parsing both use en-US formatting whatever the machine culture
					// is, so the stored text round-trips. The default pattern keeps whole seconds
					// only, so a re-read value has lost the fraction of a second that this first
					// read returns.
					FormDataStore.Set("Form", "ApplicationDate", "", "", dt.ToString(new System.Globalization.CultureInfo("en-US", false).DateTimeFormat));
				}
				else 
				{
					dt = Convert.ToDateTime(s, new System.Globalization.CultureInfo("en-US", false).DateTimeFormat);
				}
				return dt;
			}
			set { FormDataStore.Set("Form", "ApplicationDate", "", "", value.ToString(new System.Globalization.CultureInfo("en-US", false).DateTimeFormat)); }

		}

		public string ApplicationState 
		{
			// Passed into every PdfCriteria that CreateCriteria builds, alongside the bill type
			// and ApplicationDate.
			get {return FormDataStore.Get("Application", "State").Value;}
			set {FormDataStore.Set("Application", "State", "", "", value);}
		}

		public string ApplicationLanguage
		{
			get {return FormDataStore.Get("Application", "Language").Value;}
			set {FormDataStore.Set("Application", "Language", "", "", value);}
		}



		public EappMoney Money
		{
			get 
			{
				return (EappMoney) GetObject("Money");
			}
			// Money goes through the three-argument SetObject, so a new Money value must pass
			// IsAllowedToChange. It is then stored by the Money case of Handle_ObjectChanged,
			// which also updates the Payor1 and PayorAddress slots.
			set { SetObject("Money", value, "Bank information"); }
		}
		

		public PririviaAgent Agent
		{
			get
			{
				return (PririviaAgent) GetObject("Agent");
			}
			// The setter writes only the collection entry. The _Agent field, which SetCoverage
			// copies onto each rebuilt coverage, is assigned only by the copy constructor.
			set { SetObject("Agent", value); }
		}

		private EappDataStore _FormDataStore = new EappDataStore();
		public EappDataStore FormDataStore
		{
			get {return _FormDataStore;}
			set { _FormDataStore = value;}
		}

		/// <summary>
		/// Extra coverage and person entries that are merged into ObjectCollection when it is built
		/// lazily; the copy constructor clones them from the source form. Nothing else in this
		/// class adds to them.
		/// </summary>
		private SortedList _ApplicationCoveragesCollection = new SortedList();
		
		
		private SortedList _PersonsCollection = new SortedList();
		
		
		private SortedList _SignaturesCollection = new SortedList();
		public SortedList SignaturesCollection
		{
			get 
			{
				// Reading after the list has been set to null yields a fresh empty list instead of
				// null; Unlock clears signatures through this property.
				if (_SignaturesCollection == null) _SignaturesCollection = new SortedList();
				return _SignaturesCollection;
			}
			set { _SignaturesCollection = value; }
		}

		private PririviaAgent _Agent = null;
		private EappAddress _OwnerAddress = null;
		/// <summary>
		/// _OwnerAddress starts null while _Owner2Address starts as an empty address. Both only
		/// seed ObjectCollection on a lazy build, and the copy constructor replaces both.
		/// </summary>
		private EappAddress _Owner2Address = new EappAddress();

				
		/// <summary>
		/// Keys held here take precedence in the three-argument SetObject: the value is written
		/// into the container's ObjectHeld instead of the object collection.
		/// </summary>
		private ObjectContainerList _ObjectContainerCollection = new ObjectContainerList(); 

		private SortedList _ObjectCollection = new SortedList();
	
		public EappFormData()
		{
			CheckObjects();
		}

		protected void CheckObjects()
		{
		}


		public EappFormData(EappFormData formData)
		{
			// The copy shares objects with the source: Money, Agent and the two addresses are the
			// source's own instances, read through its properties. The lists below are cloned,
			// which copies keys and references but not the objects, so changing a coverage or
			// person in place shows in both forms, while replacing a slot affects only one. This
			// constructor hooks no change handlers itself; WireUpEvents does that.
			_Money = formData.Money;
			_Agent = formData.Agent;
			
			_OwnerAddress = formData.OwnerAddress;
			_Owner2Address = formData.Owner2Address;


			_ObjectCollection = (SortedList) formData._ObjectCollection.Clone();

			_PersonsCollection = (SortedList) formData._PersonsCollection.Clone();
			_ApplicationCoveragesCollection = (SortedList) formData._ApplicationCoveragesCollection.Clone();
			

			// Each entry of the source store's collection is added to this form's own store, which
			// the field initializer created empty.
			foreach (EappData eappData in formData.FormDataStore.EappDataCollection)
			{
				_FormDataStore.EappDataCollection.Add(eappData);
			}

			CheckObjects();
		}

		/// <summary>
		/// Clears all signatures, then passes the unlock to every value in the object collection
		/// that is an EappBase; other values are skipped. Reading ObjectCollection here builds it
		/// if the field is null.
		/// </summary>
		public override void Unlock(String formId)
		{
			SignaturesCollection.Clear();

			foreach (object o in ObjectCollection.Values) 
			{
				EappBase businessObject = o as EappBase;

				if ( businessObject != null )
				{
					businessObject.Unlock(formId);								
				}
			}
		}

		

		/// <summary>
		/// Returns the store's entry for the object and property names. When the stored value is
		/// null or empty, an empty entry is written first and fetched again, so the caller gets the
		/// entry the store holds after that write.
		/// </summary>
		public EappData GetDataObject(string dataObjectName, string dataPropertyName)
		{
			EappData data = null;
			
			data = FormDataStore.Get(dataObjectName, dataPropertyName);

			if (String.IsNullOrEmpty(data.Value))
			{
				//Set it now
				FormDataStore.Set(dataObjectName, dataPropertyName, "", "", "");
				data = FormDataStore.Get(dataObjectName, dataPropertyName);
			}
			
			return data;
		}

		/// <summary>
		/// The old value's handler is removed before anything is stored and the new value's handler
		/// is hooked after, so only the value currently in the slot reports changes. The key must
		/// not be null, because the SortedList indexer rejects a null key.
		/// </summary>
		public void SetObject(String key, object newValue)
		{
			// turn off old changed handler.
			IPririviaBase oldContainer = ObjectCollection[key] as IPririviaBase;
			if (oldContainer != null)
			{
				UnhookHandler(oldContainer);
			}

			// A null value removes an existing key, but a null for a key that is not present is
			// stored as a null entry. Example: SetObject with Child1 and null drops Child1 when it
			// exists, and adds Child1 mapped to null when it does not, which changes the count
			// that Equals compares.
			if (ObjectCollection.ContainsKey(key) && newValue == null) 
			{
				ObjectCollection.Remove(key);
			}
			else
			{
				ObjectCollection[key] = newValue;

				// Hook up the new event handler.
				IPririviaBase container = newValue as IPririviaBase;
				if (container != null) HookUpHandler(container);
			}
		}


		/// <summary>
		/// Applies a change only if IsAllowedToChange allows it. Payor1 and PayorAddress are
		/// written into Money and skip Handle_ObjectChanged; any other key is stored and then
		/// handed to Handle_ObjectChanged as if its change event had fired, so dependent coverages
		/// are rebuilt.
		/// </summary>
		public void SetObject(String key, object newValue, string description)
		{
			// A key held by the container list bypasses IsAllowedToChange and Handle_ObjectChanged
			// entirely; only that container's ObjectHeld changes. This reads the field, not the
			// property that recreates a missing list.
			if (_ObjectContainerCollection.ContainsKey(key)) _ObjectContainerCollection[key].ObjectHeld = newValue;
			else if (IsAllowedToChange(key, GetObject(key), newValue, description))
			{
				//Special case for EappMoney object.  
				if (key == "Payor1") Money.Payor = (EappPerson) newValue;
				else if (key=="PayorAddress") Money.PayorAddress = (EappAddress) newValue;
				else 
				{
					// The value is stored first so that the handler, which reads coverages and
					// people through the collection, sees the new value. A Money value is stored
					// by the handler itself, after it compares the bill types.
					if (key != "Money" || !(newValue is EappMoney)) SetObject(key, newValue);
					// Cause the changed to be called manually.
					Handle_ObjectChanged(this, new ObjectChangedArgs(newValue, key));
				}
			}
		}

		public EappPerson GetPerson(String key)
		{
			return (EappPerson) GetObject(key);
		}

		public ApplicationCoverage GetCoverage(String key)
		{
			return (ApplicationCoverage) GetObject(key);
		}

		/// <summary>
		/// Null or empty keys and keys not present all give null, so a caller cannot tell a missing
		/// slot from one stored as null.
		/// </summary>
		public Object GetObject(String key)
		{
			Object returnObject = null;
			if (!String.IsNullOrEmpty(key))
			{
				if (ObjectCollection.ContainsKey(key)) returnObject =  ObjectCollection[key];
			}
			return returnObject;
		}


		/// <summary>
		/// True when any of the sixteen coverage slots holds a coverage, critical illness included.
		/// The prompts in Handle_MayObjectChange are skipped when this is false.
		/// </summary>
		public bool HasCoverages()
		{
            return !(LifeCoverage == null && LifeSpouseCoverage == null && LifeChild1Coverage == null && LifeChild2Coverage == null && LifeChild3Coverage == null && LifeChild4Coverage == null && LifeChild5Coverage == null && LifeChild6Coverage == null && LifeChild7Coverage == null && LifeChild8Coverage == null && LifeChild9Coverage == null && AccidentCoverage == null && HospitalCoverage == null && CancerCoverage == null && Cancer2Coverage == null) || CriticalIllnessCoverage != null;
		}

		/// <summary>
		/// Base life counts whenever it is present; each of the other five non-life plans counts
		/// only when its criteria name a primary person. The spouse and child life slots are not
		/// consulted.
		/// </summary>
		public bool PrimaryHasCoverage()
		{
			return !(LifeCoverage == null
					&& (AccidentCoverage == null || AccidentCoverage.Criteria.Primary == null)
					&& (CancerCoverage == null || CancerCoverage.Criteria.Primary == null)
					&& (Cancer2Coverage == null || Cancer2Coverage.Criteria.Primary == null)
					&& (CriticalIllnessCoverage == null || CriticalIllnessCoverage.Criteria.Primary == null) 
					&& (HospitalCoverage == null || HospitalCoverage.Criteria.Primary == null));
		}
		/// <summary>
		/// The first test mirrors PrimaryHasCoverage for the spouse: the spouse life slot counts
		/// when present, and the other five plans count when their criteria name a spouse.
		/// </summary>
		public bool SpouseHasCoverage()
		{
			bool retVal = false;
			
			if (!(LifeSpouseCoverage == null
					&& (AccidentCoverage == null || AccidentCoverage.Criteria.Spouse == null)
					&& (CancerCoverage == null || CancerCoverage.Criteria.Spouse == null)
					&& (Cancer2Coverage == null || Cancer2Coverage.Criteria.Spouse == null)
					&& (CriticalIllnessCoverage == null || CriticalIllnessCoverage.Criteria.Spouse == null) 
					&& (HospitalCoverage == null || HospitalCoverage.Criteria.Spouse == null)))
			{
				retVal = true;
			}

			// Also true when base life names a spouse and any rider covers the spouse. Every
			// entry in Riders must be a Rider, or the cast throws.
			if(!retVal)
			{
				if(LifeCoverage != null && LifeCoverage.Criteria.Spouse != null)
				{
					foreach (IPlan ip in LifeCoverage.Riders)
					{
						Rider r = (Rider) ip;
						if(r.InsuredsCovered.IsCovered(Pririvia.Eapp.Pdf.CInsureds.Spouse))
							retVal = true;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// True as soon as one child is older than 17. The chain stops at the first such child, but
		/// every child read before it is dereferenced, so those slots must hold a person. Example:
		/// Child1 aged 10 and Child2 aged 18 returns true without reading Child3 to Child9; if all
		/// nine are 17 or younger, all nine are read and it returns false.
		/// </summary>
		public bool AnyChildEighteen()
		{
			return !(Child1.Age <= 17 && Child2.Age <= 17 && Child3.Age <= 17 && Child4.Age <= 17 && Child5.Age <= 17 && Child6.Age <= 17
				&& Child7.Age <= 17 && Child8.Age <= 17 && Child9.Age <= 17);
		}

		/// <summary>
		/// Checks only the accident, cancer, second cancer, critical illness and hospital plans for
		/// child criteria; base life and the child life slots do not count.
		/// </summary>
		public bool ChildHasAandHCoverage()
		{
			return !((AccidentCoverage == null || AccidentCoverage.Criteria.Child == null)
				&& (CancerCoverage == null || CancerCoverage.Criteria.Child == null)
				&& (Cancer2Coverage == null || Cancer2Coverage.Criteria.Child == null)
				&& (CriticalIllnessCoverage == null || CriticalIllnessCoverage.Criteria.Child == null)
				&& (HospitalCoverage == null || HospitalCoverage.Criteria.Child == null));
		}

		/// <summary>
		/// Each listed code accepts a narrower set of plans. Code 18 accepts child criteria on
		/// accident, cancer, second cancer or hospital, or base life with child criteria whose
		/// insured set covers a child; code 19 accepts accident or that base life case; code 20
		/// only the base life case. Critical illness counts for none of them, and any other code
		/// defers to ChildHasLifeCoverage. Example: only hospital with child criteria gives true
		/// for 18 and false for 19 and 20.
		/// </summary>
		public bool ChildCovered(int kidPearon)
		{
			bool  retVal = false;
			switch(kidPearon)
			{
				case 18:
					if((AccidentCoverage != null && AccidentCoverage.Criteria.Child != null) 
						|| CancerCoverage != null && CancerCoverage.Criteria.Child != null 
						|| Cancer2Coverage != null && Cancer2Coverage.Criteria.Child != null
						|| HospitalCoverage != null && HospitalCoverage.Criteria.Child != null 
						|| ( LifeCoverage != null && LifeCoverage.Criteria.Child != null && WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Child))) 
					 retVal = true;		
					break;
				case 19:
					if((AccidentCoverage != null && AccidentCoverage.Criteria.Child != null)|| ( LifeCoverage != null && LifeCoverage.Criteria.Child != null && WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Child))) 
					 retVal = true;		
					break;
				case 20:
					if(LifeCoverage != null && LifeCoverage.Criteria.Child != null && WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Child))
						 retVal = true;		
					break;
				default:
					retVal = ChildHasLifeCoverage();
					break;
			}
			return retVal;
		}
		
		public bool ChildHasLifeCoverage()
		{
			bool retVal = false;


			// True for any child life slot, or for a base life rider covering a child when
			// base life names a child.
			if(!(LifeChild1Coverage == null && LifeChild2Coverage == null && LifeChild3Coverage == null && LifeChild4Coverage == null && LifeChild5Coverage == null && LifeChild6Coverage == null
				&& LifeChild7Coverage == null && LifeChild8Coverage == null && LifeChild9Coverage == null))
			{
				retVal = true;
			}

			if(!retVal)
			{
				if(LifeCoverage != null && LifeCoverage.Criteria.Child != null)
				{
					foreach (IPlan ip in LifeCoverage.Riders)
					{
						Rider r = (Rider) ip;
						if(r.InsuredsCovered.IsCovered(Pririvia.Eapp.Pdf.CInsureds.Child))
							retVal = true;
					}
				}
			}

			return retVal;
		}

		public bool ChildHasCoverage()
		{
			bool retVal = false;

			// True for the union of child life slots, child criteria on the other plans, and base
			// life riders covering a child.
			if(!(LifeChild1Coverage == null && (AccidentCoverage == null || AccidentCoverage.Criteria.Child == null)
				&& (CancerCoverage == null || CancerCoverage.Criteria.Child == null)
				&& (Cancer2Coverage == null || Cancer2Coverage.Criteria.Child == null)
				&& (CriticalIllnessCoverage == null || CriticalIllnessCoverage.Criteria.Child == null) 
				&& (HospitalCoverage == null || HospitalCoverage.Criteria.Child == null) && LifeChild2Coverage == null && LifeChild3Coverage == null && LifeChild4Coverage == null 
				&& LifeChild5Coverage == null && LifeChild6Coverage == null && LifeChild7Coverage == null 
				&& LifeChild8Coverage == null && LifeChild9Coverage == null))
			{
				retVal = true;
			}

			if(!retVal)
			{
				if(LifeCoverage != null && LifeCoverage.Criteria.Child != null)
				{
					foreach (IPlan ip in LifeCoverage.Riders)
					{
						Rider r = (Rider) ip;
						if(r.InsuredsCovered.IsCovered(Pririvia.Eapp.Pdf.CInsureds.Child))
							retVal = true;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Looks for the person in the sixteen slots Insured1 to Insured6, Spouse1 and Child1 to
		/// Child9, comparing with ==, and checks every slot even after a match. Absent slots read
		/// as null. Insured2 to Insured6 have no property here and are reached only by key.
		/// </summary>
		protected bool PersonExists(EappPerson person)
		{
			bool result = false;
			if (GetPerson("Insured1") == person) result = true;
			if (GetPerson("Insured2") == person) result = true;
			if (GetPerson("Insured3") == person) result = true;
			if (GetPerson("Insured4") == person) result = true;
			if (GetPerson("Insured5") == person) result = true;
			if (GetPerson("Insured6") == person) result = true;
			if (GetPerson("Spouse1") == person) result = true;
			if (GetPerson("Child1") == person) result = true;
			if (GetPerson("Child2") == person) result = true;
			if (GetPerson("Child3") == person) result = true;
			if (GetPerson("Child4") == person) result = true;
			if (GetPerson("Child5") == person) result = true;
			if (GetPerson("Child6") == person) result = true;
			if (GetPerson("Child7") == person) result = true;
			if (GetPerson("Child8") == person) result = true;
			if (GetPerson("Child9") == person) result = true;
			return result;
		}

		/// <summary>
		/// Whole years between the birth date and today: the year difference drops by one while
		/// this year's birthday is still ahead. Example: born on the 5th of month 10 and checked on
		/// the 4th of month 10 gives the difference minus one, and on the 5th the full difference.
		/// A 29 February birthday counts as reached only from 1 March in other years.
		/// </summary>
		private static int CalculateAge(DateTime birthdate)
		{
			int age = DateTime.Now.Year - birthdate.Year;
			if (DateTime.Now.Month < birthdate.Month || (DateTime.Now.Month == birthdate.Month && DateTime.Now.Day < birthdate.Day)) age--;
			return age;
		}

		/// <summary>
		/// Decides, per changed name, what happens to a pending change: it is cancelled outright,
		/// or e.Description is rewritten and the event handed to the base handler, or the method
		/// returns without calling the base handler. Names not listed in the switch always take
		/// that last path.
		/// </summary>
		protected override void Handle_MayObjectChange(object sender, MayObjectChangeArgs e)
		{
			switch (e.Name) 
			{
				case "Insured1" :
				case "Insured2" :
				case "Insured3" :
				case "Insured4" :
				case "Insured5" :
				case "Insured6" :
				case "Spouse1" :
				case "Child1" :
				case "Child2" :
				case "Child3" :
				case "Child4" :
				case "Child5" :
				case "Child6" :
				case "Child7" :
				case "Child8" :
				case "Child9" : 
					// A person already in any of the sixteen slots cannot be placed in another:
					// the change is cancelled and a warning is logged, with no call to the base
					// handler.
					if (PersonExists((EappPerson) e.NewValue)) 
					{
						Log("The person already exists on this form.", PriorityEnumeration.Warning);
						e.Cancel = true;
					} 
					else 
					{
						// Only replacing a named person while coverages exist gets the warning;
						// filling an empty slot, or one whose person has no name, returns without
						// calling the base handler. The text wraps the incoming description, so a
						// description of Spouse becomes Changing the Spouse may result in changes
						// to plans or premiums, followed by the question on a new line.
						if (HasCoverages() && e.OldValue != null && !String.IsNullOrEmpty(((EappPerson) e.OldValue).FullName)) 
						{
							e.Description = "Changing the " + e.Description + " may result in changes to plans or premiums." + System.Environment.NewLine + "Do you wish to continue?";
							base.Handle_MayObjectChange(sender, e);
						}
					}
					break;
				case "BillType" :
					BillingType oldBillType = e.OldValue as BillingType;
					BillingType newBillType = e.NewValue as BillingType;
					string desc = "Changing the billing type may result in new premiums.  ";
					
					// Warns only when both values are bill types, they differ by Equals, and
					// coverages exist. A switch into direct card billing adds the card note, a
					// switch into bank draft adds the discount note, and any other change keeps
					// only the generic sentence.
					if (oldBillType != null && newBillType != null
						&& !oldBillType.Equals(newBillType)
						&& HasCoverages()) 
					{
						if(newBillType.BillingForm == BillFormEnumeration.DirectVisaOrMasterCard && oldBillType.BillingForm != BillFormEnumeration.DirectVisaOrMasterCard) desc += "The ACH discount will not be applied to card transactions.";
						else if(newBillType.BillingForm == BillFormEnumeration.BankDraft && oldBillType.BillingForm != BillFormEnumeration.BankDraft) desc += "The ACH discount will now be applied to this transaction.";

						desc = desc + System.Environment.NewLine + System.Environment.NewLine + "Is this OK?";
						e.Description = desc;
						base.Handle_MayObjectChange(sender, e);
					}
					break;
				case "Money":
					EappMoney oldEappMoney = e.OldValue as EappMoney;
					EappMoney newEappMoney = e.NewValue as EappMoney;
					// Compares the bill types inside the two Money objects, not the whole objects,
					// so new bank details with the same bill type pass with no warning.
					if (oldEappMoney != null && newEappMoney != null && !oldEappMoney.BillType.Equals(newEappMoney.BillType) && HasCoverages()) 
					{
						e.Description = "Changing the Bank information may result in new premiums." + System.Environment.NewLine + "Is this OK?";
						base.Handle_MayObjectChange(sender, e);
					}
					break;
				case "Smoker" :
					//check to see if any coverage exists on the file -- otherwise dont prompt user
					if(HasCoverages())
					{
						e.Description = "Changing the smoking status may result in new premiums." + System.Environment.NewLine + "Is this OK?";
						base.Handle_MayObjectChange(sender, e);
					}
					break;
				case "DOB" :
					//check to see if any coverage exists on the file that is riskclass impactive
					if(HasCoverages())
					{
						//Age 
						DateTime oldDate;
						// The old value is parsed from its text with the current culture; if it
						// does not parse, no warning is given. Only an old birth date giving an
						// age of 20 or less warns: age 20 prompts, age 21 does not.
						bool dateParsed = DateTime.TryParse(e.OldValue.ToString(), out oldDate);
					
						if (dateParsed) 
						{
							if (CalculateAge(oldDate) <= 20)
							{
								e.Description = "Changing the insured's date of birth may result in new premiums and/or a change in plans." + System.Environment.NewLine + "Is this OK?";
								base.Handle_MayObjectChange(sender, e);
							}
						}
					}
					break;
				case "Sex" :
					//check to see if any coverage exists on the file that is riskclass impactive
					if(HasCoverages())
					{
						e.Description = "Changing the insured's gender may result in new premiums and/or a change in plans." + System.Environment.NewLine + "Is this OK?";
						base.Handle_MayObjectChange(sender, e);
					}
					break;
			}
		}

		/// <summary>
		/// Finds the child slot whose FullName equals the given name. All nine slots are checked,
		/// so if several children share the name the highest-numbered one wins; no match gives
		/// null.
		/// </summary>
		private EappPerson ChildIsPrimary(string childName)
		{
			EappPerson primaryChild = null;
			if(Child1 != null) if(Child1.FullName == childName)	primaryChild = Child1;
			if(Child2 != null) if(Child2.FullName == childName)		primaryChild = Child2;
			if(Child3 != null) if(Child3.FullName == childName)		primaryChild = Child3;
			if(Child4 != null) if(Child4.FullName == childName)		primaryChild = Child4;
			if(Child5 != null) if(Child5.FullName == childName)		primaryChild = Child5;
			if(Child6 != null) if(Child6.FullName == childName)		primaryChild = Child6;
			if(Child7 != null) if(Child7.FullName == childName)		primaryChild = Child7;
			if(Child8 != null) if(Child8.FullName == childName)		primaryChild = Child8;
			if(Child9 != null) if(Child9.FullName == childName)		primaryChild = Child9;
			return primaryChild;
		}

		/// <summary>
		/// Re-derives the primary from the old criteria by name alone: a match with Spouse1 makes
		/// the spouse primary, a match with a child makes that child primary, and otherwise
		/// Insured1 is used. The old criteria must name a primary. Only the line of business,
		/// whether a spouse and a child were present, and the number of children carry over; the
		/// people are re-read from the current slots.
		/// </summary>
		public PdfCriteria CreateCriteria(PdfCriteria oldCriteria)
		{
			bool isSpousePrimary = false;
			EappPerson PrimaryChild = ChildIsPrimary(oldCriteria.Primary.FullName);
			if(Spouse1 != null && (oldCriteria.Primary.FullName == Spouse1.FullName)) isSpousePrimary = true;
			return CreateCriteria(isSpousePrimary, PrimaryChild, oldCriteria.PsuedoLineOfBusiness, (oldCriteria.Spouse != null), (oldCriteria.Child != null), oldCriteria.NumberOfChildren);
		}

		/// <summary>
		/// Picks the primary in a fixed order: spouse first, then a primary child, then a named
		/// Insured1; with none of these it returns null. Every branch reads Money.BillType, so
		/// Money must be set, and reads ApplicationDate, whose first read stores the current time.
		/// Example: a primary name matching both Spouse1 and Child2 takes the spouse branch.
		/// </summary>
		public PdfCriteria CreateCriteria(bool isSpousePrimary, EappPerson PrimaryChild, PsuedoLineOfBusinessEnumeration plob, bool spouse, bool child, int numberOfChildren)
		{
			PdfCriteria criteria = null;
			if (isSpousePrimary)
			{
				// With the spouse as primary, Insured1 fills the spouse position and Child1 the
				// child position, each only if its flag is set and that person has a name.
				criteria = new PdfCriteria(Spouse1, (spouse && Insured1 != null && !String.IsNullOrEmpty(Insured1.FullName) ? Insured1 : null), (child && Child1 != null && !String.IsNullOrEmpty(Child1.FullName) ? Child1 : null), ApplicationState, plob, Money.BillType, ApplicationDate);
				criteria.NumberOfChildren = numberOfChildren;
			}
			else if(PrimaryChild != null)
			{
				// A primary child gets no second person and no child, whatever the flags say.
				criteria = new PdfCriteria(PrimaryChild, null, null, ApplicationState, plob, Money.BillType, ApplicationDate);
				criteria.NumberOfChildren = numberOfChildren;
			}
			else if (Insured1 != null && !String.IsNullOrEmpty(Insured1.FullName))
			{
				criteria = new PdfCriteria(Insured1, (spouse && Spouse1 != null && !String.IsNullOrEmpty(Spouse1.FullName) ? Spouse1 : null), (child && Child1 != null && !String.IsNullOrEmpty(Child1.FullName) ? Child1 : null), ApplicationState, plob, Money.BillType, ApplicationDate);
				criteria.NumberOfChildren = numberOfChildren;
			}
			return criteria;
		}

		/// <summary>
		/// Rebuilds a coverage only when one already exists, from new criteria and the old
		/// coverage's data; an empty slot stays empty.
		/// </summary>
		public virtual void SetCoverage(ApplicationCoverage oldCoverage, string coverageName)
		{
			if (oldCoverage != null) SetCoverage(CreateCriteria(oldCoverage.Criteria), oldCoverage.GetCoverageData(), coverageName);
		}

		/// <summary>
		/// Null criteria give null. The handler is hooked before Load, so the new coverage is wired
		/// before its data is loaded. Company code N with line of business C21 adds one more load
		/// step from the same data.
		/// </summary>
		public virtual ApplicationCoverage CreateCoverage(PdfCriteria criteria, CoverageData oldCoverages)
		{
			LogMethod("SetupCoverage() : Begin");
			ApplicationCoverage ac = null;

			if (criteria != null) 
			{
				ac = new ApplicationCoverage(criteria);
				HookUpHandler(ac);

				ac.Load(oldCoverages);

				if (Pririvia.Framework.Environment.CompanyCode == "N")
				{
					if (criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.C21)
					{
						ac.LoadCoverageForC21(oldCoverages);
					}
				}
			}

			LogMethod("SetupCoverage() : End");

			return ac;

		}

		/// <summary>
		/// Stores the result, which replaces the old coverage, or, when CreateCoverage returns
		/// null, removes the slot through SetObject's null rule. The change event fires in both
		/// cases. Example: with Insured1 unnamed and neither a spouse nor a child as primary, the
		/// criteria are null and the slot disappears.
		/// </summary>
		public virtual void SetCoverage(PdfCriteria criteria, CoverageData oldCoverages, string coverageName)
		{
			ApplicationCoverage ac = CreateCoverage(criteria, oldCoverages);
			SetObject(coverageName, ac);
			if (ac != null) ac.Agent = _Agent;
			OnObjectChanged(new ObjectChangedArgs(ac, coverageName));
		}


		/// <summary>
		/// Rebuilds coverages after a change named by e.Description. Each case chooses the slots to
		/// rebuild through the flags below, fireChanged says whether any rebuild happens, and cases
		/// that leave it false only store values. The base handler is called afterwards in every
		/// case.
		/// </summary>
		protected override void Handle_ObjectChanged(object sender, ObjectChangedArgs e)
		{

			// All slot flags start true, so a case that sets fireChanged without touching the
			// flags rebuilds every slot; BillType, DOB, Sex, Smoker, Insured1 and a Money change
			// with a new bill type take this path. Critical illness has no flag and is never
			// rebuilt here.
			bool fireChanged = false;
			bool handlingDone = true;
			bool setLife1Coverage = true;
			bool setLife1SpouseCoverage = true;
			bool setLife1Child1Coverage = true;
			bool setLife1Child2Coverage = true;
			bool setLife1Child3Coverage = true;
			bool setLife1Child4Coverage = true;
			bool setLife1Child5Coverage = true;
			bool setLife1Child6Coverage = true;
			bool setLife1Child7Coverage = true;
			bool setLife1Child8Coverage = true;
			bool setLife1Child9Coverage = true;
			bool setAccident1Coverage = true;
			bool setHospital1Coverage = true;
			bool setCancer1Coverage = true;


			EappFormData ef = this;
			System.Diagnostics.Debug.WriteLine("eAppFormData Handle_ObjectChange Description:" + e.Description);
			switch (e.Description) 
			{
				// A base life change rebuilds base life and the spouse and child life slots, but
				// none of the accident, hospital or cancer plans.
				case "Life1Coverage":
					fireChanged = true;
					setAccident1Coverage = false;
					setHospital1Coverage = false;
					setCancer1Coverage = false;
					setLife1Coverage = true;
					break;
				// The accident, hospital and cancer cases turn off base life and the other two of
				// these plans but leave the spouse and child life flags true, so those life slots
				// are rebuilt as well.
				case "Accident1Coverage":
					fireChanged = true;
					setAccident1Coverage = true;
					setHospital1Coverage = false;
					setCancer1Coverage = false;
					setLife1Coverage = false;
					break;
				case "Hospital1Coverage":
					fireChanged = true;
					setAccident1Coverage = false;
					setHospital1Coverage = true;
					setCancer1Coverage = false;
					setLife1Coverage = false;
					break;
				case "Cancer1Coverage":
					fireChanged = true;
					setAccident1Coverage = false;
					setHospital1Coverage = false;
					setCancer1Coverage = true;
					setLife1Coverage = false;
					break;
				case "BillType":
					fireChanged = true;
					break;
				// fireChanged is computed before the new Money is stored, because it compares the
				// bill type of the Money now in the collection with the new one; with no current
				// Money nothing is rebuilt. The payor values are then stored in the collection
				// under Payor1 and PayorAddress, falling back to Insured1 when the payor name is
				// empty and to OwnerAddress when the first address line is empty.
				case "Money":
					EappMoney newMoney = e.ObjectChanged as EappMoney;

					if (newMoney != null)
					{
						fireChanged = Money != null && !Money.BillType.Equals(newMoney.BillType);
						SetObject("Money", newMoney);
						SetObject("Payor1", newMoney.Payor.FullName == "" ? ef.Insured1 : newMoney.Payor);
						SetObject("PayorAddress", newMoney.PayorAddress.Address1 == "" ? ef.OwnerAddress : newMoney.PayorAddress); 
					}

					break;
				// These two-argument calls store the value in the collection under the same key;
				// no coverage is rebuilt.
				case "Payor1":
					SetObject("Payor1", e.ObjectChanged);
					break;
				case "PayorAddress":
					SetObject("PayorAddress", e.ObjectChanged);
					break;
				case "DOB" :
				case "Sex" :
				case "Smoker" :
				case "Insured1":
					fireChanged = true;
					break;
				// A spouse change ends with only the spouse life slot rebuilt, when present, plus
				// accident, hospital and cancer when their criteria name a spouse; base life and
				// every child life slot are turned off.
				case "Spouse1" :
					fireChanged = true;
					setLife1Coverage = ef.LifeCoverage != null && ef.LifeCoverage.Criteria.Spouse != null; 
					setLife1SpouseCoverage = ef.LifeSpouseCoverage != null;
					setAccident1Coverage = ef.AccidentCoverage != null && ef.AccidentCoverage.Criteria.Spouse != null;
					setHospital1Coverage = ef.HospitalCoverage != null && ef.HospitalCoverage.Criteria.Spouse != null;
					setCancer1Coverage = ef.CancerCoverage != null && ef.CancerCoverage.Criteria.Spouse != null;
					
					setLife1Coverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				// A Child1 change rebuilds base life and the Child1 life slot only if they carry
				// child criteria, and accident, hospital and cancer only if theirs do. Under
				// company code N a second cancer plan with child criteria also turns on the cancer
				// flag, which rebuilds both cancer plans below.
				case "Child1" :
					fireChanged = true;
					setLife1Coverage = ef.LifeCoverage != null && ef.LifeCoverage.Criteria.Child != null; 
					setLife1Child1Coverage = ef.LifeChild1Coverage != null && ef.LifeChild1Coverage.Criteria.Child != null;
					setAccident1Coverage = ef.AccidentCoverage != null && ef.AccidentCoverage.Criteria.Child != null;
					setHospital1Coverage = ef.HospitalCoverage != null && ef.HospitalCoverage.Criteria.Child != null;
					setCancer1Coverage = ef.CancerCoverage != null && ef.CancerCoverage.Criteria.Child != null;
                    if(Pririvia.Framework.Environment.CompanyCode == "N")
                    {
                        if (!setCancer1Coverage)
                        {
                            setCancer1Coverage = ef.Cancer2Coverage != null && ef.Cancer2Coverage.Criteria.Child != null;
                        }
                    }
					setLife1SpouseCoverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					
					break;
				// Child2 and Child3 follow the Child1 rule, except that accident is never rebuilt
				// and the second cancer plan is not consulted.
				case "Child2" :
					fireChanged = true;
					setLife1Coverage = ef.LifeCoverage != null && ef.LifeCoverage.Criteria.Child != null;
					setLife1Child2Coverage = ef.LifeChild2Coverage != null && ef.LifeChild2Coverage.Criteria.Child != null;
					setAccident1Coverage = false;
					setHospital1Coverage = ef.HospitalCoverage != null && ef.HospitalCoverage.Criteria.Child != null;
					setCancer1Coverage = ef.CancerCoverage != null && ef.CancerCoverage.Criteria.Child != null;
					

					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;

					break;
				case "Child3" :
					fireChanged = true;
					setLife1Coverage = ef.LifeCoverage != null && ef.LifeCoverage.Criteria.Child != null;
					setLife1Child3Coverage = ef.LifeChild3Coverage != null && ef.LifeChild3Coverage.Criteria.Child != null;
					setAccident1Coverage = false;
					setHospital1Coverage = ef.HospitalCoverage != null && ef.HospitalCoverage.Criteria.Child != null;
					setCancer1Coverage = ef.CancerCoverage != null && ef.CancerCoverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				// From Child4 on only that child's own life slot is checked and base life is
				// skipped. The accident, hospital and cancer flags are not touched and stay true,
				// so those plans are rebuilt whenever present.
				case "Child4" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child4Coverage = ef.LifeChild4Coverage != null && ef.LifeChild4Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				case "Child5" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child5Coverage = ef.LifeChild5Coverage != null && ef.LifeChild5Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				case "Child6" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child6Coverage = ef.LifeChild6Coverage != null && ef.LifeChild6Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				case "Child7" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child7Coverage = ef.LifeChild7Coverage != null && ef.LifeChild7Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child8Coverage = false;
					setLife1Child9Coverage = false;
					break;
				case "Child8" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child8Coverage = ef.LifeChild8Coverage != null && ef.LifeChild8Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child9Coverage = false;
					break;
				case "Child9" :
					fireChanged = true;
					setLife1Coverage = false;
					setLife1Child9Coverage = ef.LifeChild9Coverage != null && ef.LifeChild9Coverage.Criteria.Child != null;
					
					setLife1SpouseCoverage = false;
					setLife1Child1Coverage = false;
					setLife1Child2Coverage = false;
					setLife1Child3Coverage = false;
					setLife1Child4Coverage = false;
					setLife1Child5Coverage = false;
					setLife1Child6Coverage = false;
					setLife1Child7Coverage = false;
					setLife1Child8Coverage = false;
					break;
			}
			
			// Rebuilds run in a fixed order, life slots first, and each reads the slot's current
			// coverage and the current people. SetCoverage does nothing for an empty slot, so a
			// true flag on an empty slot changes nothing.
			if (fireChanged)
			{
				if (setLife1Coverage)
				{
					SetCoverage(LifeCoverage, "Life1Coverage");
				}
				if (setLife1SpouseCoverage)
				{
					SetCoverage(LifeSpouseCoverage, "Life1SpouseCoverage");
				}

				if (setLife1Child1Coverage)
				{
					SetCoverage(LifeChild1Coverage, "Life1Child1Coverage");
				}
				if (setLife1Child2Coverage)
				{	
					SetCoverage(LifeChild2Coverage, "Life1Child2Coverage");
				}
				if (setLife1Child3Coverage)
				{	
					SetCoverage(LifeChild3Coverage, "Life1Child3Coverage");
				}
				if (setLife1Child4Coverage)
				{	
					SetCoverage(LifeChild4Coverage, "Life1Child4Coverage");
				}
				if (setLife1Child5Coverage)
				{	
					SetCoverage(LifeChild5Coverage, "Life1Child5Coverage");
				}
				if (setLife1Child6Coverage)
				{	
					SetCoverage(LifeChild6Coverage, "Life1Child6Coverage");
				}
				if (setLife1Child7Coverage)
				{	
					SetCoverage(LifeChild7Coverage, "Life1Child7Coverage");
				}
				if (setLife1Child8Coverage)
				{	
					SetCoverage(LifeChild8Coverage, "Life1Child8Coverage");
				}
				if (setLife1Child9Coverage)
				{	
					SetCoverage(LifeChild9Coverage, "Life1Child9Coverage");
				}


				if (setAccident1Coverage)
				{		
					SetCoverage(AccidentCoverage, "Accident1Coverage");
				}

				if (setHospital1Coverage)
				{	
					SetCoverage(HospitalCoverage, "Hospital1Coverage");
				}
				// The second cancer plan is rebuilt only together with the first and only under
				// company code N.
				if (setCancer1Coverage)
				{
					SetCoverage(CancerCoverage, "Cancer1Coverage");

                    if(Pririvia.Framework.Environment.CompanyCode == "N")
                    {
					    SetCoverage(Cancer2Coverage, "Cancer2Coverage");
                    }
				}
            }

			if(handlingDone) base.Handle_ObjectChanged(sender, e);

		}

		/// <summary>
		/// Each container handler is removed before it is added, so calling this more than once
		/// leaves a single subscription. Values in the object collection are hooked through
		/// HookUpHandler with no removal step here.
		/// </summary>
		public void WireUpEvents()
		{
			ObjectContainerCollection.ObjectChanged -= new ObjectChangedHandler(this.Handle_ObjectChanged);
			ObjectContainerCollection.ObjectChanged += new ObjectChangedHandler(this.Handle_ObjectChanged);
			ObjectContainerCollection.MayObjectChange -= new MayObjectChangeHandler(this.Handle_MayObjectChange);
			ObjectContainerCollection.MayObjectChange +=new MayObjectChangeHandler(this.Handle_MayObjectChange);
			ObjectContainerCollection.WireUpEvents();

			foreach (Object value in ObjectCollection.Values) 
			{
				IPririviaBase pririvia = value as IPririviaBase;
				if ( pririvia != null )
				{
					HookUpHandler(pririvia);
				}
			}		
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Two forms are equal when their object collections have the same keys with values equal
		/// by Equals, a null value matching only a null under the same key, and their data stores
		/// are equal. The argument must be an EappFormData because it is cast directly. Example:
		/// Child1 mapped to null on both sides matches, but Child1 mapped to null on one side and
		/// absent on the other does not.
		/// </summary>
		public override bool Equals(object obj) 
		{
			bool returnVal = false;
			EappFormData efd = (EappFormData) obj;
			if (ObjectCollection.Count == efd.ObjectCollection.Count) 
			{
				returnVal = true;
				foreach (String key in ObjectCollection.Keys) 
				{
					if (ObjectCollection[key] == null) 
					{
						if (!efd.ObjectCollection.ContainsKey(key) || efd.ObjectCollection[key] != null) 
						{
							returnVal = false;
							break;
						}
					} 
					else 
					{
						if (!efd.ObjectCollection.ContainsKey(key) || !ObjectCollection[key].Equals(efd.ObjectCollection[key])) 
						{
							returnVal = false;
							break;
						}
					}
				}
			}
			return returnVal && FormDataStore.Equals(efd.FormDataStore);
		}

		/// <summary>
		/// A disposition code of 0 selects every coverage. Example: a coverage with code 3 and
		/// TotalCWA 50 gives 50 for code 3 or 0 and gives 0 for code 2; a null coverage gives 0.
		/// </summary>
		public double GetCWA(ApplicationCoverage coverage, int dispositionCode)
		{
			double cwa = 0;
			//Make sure this coverage is selected to be in the current disposition group.
			if (coverage != null && (coverage.DispositionCode == dispositionCode || dispositionCode == 0))
			{
				//Reset the CWA.
				cwa = coverage.TotalCWA;
			}

			return cwa;
		}

		/// <summary>
		/// Example: coverages with codes 1 and 2 and CWA amounts 25 and 40 total 25 for code 1, 40
		/// for code 2 and 65 for code 0.
		/// </summary>
		public double GetTotalCWA(int dispositionCode)
		{
			double cwa = 0;
			//loop thru the applications coverage collection.  add all of the cwa.
			foreach (ApplicationCoverage ac in this.ApplicationCoveragesCollection) 
			{
				cwa = cwa + GetCWA(ac, dispositionCode);
			}
			return cwa;
		}

		public void SetDisclosure()
		{
//			When there are multiple coverages, all coverages that pertain to the base life product
//			are set to "A" and all others are set to "N".
			string disclosure = "A";
			// noLife turns false only when base life is present along with a spouse or child life
			// slot. The final block is skipped anyway whenever base life exists, because
			// disclosure is then N.
			bool noLife = true;

			if(LifeSpouseCoverage != null)
			{
				LifeSpouseCoverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}
			if(LifeChild1Coverage != null)
			{
				LifeChild1Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}
			if(LifeChild2Coverage != null)
			{
				LifeChild2Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}
			if(LifeChild3Coverage != null)
			{
				LifeChild3Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild4Coverage != null)
			{
				LifeChild4Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild5Coverage != null)
			{
				LifeChild5Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild6Coverage != null)
			{
				LifeChild6Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild7Coverage != null)
			{
				LifeChild7Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild8Coverage != null)
			{
				LifeChild8Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeChild9Coverage != null)
			{
				LifeChild9Coverage.Disclosure = disclosure;
				if(LifeCoverage != null) noLife = false;
			}

			if(LifeCoverage != null)
			{
				LifeCoverage.Disclosure = disclosure;
				disclosure = "N";
				if(AccidentCoverage != null) AccidentCoverage.Disclosure = disclosure;
				if(HospitalCoverage != null) HospitalCoverage.Disclosure = disclosure;
				if(CancerCoverage != null) CancerCoverage.Disclosure = disclosure;
				if(Cancer2Coverage != null) Cancer2Coverage.Disclosure = disclosure;
				if(CriticalIllnessCoverage != null) CriticalIllnessCoverage.Disclosure = disclosure;

			} 

			// With no base life, the first present plan in the order accident, hospital, cancer,
			// second cancer, critical illness gets A, and the rest keep whatever flag they had.
			// Example: with only hospital and cancer present, hospital is set to A and cancer is
			// left unchanged.
			if(noLife && disclosure == "A")
			{
				if(AccidentCoverage != null)
				{
					AccidentCoverage.Disclosure = disclosure;
				}
				else if(HospitalCoverage != null)
				{
					HospitalCoverage.Disclosure = disclosure;
				}
				else if(CancerCoverage != null)
				{
					CancerCoverage.Disclosure = disclosure;
				}
				else if(Cancer2Coverage != null)
				{
					Cancer2Coverage.Disclosure = disclosure;
				}
				else if(CriticalIllnessCoverage != null)
				{
					CriticalIllnessCoverage.Disclosure = disclosure;
				}
			}

		}

		public void SetApplicationCoveragesDispositionCode(int dispositionCode)
		{			
			foreach (ApplicationCoverage ac in ApplicationCoveragesCollection) 
			{
				ac.DispositionCode = dispositionCode;
			}
		}

		/// <summary>
		/// Returns the code of the first present coverage in ApplicationCoveragesCollection order,
		/// base life first, or 0 when the form has none; the other coverages' codes are not
		/// compared.
		/// </summary>
		public int GetApplicationCoveragesDispositionCode()
		{
			int dispositionCode = 0;

			foreach (ApplicationCoverage ac in ApplicationCoveragesCollection) 
			{
				//This will get the current disposition code.
				dispositionCode = ac.DispositionCode;
				break;
			}
			return dispositionCode;
		}

		/// <summary>
		/// Appends each drag-and-drop capable value from the object collection to the caller's
		/// list, skipping any the list already contains by Equals.
		/// </summary>
		public void GetDragDropObjects(ArrayList arrayList)
		{
			foreach (Object value in ObjectCollection.Values) 
			{
				IDragDrop dd = value as IDragDrop;
				if (dd != null)
				{
					if (!arrayList.Contains(dd))
					{
						arrayList.Add(dd);
					}
				}
			}
		}

		/// <summary>
		/// Records in the data store, as the text True or False, which people each plan covers.
		/// Base life, cancer, second cancer, hospital and critical illness ask the coverage's
		/// insured set; each spouse or child life slot records whether its own primary is covered;
		/// an absent coverage writes False.
		/// </summary>
		public void SetAdditionalApplicationCoverageInfo()
		{
			EappDataStore eds = FormDataStore;
			
			//Now Save off some information from the collection
			eds.Set("Life", "Primary", String.Empty, String.Empty, this.WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			eds.Set("Life", "Spouse", String.Empty, String.Empty, this.WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Spouse).ToString());
			eds.Set("Life", "Child", String.Empty, String.Empty, this.WhoIsCovered(LifeCoverage, Pririvia.Eapp.Pdf.CInsureds.Child).ToString());

			eds.Set("LifeSpouseSpouse", "Spouse", String.Empty, String.Empty, this.WhoIsCovered(LifeSpouseCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			
			eds.Set("LifeChildChild", "Child1", String.Empty, String.Empty, this.WhoIsCovered(LifeChild1Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			eds.Set("LifeChildChild", "Child2", String.Empty, String.Empty, this.WhoIsCovered(LifeChild2Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child3", String.Empty, String.Empty, this.WhoIsCovered(LifeChild3Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child4", String.Empty, String.Empty, this.WhoIsCovered(LifeChild4Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child5", String.Empty, String.Empty, this.WhoIsCovered(LifeChild5Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child6", String.Empty, String.Empty, this.WhoIsCovered(LifeChild6Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child7", String.Empty, String.Empty, this.WhoIsCovered(LifeChild7Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child8", String.Empty, String.Empty, this.WhoIsCovered(LifeChild8Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	
			eds.Set("LifeChildChild", "Child9", String.Empty, String.Empty, this.WhoIsCovered(LifeChild9Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());	

			// Accident uses the three-argument overload, so its entries record whether the
			// accident criteria name a primary, spouse or child, not what its insured set reports.
			eds.Set("Accident", "Primary", string.Empty, string.Empty, this.WhoIsCovered(AccidentCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary, 1).ToString());
			eds.Set("Accident", "Spouse", String.Empty, String.Empty, this.WhoIsCovered(AccidentCoverage, Pririvia.Eapp.Pdf.CInsureds.Spouse, 2).ToString());
			eds.Set("Accident", "Child", String.Empty, String.Empty, this.WhoIsCovered(AccidentCoverage, Pririvia.Eapp.Pdf.CInsureds.Child, 3).ToString());


			eds.Set("Cancer", "Primary", string.Empty, string.Empty, this.WhoIsCovered(CancerCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			eds.Set("Cancer", "Spouse", String.Empty, String.Empty, this.WhoIsCovered(CancerCoverage, Pririvia.Eapp.Pdf.CInsureds.Spouse).ToString());
			eds.Set("Cancer", "Child", String.Empty, String.Empty, this.WhoIsCovered(CancerCoverage, Pririvia.Eapp.Pdf.CInsureds.Child).ToString());
			

            eds.Set("Cancer2", "Primary", string.Empty, string.Empty, WhoIsCovered(Cancer2Coverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
            eds.Set("Cancer2", "Spouse", String.Empty, String.Empty, WhoIsCovered(Cancer2Coverage, Pririvia.Eapp.Pdf.CInsureds.Spouse).ToString());
            eds.Set("Cancer2", "Child", String.Empty, String.Empty, WhoIsCovered(Cancer2Coverage, Pririvia.Eapp.Pdf.CInsureds.Child).ToString());

			eds.Set("Hospital", "Primary", string.Empty, string.Empty, WhoIsCovered(HospitalCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			eds.Set("Hospital", "Spouse", String.Empty, String.Empty, this.WhoIsCovered(HospitalCoverage, Pririvia.Eapp.Pdf.CInsureds.Spouse).ToString());
			eds.Set("Hospital", "Child", String.Empty, String.Empty, this.WhoIsCovered(HospitalCoverage, Pririvia.Eapp.Pdf.CInsureds.Child).ToString());

			eds.Set("CriticalIllness", "Primary", string.Empty, string.Empty, WhoIsCovered(CriticalIllnessCoverage, Pririvia.Eapp.Pdf.CInsureds.Primary).ToString());
			eds.Set("CriticalIllness", "Spouse", String.Empty, String.Empty,  WhoIsCovered(CriticalIllnessCoverage, Pririvia.Eapp.Pdf.CInsureds.Spouse).ToString());
			
		
		}

		/// <summary>
		/// A null coverage counts as not covered; otherwise the coverage's insured set decides.
		/// </summary>
		public bool WhoIsCovered(ApplicationCoverage ac, int Person)
		{
			bool covered = false;
			if (ac != null)
			{
				covered = ac.InsuredsCovered.IsCovered(Person);
			}
			return covered;
		}

		/// <summary>
		/// Looks only at the criteria: who values 1, 2 and 3 test for a primary, a spouse and a
		/// child, and any other value gives false, as does a null coverage.
		/// </summary>
		public bool WhoIsCovered(ApplicationCoverage ac, int Person, int who)
		{
			bool covered = false;
			if (ac != null)
			{
				switch(who)
				{
					case 1:
						covered = ac.Criteria.Primary != null ? true : false;
						break;
					case 2:
						covered = ac.Criteria.Spouse != null ? true : false;
						break;
					case 3:
						covered = ac.Criteria.Child != null ? true : false;
						break;
				}
			}
			return covered;
		}


	}
}
