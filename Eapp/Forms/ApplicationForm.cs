/*
 * Builds a one-page life application in code. The constructor puts captions and form-filler
 * controls at fixed pixel positions on Page1, and Field tags each data control with a data object,
 * data property and bound property. After data is loaded, SetUpPlans creates the life coverage
 * once the insured has a name, birth date and sex, and hands that coverage's plans to LifePlan. It
 * runs again after the insured's name is validated and after every object change the form reports.
 * SetSignerNames keeps the signature's name check and the printed names in step with the insured.
 * ValidateData adds the page's problems to the caller's list as EappValidation entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Eapp.Pdf;
using Pririvia.FormFillerControls;

namespace Pririvia.Forms
{
	/// <summary>
	/// The plainest working life application: one page of fields over a blank placeholder page,
	/// each bound to the form data the way EappFormDocument.BindControl and LoadControl expect
	/// (a BoundPropertyName binds the control to a property of a form-data object; without one the
	/// value is kept in the form's data store under DataObjectName and DataPropertyName).
	/// </summary>
	public class ApplicationForm : EappFormDocument
	{
		/// <summary>
		/// The single tab page; Place adds every top-level control to it.
		/// </summary>
		public readonly TabPage Page1 = new TabPage("1");
		public readonly FormFillerTextBox InsuredName = Field(new FormFillerTextBox(), "Insured1", "FullName", "Text");
		public readonly EappDragDropControl InsuredButton = new EappDragDropControl();
		public readonly FormFillerDateTextBox InsuredDob = Field(new FormFillerDateTextBox(), "Insured1", "DateOfBirth", "Text");
		public readonly FormFillerComboBox InsuredSex = Field(new FormFillerComboBox(), "Insured1", "BoundSex", "Text");
		/// <summary>
		/// Its three digit boxes, 3, 2 and 4 long, are added in the constructor.
		/// </summary>
		public readonly FormFillerConcantenationPanel InsuredSsn = Field(new FormFillerConcantenationPanel(), "Insured1", "SSN", "");
		public readonly FormFillerIntegerTextBox InsuredHeight = Field(new FormFillerIntegerTextBox(), "Insured1", "Height", "Text");
		public readonly FormFillerWeight InsuredWeight = Field(new FormFillerWeight(), "Insured1", "Weight", "Text");
		public readonly PhoneNumberDoubleBlindEntryBox InsuredPhone = Field(new PhoneNumberDoubleBlindEntryBox(), "Insured1", "Phone", "Text");
		public readonly FormFillerTextBox InsuredLicense = Field(new FormFillerTextBox(), "Insured1", "DriversLicense", "Text");
		public readonly FormFillerTextBox InsuredLicenseState = Field(new FormFillerTextBox(), "Insured1", "DriversLicenseState", "Text");
		public readonly FormFillerPanel Tobacco = Field(new FormFillerPanel(), "Insured1", "Tobacco", "");
		/// <summary>
		/// Not tagged by Field: YesNo puts both boxes in the Tobacco panel with group values "Y"
		/// and "N".
		/// </summary>
		public readonly FormFillerCheckBox TobaccoYes = new FormFillerCheckBox();
		public readonly FormFillerCheckBox TobaccoNo = new FormFillerCheckBox();
		public readonly FormFillerTextBox SpouseName = Field(new FormFillerTextBox(), "Spouse1", "FullName", "Text");
		public readonly FormFillerTextBox ChildName = Field(new FormFillerTextBox(), "Child1", "FullName", "Text");
		public readonly FormFillerTextBox OwnerName = Field(new FormFillerTextBox(), "Owner1", "FullName", "Text");
		public readonly EappDragDropControl OwnerButton = new EappDragDropControl();
		public readonly FormFillerTextBox OwnerStreet = Field(new FormFillerTextBox(), "OwnerAddress", "Address1", "Text");
		public readonly FormFillerTextBox OwnerCity = Field(new FormFillerTextBox(), "OwnerAddress", "City", "Text");
		public readonly FormFillerTextBox OwnerState = Field(new FormFillerTextBox(), "OwnerAddress", "State", "Text");
		public readonly FormFillerMaskedTextBox OwnerZip = Field(new FormFillerMaskedTextBox(), "OwnerAddress", "Zip", "Text");
		/// <summary>
		/// These four controls have no binding of their own; the constructor wires them to LifePlan
		/// as its check box, units, face and premium.
		/// </summary>
		public readonly FormFillerCheckBox LifeCheck = new FormFillerCheckBox();
		public readonly PDFPlanControl LifePlan = new PDFPlanControl();
		public readonly FormFillerComboBox LifeUnits = new FormFillerComboBox();
		public readonly FormFillerTextBox LifeFace = new FormFillerTextBox();
		public readonly FormFillerTextBox LifePremium = new FormFillerTextBox();
		public readonly EappQuestionnairePanel Health = Field(new EappQuestionnairePanel(), "Health", "Question1", "");
		public readonly FormFillerCheckBox HealthYes = new FormFillerCheckBox();
		public readonly FormFillerCheckBox HealthNo = new FormFillerCheckBox();
		public readonly Panel HealthDetails = new Panel();
		/// <summary>
		/// Besides its binding, SetSignerNames also sets its text.
		/// </summary>
		public readonly EappQuestionnaireLabel HealthInsured = Field(new EappQuestionnaireLabel(), "Insured1", "FullName", "Text");
		public readonly EappQuestionnaireCheckBox HealthInsuredDetails = Field(new EappQuestionnaireCheckBox(), "Health", "Insured1Details", "");
		public readonly FormFillerComboBox BillType = Field(new FormFillerComboBox(), "Money", "BoundBillType", "Text");
		public readonly FormFillerTextBox RoutingNumber = Field(new FormFillerTextBox(), "Money", "RoutingNumber", "Text");
		public readonly FormFillerTextBox AccountNumber = Field(new FormFillerTextBox(), "Money", "AccountNumber", "Text");
		public readonly FormFillerPanel AccountType = Field(new FormFillerPanel(), "Money", "AccountType", "");
		/// <summary>
		/// Placed in AccountType by YesNo, with group values "C" and "S".
		/// </summary>
		public readonly EappFormFillerShape Checking = new EappFormFillerShape();
		public readonly EappFormFillerShape Savings = new EappFormFillerShape();
		public readonly TabTextBox DrawDay = Field(new TabTextBox(), "Money", "BoundDrawDay", "Text");
		public readonly FormFillerSplitTextPanel Remarks = Field(new FormFillerSplitTextPanel(), "Application", "Remarks", "");
		public readonly FormFillerCheckBox InsuredSaw = Field(new FormFillerCheckBox(), "Insured1", "ISaw", "Checked");
		public readonly FormFillerLabel SignerName = Field(new FormFillerLabel(), "Insured1", "FullName", "Text");
		/// <summary>
		/// The constructor joins the signature to its date box by the box's Name.
		/// </summary>
		public readonly FormFillerSignatureWithDate InsuredSignature = new FormFillerSignatureWithDate();
		public readonly FormFillerDateTextBox InsuredSignatureDate = new FormFillerDateTextBox();

		public ApplicationForm()
		{
			PaperSize = System.Drawing.Printing.PaperKind.Letter;
			// The blank page image is read from the Forms folder under the program's base
			// directory.
			ImageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Forms", "Page.tif");
			Page1.AutoScroll = true;
			BaseTabControl.TabPages.Add(Page1);

			// A width of 0 leaves the caption at its auto size, because Put sets the width only
			// when it is positive.
			Place(Caption("Proposed insured (LAST,FIRST)"), 40, 60, 0);
			Place(InsuredName, 240, 60, 300);
			InsuredButton.ObjectKey = "Insured1";
			InsuredButton.ObjectDescription = "Insured";
			InsuredButton.Text = "I";
			Place(InsuredButton, 550, 58, 30);
			Place(Caption("Date of birth"), 40, 90, 0);
			Place(InsuredDob, 240, 90, 100);
			Place(Caption("Sex"), 360, 90, 0);
			InsuredSex.Items.AddRange(new object[] { "M", "F" });
			Place(InsuredSex, 400, 90, 50);
			Place(Caption("Social security number"), 40, 120, 0);
			Place(InsuredSsn, 240, 120, 160);
			// Each box starts at x = i * 52 and is 48 wide, giving x 0, 52 and 104. The last box
			// ends at 152, inside the panel's 160.
			int[] ssnBoxes = { 3, 2, 4 };
			for (int i = 0; i < ssnBoxes.Length; i++)
			{
				FormFillerConcantenationTextBox box = new FormFillerConcantenationTextBox();
				box.FilterLength = ssnBoxes[i];
				box.TabIndex = i;
				box.SetBounds(i * 52, 0, 48, 20);
				InsuredSsn.Controls.Add(box);
			}
			InsuredSsn.Height = 20;
			Place(Caption("Height (in)"), 420, 120, 0);
			Place(InsuredHeight, 490, 120, 40);
			Place(Caption("Weight"), 540, 120, 0);
			InsuredWeight.TabStop = false;
			Place(InsuredWeight, 590, 120, 70);
			Place(Caption("Phone"), 40, 150, 0);
			InsuredPhone.Mask = "(###) ###-####";
			Place(InsuredPhone, 240, 150, 120);
			Place(Caption("Driver licence / state"), 400, 150, 0);
			Place(InsuredLicense, 540, 150, 110);
			Place(InsuredLicenseState, 660, 150, 30);
			Place(Caption("Tobacco used in the last 12 months?"), 40, 180, 0);
			Place(Tobacco, 400, 178, 160);
			YesNo(Tobacco, TobaccoYes, TobaccoNo, "Y", "N");

			Place(Caption("Spouse"), 40, 220, 0);
			Place(SpouseName, 240, 220, 300);
			Place(Caption("Child"), 40, 250, 0);
			Place(ChildName, 240, 250, 300);
			Place(Caption("Owner"), 40, 280, 0);
			Place(OwnerName, 240, 280, 300);
			OwnerButton.ObjectKey = "Owner1";
			OwnerButton.ObjectDescription = "Owner";
			OwnerButton.Text = "O";
			Place(OwnerButton, 550, 278, 30);
			Place(Caption("Owner address / city / state / zip"), 40, 310, 0);
			Place(OwnerStreet, 240, 310, 200);
			Place(OwnerCity, 450, 310, 120);
			Place(OwnerState, 580, 310, 30);
			// Five digits, a dash, then four more.
			OwnerZip.Mask = "#####-####";
			Place(OwnerZip, 620, 310, 90);

			Place(Caption("Whole life"), 70, 360, 0);
			Place(LifeCheck, 40, 358, 20);
			LifeCheck.Height = 18;
			// LifePlan sits at the same point as LifeCheck, and a width of 0 keeps its own width.
			Place(LifePlan, 40, 358, 0);
			Place(Caption("Units"), 200, 360, 0);
			Place(LifeUnits, 240, 358, 90);
			Place(Caption("Face"), 350, 360, 0);
			Place(LifeFace, 390, 358, 100);
			Place(Caption("Premium"), 510, 360, 0);
			Place(LifePremium, 570, 358, 100);
			LifePlan.ActivateCheckBox = LifeCheck;
			LifePlan.UnitsControl = LifeUnits;
			LifePlan.FaceControl = LifeFace;
			LifePlan.PremiumControl = LifePremium;
			// Starts as an empty list; PlanIds reads it as "", the same as null.
			LifePlan.Plans = new ArrayList();

			Place(Caption("Has anyone to be insured been treated for heart disease?"), 40, 400, 0);
			Place(Health, 400, 398, 160);
			YesNo(Health, HealthYes, HealthNo, "Y", "N");
			// The details panel sits inside Health, below the Yes and No boxes, and starts hidden.
			HealthDetails.SetBounds(0, 24, 150, 40);
			HealthDetails.Visible = false;
			Health.Controls.Add(HealthDetails);
			HealthInsured.PersonType = PersonTypes.Primary;
			HealthInsured.SetBounds(5, 10, 110, 20);
			// The details panel is the question's pop-up, shown and hidden through Visible, which
			// the page drawing does not heed: its name and box stay off the print.
			HealthInsured.DrawText = false;
			HealthDetails.Controls.Add(HealthInsured);
			HealthInsuredDetails.FormGroupID = "HEALTH_QUESTIONNAIRE";
			HealthInsuredDetails.SectionID = "DETAILS";
			HealthInsuredDetails.EnableControl = HealthInsured;
			HealthInsuredDetails.SetBounds(120, 10, 18, 18);
			HealthInsuredDetails.IncludeOnPrint = false;
			HealthDetails.Controls.Add(HealthInsuredDetails);
			// Health gets its pop-up panel, its Yes and No boxes, and the Whole life check box as
			// LifePrimary.
			Health.PanelControl = HealthDetails;
			Health.YesControl = HealthYes;
			Health.NoControl = HealthNo;
			Health.LifePrimary = LifeCheck;

			Place(Caption("Billing"), 40, 450, 0);
			BillType.Items.AddRange(new object[] { "MBD", "QBD", "ABD" });
			Place(BillType, 240, 450, 80);
			Place(Caption("Draw day"), 340, 450, 0);
			Place(DrawDay, 400, 450, 40);
			Place(Caption("Bank routing number"), 40, 480, 0);
			Place(RoutingNumber, 240, 480, 120);
			Place(Caption("Account number"), 380, 480, 0);
			Place(AccountNumber, 480, 480, 150);
			Place(Caption("Account type"), 40, 510, 0);
			Place(AccountType, 240, 508, 160);
			// YesNo captions a "Y"/"N" pair as Yes/No. Any other pair, such as this "C"/"S" one,
			// gets Checking/Savings.
			YesNo(AccountType, Checking, Savings, "C", "S");

			Place(Caption("Remarks"), 40, 550, 0);
			Place(Remarks, 240, 550, 450);
			// Two lines at y 0 and 24, each 20 high, which is why the panel is 48 high.
			for (int i = 0; i < 2; i++)
			{
				FormFillerTextBox line = new FormFillerTextBox();
				line.TabIndex = i;
				line.SetBounds(0, i * 24, 450, 20);
				Remarks.Controls.Add(line);
			}
			Remarks.Height = 48;
			Remarks.BreakOnEnter = true;

			Place(Caption("I saw the proposed insured"), 70, 620, 0);
			Place(InsuredSaw, 40, 618, 20);
			InsuredSaw.Height = 18;
			Place(SignerName, 240, 650, 300);
			InsuredSignature.Name = "sigInsured";
			InsuredSignature.Signer = FormFillerSignature.SignerType.Insured;
			InsuredSignatureDate.Name = "dtxtSigInsured";
			// The date box's Name must be set before this line. A new control's Name is "", so
			// reading it earlier would pass an empty box name.
			InsuredSignature.DateBoxName = InsuredSignatureDate.Name;
			Place(InsuredSignature, 240, 680, 300);
			InsuredSignature.Height = 50;
			Place(Caption("Date"), 560, 700, 0);
			Place(InsuredSignatureDate, 600, 700, 100);

			// A finished name can complete the insured, so the coverage may now be created.
			InsuredName.Validated += delegate { SetUpPlans(); };
		}

		/// <summary>
		/// Once the insured has a name, a birth date and a sex, his life coverage is made; the plan
		/// control then lists that coverage's plans from the plan file and shows the chosen one.
		/// </summary>
		public void SetUpPlans()
		{
			// Works on the form's live data, so anything created here lands in the form data
			// itself.
			EappFormData data = Form.FormData;
			if (data.LifeCoverage == null)
			{
				EappPerson insured = data.Insured1;
				// A birth date of DateTime.MinValue counts as not given, and a null Sex as no sex
				// chosen. All three must be set.
				if (insured.FullName != "" && insured.Dob != DateTime.MinValue && insured.Sex != null)
				{
					// This branch does not touch LifePlan. The plan control picks up the new
					// coverage on a later call, when LifePlan.Coverage no longer matches it.
					data.SetCoverage(data.CreateCriteria(false, null, PsuedoLineOfBusinessEnumeration.Life, false, false, 0), null, "Life1Coverage");
				}
			}
			else if (LifePlan.Coverage != data.LifeCoverage)
			{
				// A coverage made again (a corrected birth date or sex) that offers the same plans
				// keeps the ticked one: a new list clears the control and unticks it.
				if (PlanIds(data.LifeCoverage.AvailableBasePlans) != PlanIds(LifePlan.Plans))
					LifePlan.Plans = data.LifeCoverage.AvailableBasePlans;
				// Set after the plan list, so the control shows the coverage's chosen plan against
				// the plans it already holds.
				LifePlan.Coverage = data.LifeCoverage;
			}
		}

		/// <summary>
		/// Joins the plan ids, each followed by a comma. For example, ids 7 and 9 give "7,9,",
		/// while null and an empty list both give "".
		/// </summary>
		private static string PlanIds(ArrayList plans)
		{
			string ids = "";
			if (plans != null)
				foreach (IPlan plan in plans) ids += plan.Id + ",";
			return ids;
		}

		public override void LoadData()
		{
			// The base load runs first, so the controls and FormData are filled before plans and
			// names are worked out from them.
			base.LoadData();
			SetUpPlans();
			SetSignerNames();
			// From here on, each rename of the insured reaches SetSignerNames through this event.
			Form.FormData.Insured1.ObjectDescriptionChanged += delegate { SetSignerNames(); };
		}

		/// <summary>
		/// The insured's signature is checked against his first and last name, and his printed name
		/// (SignerName) and his name in the heart question's details (HealthInsured) follow a rename,
		/// which raises only ObjectDescriptionChanged, not their bindings.
		/// </summary>
		private void SetSignerNames()
		{
			// The signature is checked against these two names, so they must follow every rename.
			InsuredSignature.FirstName = Form.FormData.Insured1.FirstName;
			InsuredSignature.LastName = Form.FormData.Insured1.LastName;
			SignerName.Text = Form.FormData.Insured1.FullName;
			HealthInsured.Text = Form.FormData.Insured1.FullName;
		}

		/// <summary>
		/// Every change the form reports reruns SetUpPlans, so the coverage is made once the
		/// insured is complete and follows a later change to it.
		/// </summary>
		protected override void Form_ObjectChanged(object sender, ObjectChangedArgs e)
		{
			base.Form_ObjectChanged(sender, e);
			SetUpPlans();
		}

		/// <summary>
		/// What is wrong on the page: the driver licence for its state, the bank routing number,
		/// the draw day, the plan's units and the signatures.
		/// </summary>
		public override void ValidateData(ArrayList errors)
		{
			EappPerson insured = Form.FormData.Insured1;
			// The licence is checked only when a number is given; an empty one adds no error.
			if (insured.DriversLicense != "")
			{
				EappDriverLicense license = new EappDriverLicense();
				// The licence object is hooked to the controller only for these checks and
				// unhooked right after them.
				Controller.HookUpHandler(license);
				// The number is checked along with the SSN's value. A wrong state name fails
				// without the number being checked.
				if (!license.CheckStateName(insured.DriversLicenseState) || !license.CheckLicenseNumber(insured.DriversLicense, InsuredSsn.GetValue()))
					errors.Add(new EappValidation("Driver licence number is not valid for state " + insured.DriversLicenseState, InsuredLicense, Page1));
				Controller.UnhookHandler(license);
			}
			// The routing number is checked even when empty; what an empty number yields is up to
			// IsValidUSRoutingNumber.
			if (!Form.FormData.Money.IsValidUSRoutingNumber(Form.FormData.Money.RoutingNumber))
				errors.Add(new EappValidation("Bank routing number is not valid", RoutingNumber, Page1));
			// Every check runs and adds to the same list, so errors come in this order: licence,
			// routing number, draw day, plan units, signatures.
			ValidateBankDrawDate(DrawDay, errors, Page1);
			LifePlan.ValidateErrors(errors, Page1);
			ValidateSignatures(errors);
		}

		private void Place(Control c, int left, int top, int width)
		{
			// Every top-level control goes on Page1.
			Put(Page1, c, left, top, width);
		}

		internal static void Put(Control parent, Control c, int left, int top, int width)
		{
			c.Location = new Point(left, top);
			// Location is always set; width only when positive, so 0 keeps the control's own
			// width.
			if (width > 0) c.Width = width;
			parent.Controls.Add(c);
		}

		/// <summary>
		/// Two exclusive boxes in a panel, whose value is the checked one's group value.
		/// </summary>
		private static void YesNo(Panel panel, IFormFillerYesNo yes, IFormFillerYesNo no, string yesValue, string noValue)
		{
			yes.GroupValue = yesValue;
			no.GroupValue = noValue;
			((Control)yes).Height = 18;
			((Control)no).Height = 18;
			// The panel is 22 high, enough for the 18-high boxes at y 2.
			panel.Height = 22;
			Put(panel, (Control)yes, 2, 2, 18);
			// Any value other than "Y" gets "Checking"; the same holds for "N" and "Savings"
			// below.
			Put(panel, Caption(yesValue == "Y" ? "Yes" : "Checking"), 22, 4, 0);
			Put(panel, (Control)no, 80, 2, 18);
			Put(panel, Caption(noValue == "N" ? "No" : "Savings"), 100, 4, 0);
		}

		internal static T Field<T>(T control, string dataObject, string dataProperty, string boundProperty) where T : IFormFillerBase
		{
			// Sets all three names and returns the same control, so each field declaration can
			// create and tag its control in one expression.
			control.DataObjectName = dataObject;
			control.DataPropertyName = dataProperty;
			control.BoundPropertyName = boundProperty;
			return control;
		}

		internal static Label Caption(string text)
		{
			// AutoSize fits the label to its text, and the transparent background lets the page
			// image show behind it.
			return new Label { Text = text, AutoSize = true, BackColor = Color.Transparent };
		}
	}
}
