using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Pririvia.Business;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Eapp.Pdf;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The Sale and Form menus: a sale of the signed-in user's agent in a state, its forms from the
	/// plan file's catalogue opened as MDI children, and its saving in the sales file. Each job is
	/// a method taking the user's answers; the menu handlers only ask for them.
	/// </summary>
	public partial class EappModule
	{
		public EappSale Sale;

		/// <summary>
		/// Asks the user a yes/no question (the sale's vetoes); a test answers it itself.
		/// </summary>
		public Func<string, bool> AskUser = delegate (string question)
		{
			return MessageBox.Show(question, "eApp", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		};

		private readonly Dictionary<EappForm, Form> _Windows = new Dictionary<EappForm, Form>();

		private ToolStripMenuItem SaleMenu()
		{
			ToolStripMenuItem sale = new ToolStripMenuItem("&Sale");
			sale.DropDownItems.Add("&New...", null, new EventHandler(NewSale));
			sale.DropDownItems.Add("Agent and &state...", null, new EventHandler(ChangeAgentAndState));
			sale.DropDownItems.Add("&Add form...", null, new EventHandler(AddForm));
			sale.DropDownItems.Add("&Save", null, new EventHandler(SaveSale));
			sale.DropDownItems.Add("&Open...", null, new EventHandler(OpenSale));
			sale.DropDownItems.Add("&Backup...", null, new EventHandler(BackupSales));
			sale.DropDownItems.Add("Summary &outline", null, new EventHandler(ShowSummaryOutline));
			return sale;
		}

		private ToolStripMenuItem FormMenu()
		{
			ToolStripMenuItem form = new ToolStripMenuItem("F&orm");
			form.DropDownItems.Add("&Validate", null, new EventHandler(ValidateForm));
			return form;
		}

		#region Jobs
		/// <summary>
		/// A new sale, hooked under the root controller, of the agent in the state.
		/// </summary>
		public EappSale NewSale(PririviaAgent agent, string state)
		{
			CloseWindows(true);
			SetSale(new EappSale());
			// The sale's events are recorded under its user.
			Sale.UserId = ((User)Program.Controller.User).Id;
			SetAgentAndState(agent, state);
			return Sale;
		}

		/// <summary>
		/// Changes the sale's agent and state; with forms, the sale asks first (its vetoes) and an
		/// allowed change drops them and closes their windows.
		/// </summary>
		public void SetAgentAndState(PririviaAgent agent, string state)
		{
			// A reopened sale holds its own copy of the agent: the same number is the same agent.
			if (Sale.Agent == null || Sale.Agent.Number != agent.Number)
			{
				Sale.Agent = agent;
			}
			Sale.State = state;
			CloseWindows(false);
		}

		/// <summary>
		/// The forms of the plan file's catalogue that stand alone (applications) for the sale's state and date.
		/// </summary>
		public ArrayList GetCatalogueForms()
		{
			Db4oPlanManager plans = new Db4oPlanManager(RequestSetting("Internal", "PDF", "DBFile", Pririvia.Framework.Environment.CompanyCode + "ilpdf.db"));
			HookUpHandler(plans);
			ArrayList forms = new ArrayList();
			if (plans.Connect())
			{
				forms = plans.GetForms(Sale.State, FormTypeEnumeration.Application, Sale.ApplicationDate);
				plans.Disconnect();
			}
			UnhookHandler(plans);
			return forms;
		}

		/// <summary>
		/// Adds the catalogue's form to the sale; the sale's FormAdded opens its page.
		/// </summary>
		public EappFormDocument AddForm(FormInformationData formInfo)
		{
			EappFormData criteria = new EappFormData();
			criteria.ApplicationState = Sale.State;
			EappForm form = Sale.AddForm(formInfo, null, EappForm.EappFormCreator.Electronic, criteria, Sale.AutoCompleteCollection, Sale.BoundAutoCompleteCollection);
			return GetDocument(form);
		}

		/// <summary>
		/// Opens a form of the sale as an MDI child: the document class named by the catalogue
		/// entry's class name, created by that name and loaded from the form's data; a signed or locked
		/// form comes back locked, its status left as it is (a status set would sign the sale again).
		/// </summary>
		public EappFormDocument OpenForm(EappForm form)
		{
			if (_Windows.ContainsKey(form))
			{
				return GetDocument(form);
			}
			EappFormDocument document = (EappFormDocument)Activator.CreateInstance(GetType().Assembly.GetType(form.FormName, true));
			Program.Controller.HookUpHandler(document.Controller);
			document.SignatureCache = Sale.GetSignatureCache(form.ObjectID);
			document.Agent = Sale.Agent;
			document.Form = form;
			document.WireUpEvents();
			document.LoadData();
			if (form.Status == FormStatusEnumeration.Signed || form.Status == FormStatusEnumeration.Locked)
			{
				document.Lock(document);
			}
			Form window = new Form();
			window.Text = form.FormInfo.Description;
			window.AutoScroll = true;
			window.Size = new System.Drawing.Size(960, 700);
			window.MdiParent = MdiContainer;
			window.Controls.Add(document);
			window.FormClosing += delegate { document.SaveData(); _Windows.Remove(form); };
			_Windows[form] = window;
			window.Show();
			return document;
		}

		/// <summary>
		/// The open page of a form of the sale, or null.
		/// </summary>
		public EappFormDocument GetDocument(EappForm form)
		{
			return form != null && _Windows.ContainsKey(form) ? (EappFormDocument)_Windows[form].Controls[0] : null;
		}

		/// <summary>
		/// What is wrong on the form (empty when it is valid).
		/// </summary>
		public ArrayList ValidateForm(EappFormDocument document)
		{
			ArrayList errors = new ArrayList();
			WriteActiveField(document);
			document.ClearValidations();
			document.ValidateData(errors);
			return errors;
		}

		/// <summary>
		/// Saves the sale with its forms in place of its saved copy, and its entry in the sale index.
		/// </summary>
		public void SaveSale()
		{
			foreach (Form window in _Windows.Values)
			{
				WriteActiveField((EappFormDocument)window.Controls[0]);
				((EappFormDocument)window.Controls[0]).SaveData();
			}
			Sale.SaveData();
			foreach (EappForm form in Sale.EappFormCollection)
			{
				if (form.FormInfo.Type == FormTypeEnumeration.Application && form.FormData.Insured1 != null)
				{
					Sale.Description = form.FormData.Insured1.FullName + " (" + Sale.State + ")";
				}
			}
			EappDb4o db = OpenSalesFile();
			EappSale saved = db.GetSale(Sale.ObjectID);
			if (saved != null)
			{
				db.SaleDelete(saved);
			}
			db.SaleSave(Sale);
			db.SaleIndexDelete(Sale.ObjectID);
			EappSaleIndex index = new EappSaleIndex();
			index.SaleId = Sale.ObjectID;
			index.Info = Sale.Info;
			db.SaleIndexSave(index);
			CloseSalesFile(db);
		}

		/// <summary>
		/// The saved sales, as entries of the sale index.
		/// </summary>
		public ArrayList GetSaleList()
		{
			EappDb4o db = OpenSalesFile();
			ArrayList sales = db.GetSaleIndexList();
			CloseSalesFile(db);
			return sales;
		}

		/// <summary>
		/// Reloads a saved sale with its forms, wires their events again and opens its forms.
		/// </summary>
		public EappSale OpenSale(string saleId)
		{
			EappDb4o db = OpenSalesFile();
			EappSale sale = db.GetSale(saleId);
			CloseSalesFile(db);
			if (sale != null)
			{
				CloseWindows(true);
				SetSale(sale);
				sale.WireUpEvents();
				foreach (EappForm form in new ArrayList(sale.EappFormCollection))
				{
					OpenForm(form);
				}
			}
			return sale;
		}

		/// <summary>
		/// Copies the sales file to the path.
		/// </summary>
		public void BackupSales(string path)
		{
			EappDb4o db = new EappDb4o(Program.SalesFile);
			HookUpHandler(db);
			db.Backup(path);
			UnhookHandler(db);
		}

		/// <summary>
		/// The outline-of-coverage picture of the base plan chosen on the sale's forms, named by the
		/// plan's group and units; null when no plan is chosen.
		/// </summary>
		public SummaryOutlinesOfCoverageControl GetSummaryOutline()
		{
			foreach (EappForm form in Sale.EappFormCollection)
			{
				ApplicationCoverage coverage = form.FormData.LifeCoverage;
				if (coverage != null && coverage.BasePlan != null)
				{
					return new SummaryOutlinesOfCoverageControl(coverage.BasePlan.GroupId + "_" + coverage.BasePlan.Units + "Units");
				}
			}
			return null;
		}
		#endregion

		private void SetSale(EappSale sale)
		{
			if (Sale != null)
			{
				Program.Controller.UnhookHandler(Sale);
			}
			Sale = sale;
			Program.Controller.HookUpHandler(Sale);
			Sale.AgentChanging += delegate (object sender, ChangingEventArgs e)
			{
				e.AllowChange = Sale.EappFormCollection.Count == 0 || AskUser("Changing the agent removes the sale's forms." + System.Environment.NewLine + "Do you wish to continue?");
			};
			Sale.StateChanging += delegate (object sender, ChangingEventArgs e)
			{
				e.AllowChange = Sale.EappFormCollection.Count == 0 || AskUser("Changing the state removes the sale's forms." + System.Environment.NewLine + "Do you wish to continue?");
			};
			Sale.MayObjectChange += delegate (object sender, MayObjectChangeArgs e)
			{
				e.Cancel = !AskUser(e.Description);
				// A refused value leaves its field: Mono's binding does not read the object back after
				// writing, so the field would keep the value and write it, and ask, each time it is left.
				if (e.Cancel)
					foreach (Form window in _Windows.Values) ((EappFormDocument)window.Controls[0]).BindControls(false);
			};
			Sale.FormAdded += delegate (object sender, FormAddedEventArgs e) { OpenForm(e.EappForm); };
			Sale.FormRemoved += delegate (object sender, FormRemovedEventArgs e) { CloseWindows(false); };
		}

		/// <summary>
		/// Closes the windows of forms no longer in the sale, or all of them.
		/// </summary>
		private void CloseWindows(bool all)
		{
			foreach (EappForm form in new List<EappForm>(_Windows.Keys))
			{
				if (all || !Sale.EappFormCollection.Contains(form))
				{
					_Windows[form].Close();
					_Windows.Remove(form);
				}
			}
		}

		/// <summary>
		/// The field being typed in writes through to its object, as leaving it would (Mono's
		/// ContainerControl.Validate does nothing); a write may bind the field again, so over a copy.
		/// </summary>
		private static void WriteActiveField(ContainerControl container)
		{
			Control active = container.ActiveControl;
			while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
			{
				active = ((ContainerControl)active).ActiveControl;
			}
			if (active != null)
			{
				foreach (Binding binding in new ArrayList(active.DataBindings))
				{
					if (binding.PropertyName != "ObjectIsLocked") binding.WriteValue();
				}
			}
		}

		private EappDb4o OpenSalesFile()
		{
			EappDb4o db = new EappDb4o(Program.SalesFile);
			HookUpHandler(db);
			db.Connect();
			return db;
		}

		private void CloseSalesFile(EappDb4o db)
		{
			db.Disconnect();
			UnhookHandler(db);
		}

		#region Menu handlers
		/// <summary>
		/// Asks through the existing input dialog; null when the user cancels. A body longer than
		/// the dialog's text box scrolls.
		/// </summary>
		private static string[] Ask(string body, params string[] values)
		{
			string[] labels = new string[6];
			for (int i = 0; i < 6; i++)
			{
				labels[i] = i < values.Length ? values[i].Split('=')[0] : "";
			}
			using (DialogBoxMulti dialog = new DialogBoxMulti(9, body, labels[0], labels[1], labels[2], labels[3], labels[4], labels[5]))
			{
				if (TextRenderer.MeasureText(body, dialog.lblBody.Font, new Size(dialog.lblBody.Width, 0), TextFormatFlags.WordBreak).Height > dialog.lblBody.Height)
				{
					dialog.lblBody.ScrollBars = ScrollBars.Vertical;
				}
				MaskedTextBox[] inputs = { dialog.txtdialogBoxInput1, dialog.txtdialogBoxInput2, dialog.txtdialogBoxInput3, dialog.txtdialogBoxInput4, dialog.txtdialogBoxInput5, dialog.txtdialogBoxInput6 };
				for (int i = 0; i < values.Length; i++)
				{
					inputs[i].Text = values[i].Contains("=") ? values[i].Substring(values[i].IndexOf('=') + 1) : "";
				}
				if (dialog.ShowDialog() != DialogResult.Yes)
				{
					return null;
				}
				string[] answers = new string[values.Length];
				for (int i = 0; i < values.Length; i++)
				{
					answers[i] = inputs[i].Text.Trim();
				}
				return answers;
			}
		}

		/// <summary>
		/// Asks for one of the signed-in user's agents and a state.
		/// </summary>
		private bool AskAgentAndState(out PririviaAgent agent, out string state)
		{
			agent = null;
			state = null;
			AgentUser user = Program.Controller.User as AgentUser;
			if (user == null || user.AgentCollection.Count == 0)
			{
				MessageBox.Show("Sign in as a user with agents first.", "Sale");
				return false;
			}
			StringBuilder body = new StringBuilder("Your agents:");
			foreach (PririviaAgent a in user.AgentCollection)
			{
				body.Append(System.Environment.NewLine + a);
			}
			string[] answers = Ask(body.ToString(), "Agent number=" + ((PririviaAgent)user.AgentCollection[0]).Number, "State=" + (Sale == null ? "" : Sale.State));
			if (answers == null)
			{
				return false;
			}
			foreach (PririviaAgent a in user.AgentCollection)
			{
				if (a.Number == answers[0])
				{
					agent = a;
				}
			}
			state = answers[1].ToUpper();
			if (agent == null || state.Length != 2)
			{
				MessageBox.Show("Give one of your agent numbers and a two-letter state.", "Sale");
				return false;
			}
			return true;
		}

		private bool HasSale()
		{
			if (Sale == null)
			{
				MessageBox.Show("Start or open a sale first.", "Sale");
			}
			return Sale != null;
		}

		private void NewSale(object sender, EventArgs e)
		{
			PririviaAgent agent;
			string state;
			if (AskAgentAndState(out agent, out state))
			{
				NewSale(agent, state);
			}
		}

		private void ChangeAgentAndState(object sender, EventArgs e)
		{
			PririviaAgent agent;
			string state;
			if (HasSale() && AskAgentAndState(out agent, out state))
			{
				SetAgentAndState(agent, state);
			}
		}

		private void AddForm(object sender, EventArgs e)
		{
			if (!HasSale())
			{
				return;
			}
			ArrayList forms = GetCatalogueForms();
			StringBuilder body = new StringBuilder("Forms for " + Sale.State + ":");
			for (int i = 0; i < forms.Count; i++)
			{
				body.Append(System.Environment.NewLine + (i + 1) + ". " + ((FormInformationData)forms[i]).Description);
			}
			string[] answers = Ask(body.ToString(), "Form number=1");
			int n;
			if (answers != null && int.TryParse(answers[0], out n) && n >= 1 && n <= forms.Count)
			{
				AddForm((FormInformationData)forms[n - 1]);
			}
		}

		private void SaveSale(object sender, EventArgs e)
		{
			if (HasSale())
			{
				SaveSale();
				MessageBox.Show("Sale saved: " + Sale.Description, "Sale");
			}
		}

		private void OpenSale(object sender, EventArgs e)
		{
			ArrayList sales = GetSaleList();
			StringBuilder body = new StringBuilder("Saved sales:");
			for (int i = 0; i < sales.Count; i++)
			{
				body.Append(System.Environment.NewLine + (i + 1) + ". " + ((EappSaleIndex)sales[i]).Info.Description);
			}
			string[] answers = Ask(body.ToString(), "Sale number=1");
			int n;
			if (answers != null && int.TryParse(answers[0], out n) && n >= 1 && n <= sales.Count)
			{
				OpenSale(((EappSaleIndex)sales[n - 1]).SaleId);
			}
		}

		private void BackupSales(object sender, EventArgs e)
		{
			string[] answers = Ask("Copy the sales file to:", "Backup file=" + Path.Combine(RequestSetting("", "data", "backuppath", "Backup"), "eapp.bak"));
			if (answers == null)
			{
				return;
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(answers[0])));
				BackupSales(answers[0]);
				MessageBox.Show("Sales file copied to " + answers[0], "Backup");
			}
			catch (Exception ex) when (ex is ArgumentException || ex is UnauthorizedAccessException || ex is IOException)
			{
				MessageBox.Show(ex.Message, "Backup");
			}
		}

		private void ShowSummaryOutline(object sender, EventArgs e)
		{
			SummaryOutlinesOfCoverageControl outline = HasSale() ? GetSummaryOutline() : null;
			if (outline == null)
			{
				if (Sale != null) MessageBox.Show("Choose a plan on the application first.", "Summary outline");
				return;
			}
			Form window = new Form();
			window.Text = "Summary outline";
			window.MdiParent = MdiContainer;
			window.AutoScroll = true;
			window.Controls.Add(outline);
			window.Show();
		}

		private void ValidateForm(object sender, EventArgs e)
		{
			EappFormDocument document = ActiveDocument("Validate");
			if (document == null)
			{
				return;
			}
			ArrayList errors = ValidateForm(document);
			StringBuilder text = new StringBuilder();
			foreach (EappValidation error in errors)
			{
				text.AppendLine(error.Message);
			}
			MessageBox.Show(errors.Count == 0 ? "The form is valid." : text.ToString(), "Validate");
		}
		#endregion
	}
}
