using System.Windows.Forms;
using System.ComponentModel;
using Pririvia.Eapp.Pdf;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Checkbox that triggers a seperate eApp required form when checked.
	/// Allows extra eApp forms to appear in the packet based on the section you are on
	/// </summary>
	public class EappQuestionnaireCheckBox : FormFillerCheckBox, IFormFillerYesNo
	{
		private Control _EnableControl;
		private string _CriteriaDataObject;
		private string _CriteriaDataProperty;
		private string _CriteriaValue;
		private bool _InitialChecked;
		private string _FormGroupID;
		private string _PersonPropertyOnQuestionnaire;
		private  string _SectionID;

		/// <summary>
		/// Name of the section that will be enabled on the triggered form when this checkbox is checked.
		/// </summary>
		[Category("Questionnaire"), Description("Name of the section on the triggered questionnaire will be enabled"), DefaultValue("")]
		public string SectionID
		{
			get { return _SectionID; }
			set { _SectionID = value; }
		}

		/// <summary>
		/// The DataProperty of the triggered form to we should write the Insured person to.
		/// This will appear on the Questionnaire form as a sub object.
		/// </summary>
		[Category("Questionnaire"), Description("Name of the proptery on the triggered questionnaire that holds the EappPerson object"), DefaultValue("Applicant")]
		public string PersonPropertyOnQuestionnaire
		{
			get { return _PersonPropertyOnQuestionnaire; }
			set { _PersonPropertyOnQuestionnaire = value; }
		}


		/// <summary>
		/// The form GUID to trigger when this checkbox is checked.
		/// You can write multiple GUIDs in to trigger different forms if you need to.
		/// (Use ',' between each GUID - It is a comma seperated list) 
		/// </summary>
		[Category("Questionnaire"), Description("The Form Group ID of the form to trigger if the checkbox is checked. NOTE you can use the ',' as a seporator if you want the trigger to do different things.")]
		public string FormGroupID
		{
			get { return _FormGroupID; }
			set { _FormGroupID = value; }
		}

		/// <summary>
		/// The object name we wish to write the CriteriaValue to
		/// </summary>
		[Category("Questionnaire"), Description("The DataObject Key to write into the CriteriaData.EappDataStore object"), DefaultValue("")]
		public string CriteriaDataObject
		{
			get { return _CriteriaDataObject; }
			set { _CriteriaDataObject = value; }
		}

		/// <summary>
		/// The data property we wish to write the CriteriaValue to
		/// </summary>
		[Category("Questionnaire"), Description("The DataProperty Key to write into the CriteriaData.EappDataStore object"), DefaultValue("")]
		public string CriteriaDataProperty
		{
			get { return _CriteriaDataProperty; }
			set { _CriteriaDataProperty = value; }
		}

		/// <summary>
		/// The Value we wish to write to the CriteriaDataProperty
		/// </summary>
		[Category("Questionnaire"), Description("The DataValue to write into the CriteriaData.EappDataStore object"), DefaultValue("")]
		public string CriteriaValue
		{
			get { return _CriteriaValue; }
			set { _CriteriaValue = value; }
		}

		/// <summary>
		/// The inital check box value before it gets set to the display.
		/// This is used so a required checkbox knows if it should or should not be displyed.
		/// </summary>
		[Category("Questionnaire"), Description("Used to store the intial value of the checkbox before it is displayed in the drop down")]
		public bool InitialChecked
		{
			get { return _InitialChecked; }
			set { _InitialChecked = value; }
		}

		/// <summary>
		/// The EappQuestionaaireLabel that manages this checkbox.
		/// Manges the display of the checkbox and where it is salved
		/// </summary>
		[Category("Questionnaire"), Description("An EappQuestionnaireLabel control that controls when this checkbox is enabled")]
		public Control EnableControl
		{
			get { return _EnableControl; }
			set
			{
				_EnableControl = value;
				if (_EnableControl != null)
				{
                    // Removing before adding keeps a repeat assignment of the same control from
                    // running the enabled handler twice.
                    _EnableControl.EnabledChanged -= new System.EventHandler(_EnableControl_EnabledChanged);
                    _EnableControl.EnabledChanged += new System.EventHandler(_EnableControl_EnabledChanged);
                    _EnableControl.VisibleChanged += new System.EventHandler(_EnableControl_VisibleChanged);
				}
			}
		}

        public EappQuestionnaireCheckBox() : base()
		{
			CriteriaValue = "";
			CriteriaDataObject = "";
			CriteriaDataProperty = "";
			// These match the DefaultValue attributes, so the designer does not write them out
			// unless changed.
			PersonPropertyOnQuestionnaire = "Applicant";
			SectionID = "";
		}

		private void _EnableControl_EnabledChanged(object sender, System.EventArgs e)
		{
			if (EnableControl != null)
			{
				// Visibility follows enablement, so disabling the label also hides the checkbox.
				Enabled = ((Control)sender).Enabled;
				Visible = Enabled;
			}
		}

		/// <summary>
		/// Creates a CreateFormEventArgs Object with the correct information based on the values stored here. 
		/// Can be used to test the questionaaire source code generation is correct before trigerring it in the UI
		/// </summary>
		public CreateFormEventArgs CreateCriteria()
		{
			EappFormData fd = new EappFormData();

			if (this.EnableControl != null)
			{
				// EnableControl must be an EappQuestionnaireLabel or this cast throws. Its Insured
				// may be null and is stored as is.
				fd.SetObject(this.PersonPropertyOnQuestionnaire, ((EappQuestionnaireLabel)this.EnableControl).Insured);
			}

			// Criteria are written only when both keys are non-empty; an empty CriteriaValue is
			// still written.
			if(this.CriteriaDataObject != null && this.CriteriaDataProperty != null && this.CriteriaDataObject != "" && this.CriteriaDataProperty != "")
			{
				fd.FormDataStore.Set(this.CriteriaDataObject, this.CriteriaDataProperty, "", "", this.CriteriaValue);
			}

			// FormGroupID is passed unsplit, so any comma list is left for the receiver to handle.
			// Name identifies which checkbox raised it.
			CreateFormEventArgs cfea = new CreateFormEventArgs(this.FormGroupID, fd, true, "", this.Name);

			// Listeners get the arguments before the caller does and may change them.
			OnCriteriaCreated(cfea);
			return cfea;
		}

		[Framework.Delegate()]
		public event CriteriaCreatedEventHandler CriteriaCreated;
		protected virtual void OnCriteriaCreated(CreateFormEventArgs e)
		{
			if(CriteriaCreated != null)
			{
				CriteriaCreated(this, e);
			}
		}

		private void _EnableControl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Reads the stored control rather than sender, so it assumes EnableControl is still
			// set.
			this.Visible = _EnableControl.Visible;
		}

	}
}
