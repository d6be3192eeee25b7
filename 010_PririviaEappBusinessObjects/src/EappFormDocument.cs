/*
 * Presents one eApp form and moves values between its controls and the form data: unbound controls
 * use a keyed data store, bound controls get Windows Forms bindings to objects looked up by name,
 * and signatures use the form's signature collection. Setting Form fills in missing parties and
 * subscribes to ObjectChanged, whose handler rebinds the controls. LoadData needs SignatureCache
 * set; it prepares signatures, then binds and loads every control, and SaveData writes values
 * back. Lock and Unlock recurse through all controls with the shared _IsLocking flag, and remote
 * locking also stores JSON placements for non-agent signatures. SignForm encrypts signature text
 * and binds it into the form image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

using Pririvia.Business;
using Pririvia.Eapp.Pdf;
using Pririvia.Framework;
using Pririvia.FormFillerControls;
using Pririvia.Framework.Logging;
using Pririvia.Utilities;
using Newtonsoft.Json;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappFormDoc.
	/// </summary>
	public class EappFormDocument : Pririvia.FormFillerControls.FormFillerTabControl, Pririvia.Eapp.BusinessObjects.IEappBusinessObject
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ArrayList _ChildFormDocCollection = new ArrayList();

		private ArrayList _ParentFormDocCollection = new ArrayList();

		/// <summary>
		/// Lock state used by ToggleFormLock. ToggleLock reads it before it is flipped, so a false
		/// value means the current pass is the locking pass, which saves and clears each control's
		/// Enabled state.
		/// </summary>
		private bool _formLocked = false;
		private PririviaAgent _Agent = new PririviaAgent();
		/// <summary>
		/// Replaced in the constructor through the Form setter. Assigning this field directly would
		/// skip the setter's default objects and its ObjectChanged subscription.
		/// </summary>
		private EappForm _Form = new EappForm();
		/// <summary>
		/// Backing value for ObjectID, filled with a new GUID string on the first read while it is
		/// null or empty.
		/// </summary>
		private string _ObjectID;
		protected bool _IsLoadingData = false;
		protected bool _ViewForm = false;
		/// <summary>
		/// Set true around each lock or unlock call on controls and business objects, and back to
		/// false right after. Nested recursive calls reset it to false when they return, so after a
		/// nested Lock or Unlock it stays false until the parent sets it again. It is protected, so
		/// derived documents can see it while those calls run.
		/// </summary>
		protected bool _IsLocking = false;

		/// <summary>
		/// The public field and the EnvelopeForm property share this storage, so a write through
		/// either one is seen by both.
		/// </summary>
		public EnvelopeForm _EnvelopeForm = null;
		/// <summary>
		/// Used in this class only for method entry and exit logging and for logging binding
		/// failures.
		/// </summary>
		public PririviaBase Controller = new PririviaBase();

		/// <summary>
		/// Replaced by the form's list whenever Form is set; the setter copies it even when the
		/// form's list is null.
		/// </summary>
		private ArrayList _AutoCompleteCollection = new ArrayList();
		/// <summary>
		/// Replaced by the form's bound list when Form is set and that list is not null. The setter
		/// then adds to it each person, address or money object it creates.
		/// </summary>
		private ArrayList _BoundAutoCompleteCollection = new ArrayList();

		/// <summary>
		/// Null until assigned. ContainerLoad calls ContainsKey on it for every signature control,
		/// keyed by the signer type name, so it must be set before LoadData runs on a document that
		/// has signature controls.
		/// </summary>
		private SortedList _signaturesCache = null;
		private bool _offerModified = false;
		private bool _cameFromOffer = false;
		private bool _offerModifiedBypass = false;

		#region Helper for TFA

		public bool offerModifiedBypass
		{
			get { return _offerModifiedBypass; }
			set { _offerModifiedBypass = value; }
		}

		public bool offerModified
		{
			get { return _offerModified; }
			set
			{
				// Setting true on a form whose Origin/Presentation value is Offer rewrites that
				// value to Offer-Modified. Because CameFromOffer reads the same entry, it returns
				// false afterwards, so a second true assignment writes nothing more. Setting false
				// never touches the data store.
				if (value && CameFromOffer == true)
					this._Form.FormData.FormDataStore.Set("Origin", "Presentation", "", "", "Offer-Modified");
				_offerModified = value;
			}
		}

		public bool CameFromOffer
		{
			get
			{
				// Each read recomputes the value from the Origin/Presentation entry and overwrites
				// the backing field. Only an exact, case-sensitive Offer counts, and a value
				// assigned through the setter lasts only until the next read.
				_cameFromOffer = this._Form.FormData.FormDataStore.GetString("Origin", "Presentation") == "Offer" ? true : false;
				return _cameFromOffer;
			}
			set { _cameFromOffer = value; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Map from signer type name to a cached signature string; ContainerLoad copies the
		/// matching entry into each signature control.
		/// </summary>
		public SortedList SignatureCache
		{
			get { return _signaturesCache; }
			set { _signaturesCache = value; }
		}

		[DefaultValue(false)]
		public virtual bool ViewForm
		{
			get { return _ViewForm; }
			set
			{
				_ViewForm = value;
				// The image is swapped here only in design mode. At run time OnLoad calls SetImage
				// without checking this flag.
				if (DesignMode)
				{
					if (_ViewForm)
					{
						SetImage();
					}

					else
					{
						RemoveImage();
					}
				}
			}
		}
		protected bool _FormWasUnlocked = false;

		public bool FormWasUnlocked
		{
			get { return _FormWasUnlocked; }
			set { _FormWasUnlocked = value; }
		}
		/// <summary>
		/// When true, Lock scrolls every page back to its origin, disables each non-agent signature
		/// it reaches after first enabling it, and writes that signature's placement and contact
		/// record to the data store.
		/// </summary>
		protected bool _IsRemote = false;

		public bool IsRemote
		{
			get { return _IsRemote; }
			set { _IsRemote = value; }
		}
		#endregion

		/// <summary>
		/// Gets or Sets the envenlope form.
		/// </summary>
		public EnvelopeForm EnvelopeForm
		{
			get { return _EnvelopeForm; }
			set { _EnvelopeForm = value; }
		}

		#region IEappBusinessObject Implementation
		/// <summary>
		/// Gets or Sets the Object ID.
		/// </summary>
		public string ObjectID
		{
			get
			{
				// A null or empty ID is replaced by a new GUID that is kept, so repeated reads
				// return the same value. Assigning null or empty makes the next read produce a
				// different GUID.
				if (_ObjectID == null || _ObjectID == "")
				{
					_ObjectID = System.Guid.NewGuid().ToString();
				}

				return _ObjectID;
			}
			set { _ObjectID = value; }
		}


		public virtual EappForm Form
		{
			set
			{
				// Detach from the previous form first, so that changes on a replaced form no
				// longer rebind this document's controls.
				if (_Form != null)
				{
					_Form.ObjectChanged -= new ObjectChangedHandler(Form_ObjectChanged);
				}

				_Form = value;

				if (_Form != null)
				{
					// Becomes true only when the new form supplies a bound autocomplete list; each
					// object created below is then also added to that list.
					bool autoCompleteCollectionSet = false;
					// This binds the autocomplete collection to the form's controls
					if (Form.BoundAutoCompleteCollection != null)
					{
						BoundAutoCompleteCollection = Form.BoundAutoCompleteCollection;
						autoCompleteCollectionSet = true;
					}

					AutoCompleteCollection = Form.AutoCompleteCollection;

					// Get the eApp form data.
					EappFormData formData = _Form.FormData;

					// Instantiate required objects.
					if (formData.Insured1 == null)
					{
						// Each missing party is created with its signer type. A party that already
						// exists is kept unchanged, so setting a form that is already complete
						// creates and adds nothing.
						formData.Insured1 = new EappPerson();
						formData.Insured1.SignerType = FormFillerSignature.SignerType.Insured;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Insured1);
					}

					if (formData.Spouse1 == null)
					{
						formData.Spouse1 = new EappPerson();
						formData.Spouse1.SignerType = FormFillerSignature.SignerType.Spouse;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Spouse1);
					}

					// Nine child slots are filled the same way, all with the Child signer type.
					// GetChildPolicyOwnerName and the consent checks further down read Child1 to
					// Child8.
					if (formData.Child1 == null)
					{
						formData.Child1 = new EappPerson();
						formData.Child1.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child1);
					}

					if (formData.Child2 == null)
					{
						formData.Child2 = new EappPerson();
						formData.Child2.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child2);
					}

					if (formData.Child3 == null)
					{
						formData.Child3 = new EappPerson();
						formData.Child3.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child3);
					}

					if (formData.Child4 == null)
					{
						formData.Child4 = new EappPerson();
						formData.Child4.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child4);
					}

					if (formData.Child5 == null)
					{
						formData.Child5 = new EappPerson();
						formData.Child5.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child5);
					}

					if (formData.Child6 == null)
					{
						formData.Child6 = new EappPerson();
						formData.Child6.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child6);
					}

					if (formData.Child7 == null)
					{
						formData.Child7 = new EappPerson();
						formData.Child7.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child7);
					}

					if (formData.Child8 == null)
					{
						formData.Child8 = new EappPerson();
						formData.Child8.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child8);
					}

					if (formData.Child9 == null)
					{
						formData.Child9 = new EappPerson();
						formData.Child9.SignerType = FormFillerSignature.SignerType.Child;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Child9);
					}

					if (formData.Owner1 == null)
					{
						formData.Owner1 = new EappPerson();
						formData.Owner1.SignerType = FormFillerSignature.SignerType.Owner;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Owner1);
					}

					// Applicant is stored as a new, separate person rather than as one of the
					// parties above. ContainerLoad reads it to choose the signer type of applicant
					// signatures.
					if (formData.GetPerson("Applicant") == null)
						formData.SetObject("Applicant", new EappPerson());

					// Owner2Address is created before the ApplicantAddress2 check below, so that
					// entry is given this object when it is missing.
					if (formData.Owner2Address == null)
					{
						formData.Owner2Address = new EappAddress();
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Owner2Address);
					}

					if (formData.Owner2 == null)
					{
						formData.Owner2 = new EappPerson();
						// The second owner is marked PolicyOwner, not Owner.
						formData.Owner2.SignerType = FormFillerSignature.SignerType.PolicyOwner;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Owner2);
					}

					if (formData.GetObject("ApplicantAddress2") == null)
						formData.SetObject("ApplicantAddress2", formData.Owner2Address);

					if (formData.GetPerson("Applicant") == null)
						formData.SetObject("Applicant", new EappPerson());

					if (formData.OwnerAddress == null)
					{
						formData.OwnerAddress = new EappAddress();
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.OwnerAddress);
					}

					// Same pattern as ApplicantAddress2: a missing ApplicantAddress entry is given
					// OwnerAddress, which exists by this point.
					if (formData.GetObject("ApplicantAddress") == null)
						formData.SetObject("ApplicantAddress", formData.OwnerAddress);

					if (formData.Money == null)
					{
						formData.Money = new EappMoney();
						// These defaults apply only when Money is created here: the payor is
						// Insured1 and the payor address is OwnerAddress, both of which exist by
						// this point. An existing Money object keeps its own payor.
						formData.Money.Payor = formData.Insured1;
						formData.Money.PayorAddress = formData.OwnerAddress;
						// Add the object to the autocomplete collection so its properties can be autocompleted from the history
						if (autoCompleteCollectionSet)
							BoundAutoCompleteCollection.Add(formData.Money);
					}

					// Subscribed only after all defaults are in place. The handler rebinds
					// controls, and WireUpEvents removes and re-adds it so that there is still one
					// subscription.
					_Form.ObjectChanged += new ObjectChangedHandler(Form_ObjectChanged);
				}
			}
			get { return _Form; }
		}
		#endregion

		/// <summary>
		/// Gets or Sets the Form's autocomplete collection.
		/// </summary>
		public ArrayList AutoCompleteCollection
		{
			get { return _AutoCompleteCollection; }
			set { _AutoCompleteCollection = value; }
		}

		public ArrayList BoundAutoCompleteCollection
		{
			get { return _BoundAutoCompleteCollection; }
			set { _BoundAutoCompleteCollection = value; }
		}

		public PririviaAgent Agent
		{
			get { return _Agent; }
			set { _Agent = value; }
		}

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EappFormDocument()
		{
			// This call is required by the Windows.Forms Designer.
			Form = new EappForm();
			// Form is assigned on the line above, before the designer layout, so the setter's
			// default objects exist before any control is created.
			InitializeComponent();



		}
		#endregion        

		#region Methods
		/// <summary>
		/// Build a list of images for display.
		/// </summary>
		/// <returns>SortedList.</returns>
		public SortedList GetImageList()
		{
			// Returns an empty list when the form has no image. Otherwise each page frame of the
			// multi-page image becomes a separate Bitmap keyed by its zero-based page index, so a
			// three-page TIFF yields keys 0, 1 and 2.
			SortedList images = new SortedList();
			Image img = null;
			if (Form.Image != null && Form.Image.Length != 0)
			{
				img = Image.FromStream(new MemoryStream(Form.Image));

				// Add page images to the panel
				for (int n = 0; n < img.GetFrameCount(FrameDimension.Page); n++)
				{
					// The frame must be selected first because the Bitmap constructor copies
					// whichever frame is active; without this step every entry would repeat one
					// page.
					img.SelectActiveFrame(FrameDimension.Page, n);
					Bitmap bmp = new Bitmap(img, img.Size);
					if (images != null){
						images.Add(n, bmp);
					}
				}
			}

			return images;
		}

		/// <summary>
		/// Load event.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			Controller.LogMethod("OnLoad() : Begin");
			base.OnLoad(e);

			// Get the current form document image based on the current form.
			if (DesignMode == false)
			{
				// At design time the image is handled by the ViewForm setter instead.
				SetImage();
			}
			Controller.LogMethod("OnLoad() : End");
		}

		/// <summary>
		/// Wire up the the events of the form document.
		/// </summary>
		public virtual void WireUpEvents()
		{
			Controller.LogMethod("WireUpEvents() : Begin");
			// Every top-level control is searched recursively for questionnaire panels and
			// autocomplete text boxes.
			foreach (Control viewControl in Controls)
			{
				WireUpQuestionnairesDrillDown(viewControl);
			}

			if (Form != null)
			{
				// Removing before adding keeps exactly one subscription even when this method runs
				// more than once; removing a handler that is not attached does nothing.
				Form.ObjectChanged -= new ObjectChangedHandler(Form_ObjectChanged);
				Form.ObjectChanged += new ObjectChangedHandler(Form_ObjectChanged);
			}
			Controller.LogMethod("WireUpEvents() : End");
		}

		private void WireUpQuestionnairesDrillDown(Control c)
		{
			// Children are visited before the control itself, so nested panels are wired at any
			// depth.
			if (c.Controls.Count > 0)
			{
				foreach (Control subControl in c.Controls)
				{
					WireUpQuestionnairesDrillDown(subControl);
				}
			}

			EappQuestionnairePanel eqp = c as EappQuestionnairePanel;
			if (eqp != null)
			{
				// Questionnaire panel events are forwarded to the form. These additions are not
				// paired with removals, so each extra call for the same panel adds another
				// subscription and the form then receives the event once per call.
				eqp.FormGenerated += new FormGeneratedEventHandler(eqp_FormGenerated);
				eqp.FormDiscard += new FormDiscardEventHandler(eqp_FormDiscard);
				eqp.FormCleanUp += new FormCleanUpEventHandler(eqp_FormCleanUp);
				eqp.FormChanged += new ObjectChangedHandler(eqp_FormChanged);
			}

			FormFillerTextBox txt = c as FormFillerTextBox;
			if (txt != null)
			{
				// Only text boxes that are bound to a property and use an autocomplete list get
				// the leave handler, which swaps in a matching object.
				if (!String.IsNullOrEmpty(txt.BoundPropertyName) && txt.UsesAutoCompleteList)
					txt.BoundAutoCompleteLeave += new BoundAutoCompleteHandler(txt_BoundAutoCompleteLeave);
			}
		}
		#endregion

		#region " Component Designer generated code "
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseTabControl
			// 
			this.BaseTabControl.Name = "BaseTabControl";
			this.BaseTabControl.SelectedIndexChanged += new EventHandler(BaseTabControl_SelectedIndexChanged);
			// 
			// EappFormDoc
			// 
			this.Name = "EappFormDoc";
			this.ResumeLayout(false);
		}
		#endregion

		private void BaseTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
		}
			
		/// <summary>
		/// Virtual method to be implemented by base classes.
		/// </summary>
		/// <param name="Errors"></param>
		public virtual void ValidateData(ArrayList Errors)
		{

		}

		/// <summary>
		/// The day is checked only when the control is a FormFillerTextBox that is in use; any
		/// other control adds no error.
		/// </summary>
		public virtual void ValidateBankDrawDate(Control control, ArrayList errors, TabPage tab)
		{
			Controller.LogMethod("ValidateBankDrawDate() : Begin");
			FormFillerTextBox bankDrawDate = control as FormFillerTextBox;
			if(bankDrawDate != null){
				if(bankDrawDate.IsUsedInInherited){
					if (bankDrawDate.Text != string.Empty)
					{
						int bankDrawDay;
						// Accepted values are whole numbers from 1 to 28. For example 15 passes,
						// while 29, 0 and abc fail, and an empty box fails through the else branch
						// with the same message.
						if (!int.TryParse(bankDrawDate.Text, out bankDrawDay) || bankDrawDay < 1 || bankDrawDay > 28)
							errors.Add(new EappValidation("Bank draw day must be between the 1st and the 28th of the month", control, tab));
					}
					else
						errors.Add(new EappValidation("Bank draw day must be between the 1st and the 28th of the month", control, tab));
				}
			}
			Controller.LogMethod("ValidateBankDrawDate() : End");
		}


		/// <summary>
		/// Virtual validation method for signature controls.
		/// </summary>
		/// <param name="errors"></param>
		public virtual void ValidateSignatures(ArrayList errors)
		{
			// Each tab page gets its own empty exclusion list, so duplicate reporting is prevented
			// only within a page.
			foreach (TabPage page in BaseTabControl.TabPages)
				ValidateSignatures(page, errors, new ArrayList(), page);
		}

		public virtual void ValidateSignatures(ArrayList errors, bool IsRemote =  false)
		{

			foreach (TabPage page in BaseTabControl.TabPages)
				ValidateSignatures(page, errors, new ArrayList(), page);
		}


		protected virtual void ValidateSignatures(ArrayList errors, ArrayList excludedSignatureControls)
		{
			// Here one caller-supplied list is shared by every page. Controls already in it are
			// skipped, and each reported control is added to it, so within this call a control is
			// reported at most once and afterwards the list shows the caller which controls were
			// reported.
			foreach (TabPage page in BaseTabControl.TabPages)
				ValidateSignatures(page, errors, excludedSignatureControls, page);
		}


		/// <summary>
		/// Recurse the controls collection to find the signature controls.
		/// </summary>
		private void ValidateSignatures(Control control, ArrayList errors, ArrayList excludedSignatureControls, TabPage tab)
		{
			Controller.LogMethod("ValidateSignatures() : Begin");
			foreach (Control ctl in control.Controls)
			{
				// Only in-use signature controls are checked. Anything else, including a signature
				// that is not in use, is searched for nested controls instead.
				FormFillerSignature signature = ctl as FormFillerSignature;
				// Signature Validations only when the Signature Controls are in use
				if (signature != null && signature.IsUsedInInherited)
				{
					if (excludedSignatureControls.Contains(ctl) == false)
					{
						// A signature is reported only when it is both invalid and enabled, so a
						// disabled invalid signature produces no error. The message is Signature
						// required followed by the control name.
						if (signature.IsValid() == false)
						{
							if (signature.Enabled == true)
							{
								errors.Add(new EappValidation("Signature required - " + ctl.Name, ctl, tab));
								excludedSignatureControls.Add(ctl);
							}
						}
					}
				}
				else
					ValidateSignatures(ctl, errors, excludedSignatureControls, tab);
			}
			Controller.LogMethod("ValidateSignatures() : End");
		}


		/// <summary>
		/// Virtual method to be implemented by base classes.
		/// </summary>
		public virtual void GenerateForms()
		{

		}

		/// <summary>
		/// Gets or sets the form document with the updated criteria.
		/// </summary>
		public virtual void MapCriteriaData()
		{

		}

		/// <summary>
		/// Load the control.
		/// </summary>
		/// <param name="c"></param>
		protected virtual void LoadControl(Control c)
		{
			// Values flow from the keyed data store into unbound controls. BindChildControls calls
			// this after BindControl for each control.
			IFormFillerBase ctrl = c as IFormFillerBase;
			System.Diagnostics.Debug.WriteLine("eAppFormDocument.LoadControl() control name: " + c.Name);
			if (ctrl != null)
			{
				// Is this an autocomplete textbox?  Set the form's autocompletelist to the textbox's autocompletelist.
				FormFillerTextBox txt = c as FormFillerTextBox;
				if (txt != null)
				{
					// The text box gets both the plain and the bound autocomplete lists when the
					// form has them.
					if (Form.AutoCompleteCollection != null)
						txt.AutoCompleteList = Form.AutoCompleteCollection;
					if (Form.BoundAutoCompleteCollection != null)
						txt.BoundAutoCompleteList = Form.BoundAutoCompleteCollection;
				}

				// Only controls without a bound property read from the keyed data store, using
				// DataObjectName and DataPropertyName as the key; bound controls get their values
				// from BindControl.
				if (String.IsNullOrEmpty(ctrl.BoundPropertyName))
				{
					EappData d = Form.FormData.FormDataStore.Get(ctrl.DataObjectName, ctrl.DataPropertyName);
					// An empty stored value leaves the control as it is, so a blank entry never
					// clears what the control shows.
					if (!String.IsNullOrEmpty(d.Value))
					{
						// Instance and UwId are copied to the control so that ContainerSave later
						// writes back to the same store entry.
						ctrl.Instance = d.Instance;
						ctrl.UwId = d.UwId;
						ctrl.SetValue(d.Value);
					}
				}
			}

			FormFillerSectionPanel ctrlPanel = c as FormFillerSectionPanel;
			if (ctrlPanel != null)
			{
				// On electronically created forms every section panel starts unused. It is turned
				// back on only when SectionList holds its SectionID with a count above zero: a
				// count of 2 unhides the panel and marks it in use, while 0 or a missing ID leaves
				// it unused.
				if (Form.HowCreated == EappForm.EappFormCreator.Electronic)
				{
					string SectionId = ctrlPanel.SectionID;
					ctrlPanel.IsUsedInInherited = false;
					if (Form.SectionList != null)
					{
						if (Form.SectionList.Contains(SectionId) && int.Parse(Form.SectionList[SectionId].ToString()) > 0)
						{
							_IsLocking = true;
							ctrlPanel.Unlock(FormFillerLocksEnumeration.Hide);
							_IsLocking = false;
							ctrlPanel.IsUsedInInherited = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Bind the control.
		/// </summary>
		/// <param name="c"></param>
		protected virtual void BindControl(Control c)
		{
			// Binding runs before LoadControl for each control, so bound values are set first.
			EappDragDropControl DragDropControl = c as EappDragDropControl;
			if (DragDropControl != null)
			{
				// Drag-and-drop controls receive the whole form data object rather than a binding.
				DragDropControl.FormData = Form.FormData;
			}
			IFormFillerBase ctrl = c as IFormFillerBase;
			if (ctrl != null)
			{
				// Unbound text boxes get only the plain autocomplete list here; LoadControl also
				// gives them the bound list when it runs.
				if (String.IsNullOrEmpty(ctrl.BoundPropertyName))
				{
					// Is this an autocomplete textbox?  Set the form's autocompletelist to the textbox's autocompletelist.
					FormFillerTextBox txt = ctrl as FormFillerTextBox;
					if (txt != null)
					{
						if (Form.AutoCompleteCollection != null)
							txt.AutoCompleteList = Form.AutoCompleteCollection;
					}
				}
				else
				{
					// Controls whose object name is empty, or names no registered object, get no
					// binding but are still unlocked below.
					if (!String.IsNullOrEmpty(ctrl.DataObjectName))
					{
						object obj = Form.FormData.GetObject(ctrl.DataObjectName);
						if (obj != null)
						{
							// Create a binding.
							c.DataBindings.Clear();
							// The existing bindings were cleared just before this line, which lets
							// BindControls run repeatedly, as it does on every ObjectChanged.
							// Windows Forms throws when a second binding is added for the same
							// control property.
							c.DataBindings.Add(new Binding(ctrl.BoundPropertyName, obj, ctrl.DataPropertyName));
							try
							{
								// The current value is also copied by reflection so the control
								// shows it at once. A string target property gets ToString of the
								// value, with null becoming an empty string; a property of any
								// other type receives the value as it is.
								object val = obj.GetType().GetProperty(ctrl.DataPropertyName).GetValue(obj, null);
								Type t = c.GetType();
								PropertyInfo pBound = t.GetProperty(ctrl.BoundPropertyName);

								if (pBound != null)
								{
									if (pBound.PropertyType.FullName == "System.String")
									{
										string sNewValue = "";
										if (val != null)
										{
											sNewValue = val.ToString();
										}


										pBound.SetValue(c, sNewValue, null);
									}
									else
									{
										pBound.SetValue(c, val, null);
									}
								}
							}
							catch (Exception e)
							{
								// A missing property or a failed conversion is logged and skipped,
								// and the binding added above stays in place.
								Controller.Log("Could not bind " + c.Name + " - " + e.Message, PriorityEnumeration.Error);
							}

							EappBase BusinessObject = obj as EappBase;
							if (BusinessObject != null)
							{
								// Business objects also drive the control's ObjectIsLocked
								// property from their IsLocked value, and text boxes take the
								// object's help text for that property when it is not empty.
								c.DataBindings.Add(new Binding("ObjectIsLocked", obj, "IsLocked"));
								FormFillerTextBox txt = ctrl as FormFillerTextBox;
								if (txt != null)
								{
									if (BusinessObject.GetHelpText(ctrl.DataPropertyName) != string.Empty)
									{
										txt.HelpText = BusinessObject.GetHelpText(ctrl.DataPropertyName);
									}
								}
							}

							// The binding details are also handed to the control itself.
							ctrl.SetBindingInfo(ctrl.BoundPropertyName, obj, ctrl.DataPropertyName);
						}
					}
				}

				// Every IFormFillerBase control is unlocked with Indefinite on each bind, whether
				// or not it got a binding, with _IsLocking set for the duration.
				_IsLocking = true;
				ctrl.Unlock(FormFillerLocksEnumeration.Indefinite);
				_IsLocking = false;
				ctrl = null;
			}
		}

		/// <summary>
		/// Method to call the virtual bind controls method.
		/// </summary>
		public virtual void BindControls()
		{
			// Binds and loads. ValidateChange uses BindControls(false) to rebind without
			// re-reading the data store.
			BindControls(true);
		}

		/// <summary>
		/// Bind the controls to the data element.
		/// </summary>
		public virtual void BindControls(bool loadControl)
		{
			Controller.LogMethod("BindControls() : Begin");
			// Only controls inside tab pages are visited.
			foreach (TabPage page in BaseTabControl.TabPages)
			{
				BindChildControls(page, loadControl);
			}
			Controller.LogMethod("BindControls() : End");
		}

		/// <summary>
		/// Method to invoke the recursion.
		/// </summary>
		/// <param name="control"></param>
		protected virtual void BindChildControls(Control control, bool loadControl)
		{
			foreach (Control c in control.Controls)
			{
				// Children are bound before their container, so a panel's contents are ready
				// before the panel itself is processed.
				if (c.Controls.Count > 0)
				{
					BindChildControls(c, loadControl);
				}
				BindControl(c);
				if (loadControl)
					LoadControl(c);
			}
		}

		/// <summary>
		/// The method to recurse and deal with all of the controls.  This is a refactor to get things to be a 
		/// lot more general than just one form type.
		/// </summary>
		/// <param name="c"></param>
		public virtual void ContainerLoad(Control control)
		{
			// Go through the collection of controls looking for container controls.
			foreach (Control c in control.Controls)
			{
				// Recurses depth-first; only signature controls are handled at each level.
				if (c.Controls.Count > 0)
				{
					ContainerLoad(c);
				}

				FormFillerSignature signature = c as FormFillerSignature;
				if (signature != null)
				{
					Boolean forceSignerChange = false;
					// Each signature records the form's ObjectID, which is generated on the first
					// read if the form has none.
					signature.FormObjectID = Form.ObjectID;
					// Allow us to dynamically change some of the signer types in the event we are filling both a UL and NonUL form in one step
					EappPerson person = Form.FormData.ObjectCollection["Applicant"] as EappPerson;
					// The Applicant object, when it is a person, decides the signer of
					// applicant-type signatures; other signer types are left alone.
					if (person != null)
					{
						// Need to check if this is actually the owner if form has a triggering parent
						if (signature.Signer == FormFillerSignature.SignerType.Applicant)
						{
							// When the first parent form is of type ED3, the applicant's full name
							// is compared with the parent's Spouse1 name and then its Owner1 name,
							// skipping empty names. A match on Spouse1 makes the signer Spouse and
							// a match on Owner1 makes it Owner; with no match the signer falls
							// back to the applicant's own SignerType.
							if (Form.ParentFormCollection.Count > 0)
							{
								EappForm eapFrm = Form.ParentFormCollection[0] as EappForm;
								if (eapFrm != null)
								{
									// ED3 form, need to check if it really insured or owner or spouse
									if (eapFrm.FormInfo.Type == FormTypeEnumeration.ED3)
									{
										// Spouse or owner signing form
										if (person.FullName == eapFrm.FormData.Spouse1.FullName && !String.IsNullOrEmpty(eapFrm.FormData.Spouse1.FullName))
										{
											signature.Signer = FormFillerSignature.SignerType.Spouse;
											forceSignerChange = true;
										}
										else if (person.FullName == eapFrm.FormData.Owner1.FullName && !String.IsNullOrEmpty(eapFrm.FormData.Owner1.FullName))
										{
											signature.Signer = FormFillerSignature.SignerType.Owner;
											forceSignerChange = true;
										}

									}
								}
							}

							if (!forceSignerChange)
								signature.Signer = person.SignerType;
						}
					}

					// Check the signature cache for the existing file and add it to the form or set the default to the electroniclayout.tif
					String signerType = signature.Signer.ToString();
					// The cache is looked up by the signer name after any change above, so a
					// signature switched to Spouse reads the Spouse entry.
					if (SignatureCache.ContainsKey(signerType))
					{
						signature.SignatureCache = SignatureCache[signerType].ToString();
					}

					// Text and timestamp are restored from the keys ContainerSave writes, the
					// control name and the control name plus _time. The timestamp is read only
					// when the text key exists.
					if (Form.FormData.SignaturesCollection.Contains(c.Name))
					{
						if (Form.FormData.SignaturesCollection.Contains(c.Name + "_time"))
						{
							signature.SignatureTimeStamp = Form.FormData.SignaturesCollection[c.Name + "_time"].ToString();
						}

						signature.SignatureText = Form.FormData.SignaturesCollection[c.Name].ToString();
					}
				}
			}
		}

		/// <summary>
		/// Load the forms with content.
		/// </summary>
		public virtual void LoadData()
		{
			// Order matters: signatures are set up first, then BindControls binds, loads and
			// unlocks every control, and only after that are electronically disabled controls
			// switched off, so that disabling is the final state.
			Controller.LogMethod("LoadData() : Begin");
			// Load text data from the object store.
			foreach (TabPage page in BaseTabControl.TabPages)
			{
				ContainerLoad(page);
			}

			// Perform any function-specific binds after the container is populated.
			BindControls();

			if (Form.HowCreated == EappForm.EappFormCreator.Electronic)
			{
				SetElectronicDisable();
			}
			Controller.LogMethod("LoadData() : End");
		}

		/// <summary>
		/// This method is called from the controller module.  It is the trigger to call the recursive method.
		/// </summary>
		public virtual void SaveData()
		{
			// Writes every page's values back into the form data; see ContainerSave.
			foreach (TabPage page in BaseTabControl.TabPages)
			{
				ContainerSave(page);
			}
		}

		public virtual void ContainerSave(Control control)
		{
			String SignatureText = "";

			// Children are saved before their container.
			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
				{
					ContainerSave(c);
				}

				IFormFillerBase ctrl = c as IFormFillerBase;
				if (ctrl != null)
				{
					// Saving Text data to datastore
					if (ctrl.BoundPropertyName == "" || ctrl.BoundPropertyName == null)
						if (ctrl.DataPropertyName != "" && ctrl.DataPropertyName != null)
						{
							// Only unbound controls that name a data property are written, using
							// the Instance and UwId that LoadControl copied from the store.
							Form.FormData.FormDataStore.Set(ctrl.DataObjectName, ctrl.DataPropertyName, ctrl.Instance, ctrl.UwId, ctrl.GetValue());
						}

					ctrl = null;

					// The signature check sits inside the IFormFillerBase block, so only
					// signatures that implement that interface are saved. Both keys are written
					// every time, so an empty signature overwrites any earlier text and time.
					FormFillerSignature signature = c as FormFillerSignature;
					if (signature != null)
					{
						SignatureText = signature.SignatureText;
						string signatureTime = "";

						signatureTime = signature.SignatureTimeStamp;

						Form.FormData.SignaturesCollection[c.Name + "_time"] = signatureTime;
						Form.FormData.SignaturesCollection[c.Name] = SignatureText;
					}
				}
			}
		}

		/// <summary>
		/// Virtual method to be overriddend, to clear the form data.
		/// </summary>
		public virtual void Clear()
		{
			// Calls Clear on every IFormFillerBase control on every page, clearing a container's
			// children before the container.
			foreach (TabPage page in BaseTabControl.TabPages)
			{
				ContainerClear(page);
			}
		}

		/// <summary>
		/// Recurse the control's collection clearing the object bindings.
		/// </summary>
		/// <param name="control"></param>
		public virtual void ContainerClear(Control control)
		{
			// Go through the collection of controls looking for container controls.
			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
				{
					ContainerClear(c);
				}

				IFormFillerBase ctrl = c as IFormFillerBase;
				if (ctrl != null)
				{
					ctrl.Clear();
				}
			}
		}

		/// <summary>
		/// Type compare the form doc type the this one.
		/// </summary>
		/// <param name="FormDoc"></param>
		/// <returns></returns>
		public bool Equals(EappFormDocument FormDoc)
		{
			// Two documents match when their control names are equal and their forms' criteria
			// data compare equal; the criteria check is skipped once the names differ. This is an
			// overload taking an EappFormDocument, so code that calls object.Equals does not reach
			// it.
			bool retVal = true;

			if (Name != FormDoc.Name)
				retVal = false;

			if (retVal == true)
				if (Form.CriteriaData.Equals(FormDoc.Form.CriteriaData) == false)
					retVal = false;

			return retVal;
		}

		/// <summary>
		/// Clear the signature(s).
		/// </summary>
		public virtual void ClearSignatures()
		{
			// Starts from the document itself, so every page and every nested control is covered.
			ClearSignatures(this);
		}

		/// <summary>
		/// Recurse to find the signature.
		/// </summary>
		/// <param name="control"></param>
		private void ClearSignatures(Control control)
		{
			// Added to reset the SignatureDate
			Form.FormData.ApplicationSignatureDate = DateTime.MinValue;

			// ApplicationSignatureDate is set to DateTime.MinValue at each recursion level; the
			// result is the same as setting it once.
			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
					ClearSignatures(c);

				FormFillerSignature signature = c as FormFillerSignature;
				if (signature != null)
					signature.Clear();

			}
		}

		/// <summary>
		/// Public method for outside calls.
		/// </summary>
		/// <returns></returns>
		public bool HasSignatures()
		{
			return HasSignatures(this);
		}

		/// <summary>
		/// Recurse to determine if the image has any signatures.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public bool HasSignatures(Control control)
		{
			// Returns true as soon as one valid signature is found, searching each control's
			// children before the control itself, and false when no valid signature exists
			// anywhere.
			bool retVal = false;

			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
				{
					if (HasSignatures(c) == true)
					{
						retVal = true;
						break;
					}
				}

				if (c is FormFillerSignature && (c as FormFillerSignature).IsValid() == true)
				{
					retVal = true;
					break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Public method to toggle lock all of the controls except the signatures.
		/// </summary>
		/// <returns></returns>
		public bool ToggleFormLock()
		{
			// ToggleLock runs with the old state, then the flag is flipped and returned. On the
			// first call each other form control's Enabled value is saved and the control is
			// disabled, signatures are enabled, and true is returned. On the second call the saved
			// Enabled values are restored, signatures are disabled, and false is returned.
			ToggleLock(this);
			return _formLocked = !_formLocked;
		}

		/// <summary>
		/// Recurse to find the controls to hide - toggle lock.
		/// </summary>
		/// <param name="control"></param>
		private void ToggleLock(Control control)
		{
			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
					ToggleLock(c);

				if (c is FormFillerSignature)
				{
					ToggleSignature(c);
				}
				else
				{
					IFormFillerBase txt = c as IFormFillerBase;
					if (txt != null)
					{
						if (_formLocked == false)
						{
							// Because the prior Enabled value is saved, a control that was already
							// disabled stays disabled when the lock is toggled off.
							txt.bLockToggle = c.Enabled;
							c.Enabled = false;
						}
						else
						{
							c.Enabled = txt.bLockToggle;
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlock or lock the signature.
		/// </summary>
		/// <param name="c"></param>
		private void ToggleSignature(Control c)
		{
			// Signatures take the opposite state to the other controls: they are enabled while the
			// rest are locked and disabled when the rest are unlocked.
			c.Enabled = !_formLocked;
		}

		/// <summary>
		/// A public method for disabling controls.
		/// </summary>
		public void SetElectronicDisable()
		{
			SetElectronicDisable(this);
		}
		/// <summary>
		/// A recursive method that disables controls based on a flag set in the control itself.
		/// </summary>
		/// <param name="control"></param>
		public void SetElectronicDisable(Control control)
		{
			// Only disables: controls without the ElectronicDisable flag keep their state, and
			// nothing is re-enabled.
			foreach (Control c in control.Controls)
			{
				if (c.Controls.Count > 0)
					SetElectronicDisable(c);
				IFormFillerBase txt = c as IFormFillerBase;
				if (txt != null)
				{
					if (txt.ElectronicDisable)
					{
						txt.Enabled = false;
					}
				}
			}
		}


		/// <summary>
		/// Unlock the controls on the form.
		/// </summary>
		public void UnlockForm()
		{
			Controller.LogMethod("EappFormDocument::UnlockForm(1) - Begin");
			// Signatures and the signature date are cleared before unlocking, and the form object
			// itself is unlocked after its controls.
			ClearSignatures();

			_IsLocking = true;
			Unlock(this);
			_IsLocking = false;

			Form.Unlock();
			Controller.LogMethod("EappFormDocument::UnlockForm(1) - End");
		}
		/// <summary>
		/// A recursive method that unlocks controls.
		/// </summary>
		/// <param name="control"></param>
		public void Unlock(Control control)
		{
			Controller.LogMethod("EappFormDocument::Unlock(1) - Begin");
			foreach (Control c in control.Controls)
			{
				// Signature controls are disabled and their cached signature is cleared, and their
				// children are not visited.
				FormFillerSignature signature = c as FormFillerSignature;
				if (signature != null)
				{
					c.Enabled = false;
					signature.SignatureCache = String.Empty;
				}
				else
				{
					if (c.Controls.Count > 0)
					{
						_IsLocking = true;
						Unlock(c);
						_IsLocking = false;
					}

					IFormFillerBase ctrl = c as IFormFillerBase;
					if (ctrl != null)
					{
						_IsLocking = true;
						//lets the form know that if its that type of form to have some sections locked
						if (ctrl.DataObjectName == "DoNotPrintAfterLocking")
						{
							// Controls with this data object name are marked in use again. Lock
							// marks them unused, so unlocking restores them.
							ctrl.IsUsedInInherited = true;
						}
						ctrl.Unlock(FormFillerLocksEnumeration.Lock);
						_IsLocking = false;
					}
				}
			}
			Controller.LogMethod("EappFormDocument::Unlock(1) - End");
		}



		/// <summary>
		/// Lock the controls on the form.
		/// </summary>
		public void LockForm()
		{
			Controller.LogMethod("EappFormDocument::LockForm(1) - Begin");
			_IsLocking = true;
			// The status is set to Locked only after every control has been locked.
			Lock(this);
			SetStatus(FormStatusEnumeration.Locked);
			_IsLocking = false;
			Controller.LogMethod("EappFormDocument::LockForm(1) - End");
		}

		/// <summary>
		/// A recursive method that locks controls.
		/// </summary>
		/// <param name="control"></param>
		public void Lock(Control control)
		{
			Controller.LogMethod("EappFormDocument::Lock(1) - Begin");
			// In an auto-scrolling tab page a child's Location is offset by the scroll position,
			// so pages are scrolled back to the origin before signature Locations are read as page
			// coordinates below. Every recursive call repeats this for all pages.
			if (IsRemote)
			{
				foreach (TabPage page in BaseTabControl.TabPages)
				{
					page.AutoScrollPosition = new Point(0, 0);
				}
			}
			foreach (Control c in control.Controls)
			{
				// Signature controls are handled here and are not searched for children; every
				// other control is recursed into and locked in the else branch.
				if (c is FormFillerSignature)
				{
					FormFillerSignature sig = c as FormFillerSignature;
					//required logic for Spouse Signatures only on forms where the spouse is an insured
					if (sig.Signer == FormFillerSignature.SignerType.Spouse && ((Form.FormInfo.GroupId == "AG_2549" && !Form.FormData.SpouseHasCoverage())
						|| (Form.FormInfo.GroupId.Contains("AG_2439") && Form.FormData.Spouse1.FullName == "")
						|| (Form.FormInfo.GroupId.Contains("AG_2498") && Form.FormData.Spouse1.FullName == "")))
					{
						// Spouse signatures matching these group conditions, which depend on the
						// spouse's coverage or name, are skipped with no enabling and no position
						// record.
						continue;
					}
					//required logic for Child1 Owner parties Signatures only showing up if any children throughout the document are eighteen.
					//this logic only applies when we are dealing with NL
					if (!Pririvia.Framework.Environment.CompanyCode.Equals("N"))
					{
						// This rule runs only when the company code is not N. It skips child
						// signatures on the AG_2549 group when no child has coverage, or when
						// children have coverage but none is eighteen.
						if (sig.Signer == FormFillerSignature.SignerType.Child && (Form.FormInfo.GroupId == "AG_2549" && (!Form.FormData.ChildHasCoverage() || (Form.FormData.ChildHasCoverage() && !Form.FormData.AnyChildEighteen()))))
						{
							continue;
						}
					}
					_IsLocking = true;
					// Customize for Replacement
					if (Form.FormName == "AG_1765_R792" && (sig.Name == "sigInitialYes" || sig.Name == "sigInitialNo"))
					{
						// For these forms a flag in the data store decides the initial: TRUE in
						// any letter case enables it. Any other value disables it and skips the
						// rest of the loop body, so no remote record is written for it.
						string val = string.Empty;
						if (sig.Name == "sigInitialYes")
						{
							val = Form.FormData.FormDataStore.Get("Replacement", "SignatureYes").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
								continue;
							}
						}
						else
						{
							val = Form.FormData.FormDataStore.Get("Replacement", "SignatureNo").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
								continue;
							}
						}
					}
					else if ((Form.FormName == "AG_2385" || Form.FormName == "AG_2385_VA") && sig.Name == "sigInitial")
					{
						string val = string.Empty;
						if (sig.Name == "sigInitial")
						{
							val = Form.FormData.FormDataStore.Get("Replacement", "ReadNoticeSignature").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
								continue;
							}
						}
					}
					// Customize for Changes
					else if (Form.FormName == "AG_1900_R1199_OK" && (sig.Name == "sigApplicant2" || sig.Name == "sigApplicant3"))
					{
						string val = string.Empty;
						if (sig.Name == "sigApplicant2")
						{
							val = Form.FormData.FormDataStore.Get("Replacement", "SignatureYes").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
								continue;
							}
						}
						else
						{
							val = Form.FormData.FormDataStore.Get("Replacement", "SignatureNo").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
								continue;
							}
						}
					}
					else if (EappCommunityVar.IsResidencyBilingualForm(Form.FormName) && (sig.Name == "sigAgentEN" || sig.Name == "sigAgentSP" || sig.Name == "sigApplicantEN" || sig.Name == "sigApplicantSP"))
					{
						// Bilingual forms enable or disable the language-specific signatures by
						// the Residency flags but do not skip them, so these signatures still
						// reach the remote handling below.
						string val = string.Empty;
						if (sig.Name == "sigAgentEN" || sig.Name == "sigApplicantEN")
						{
							val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureEN").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
							}
						}
						else
						{
							val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureSP").Value;
							if (val.ToUpper() == "TRUE")
							{
								c.Enabled = true;
							}
							else
							{
								c.Enabled = false;
							}
						}

					}
					else
					{
						// Every other signature is enabled while locking.
						c.Enabled = true;
					}
					_IsLocking = false;
					// In a remote session each non-agent signature that got this far is disabled
					// again and described in the data store. Agent signatures keep the state set
					// above.
					if (sig.Signer != FormFillerSignature.SignerType.Agent && IsRemote)
					{
						c.Enabled = false;
						Boolean isUsingOwner = false;
						Boolean isUsingInsured = false;
						Boolean isUsingSpouse = false;
						Boolean pointToEmptySignaturePosition = false;
						Boolean isChildSignature = false;
						Boolean isFromHeadStarts = false;
						Boolean isExceptionToSendByEmail = false;
						// Signatures for which CheckWrongSignatures returns true get no record.
						if (!EappCommunityVar.CheckWrongSignatures(Form.FormInfo.GroupId, sig.Signer, sig.Name)) //Parent/Guardian signature information controls not being sent forms unnecessarily
						{
							FormFillerDateTextBox dtb = null;
							FormFillerDateTimeTextBox dtbt = null;
							// The date position defaults to 0, 0 on page 0 when the signature has
							// no linked date box.
							Int32 dateXPosition = 0;
							Int32 dateYPosition = 0;
							string datePageNumber = "0";
							// The exact runtime type name is compared, so only
							// FormFillerSignatureWithDate itself, and not a subclass, looks up its
							// date box.
							if (sig.GetType().ToString() == "Pririvia.FormFillerControls.FormFillerSignatureWithDate")
							{
								if (((FormFillerSignatureWithDate)sig).DateBoxName != null)
								{
									if (Parent != null)
									{
										// The date box is searched for recursively from this
										// document's parent container, so it may sit on any page.
										// The first control with that name is used, first as a
										// date box and otherwise as a date-time box, and its page
										// number is the text of its tab page.
										dtb = Parent.Controls.Find(((FormFillerSignatureWithDate)sig).DateBoxName, true)[0] as FormFillerDateTextBox;
										if (dtb == null)
										{
											dtbt = Parent.Controls.Find(((FormFillerSignatureWithDate)sig).DateBoxName, true)[0] as FormFillerDateTimeTextBox;
											if (dtbt != null && dtbt.Location != null)
											{
												dateXPosition = dtbt.Location.X;
												dateYPosition = dtbt.Location.Y;
												datePageNumber = (dtbt.Parent as TabPage).Text;
											}
										}
										else
										{
											if (dtb != null && dtb.Location != null)
											{
												dateXPosition = dtb.Location.X;
												dateYPosition = dtb.Location.Y;
												datePageNumber = (dtb.Parent as TabPage).Text;
											}
										}

										// For this one form the date position is replaced by fixed
										// offsets for each date box; for example
										// dtxtSigOwnerProposedA at X 400 becomes X 350 with Y 780.
										if (Form.FormName == "AG_2549_29_R17")
										{
											if (dtb != null)
											{
												if (dtb.Name == "dtxtSigOwnerProposedA")
												{
													dateXPosition = (dateXPosition - 50);
													dateYPosition = 780;
												}
												if (dtb.Name == "dtxtSigOwnerProposedB")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 780;
												}
												if (dtb.Name == "dtxtSigOwnerOther")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 845;
												}
												if (dtb.Name == "dtxtSigConsentChild1")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 930;
												}
												if (dtb.Name == "dtxtSigConsentChild2")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 930;
												}
												if (dtb.Name == "dtxtSigConsentChild3")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 1000;
												}
												if (dtb.Name == "dtxtSigConsentChild4")
												{
													dateXPosition = (dateXPosition - 100);
													dateYPosition = 1000;
												}
											}
										}
									}
								}
							}

							// Name, email and phone are chosen by signer type. Most cases read the
							// form's own data for the AG_2549 and AG_2662 groups and the first
							// parent form's data otherwise, so in that case ParentFormCollection
							// must hold an EappForm at index 0.
							String name = "";
							String email = "";
							String phoneNumber = "";

							switch (sig.Signer)
							{
								case FormFillerSignature.SignerType.Insured:
									if (Form.FormInfo.GroupId == "AG_2549" || Form.FormInfo.GroupId == "AG_2662")
									{
										name = Form.FormData.Insured1.FullName;
										email = Form.SignatureEmailAddress.InsuredEmail;
										phoneNumber = Form.SignatureEmailAddress.InsuredPhoneNumber;
									}
									else
									{
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredPhoneNumber;
										if (Form.FormInfo.ClassName == "AG_2338" && sig.Name.Contains("sigInital"))
										{
											// isUsingSpouse later gives the record a group name
											// built from the signer and the control name, so
											// several signatures of one signer type on these forms
											// get separate keys.
											isUsingSpouse = true; //Charitable Gift Annuity Agreement Coverage Letter
										}
										else if (Form.FormInfo.ClassName == "AG_2315" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sigWitness")))
										{
											isUsingSpouse = true; //Swansea
										}
										else if (Form.FormInfo.ClassName == "AG_2394_ON" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sidApplicant")))
										{
											isUsingSpouse = true; //Swansea Newfoundland
										}
										else if (Form.FormInfo.ClassName == "AG_2240_R03" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sigApplicant2")))
										{
											isUsingSpouse = true; //Ontario Partial (01/2014(Draft))
										}
										else if (Form.FormInfo.ClassName == "AG_2109" && (sig.Name.Contains("sidApplicant") || sig.Name.Contains("sigInsured1") || sig.Name.Contains("formFillerSignature1")))
										{
											// On this form an empty insured name switches to the
											// parent's owner name and contact, and the record is
											// then typed as Owner.
											if (name != String.Empty)
											{
												isUsingSpouse = true;
											}
											else if (name == String.Empty)
											{
												name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
												email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
												phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
												isUsingOwner = true;
											}//Use Owner’s email address for the signature fields when prospect sets an owner custom field and there is no Insurred and/or Spouse email
										}
										else if (EappCommunityVar.IsResidencyBilingualForm(Form.FormInfo.ClassName))
										{
											// When the language flag is FALSE the control is
											// skipped entirely with continue, so no record is
											// written for it.
											isUsingSpouse = true;
											if (sig.Name == "sigApplicantEN")
											{
												string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureEN").Value;
												if (val.ToUpper() == "FALSE")
												{
													isExceptionToSendByEmail = true;
													continue;
												}
											}
											else if (sig.Name == "sigApplicantSP")
											{
												string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureSP").Value;
												if (val.ToUpper() == "FALSE")
												{
													isExceptionToSendByEmail = true;
													continue;
												}
											}
										}
										else if (name == string.Empty && EappCommunityVar.CheckForHeadStart(Form.FormInfo.GroupId))//Head Start:: Only Parent Signatures for Minor Insured
										{
											// In the Head Start cases an empty insured name uses
											// the parent's owner details, and the record is typed
											// as Owner.
											name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
											email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
											phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
											isFromHeadStarts = true;
										}
										else if (EappCommunityVar.CheckForSpecialHeadStart(Form.FormInfo.GroupId) && ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName == string.Empty)//Head Start:: Only Children Signatures for Minor Insured
										{
											name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
											email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
											phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
											isFromHeadStarts = true;
										}

									}
									break;
								case FormFillerSignature.SignerType.Payor:
									if (Form.FormInfo.GroupId == "AG_2549" || Form.FormInfo.GroupId == "AG_2662")
									{
										name = Form.FormData.Payor.FullName;
										email = Form.SignatureEmailAddress.PayorEmail;
										phoneNumber = Form.SignatureEmailAddress.PayorPhoneNumber;
										// On this class the payor signature is excluded: the name
										// is cleared and the exception flag stops record creation.
										if (Form.FormInfo.ClassName == "AG_2549B_1")
										{
											name = string.Empty;
											isExceptionToSendByEmail = true;
										}
									}
									else
									{
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Payor.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.PayorEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.PayorPhoneNumber;
									}
									break;
								case FormFillerSignature.SignerType.Owner:
									if (Form.FormInfo.GroupId == "AG_2549" || Form.FormInfo.GroupId == "AG_2662")
									{
										name = Form.FormData.Owner1.FullName;
										// An empty owner name falls back to the insured's name,
										// while the owner's email and phone are still used.
										if (name == "")
											name = Form.FormData.Insured1.FullName;//if owner is not entered the signature fields should default to the insured.
										email = Form.SignatureEmailAddress.OwnerEmail;
										phoneNumber = Form.SignatureEmailAddress.OwnerPhoneNumber;
										if (Form.FormInfo.ClassName == "AG_2549_21" && sig.Name == "ffSigOwner")//User email address over Parent/ or Guardian
										{
											// With Child4 to Child9 all blank the name is cleared,
											// and since this is not a payor signature no record is
											// written. If any of them is filled, the record is
											// kept and later moved 270 units up under the
											// CustomOwner group.
											if (Form.FormData.Child4.FullName == string.Empty &&
												Form.FormData.Child5.FullName == string.Empty &&
												Form.FormData.Child6.FullName == string.Empty &&
												Form.FormData.Child7.FullName == string.Empty &&
												Form.FormData.Child8.FullName == string.Empty &&
												Form.FormData.Child9.FullName == string.Empty)//if there are four children the signatures aren't child per say, but owner signatures
											{
												name = string.Empty;
											}
											else
											{
												pointToEmptySignaturePosition = true;
											}
										}
									}
									else if (EappCommunityVar.IsResidencyBilingualForm(Form.FormInfo.ClassName))
									{
										// Bilingual owner records carry the parent's owner name
										// but no email or phone, and isUsingOwner gives each
										// control its own group key.
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
										isUsingOwner = true;
										if (sig.Name == "sigApplicantEN")
										{
											string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureEN").Value;
											if (val.ToUpper() == "FALSE")
											{
												isExceptionToSendByEmail = true;
												continue;
											}
										}
										else if (sig.Name == "sigApplicantSP")
										{
											string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureSP").Value;
											if (val.ToUpper() == "FALSE")
											{
												isExceptionToSendByEmail = true;
												continue;
											}
										}
									}
									else
									{

										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
										// On this class an empty owner name falls back to the
										// parent's insured name and contact. Either way the record
										// is typed Owner with a group key for each control.
										if (Form.FormInfo.ClassName == "AG_1900_R1199_OK" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sigApplicant2") || sig.Name.Contains("sigApplicant3"))) //Also applies to AG_1900_R1199
										{
											if (name != String.Empty)
											{
												isUsingOwner = true;
											}
											else if (name == String.Empty)
											{
												name = ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName;
												email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
												phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredPhoneNumber;
												isUsingOwner = true;
											}//Use Insured’s email address for the signature fields when prospect sets an owner custom field and there is no Owner and/or Spouse email
										}
									}
									break;
								// Spouse details follow the same source rules as the insured case,
								// with the same per-control group keys for the listed classes.
								case FormFillerSignature.SignerType.Spouse:
									if (Form.FormInfo.GroupId == "AG_2549" || Form.FormInfo.GroupId == "AG_2662")
									{
										name = Form.FormData.Spouse1.FullName;
										email = Form.SignatureEmailAddress.SpouseEmail;
										phoneNumber = Form.SignatureEmailAddress.SpousePhoneNumber;
									}
									else
									{
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Spouse1.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.SpouseEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.SpousePhoneNumber;
										if (Form.FormInfo.ClassName == "AG_2338" && sig.Name.Contains("sigInital"))
										{//Charitable Gift Annuity Agreement Coverage Letter
											isUsingSpouse = true;
										}
										else if (Form.FormInfo.ClassName == "AG_2315" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sigWitness")))
										{//Swansea
											isUsingSpouse = true;
										}
										else if (Form.FormInfo.ClassName == "AG_2394_ON" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sidApplicant")))
										{//Swansea Newfoundland
											isUsingSpouse = true;
										}
										else if (Form.FormInfo.ClassName == "AG_2240_R03" && (sig.Name.Contains("sigApplicant") || sig.Name.Contains("sigApplicant2")))
										{//Ontario Partial (01/2014(Draft))
											isUsingSpouse = true;
										}
										else if (EappCommunityVar.IsResidencyBilingualForm(Form.FormInfo.ClassName))
										{
											isUsingSpouse = true;
											if (sig.Name == "sigApplicantEN")
											{
												string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureEN").Value;
												if (val.ToUpper() == "FALSE")
												{
													isExceptionToSendByEmail = true;
													continue;
												}
											}
											else if (sig.Name == "sigApplicantSP")
											{
												string val = Form.FormData.FormDataStore.Get("Residency", "EnableSignatureSP").Value;
												if (val.ToUpper() == "FALSE")
												{
													isExceptionToSendByEmail = true;
													continue;
												}
											}
										}
									}
									break;
								case FormFillerSignature.SignerType.Child:
									// Child signatures are resolved by Head Start group and by
									// whether the parent's insured name is empty; each branch sets
									// which party the record is typed as.
									if (EappCommunityVar.CheckForHeadStart(Form.FormInfo.GroupId) && ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName == string.Empty)//Head Start:: Only Parent Signatures for Minor Insured
									{
										if (Form.FormInfo.ClassName == "AG_2198_2" && sig.Name == "sigChild")
										{
											if (Form.FormData.ObjectCollection["Applicant"] is EappPerson)
											{
												if (Form.FormData.ObjectCollection["Applicant"] as EappPerson != null)
												{
													// Only an applicant older than 14 signs this control
													// as a child: at age 15 a Child record is written,
													// while at age 14 the name stays empty so no record
													// is written. An applicant that is not a person
													// excludes the control.
													if ((Form.FormData.ObjectCollection["Applicant"] as EappPerson).Age > 14)
													{
														isChildSignature = true;
														EappPerson insured = Form.FormData.ObjectCollection["Applicant"] as EappPerson;
														if (insured != null)
														{
															name = insured.FullName;
														}
														email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
														phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
													}
												}
											}
											else
											{
												isExceptionToSendByEmail = true;
											}
										}
										else
										{
											name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
											email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
											phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
											isFromHeadStarts = true;
										}
									}
									else if ((Form.FormInfo.ClassName == "AG_2385" || Form.FormInfo.ClassName == "AG_2385_VA") && sig.Name.Contains("sigInitial"))
									{
										EappPerson insured = Form.FormData.ObjectCollection["Applicant"] as EappPerson;
										if (insured != null)
										{
											name = insured.FullName;
										}
										// Contact always comes from the parent's insured. An empty
										// parent insured name types the record as Owner through
										// isFromHeadStarts; otherwise it is typed as Insured.
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredPhoneNumber;
										if (((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName != string.Empty)
										{
											isUsingInsured = true;
										}
										else
										{
											isFromHeadStarts = true;
										}
									}
									else if (EappCommunityVar.CheckForHeadStart(Form.FormInfo.GroupId) && ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName != string.Empty)//Head Start:: Only Children Signatures for Adult Insured
									{
										if (Form.FormInfo.ClassName == "AG_2198_2" && sig.Name == "sigChild")
										{
											if (Form.FormData.ObjectCollection["Applicant"] as EappPerson != null)
											{
												if ((Form.FormData.ObjectCollection["Applicant"] as EappPerson).Age > 14)
												{
													isChildSignature = true;
													name = (Form.FormData.ObjectCollection["Applicant"] as EappPerson).FullName;
													// In this branch only the email is set; the phone
													// stays empty.
													email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
												}
											}
											else
											{
												isExceptionToSendByEmail = true;
											}
										}
										else
										{
											name = ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName;
											email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
											phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredPhoneNumber;
											isUsingInsured = true;
										}
									}
									else if (EappCommunityVar.CheckForSpecialHeadStart(Form.FormInfo.GroupId) && ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName == string.Empty)//Head Start:: Only Owner Signatures for Minor Insured
									{
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Owner1.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.OwnerPhoneNumber;
										isFromHeadStarts = true;
									}
									else if (EappCommunityVar.CheckForSpecialHeadStart(Form.FormInfo.GroupId) && ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName != string.Empty)//Head Start:: Only Children Signatures for Adult Insured
									{
										name = ((EappForm)Form.ParentFormCollection[0]).FormData.Insured1.FullName;
										email = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredEmail;
										phoneNumber = ((EappForm)Form.ParentFormCollection[0]).SignatureEmailAddress.InsuredPhoneNumber;
										isUsingInsured = true;
									}
									else if (Form.FormInfo.ClassName == "AG_2549_29_R17")
									{
										if (sig.Name.ToLower().StartsWith("ffsigownerother"))
										{
											// Owner-other signatures use the first non-empty child
											// policy owner name. Contact is the insured's when
											// either the insured email or phone is non-null, and
											// the owner's otherwise.
											name = GetChildPolicyOwnerName(Form);
											if (Form.SignatureEmailAddress.InsuredEmail != null || Form.SignatureEmailAddress.InsuredPhoneNumber != null)
											{
												email = Form.SignatureEmailAddress.InsuredEmail;
												phoneNumber = Form.SignatureEmailAddress.InsuredPhoneNumber;
											}
											else
											{
												email = Form.SignatureEmailAddress.OwnerEmail;
												phoneNumber = Form.SignatureEmailAddress.OwnerPhoneNumber;
											}
										}
										if (sig.Name.ToLower().StartsWith("ffsigconsentchild"))
										{
											isChildSignature = true;
											if (Form.SignatureEmailAddress.InsuredEmail != null || Form.SignatureEmailAddress.InsuredPhoneNumber != null)
											{
												email = Form.SignatureEmailAddress.InsuredEmail;
												phoneNumber = Form.SignatureEmailAddress.InsuredPhoneNumber;
											}
											else
											{
												email = Form.SignatureEmailAddress.OwnerEmail;
												phoneNumber = Form.SignatureEmailAddress.OwnerPhoneNumber;
											}
											// Each consent control takes the name of the Nth child
											// in the consent age window. If only Child2 and Child5
											// qualify, ffsigconsentchild2 gets Child5's name and
											// ffsigconsentchild3 gets an empty name, so no record
											// is written for it.
											switch (sig.Name.ToLower())
											{
												case "ffsigconsentchild1":
													name = GetChildConsentFullName(Form.FormData, 1);
													break;
												case "ffsigconsentchild2":
													name = GetChildConsentFullName(Form.FormData, 2);
													break;
												case "ffsigconsentchild3":
													name = GetChildConsentFullName(Form.FormData, 3);
													break;
												case "ffsigconsentchild4":
													name = GetChildConsentFullName(Form.FormData, 4);
													break;
											}
										}
									}
									break;
							}
							if (isExceptionToSendByEmail == false) //some form controls shall not sent by Email
							{
								// A record is written when a name was found, or for a payor
								// signature even without one, unless the exception flag was set.
								if (name != "" || (name == "" && sig.Signer == FormFillerSignature.SignerType.Payor))
								{
									SignaturePositions position = new SignaturePositions();
									// By default the data store key is the signer type name, so
									// two signatures of the same type with no flag set share one
									// key and the later one overwrites the earlier record.
									String groupName = string.Empty;
									groupName = Convert.ToString(sig.Signer);
									// Flags are checked in a fixed priority, Head Start first,
									// then insured, child, spouse and owner; only the first flag
									// that is set shapes the type and the group name.
									if (isFromHeadStarts)//Head Start:: Not Parent to Parent
									{
										position.Type = Convert.ToString(FormFillerSignature.SignerType.Owner);
									}
									else if (isUsingInsured)
									{
										position.Type = Convert.ToString(FormFillerSignature.SignerType.Insured);
									}
									else if (isChildSignature)
									{
										position.Type = "Child";
										groupName = "Child";
									}
									else if (isUsingSpouse)
									{
										groupName = Convert.ToString(sig.Signer) + "_" + Convert.ToString(sig.Name);
										position.Type = Convert.ToString(sig.Signer);
									}
									else if (isUsingOwner)
									{
										groupName = Convert.ToString(sig.Signer) + "_" + Convert.ToString(sig.Name);
										position.Type = Convert.ToString(FormFillerSignature.SignerType.Owner);
									}
									else
									{
										position.Type = Convert.ToString(sig.Signer);
									}
									position.FullName = name;
									position.EmailAddress = email;
									position.PhoneNumber = phoneNumber;
									// Sign-here coordinates are the control's Location within its
									// tab page.
									position.XSignHerePosition = sig.Location.X;
									position.YSignHerePosition = sig.Location.Y;

									// Forms with custom dimensions get the paper kind Custom1 and
									// the shifted owner case gets Letter. All other signatures
									// take the PaperSize of the FormFillerTabControl three parents
									// up from the signature.
									if (EappCommunityVar.CheckCustomDimensions(Form.FormName))
									{
										position.PaperKind = "Custom1";
									}
									else if (pointToEmptySignaturePosition)
									{
										position.PaperKind = "Letter";
										position.YSignHerePosition = position.YSignHerePosition - 270;
										groupName = "CustomOwner";
									}
									else
									{
										position.PaperKind = ((FormFillerTabControl)sig.Parent.Parent.Parent).PaperSize.ToString();//documents that have specific signatures require to only show up in the Signatures table in the Remote Session, so this is to avoid an exception
									}
									// The page number is the tab page text lowercased with page
									// removed, so Page 3 becomes a space followed by 3, and the
									// leading space is kept.
									position.SignHerePageNumber = (sig.Parent as TabPage).Text.ToLower().Replace("page", "");
									position.XDatePosition = dateXPosition;
									position.YDatePosition = dateYPosition;
									position.DatePageNumber = datePageNumber.ToLower().Replace("page", "");
									// Form-specific Y adjustments run before the page-4 shifts
									// below, which subtract from the adjusted value.
									AdjustSignatureLocationForDocusign(Form, sig, position);
									Boolean isNeededForDocusign;
									// Extra page-4 signatures on AG_2549_29_R17 are moved onto
									// Letter coordinates: Y drops by 230, plus 20 more for
									// owner-other, 40 for consent child 1 or 2 and 60 for child 3
									// or 4. A consent child at Y 900 ends at 630, and its group
									// becomes the last six characters of its name, such as Child1.
									if (IsExtraSignatureOnPage4(Form, sig, out isNeededForDocusign)) 
									{
										position.PaperKind = "Letter";
										position.YSignHerePosition = position.YSignHerePosition - 230;
										if (sig.Name.Equals("ffSigOwnerOther")) {
											position.YSignHerePosition = position.YSignHerePosition - 20;
										}
										if (sig.Name.Equals("ffSigConsentChild1") || sig.Name.Equals("ffSigConsentChild2")) {
											groupName = sig.Name.Substring(sig.Name.Length - 6);
											position.YSignHerePosition = position.YSignHerePosition - 40;
										}
										if (sig.Name.Equals("ffSigConsentChild3") || sig.Name.Equals("ffSigConsentChild4")) {
											groupName = sig.Name.Substring(sig.Name.Length - 6);
											position.YSignHerePosition = position.YSignHerePosition - 60;
										}
									}
									// The position is serialized after every adjustment, so the
									// JSON holds the final coordinates.
									String positionJson = JsonConvert.SerializeObject(position);
									// Page-4 extras are written under SignatureNew only when the
									// form data needs them; otherwise their key is deleted so that
									// an earlier record does not remain. All other signatures go
									// under Signature, with the email and phone joined by a pipe
									// in the fourth argument.
									if (IsExtraSignatureOnPage4(Form, sig, out isNeededForDocusign)) {
										if (isNeededForDocusign) {
											Form.FormData.FormDataStore.Set("SignatureNew", groupName, "", position.EmailAddress + " | " + position.PhoneNumber, positionJson);
										} else {
											Form.FormData.FormDataStore.DeleteKey("SignatureNew", groupName);
										}
									} else {
										Form.FormData.FormDataStore.Set("Signature", groupName, "", position.EmailAddress + " | " + position.PhoneNumber, positionJson);
									}
								}
							}
						}
					}
				}
				else
				{
					// Other controls are locked depth-first, children before the control itself.
					if (c.Controls.Count > 0)
					{
						_IsLocking = true;
						Lock(c);
						_IsLocking = false;
					}

					IFormFillerBase ctrl = c as IFormFillerBase;
					if (ctrl != null)
					{
						// When the bound property has a binding whose source is a business object,
						// that object is locked with the form's ObjectID.
						if (c.DataBindings[ctrl.BoundPropertyName] != null)
						{
							EappBase BusinessObject = c.DataBindings[ctrl.BoundPropertyName].DataSource as EappBase;
							if (BusinessObject != null)
							{
								_IsLocking = true;
								BusinessObject.Lock(Form.ObjectID);
								_IsLocking = false;
							}
						}

						_IsLocking = true;

						//lets the form know that if its that type of form to have some sections locked
						if (ctrl.DataObjectName == "DoNotPrintAfterLocking" && ctrl.BoundPropertyName != "ByPass_WeWantThisToPrintNow")
						{
							// Controls tied to DoNotPrintAfterLocking are marked unused when
							// locked, unless they are bound to ByPass_WeWantThisToPrintNow; Unlock
							// marks them in use again.
							ctrl.IsUsedInInherited = false;
						}
						ctrl.Lock(FormFillerLocksEnumeration.Lock);
						_IsLocking = false;
					}
				}
			}
			Controller.LogMethod("EappFormDocument::Lock(1) - End");
		}
		///<summary>
		///Introduced change for By Pass of PolicyOwnerName
		///For Policy owner signature we will check the child policy owner name
		///</summary>
		private string GetChildPolicyOwnerName(EappForm form)
		{
			// Returns the first non-empty PolicyOwnerName, checking Child1 through Child8 in
			// order, or an empty string when none has one.
			string name = form.FormData.Child1.PolicyOwnerName;
			if (!String.IsNullOrEmpty(name))
			{
				return name;
			}
			else
			{
				name = form.FormData.Child2.PolicyOwnerName;
				if (!String.IsNullOrEmpty(name))
				{
					return name;
				}
				else
				{
					name = form.FormData.Child3.PolicyOwnerName;
					if (!String.IsNullOrEmpty(name))
					{
						return name;
					}
					else
					{
						name = form.FormData.Child4.PolicyOwnerName;
						if (!String.IsNullOrEmpty(name))
						{
							return name;
						}
						else
						{
							name = form.FormData.Child5.PolicyOwnerName;
							if (!String.IsNullOrEmpty(name))
							{
								return name;
							}
							else
							{
								name = form.FormData.Child6.PolicyOwnerName;
								if (!String.IsNullOrEmpty(name))
								{
									return name;
								}
								else
								{
									name = form.FormData.Child7.PolicyOwnerName;
									if (!String.IsNullOrEmpty(name))
									{
										return name;
									}
									else
									{
										name = form.FormData.Child8.PolicyOwnerName;
										if (!String.IsNullOrEmpty(name))
										{
											return name;
										}
										else {
											return "";
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies only to AG_2733_NY, compared case-insensitively. Two named signatures get Y set
		/// from their Location minus 5 or 10, replacing the Y already in the position.
		/// </summary>
		private void AdjustSignatureLocationForDocusign(EappForm form, FormFillerSignature ffs, SignaturePositions position) {
			// Adjust 2733 generation for NY
			if (String.Equals(form.FormName, "AG_2733_NY", StringComparison.InvariantCultureIgnoreCase)) {
				if (ffs.Name.Equals("sigApplicant", StringComparison.InvariantCultureIgnoreCase)) {
					position.YSignHerePosition = ffs.Location.Y - 5;
				}
				if (ffs.Name.Equals("sigProposedInsured2", StringComparison.InvariantCultureIgnoreCase)) {
					position.YSignHerePosition = ffs.Location.Y - 10;
				}
			}
		}

		/// <summary>
		/// Returns true only for the seven listed signature names, compared case-insensitively, on
		/// AG_2549_29_R17, and the out value then tells whether the form data requires that
		/// signature. For any other form or name both results are false.
		/// </summary>
		private Boolean IsExtraSignatureOnPage4(EappForm form, FormFillerSignature signature, out Boolean isNeededForDocusign) {
			isNeededForDocusign = false;
			if (!String.Equals(form.FormName, "AG_2549_29_R17", StringComparison.InvariantCultureIgnoreCase)) {
				return false;
			}
			List<String> names = new List<String> { "ffsigownerproposeda", "ffsigownerproposedb", "ffsigownerother", "ffsigconsentchild1", "ffsigconsentchild2", "ffsigconsentchild3", "ffsigconsentchild4" };
			Boolean found = false;
			String loweredSignatureName = signature.Name.ToLower();
			if (names.Contains(loweredSignatureName)) {
				isNeededForDocusign = CheckFormDataForChildOwnerSignature(form, loweredSignatureName);
				found = true;
			}
			return found;
		}

		/// <summary>
		/// Collects the names of children in the consent age window, in Child1 to Child8 order, and
		/// returns the one at the 1-based index, or an empty string when the index is past the end.
		/// </summary>
		private string GetChildConsentFullName(EappFormData formData, int index)
		{
			List<String> lifeChildren = new List<String>();
			if (CheckChildConsent(formData.Child1))
			{
				lifeChildren.Add(formData.Child1.FullName);
			}
			if (CheckChildConsent(formData.Child2))
			{
				lifeChildren.Add(formData.Child2.FullName);
			}
			if (CheckChildConsent(formData.Child3))
			{
				lifeChildren.Add(formData.Child3.FullName);
			}
			if (CheckChildConsent(formData.Child4))
			{
				lifeChildren.Add(formData.Child4.FullName);
			}
			if (CheckChildConsent(formData.Child5))
			{
				lifeChildren.Add(formData.Child5.FullName);
			}
			if (CheckChildConsent(formData.Child6))
			{
				lifeChildren.Add(formData.Child6.FullName);
			}
			if (CheckChildConsent(formData.Child7))
			{
				lifeChildren.Add(formData.Child7.FullName);
			}
			if (CheckChildConsent(formData.Child8))
			{
				lifeChildren.Add(formData.Child8.FullName);
			}
			string fullName = string.Empty;
			if (index <= lifeChildren.Count)
			{
				fullName = lifeChildren.ToArray()[index - 1];
			}
			return fullName;
		}

		/// <summary>
		/// Counts children in the consent age window who also have a coverage object. Unlike
		/// GetChildConsentFullName, a child without coverage is not counted.
		/// </summary>
		private int NeedChildConsentCount(EappFormData formData)
		{
			Int32 need = 0;
			if (CheckChildConsent(formData.Child1)
					&& formData.LifeChild1Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child2)
				&& formData.LifeChild2Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child3)
				&& formData.LifeChild3Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child4)
				&& formData.LifeChild4Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child5)
				&& formData.LifeChild5Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child6)
				&& formData.LifeChild6Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child7)
				&& formData.LifeChild7Coverage != null)
			{
				need++;
			}
			if (CheckChildConsent(formData.Child8)
				&& formData.LifeChild8Coverage != null)
			{
				need++;
			}
			return need;
		}

		/// <summary>
		/// Birth dates are parsed as en-US, such as 03/15/2010. The window runs from 365 times
		/// 14.5, which is 5292.5 days, up to but not including 365 times 18, which is 6570 days of
		/// age measured from now. Because 365-day years are used, both edges fall a few days before
		/// the exact birthdays.
		/// </summary>
		private bool CheckChildConsent(EappPerson child)
		{
			bool youngEnough = false;
			if (child != null && !String.IsNullOrEmpty(child.DateOfBirth))
			{
				DateTime childBirthday = DateTime.Parse(child.DateOfBirth, new System.Globalization.CultureInfo("en-US", false));
				TimeSpan difference = DateTime.Now - childBirthday;
				if (difference.TotalDays >= (365 * 14.5) && difference.TotalDays < (365 * 18))
				{
					youngEnough = true;
				}
			}
			return youngEnough;
		}

		/// <summary>
		/// Consent child N is needed when at least N children need consent, so a count of 2 needs
		/// child 1 and child 2 but not child 3. Owner A or B is needed when any child has that
		/// flag, and owner-other when any child has coverage with loaded plans and neither flag.
		/// </summary>
		private bool CheckFormDataForChildOwnerSignature(EappForm form, string signatureName)
		{
			bool found = false;
			if (signatureName == "ffsigconsentchild1")
			{
				found = (NeedChildConsentCount(form.FormData) >= 1);
			}
			if (signatureName == "ffsigconsentchild2")
			{
				found = (NeedChildConsentCount(form.FormData) >= 2);
			}
			if (signatureName == "ffsigconsentchild3")
			{
				found = (NeedChildConsentCount(form.FormData) >= 3);
			}
			if (signatureName == "ffsigconsentchild4")
			{
				found = (NeedChildConsentCount(form.FormData) >= 4);
			}
			// The per-child checks only ever set found to true, so one matching child among the
			// eight is enough.
			if (form.FormData != null && form.FormData.Child1 != null) {
				if (form.FormData.Child1.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child1.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild1Coverage != null && form.FormData.LifeChild1Coverage.LoadedPlans != null) {
						if (!form.FormData.Child1.IsOwnerProposedA && !form.FormData.Child1.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child2 != null) {
				if (form.FormData.Child2.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child2.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild2Coverage != null && form.FormData.LifeChild2Coverage.LoadedPlans != null) {
						if (!form.FormData.Child2.IsOwnerProposedA && !form.FormData.Child2.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child3 != null) {
				if (form.FormData.Child3.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child3.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild3Coverage != null && form.FormData.LifeChild3Coverage.LoadedPlans != null) {
						if (!form.FormData.Child3.IsOwnerProposedA && !form.FormData.Child3.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child4 != null) {
				if (form.FormData.Child4.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child4.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild4Coverage != null && form.FormData.LifeChild4Coverage.LoadedPlans != null) {
						if (!form.FormData.Child4.IsOwnerProposedA && !form.FormData.Child4.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child5 != null) {
				if (form.FormData.Child5.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child5.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild5Coverage != null && form.FormData.LifeChild5Coverage.LoadedPlans != null) {
						if (!form.FormData.Child5.IsOwnerProposedA && !form.FormData.Child5.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child6 != null) {
				if (form.FormData.Child6.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child6.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild6Coverage != null && form.FormData.LifeChild6Coverage.LoadedPlans != null) {
						if (!form.FormData.Child6.IsOwnerProposedA && !form.FormData.Child6.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child7 != null) {
				if (form.FormData.Child7.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child7.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild7Coverage != null && form.FormData.LifeChild7Coverage.LoadedPlans != null) {
						if (!form.FormData.Child7.IsOwnerProposedA && !form.FormData.Child7.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			if (form.FormData != null && form.FormData.Child8 != null) {
				if (form.FormData.Child8.IsOwnerProposedA && signatureName == "ffsigownerproposeda") {
					found = true;
				}
				if (form.FormData.Child8.IsOwnerProposedB && signatureName == "ffsigownerproposedb") {
					found = true;
				}
				if (!found && signatureName == "ffsigownerother") {
					if (form.FormData.LifeChild8Coverage != null && form.FormData.LifeChild8Coverage.LoadedPlans != null) {
						if (!form.FormData.Child8.IsOwnerProposedA && !form.FormData.Child8.IsOwnerProposedB) {
							found = true;
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Sets the status of this form document.
		/// </summary>
		/// <param name="s"></param>
		public void SetStatus(FormStatusEnumeration s)
		{
			Controller.LogMethod("EappFormDocument::SetStatus(1) - Begin");
			Form.Status = s;
			Controller.LogMethod("EappFormDocument::SetStatus(1) - End");
		}

		/// <summary>
		/// Delegates & Events
		/// </summary>
		[Pririvia.Framework.Delegate]
		public event FormGeneratedEventHandler FormGenerated;
		[Pririvia.Framework.Delegate]
		public event FormDiscardEventHandler FormDiscard;
		[Pririvia.Framework.Delegate]
		public event FormCleanUpEventHandler FormCleanUp;

		[Pririvia.Framework.Delegate]
		public event BoundAutoCompleteHandler BoundAutoComplete;
		/// <summary>
		/// Inform the listeners of the generated form.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFormGenerated(CreateFormEventArgs e)
		{
			// Raised only when a listener is attached.
			if (FormGenerated != null)
			{
				FormGenerated(this, e);
			}
		}

		/// <summary>
		/// Inform the listeners of the discard.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFormDiscard(FormDiscardEventArgs e)
		{
			if (FormDiscard != null)
			{
				FormDiscard(this, e);
			}
		}

		/// <summary>
		/// Inform listeners that this form is about to close.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFormCleanUp(EventArgs e)
		{

			if (FormCleanUp != null)
			{
				FormCleanUp(this, e);
			}
		}

		/// <summary>
		/// Handle the object changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void Form_ObjectChanged(object sender, ObjectChangedArgs e)
		{
			//Need to force a view update if the section data changes in the form
			if (e.Description == "Section")
				BindControls(true);
			else
				ValidateChange(e.ObjectChanged);
		}

		protected virtual void OnBoundAutoComplete(BoundAutoCompleteArgs e)
		{
			if (BoundAutoComplete != null)
				BoundAutoComplete(e);
		}

		public void eqp_FormGenerated(object sender, CreateFormEventArgs e)
		{
			// Questionnaire-generated forms are stamped with this document's ObjectID as their
			// triggering form before the form adds them.
			e.TriggeringFormId = ObjectID;
			Form.AddForm(e);
		}

		private void eqp_FormDiscard(object sender, FormDiscardEventArgs e)
		{
			// Discard, clean-up and change events from questionnaire panels are passed straight to
			// the form.
			Form.SetDiscardFlag(e);
		}

		private void eqp_FormCleanUp(object sender, System.EventArgs e)
		{
			Form.CleanUpForm();
		}

		private void eqp_FormChanged(object sender, ObjectChangedArgs e)
		{
			Form.OnFormChanged(e);
		}

		private void b_Parse(object sender, ConvertEventArgs e)
		{
			if (e.Value is System.DBNull && e.DesiredType == typeof(string))
				e.Value = "";
		}

		private enum ObjectType { Person, Address, Money };
		private void txt_BoundAutoCompleteLeave(BoundAutoCompleteArgs e)
		{
			// BoundObject is the text box that raised the event. Its data object is looked up by
			// DataObjectName, and nothing happens when none is registered.
			IFormFillerBase ctrl = e.BoundObject as IFormFillerBase;
			if (ctrl != null && Form.BoundAutoCompleteCollection != null)
			{
				FormFillerTextBox txt = e.BoundObject as FormFillerTextBox;
				object data = Form.FormData.GetObject(ctrl.DataObjectName);
				if (data == null)
					return;

				string objType = data.GetType().ToString();
				// The match uses the exact runtime type name, so a subclass of these types falls
				// to the default case. Persons match on FullName, addresses on Address1 and money
				// on BankName.
				switch (objType)
				{
					case "Pririvia.Eapp.BusinessObjects.EappPerson":
						foreach (object o in Form.BoundAutoCompleteCollection)
						{
							EappPerson p = o as EappPerson;
							if (p != null)
							{
								// The first object in the bound list with the same identifier
								// replaces the form's object under this data object name; later
								// matches are ignored.
								if (e.Identifier == p.FullName)
								{
									Form.FormData.SetObject(ctrl.DataObjectName, p, p.ObjectDescription);
									break;
								}
							}
						}
						break;
					case "Pririvia.Eapp.BusinessObjects.EappAddress":
						foreach (object o in Form.BoundAutoCompleteCollection)
						{
							EappAddress a = o as EappAddress;
							if (a != null)
							{
								if (e.Identifier == a.Address1)
								{
									Form.FormData.SetObject(ctrl.DataObjectName, a, a.ObjectDescription);
									break;
								}
							}
						}
						break;
					case "Pririvia.Eapp.BusinessObjects.EappMoney":
						foreach (object o in Form.BoundAutoCompleteCollection)
						{
							EappMoney money = o as EappMoney;
							if (money != null)
							{
								if (e.Identifier == money.BankName)
								{
									Form.FormData.SetObject(ctrl.DataObjectName, money, money.ObjectDescription);
									break;
								}
							}
						}
						break;
					default:
						break;
				}

				// The identifier is added once to the text box's own list so that it is offered
				// next time.
				if (txt != null && txt.AutoCompleteList != null)
				{
					if (!txt.AutoCompleteList.Contains(e.Identifier))
					{
						txt.AutoCompleteList.Add(e.Identifier);
					}
				}
			}
		}

		protected virtual void ValidateChange(object changedObject)
		{
			// Any change other than a section change rebinds without loading from the data store,
			// so values in the keyed store are not re-applied to the controls.
			BindControls(false);
		}
		#region Signature Methods
		/// <summary>
		/// Sign the form.
		/// </summary>
		public void SignForm()
		{
			Controller.LogMethod("EappFormDocument::SignForm(1) - Begin");
			// Signature details are collected from the whole document, encrypted, and bound into
			// the form image.
			SignatureStore ss = new SignatureStore();
			BuildSignatureStore(this, ss);

			byte[] newImg = Form.Image;

			// On failure a message is shown, and neither the status nor the image is reassigned.
			// On success the status becomes Generated and the returned image is stored.
			if (ImageUtilities.BindSignaturesToTiff(ref newImg, ss) == false)
				MessageBox.Show("There was an error binding signatures.");
			else
			{
				SetStatus(FormStatusEnumeration.Generated);
				Form.Image = newImg;
			}
			Controller.LogMethod("EappFormDocument::SignForm(1) - End");
		}

		// Method builds signature information store for binding to tiff images as tag metadata
		// Uses rijndael symmetric encryption for binary data
		public void BuildSignatureStore(Control control, SignatureStore ss)
		{
			Controller.LogMethod("EappFormDocument::BuildSignatureStore(1) - Begin");
			// Each recursion level creates and disposes its own cipher, so signatures in different
			// containers get different IVs.
			RijndaelManaged rm = null;
			try
			{
				// The key is set to the 16-byte MD5 hash of the current form image, which is a
				// valid 128-bit Rijndael key. The IV is random and is stored base64 in the
				// CompressionMode of each record.
				rm = new RijndaelManaged();

				// CHange the key to the MD5 hash of the tiff.
				rm.Key = new MD5CryptoServiceProvider().ComputeHash(Form.Image);
				rm.GenerateIV();

				foreach (Control c in control.Controls)
				{
					// Signatures get a record and are not searched further; other controls with
					// children are searched recursively.
					FormFillerSignature fs = c as FormFillerSignature;
					if (fs != null)
					{
						SignatureInformation sigInfo = new SignatureInformation();
						// ControlType holds this assembly's version, and EncryptionMode holds the
						// base64 ciphertext. Data holds the plain signature text when the
						// signature is valid, and No signature otherwise.
						sigInfo.ControlType = Assembly.GetAssembly(GetType()).GetName().Version.ToString();
						sigInfo.ControlName = fs.Name;
						sigInfo.CompressionMode = Convert.ToBase64String(rm.IV);
						sigInfo.EncryptionMode = EncryptSignatureText(rm, fs.SignatureText);

						// Validate signature before adding.
						if (fs.IsValid())
						{
							sigInfo.Data = fs.SignatureText;
						}
						else
						{
							sigInfo.Data = "No signature";
						}
						sigInfo.Date = DateTime.Now.ToString();
						ss.SignatureInformationCollection.Add(sigInfo);
					}
					else
						if (c.Controls.Count > 0)
							BuildSignatureStore(c, ss);
				}
			}
			finally
			{
				if (rm != null)
				{
					// Disposed in finally, so the cipher is released even when hashing or
					// encryption throws.
					rm.Dispose();
				}
			}
			Controller.LogMethod("EappFormDocument::BuildSignatureStore(1) - End");
		}

		/// <summary>
		/// A private symmetric encryption method used to secure the signature vector binary stream.
		/// </summary>
		/// <param name="encryptor"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private string EncryptSignatureText(RijndaelManaged encryptor, string data)
		{
			// Encrypts UTF-8 text without a byte order mark using the given cipher's default mode
			// and padding, and returns base64. With the default 16-byte blocks and PKCS7 padding,
			// 20 bytes of text become 32 bytes of ciphertext and 44 base64 characters.
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
				{

					UTF8Encoding encoder = new UTF8Encoding(false);
					Byte[] buff = encoder.GetBytes(data);

					// Write dataset bytes into the stream
					cs.Write(buff, 0, buff.Length);

					// Finish writing
					cs.FlushFinalBlock();

					// Closing the crypto stream also closes the memory stream, but ToArray still
					// works on a closed MemoryStream, so the bytes are returned intact.
					cs.Close();
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		/// <summary>
		/// Disable the signatures.
		/// </summary>
		public void DisableSignatures(Control control)
		{
			Controller.LogMethod("EappFormDocument::DisableSignatures(1) - Begin");
			foreach (Control c in control.Controls)
			{
				if (c is FormFillerSignature)
				{
					// Signatures are disabled and not searched for children; other containers are
					// searched.
					c.Enabled = false;
				}
				else if (c.Controls.Count > 0)
					DisableSignatures(c);
			}
			Controller.LogMethod("EappFormDocument::DisableSignatures(1) - End");
		}
		#endregion


		/// <summary>
		/// Public method for outside calls.
		/// </summary>
		/// <returns></returns>
		public void ClearValidations()
		{
			// Removes the error provider controls from every page.
			foreach (TabPage page in BaseTabControl.TabPages)
			{
				ClearValidation(page);
			}
		}

		/// <summary>
		/// Recurse the control's collection removing the validation error providers.
		/// </summary>
		/// <param name="control"></param>
		private void ClearValidation(Control control)
		{
			// Walks backwards because removing a control shifts the later ones down; a forward
			// loop would skip the control after each one removed.
			for (int i = control.Controls.Count - 1; i > -1; i--)
			{
				Control c = control.Controls[i];
				if (c.Controls.Count > 0)
				{
					ClearValidation(c);
				}

				FormFillerErrorProvider ctrl = c as FormFillerErrorProvider;
				if (ctrl != null)
				{
					// The provider is removed from its direct parent's collection.
					control.Controls.Remove(ctrl);
				}
			}
		}


	}
}
