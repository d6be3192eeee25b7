/*
 * Drives the e-Submit example window through its model, its view and its controller's rules, much
 * as a user would. The constructor shows a fresh MainWindow and pumps messages so its controls
 * exist. Dispose closes the window and deletes the data file that one test saves. Values enter the
 * model with SetData on a dotted path built by Path_ and are read back with Value. Edits reach the
 * fields through Type, which commits by moving focus away, and through Click.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.UI;
using Pririvia.Examples.eSubmitForm;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The e-Submit form framework (003 src/eSubmit) as its example joins it: a form view, an
	/// eFormModel and the caller's rules under eFormController.
	/// </summary>
	public class ESubmitTests : IDisposable
	{
		private readonly MainWindow _Window = new MainWindow();
		/// <summary>
		/// Each test instance gets its own file name. File.Delete does not throw if the file was
		/// never written.
		/// </summary>
		private readonly string _File = Path.Combine(Path.GetTempPath(), "esubmit-" + Guid.NewGuid().ToString("N") + ".xml");

		public ESubmitTests()
		{
			_Window.Show();
			// Pending messages are processed here so the window's controls are created and laid
			// out before a test touches them.
			Application.DoEvents();
		}

		public void Dispose()
		{
			_Window.Dispose();
			File.Delete(_File);
		}

		private static eDataContext Path_(string path)
		{
			return new eDataContext(path);
		}

		private object Value(string path)
		{
			eDataNode node = _Window.Model.Get(Path_(path));
			// Null is returned when the model has no node at the path, and also when the node
			// holds null.
			return node == null ? null : node.Data;
		}

		/// <summary>
		/// Types into the field's text box and moves the focus on, as a user does.
		/// </summary>
		private void Type(Control field, string text)
		{
			TextBox box = field.Controls.OfType<TextBox>().First();
			// Focus goes into the box through ActiveControl and then moves to BirthDate, as a user
			// leaving the field would. The tests read the model only after that move.
			_Window.ActiveControl = box;
			box.Text = text;
			_Window.ActiveControl = _Window.View.BirthDate;
			Application.DoEvents();
		}

		private static void Click(Control control)
		{
			// Control.OnClick is protected, so it is reached through reflection. The call
			// dispatches to the control's own override, so a check box or radio button reacts as
			// it would to a real click.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		[Fact]
		public void ModelValuesReachTheFieldsAndTypedValuesReachTheModel()
		{
			ApplicationForm view = _Window.View;
			_Window.Model.SetData(Path_("Insured.State"), "TX");
			_Window.Model.SetData(Path_("Owner.Name"), "Bob");
			// A mode value checks the radio button whose name it matches and leaves the other one
			// unchecked.
			_Window.Model.SetData(Path_("Payment.Mode"), "Annual");
			Assert.Equal("TX", view.State.BoundValue);
			Assert.Equal("Bob", view.OwnerName.BoundValue);
			Assert.True(view.Annual.Checked && !view.Monthly.Checked);

			Type(view.InsuredName, "Ann Lee");
			Type(view.OwnerName, "Carl");
			// Clicking Monthly must both set Payment.Mode and uncheck Annual.
			Click(view.Monthly);
			Click(view.Life);
			Assert.Equal("Ann Lee", Value("Insured.Name"));
			Assert.Equal("Carl", Value("Owner.Name"));
			Assert.Equal("Monthly", Value("Payment.Mode"));
			Assert.False(view.Annual.Checked);
			// A checked plan box stores Y in the model.
			Assert.Equal("Y", Value("Plan.Life"));
		}

		[Fact]
		public void RefusedValueIsPutBackAndReported()
		{
			string message = null;
			// RuleFailure carries the message of a refused edit, and the message is captured here
			// for the assert.
			_Window.Controller.RuleFailure += delegate(RuleEventArgs args) { message = args.Message; };
			_Window.Model.SetData(Path_("Insured.Name"), "Ann");

			// A name with digits is refused by the window's own rules.
			Type(_Window.View.InsuredName, "R2D2");

			Assert.Equal("Ann", Value("Insured.Name"));
			// Both the model and the field go back to the previous value.
			Assert.Equal("Ann", _Window.View.InsuredName.BoundValue);
			Assert.Equal("A name has no digits.", message);
		}

		[Fact]
		public void CombBoxLeftUneditedKeepsItsValueRefusedGoesBlankAndReadOnlyTakesNoKeys()
		{
			eCombBox state = _Window.View.State;
			_Window.Model.SetData(Path_("Insured.State"), "T");
			// Focus enters the combo box and leaves it without an edit, which leaves the model's T
			// in place.
			_Window.ActiveControl = state.Controls.OfType<TextBox>().First();
			_Window.ActiveControl = _Window.View.BirthDate;
			Application.DoEvents();
			Assert.Equal("T", Value("Insured.State"));

			_Window.Model.SetData(Path_("Insured.State"), null);
			// This rule cancels every change to the state, so the refused X leaves the box showing
			// two blank characters.
			_Window.Rules.Add(new eRule(Path_("Insured.State"), delegate(RuleEventArgs args) { args.Cancel = true; }));
			Type(state, "X");
			Assert.Equal("  ", state.BoundValue);

			// Once the box is read-only, a key press with all its text selected leaves the text as
			// a single space.
			state.ReadOnly = true;
			TextBox box = state.Controls.OfType<TextBox>().First();
			box.SelectAll();
			// Press sends the key-down, character and key-up messages straight to the box.
			FormFillerTests.Press(box, Keys.A, 'A');
			Assert.Equal(" ", box.Text);
		}

		[Fact]
		public void ClearedFieldStaysEmpty()
		{
			Type(_Window.View.InsuredName, "Ann");
			// Typing an empty string over a value must clear it in both the view and the model,
			// not leave Ann behind.
			Type(_Window.View.InsuredName, "");

			Assert.Equal("", _Window.View.InsuredName.BoundValue);
			Assert.Equal("", Value("Insured.Name"));
		}

		[Fact]
		public void SavedDataOpensAgainWithTheSameValues()
		{
			_Window.Model.SetData(Path_("Insured.Name"), "Ann");
			_Window.Model.SetData(Path_("Owner.Name"), "Bob");
			_Window.Model.SetData(Path_("Plan.Life"), "Y");
			// A Point value checks that data other than strings survives the file.
			_Window.Model.SetData(Path_("Insured.Mark"), new Point(3, 4));
			_Window.Controller.SaveData(_File);

			using (MainWindow other = new MainWindow())
			{
				int runs = 0;
				// The rule is added before OpenData. The count of 1 after the SetData below shows
				// it is still attached once the data is loaded.
				other.Rules.Add(new eRule(Path_("Insured.SSN"), delegate(RuleEventArgs args) { runs++; }));
				other.Controller.OpenData(_File);
				// The two models' collections must be equal as a whole.
				Assert.Equal(_Window.Model.ToCollection(), other.Model.ToCollection());
				Assert.Equal("Bob", other.View.OwnerName.BoundValue);
				Assert.True(other.View.Life.Checked);

				other.Model.SetData(Path_("Insured.SSN"), "123");
				Assert.Equal(1, runs);
			}
		}

		[Fact]
		public void DrawingPutsTheValuesOnThePageImage()
		{
			ApplicationForm view = _Window.View;
			_Window.Model.SetData(Path_("Insured.Name"), "Ann Lee");
			_Window.Model.SetData(Path_("Plan.Life"), "Y");

			// Pages come back keyed by page number, so page 1 is read with key 1.
			SortedList pages = view.DrawAll();

			Bitmap page = (Bitmap)pages[1];
			// The fields' bounds are used directly as pixel rectangles on the page image. The SSN
			// field was left empty and draws nothing.
			Assert.True(Dark(page, view.InsuredName.Bounds) > 0);
			Assert.True(Dark(page, view.Life.Bounds) > 0);
			Assert.Equal(0, Dark(page, view.Ssn.Bounds));
		}

		private static int Dark(Bitmap page, Rectangle area)
		{
			// Counts the pixels darker than half brightness inside the area. The right and bottom
			// edges are excluded.
			int dark = 0;
			for (int x = area.Left; x < area.Right; x++)
				for (int y = area.Top; y < area.Bottom; y++)
					if (page.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
			return dark;
		}

		[Fact]
		public void PlanCheckBoxShowsAndHidesThePlanFields()
		{
			ApplicationForm view = _Window.View;
			Assert.True(view.Life.Visible);
			// Each click toggles the box. After two clicks the plan fields are hidden, and after a
			// third they show again.
			Click(view.Life);
			Click(view.Life);
			Assert.False(view.Face.Visible);
			Click(view.Life);
			Assert.True(view.Face.Visible);
		}

		[Fact]
		public void ValueSetWhereChildrenWereReplacesThem()
		{
			_Window.Model.SetData(Path_("Owner.Name"), "Bob");
			// Setting a value where Owner had a child node succeeds and replaces the children.
			Assert.True(_Window.Model.SetData(Path_("Owner"), "none"));
			Assert.Equal("none", Value("Owner"));
		}

		[Fact]
		public void GroupBoxTakesOnlyPathsUnderItsOwn()
		{
			// OwnerName begins with the letters of Owner but is not under it, so the owner group's
			// field stays empty.
			_Window.Model.SetData(Path_("OwnerName"), "Zed");
			Assert.Equal("", _Window.View.OwnerName.BoundValue);
		}
	}
}
