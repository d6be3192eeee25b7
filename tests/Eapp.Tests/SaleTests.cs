/*
 * Drives sales end to end through the main window and its eApp module, as the menus would, and
 * fills fields with simulated key presses. The constructor gives each test its own temporary
 * folder for the options and sales files. It makes the test assembly's folder current so the plan
 * file is found, and signs in a user with two agents. It also replaces AskUser with a delegate
 * that throws, so any question a test has not set an answer for fails that test. Type and
 * NewApplication are internal so the signing tests can build on a live instance of this class.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pririvia.Business;
using Pririvia.Eapp;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Eapp.Pdf;
using Pririvia.Forms;
using Pririvia.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The sale jobs through the program's own joins: the main window with its eApp module, whose
	/// menu handlers call the methods used here, over the shipped plan file and form views.
	/// </summary>
	public class SaleTests : IDisposable
	{
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-sale-" + Guid.NewGuid().ToString("N"));
		private readonly string _OldDir = Directory.GetCurrentDirectory();
		private readonly PririviaAgent _Agent = new PririviaAgent { Number = "A100", FirstName = "ANN", LastName = "AGENT" };
		private readonly PririviaAgent _OtherAgent = new PririviaAgent { Number = "A200", FirstName = "BOB", LastName = "AGENT" };
		private readonly MainForm _Main;
		internal readonly EappModule _Module;

		public SaleTests()
		{
			Directory.CreateDirectory(_Dir);
			// The plan file is read from the current folder, as the program does from its own.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			Program.Controller = new TopController(Path.Combine(_Dir, "options.xml"));
			Program.Controller.UpdateSetting("System", "Data", "SalesFile", Path.Combine(_Dir, "eapp.db"));
			// The process's internal settings outlive each test: the plan file is named again.
			Program.Controller.UpdateSetting("Internal", "PDF", "DBFile", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ilpdf.db"));
			// User id 7 is the one the signing tests look for in the event log.
			AgentUser user = new AgentUser(new User(7, "agent7", "secret"));
			user.AgentCollection.Add(_Agent);
			user.AgentCollection.Add(_OtherAgent);
			Program.Controller.User = user;
			_Main = new MainForm(Program.Controller);
			_Main.Show();
			_Module = (EappModule)_Main.Modules["Eapp"];
			// Any unexpected confirmation becomes a failing exception whose message carries the
			// question.
			_Module.AskUser = delegate (string question) { throw new InvalidOperationException("Asked: " + question); };
		}

		public void Dispose()
		{
			_Main.Close();
			_Main.Dispose();
			Directory.SetCurrentDirectory(_OldDir);
			Directory.Delete(_Dir, true);
		}

		/// <summary>
		/// Types into a field as the keyboard would, then leaves it so its binding writes through.
		/// </summary>
		internal static void Type(Control c, string text)
		{
			// Focus comes first so that the key presses reach this control.
			c.Focus();
			foreach (char ch in text)
				FormFillerTests.Press(c, char.IsLetterOrDigit(ch) ? (Keys)char.ToUpper(ch) : Keys.None, ch);
			// Leaving the field validates it; without a window manager the focus never moves, so
			// the validation is raised here.
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
			// Both handlers are protected, hence the reflection; OnValidating gets a fresh,
			// uncancelled CancelEventArgs.
			typeof(Control).GetMethod("OnValidating", flags).Invoke(c, new object[] { new System.ComponentModel.CancelEventArgs() });
			typeof(Control).GetMethod("OnValidated", flags).Invoke(c, new object[] { EventArgs.Empty });
			Application.DoEvents();
		}

		/// <summary>
		/// Clicks a check box or shape with the space bar.
		/// </summary>
		private static void Tick(Control c)
		{
			FormFillerTests.Press(c, Keys.Space, ' ');
		}

		private FormInformationData Catalogue(string className)
		{
			return _Module.GetCatalogueForms().Cast<FormInformationData>().Single(f => f.ClassName == className);
		}

		internal ApplicationForm NewApplication()
		{
			// The sale is always for the first agent in GA, and the cast makes a wrong form type
			// fail here.
			_Module.NewSale(_Agent, "GA");
			return (ApplicationForm)_Module.AddForm(Catalogue("Pririvia.Forms.ApplicationForm"));
		}

		/// <summary>
		/// An application for a man of 40 with the whole life plan at 25 units.
		/// </summary>
		private ApplicationForm FilledApplication()
		{
			ApplicationForm app = NewApplication();
			Type(app.InsuredName, "doe,john");
			Type(app.InsuredDob, "03/10/1984");
			// The sex is set without Type, so no validation runs for it; validating the whole form
			// afterwards covers it.
			app.InsuredSex.Text = "M";
			app.FindForm().Validate();
			Tick(app.LifeCheck);
			// The units are set only after the life box is ticked, and DoEvents then lets the
			// premium fields refresh.
			app.LifeUnits.SelectedValue = 25.0;
			Application.DoEvents();
			return app;
		}

		[Fact]
		public void NewSaleIsOfTheUsersAgentAndItsStateAndAsksBeforeDroppingForms()
		{
			EappSale sale = _Module.NewSale(_Agent, "GA");
			Assert.Same(_Agent, sale.Agent);
			Assert.Equal("GA", sale.State);
			_Module.AddForm(Catalogue("Pririvia.Forms.ApplicationForm"));
			string asked = "";
			// The first answer is No, so the agent, the state and the single form must all
			// survive.
			_Module.AskUser = delegate (string question) { asked += question; return false; };

			_Module.SetAgentAndState(_OtherAgent, "TX");
			Assert.Contains("agent", asked);
			Assert.Same(_Agent, sale.Agent);
			Assert.Equal("GA", sale.State);
			Assert.Single(sale.EappFormCollection);

			// Yes, with the same agent but a new state, drops every form of the sale and closes
			// their windows.
			_Module.AskUser = delegate { return true; };
			_Module.SetAgentAndState(_Agent, "TX");
			Assert.Equal("TX", sale.State);
			Assert.Empty(sale.EappFormCollection);
			Assert.Empty(_Main.MdiChildren);
		}

		[Fact]
		public void AddFormOffersTheStatesCatalogueAndOpensTheFormByItsClassName()
		{
			_Module.NewSale(_Agent, "GA");
			// Only the forms that stand alone: the questionnaire needs its application as parent.
			Assert.Equal(FormTypeEnumeration.Application, ((FormInformationData)Assert.Single(_Module.GetCatalogueForms())).Type);

			EappFormDocument document = _Module.AddForm(Catalogue("Pririvia.Forms.ApplicationForm"));
			Assert.IsType<ApplicationForm>(document);
			EappForm form = (EappForm)Assert.Single(_Module.Sale.EappFormCollection);
			Assert.Same(form, document.Form);
			Assert.Same(_Main, document.FindForm().MdiParent);
			Assert.NotNull(document.BaseTabControl.TabPages[0].BackgroundImage);
		}

		[Fact]
		public void FormFieldsWriteIntoTheBoundPersonAndTheFormsDataStore()
		{
			ApplicationForm app = NewApplication();
			Type(app.InsuredName, "doe,john");
			Assert.Equal("DOE,JOHN", app.Form.FormData.Insured1.FullName);
			Type(app.InsuredDob, "03/10/1984");
			// The signer field repeats the insured's name once the name field has been left.
			Assert.Equal("DOE,JOHN", app.SignerName.Text);

			Tick(app.TobaccoNo);
			// The tobacco answer reaches the form's data store only through SaveData.
			app.SaveData();
			Assert.Equal("N", app.Form.FormData.FormDataStore.GetString("Insured1", "Tobacco"));
		}

		[Fact]
		public void PlanForTheInsuredShowsUnitsFaceAndPremiumAndTheSaleFollows()
		{
			ApplicationForm app = FilledApplication();
			Assert.Equal("WL01", ((IPlan)app.LifePlan.cmbPlans.SelectedValue).Id);
			Assert.Equal("25000", app.LifeFace.Text);
			// 12.34 x 25 + 30 = 338.50 a year; a monthly bank draft is 28.21 + 1.00
			Assert.Equal("29.21", app.LifePremium.Text);
			// and the agent's policy fee of 5 on top
			Assert.Equal(34.21, _Module.Sale.GetPremium(), 2);

			// At 10 units: 12.34 x 10 + 30 = 153.40 a year; 153.40 / 12 = 12.7833 -> 12.78, + 1
			// collection fee + 5 agent fee = 18.78 for the sale.
			app.LifeUnits.SelectedValue = 10.0;
			Assert.Equal("10000", app.LifeFace.Text);
			Assert.Equal(18.78, _Module.Sale.GetPremium(), 2);
		}

		[Fact]
		public void QuestionnaireYesWithDetailsAddsTheDependentFormAndUncheckingDiscardsIt()
		{
			ApplicationForm app = FilledApplication();
			// Press yes, tick the insured's details box, then press yes again; after this sequence
			// the questionnaire is in the sale, with the application as its parent.
			Tick(app.HealthYes);
			Assert.True(app.HealthInsuredDetails.Visible);
			app.HealthInsuredDetails.Checked = true;
			Tick(app.HealthYes);

			EappForm questionnaire = _Module.Sale.EappFormCollection.Cast<EappForm>().Single(f => f.FormName == "Pririvia.Forms.QuestionnaireForm");
			Assert.Same(app.Form, questionnaire.ParentFormCollection[0]);
			QuestionnaireForm view = (QuestionnaireForm)_Module.GetDocument(questionnaire);
			Assert.Equal("DOE,JOHN", view.ApplicantName.Text);
			Assert.True(view.Details.IsUsedInInherited);

			// The same sequence with the details box cleared moves the questionnaire to the
			// removed forms and leaves it no document.
			Tick(app.HealthYes);
			app.HealthInsuredDetails.Checked = false;
			Tick(app.HealthYes);
			Assert.Single(_Module.Sale.EappFormCollection);
			Assert.Contains(questionnaire, _Module.Sale.EappRemovedFormCollection.Cast<EappForm>());
			Assert.Null(_Module.GetDocument(questionnaire));
		}

		[Fact]
		public void HeartYesBeforeAPlanKeepsTheQuestionInPlace()
		{
			ApplicationForm app = NewApplication();
			Type(app.InsuredName, "doe,john");
			Rectangle[] places = { app.Health.Bounds, app.HealthYes.Bounds, app.HealthNo.Bounds };
			// No plan has been chosen yet, so pressing yes must leave the three controls where
			// they were, disable the question and keep its details hidden.
			Tick(app.HealthYes);
			Assert.Equal(places, new[] { app.Health.Bounds, app.HealthYes.Bounds, app.HealthNo.Bounds });
			Assert.False(app.Health.Enabled);
			Assert.False(app.HealthDetails.Visible);
		}

		[Fact]
		public void CorrectedBirthDateKeepsTheHeartAnswerAndTheQuestionnaire()
		{
			ApplicationForm app = FilledApplication();
			Tick(app.HealthYes);
			app.HealthInsuredDetails.Checked = true;
			Tick(app.HealthYes);
			// Type only adds keys, so the field is cleared before the corrected date is typed.
			app.InsuredDob.Text = "";
			Type(app.InsuredDob, "03/10/1985");

			Assert.True(app.HealthYes.Checked);
			Assert.True(app.LifeCheck.Checked);
			Assert.Equal(25.0, app.LifeUnits.SelectedValue);
			EappForm questionnaire = _Module.Sale.EappFormCollection.Cast<EappForm>().Single(f => f.FormName == "Pririvia.Forms.QuestionnaireForm");
			Assert.NotNull(_Module.GetDocument(questionnaire));
		}

		[Fact]
		public void ValidateListsABadRoutingNumberAndDrawDayThenPasses()
		{
			ApplicationForm app = FilledApplication();
			// This number and the one typed later differ only in their last digit; the first is
			// rejected and the second accepted. No draw day has been typed yet.
			Type(app.RoutingNumber, "011000016");
			string[] errors = _Module.ValidateForm(app).Cast<EappValidation>().Select(v => v.Message).ToArray();
			Assert.Contains("Bank routing number is not valid", errors);
			Assert.Contains(errors, m => m.StartsWith("Bank draw day"));

			// With a licence state given, a licence of digits only is flagged on the licence
			// field, while the one typed later with a leading letter passes.
			Type(app.InsuredLicenseState, "ca");
			Type(app.InsuredLicense, "12345678");
			Assert.Contains(_Module.ValidateForm(app).Cast<EappValidation>(), v => v.Control == app.InsuredLicense);

			app.RoutingNumber.Text = "";
			Type(app.RoutingNumber, "011000015");
			Type(app.DrawDay, "15");
			app.InsuredLicense.Text = "";
			Type(app.InsuredLicense, "A1234567");
			Assert.Empty(_Module.ValidateForm(app));
		}

		[Fact]
		public void SaleIsSavedListedReopenedWithItsValuesAndBackedUp()
		{
			ApplicationForm app = FilledApplication();
			Tick(app.TobaccoNo);
			// Starting a new sale after saving makes OpenSale load the saved copy rather than the
			// one in memory.
			_Module.SaveSale();
			string id = _Module.Sale.ObjectID;
			_Module.NewSale(_Agent, "TX");

			EappSaleIndex index = (EappSaleIndex)Assert.Single(_Module.GetSaleList());
			Assert.Equal("DOE,JOHN (GA)", index.Info.Description);
			EappSale sale = _Module.OpenSale(id);
			Assert.Equal("GA", sale.State);
			ApplicationForm reopened = (ApplicationForm)_Module.GetDocument((EappForm)Assert.Single(sale.EappFormCollection));
			Assert.NotSame(app, reopened);
			Assert.Equal("DOE,JOHN", reopened.InsuredName.Text);
			Assert.True(reopened.TobaccoNo.Checked);
			Assert.True(reopened.LifeCheck.Checked);
			Assert.Equal("29.21", reopened.LifePremium.Text);
			// Its own copy of the agent is the user's agent: nothing to ask.
			_Module.SetAgentAndState(_Agent, "GA");
			Assert.Single(sale.EappFormCollection);

			// The sale's events are wired again: the questionnaire still reaches the sale.
			Tick(reopened.HealthYes);
			reopened.HealthInsuredDetails.Checked = true;
			Tick(reopened.HealthYes);
			Assert.Equal(2, sale.EappFormCollection.Count);

			// The folder is created first, because BackupSales is given a full file path inside
			// it.
			string backup = Path.Combine(_Dir, "backup", "eapp.bak");
			Directory.CreateDirectory(Path.GetDirectoryName(backup));
			_Module.BackupSales(backup);
			Assert.True(File.Exists(backup));
		}

		[Fact]
		public void SavingAgainReplacesTheSavedCopyOfTheSale()
		{
			ApplicationForm app = FilledApplication();
			_Module.SaveSale();
			Type(app.RoutingNumber, "011000015");
			// The second save follows a change to the routing number, so the reopened value shows
			// which copy was kept.
			_Module.SaveSale();
			string id = _Module.Sale.ObjectID;
			_Module.NewSale(_Agent, "TX");

			// The sales file is opened directly to count the stored copies, and closed again
			// before the module reopens the sale.
			EappDb4o db = new EappDb4o(Program.SalesFile);
			db.Connect();
			Assert.Single(db.RetrieveSales().Cast<EappSale>(), s => s.ObjectID == id);
			db.Disconnect();
			EappSale sale = _Module.OpenSale(id);
			ApplicationForm reopened = (ApplicationForm)_Module.GetDocument((EappForm)Assert.Single(sale.EappFormCollection));
			Assert.Equal("011000015", reopened.RoutingNumber.Text);
		}

		[Fact]
		public void SummaryOutlineShowsThePictureOfTheChosenPlan()
		{
			NewApplication();
			Assert.Null(_Module.GetSummaryOutline());
			// FilledApplication starts another new sale and chooses the whole life plan, which
			// gives the outline its picture.
			ApplicationForm app = FilledApplication();
			SummaryOutlinesOfCoverageControl outline = _Module.GetSummaryOutline();
			Assert.NotNull(outline.pixOutlineOfCoverage.Image);
		}
	}
}
