/*
 * Exercises the business layer by building its objects directly, driving them through public calls
 * and asserting on what comes back. Tests that touch disk share _Dir, a fresh folder under the
 * temp path that the constructor creates and Dispose deletes with everything in it. That folder
 * holds the store's XML, the controller's options file and the sales database. The database test
 * writes, disconnects and then opens a second connection on the same file, so what it reads back
 * comes from the file and not from the first connection.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Pririvia.Business;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Eapp.Pdf;
using Pririvia.FormFillerControls;
using Pririvia.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The business rules of part 010 that the sale jobs rest on: the form data store, the veto
	/// of a change, payment response codes, bank routing numbers, driver licences and the sales
	/// database.
	/// </summary>
	public class BusinessTests : IDisposable
	{
		/// <summary>
		/// The GUID suffix gives each test instance a folder of its own, so parallel tests cannot
		/// collide.
		/// </summary>
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-business-" + Guid.NewGuid().ToString("N"));

		public BusinessTests()
		{
			Directory.CreateDirectory(_Dir);
		}

		public void Dispose()
		{
			// The delete is recursive because the folder still holds the files the test wrote.
			Directory.Delete(_Dir, true);
		}

		[Fact]
		public void DataStoreSetsAndGetsByObjectFieldAndInstance()
		{
			EappDataStore store = new EappDataStore();
			store.Set("Insured1", "FullName", "", "UW1", "DOE, JOHN");
			store.Set("Beneficiary", "Name", "B1", "", "JANE");
			// This call has the same object, field and instance as the first one, so it replaces
			// that value instead of adding an entry. The count of 4 below depends on it.
			store.Set("Insured1", "FullName", "", "UW1", "DOE, JANE");
			Assert.Equal("DOE, JANE", store.GetString("Insured1", "FullName"));
			// A field that was never set reads back as an empty string, not null.
			Assert.Equal("", store.GetString("Insured1", "Missing"));

			// Each field and each instance is an entry of its own.
			store.Set("Beneficiary", "Relation", "B1", "", "SPOUSE");
			// The entries are now Insured1/FullName, Beneficiary/Name/B1, Beneficiary/Relation/B1
			// and Beneficiary/Name/B2, which makes 4. Index 1 is the B1 name, so entries keep the
			// order in which they were first added.
			store.Set("Beneficiary", "Name", "B2", "", "JIM");
			Assert.Equal(4, store.EappDataCollection.Count);
			Assert.Equal("JANE", ((EappData)store.EappDataCollection[1]).Value);

			string file = Path.Combine(_Dir, "store.xml");
			// The file is read back with XmlSerializer as an EappData array, and entry 1 is still
			// JANE, so the order survives the XML.
			store.GenerateXML(file);
			using (StreamReader reader = new StreamReader(file))
				Assert.Equal("JANE", ((EappData[])new XmlSerializer(typeof(EappData[])).Deserialize(reader))[1].Value);

			// This removes all three Beneficiary entries and leaves only the insured's.
			store.DeleteKey("Beneficiary");
			Assert.Single(store.EappDataCollection);
		}

		[Fact]
		public void PersonAlreadyOnTheFormIsRefusedInAnotherRole()
		{
			EappFormData data = new EappFormData();
			EappPerson person = new EappPerson();
			// The third argument is the role the person takes on the form.
			data.SetObject("Insured1", person, "Insured");
			Assert.Same(person, data.Insured1);

			// This is the same instance already held as Insured1, so the form data refuses it and
			// Spouse1 stays unset.
			data.SetObject("Spouse1", person, "Spouse");
			Assert.Null(data.Spouse1);
		}

		[Fact]
		public void PremiumChangeGoesUpToTheSaleWhichMayVetoIt()
		{
			EappSale sale = new EappSale();
			EappForm form = new EappForm();
			EappMoney money = new EappMoney();
			form.FormData.SetObject("Money", money);
			form.FormData.SetObject("Life1Coverage", new ApplicationCoverage(null));
			// The sale subscribes to the form, and the form wires its data objects, so a change on
			// money is raised up to the sale's MayObjectChange.
			sale.HookUpHandler(form);
			form.WireUpEvents();
			MayObjectChangeArgs asked = null;
			// The handler records what was asked and then cancels, which vetoes the change.
			sale.MayObjectChange += delegate (object sender, MayObjectChangeArgs e) { asked = e; e.Cancel = true; };

			money.BoundBillType = "QBD";
			Assert.Equal("BillType", asked.Name);
			Assert.Contains("new premiums", asked.Description);
			// The change was cancelled, so the bill type keeps its earlier value and not the QBD
			// just set.
			Assert.Equal("MBD", money.BoundBillType);
		}

		[Fact]
		public void PaymentResponseCodeIsGeneratedValidatedAndDecoded()
		{
			// Decoding needs this same reference, so it is kept for the calls below.
			string reference = PaymentCardUtilities.GetPaymentReferenceNumber(Guid.NewGuid(), 1);
			PaymentResponseCodeInfo card = new PaymentResponseCodeInfo();
			card.CompanyType = PaymentResponseCodeCompanyTypes.MasterCard;
			card.CreditType = PaymentResponseCodeCreditTypes.Debit;

			string code = PaymentCardUtilities.GeneratePaymentCardResponseCode(reference, "1234", card);

			Assert.True(PaymentCardUtilities.ValidatePaymentCardResponseCode(code));
			Assert.Equal(card, PaymentCardUtilities.GetPaymentCardResponseCodeInfo(code, reference, "1234"));
			// Decoding with last four digits other than those the code was made with gives an info
			// that reports itself invalid.
			Assert.False(PaymentCardUtilities.GetPaymentCardResponseCodeInfo(code, reference, "9999").IsValid());

			// The first three characters are kept and the fourth is replaced with the next digit
			// in 1 to 9, wrapping 9 round to 1. For example, '4' gives '1' + (3 + 1) % 9, which is
			// '5'.
			string badCheckDigit = code.Substring(0, 3) + (char)('1' + (code[3] - '1' + 1) % 9);
			Assert.False(PaymentCardUtilities.ValidatePaymentCardResponseCode(badCheckDigit));
			Assert.False(PaymentCardUtilities.GetPaymentCardResponseCodeInfo(badCheckDigit, reference, "1234").IsValid());
		}

		[Fact]
		public void UsRoutingNumberPassesOnlyWithItsCheckDigit()
		{
			EappMoney money = new EappMoney();
			// 011000015 and 011000016 differ only in their last digit, so this pair shows that the
			// last digit is checked. A string of all zeros and an eight-digit string are refused
			// too.
			Assert.True(money.IsValidUSRoutingNumber("011000015"));
			Assert.False(money.IsValidUSRoutingNumber("011000016"));
			Assert.False(money.IsValidUSRoutingNumber("000000000"));
			Assert.False(money.IsValidUSRoutingNumber("01100001"));
		}

		[Fact]
		public void DriverLicenceIsCheckedAgainstTheShippedStateFormats()
		{
			// The controller keeps its settings in a file inside the test folder, so the setting
			// below changes no shared options.
			TopController controller = new TopController(Path.Combine(_Dir, "options.xml"));
			// This points the DRIVERLICENSE path at the DriverLicense.xml file beside the test
			// binaries.
			controller.UpdateSetting("SYSTEM", "PATHS", "DRIVERLICENSE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverLicense.xml"));
			EappDriverLicense license = new EappDriverLicense();
			// Hooking the licence to the controller is what lets its checks reach the formats file
			// set above.
			controller.HookUpHandler(license);

			Assert.False(license.CheckStateName("XX"));
			Assert.True(license.CheckStateName("CA"));
			Assert.True(license.CheckLicenseNumber("A1234567", "123456789"));
			Assert.False(license.CheckLicenseNumber("12345678", "123456789"));
		}

		/// <summary>
		/// Each row gives the constructor's first argument, the button to click and the dialog
		/// result expected from that click.
		/// </summary>
		[Theory]
		[InlineData(10, "btn1", DialogResult.No)]
		[InlineData(8, "btn1", DialogResult.Cancel)]
		[InlineData(6, "btn2", DialogResult.OK)]
		public void DialogButtonClosesWithTheResultItsCaptionNames(int buttons, string button, DialogResult result)
		{
			using (DialogBoxMulti dialog = new DialogBoxMulti(buttons, "Go on?", "", "", "", "", "", ""))
			{
				// The dialog is shown first because Button.PerformClick does nothing on a button
				// that cannot be selected.
				dialog.Show();
				((Button)dialog.Controls[button]).PerformClick();
				Assert.Equal(result, dialog.DialogResult);
			}
		}

		[Fact]
		public void SignatureOnAFormWithoutParentsIsCachedUnderThatForm()
		{
			EappSale sale = new EappSale();
			FormInformationData info = new FormInformationData();
			info.ClassName = "AG_INFO";
			info.Type = FormTypeEnumeration.Informational;
			// An informational form with no parent forms, added to the sale.
			EappForm form = sale.AddForm(info, null, EappForm.EappFormCreator.Electronic, new EappFormData(), new ArrayList(), new ArrayList());

			SignatureChangedEventArgs args = new SignatureChangedEventArgs { Signer = FormFillerSignature.SignerType.Insured, SignatureText = "John Doe", FormObjectID = form.ObjectID };
			// This gives the cache-changed event a listener before the signature change is raised.
			sale.SignatureCacheChanged += delegate { };
			sale.OnSignatureChanged(this, args);
			// The signature is cached under the form's own ObjectID and keyed by the signer's
			// name.
			Assert.Equal("John Doe", sale.GetSignatureCache(form.ObjectID)["Insured"]);
			// With no parents, the related form IDs hold only the form itself.
			Assert.Equal(form.ObjectID, Assert.Single(args.ParentChildFormIDs));
		}

		[Fact]
		public void SaleWithItsFormsIsSavedListedAndLoaded()
		{
			string file = Path.Combine(_Dir, "eapp.db");
			EappSale sale = new EappSale();
			sale.Description = "DOE, JOHN";
			FormInformationData info = new FormInformationData();
			info.ClassName = "AG_APP";
			info.GroupId = "AG_APP";
			info.Type = FormTypeEnumeration.Application;
			EappForm form = sale.AddForm(info, null, EappForm.EappFormCreator.Electronic, new EappFormData(), new ArrayList(), new ArrayList());
			form.FormData.FormDataStore.Set("Insured1", "FullName", "", "", "DOE, JOHN");

			// The first connection writes a sale and a user and then disconnects. A second
			// connection on the same file reads them back.
			EappDb4o db = new EappDb4o(file);
			db.Connect();
			db.SaleSave(sale);
			// User 7 has the name agent7 and the password secret, and is looked up below by name
			// and password.
			db.UserSave(new EappUser(new AgentUser(new User(7, "agent7", "secret"))));
			db.Disconnect();

			db = new EappDb4o(file);
			db.Connect();
			Assert.Single(db.RetrieveSales());
			EappSale loaded = db.GetSale(sale.ObjectID);
			Assert.Equal("DOE, JOHN", loaded.Description);
			// The form saved with the sale comes back inside it, together with its data store
			// entries.
			EappForm loadedForm = (EappForm)Assert.Single(loaded.EappFormCollection);
			Assert.Equal("AG_APP", loadedForm.FormName);
			Assert.Equal("DOE, JOHN", loadedForm.FormData.FormDataStore.GetString("Insured1", "FullName"));
			Assert.Equal("agent7", db.GetUser("agent7", "secret").AgentUser.Name);
			// A wrong password finds no user.
			Assert.Null(db.GetUser("agent7", "wrong"));
			db.Disconnect();
		}
	}
}
