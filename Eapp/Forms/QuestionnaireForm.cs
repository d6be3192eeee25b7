using System;
using System.IO;
using System.Windows.Forms;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.FormFillerControls;

namespace Pririvia.Forms
{
	/// <summary>
	/// The health questionnaire that a Yes with details on the application adds to the sale: the
	/// applicant it is about, and a details section that the triggering check box enables.
	/// </summary>
	public class QuestionnaireForm : EappFormDocument
	{
		public readonly TabPage Page1 = new TabPage("1");
		public readonly FormFillerLabel ApplicantName = ApplicationForm.Field(new FormFillerLabel(), "Applicant", "FullName", "Text");
		public readonly FormFillerSectionPanel Details = ApplicationForm.Field(new FormFillerSectionPanel(), "Health", "Details", "");
		public readonly FormFillerTextBox Condition = ApplicationForm.Field(new FormFillerTextBox(), "Health", "Condition", "");
		public readonly FormFillerDateTextBox TreatedOn = ApplicationForm.Field(new FormFillerDateTextBox(), "Health", "TreatedOn", "");

		public QuestionnaireForm()
		{
			PaperSize = System.Drawing.Printing.PaperKind.Letter;
			ImageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Forms", "Page.tif");
			BaseTabControl.TabPages.Add(Page1);
			ApplicationForm.Put(Page1, ApplicationForm.Caption("Health questionnaire for"), 40, 60, 0);
			ApplicationForm.Put(Page1, ApplicantName, 240, 60, 300);
			Details.SectionID = "DETAILS";
			ApplicationForm.Put(Page1, Details, 30, 100, 700);
			Details.Height = 80;
			ApplicationForm.Put(Details, ApplicationForm.Caption("Condition"), 10, 10, 0);
			ApplicationForm.Put(Details, Condition, 210, 10, 400);
			ApplicationForm.Put(Details, ApplicationForm.Caption("Last treated on"), 10, 40, 0);
			ApplicationForm.Put(Details, TreatedOn, 210, 40, 100);
		}
	}
}
