/*
 * Exercises signing, unlocking, printing, payment cards and the time-server stamp through the same
 * eApp module the sale tests drive. Each test composes a fresh SaleTests instance for the window,
 * the module and the signed-in user. It deletes the event log in the current folder before and
 * after, so log checks see only that test's events. Signatures come either from a CaptureSignature
 * delegate that fills in text or, in one test, from the real capture dialog answered by a timer.
 * The printer script and the time server program are started from the stubs folder four levels
 * above the test assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using Pririvia.Application;
using Pririvia.Eapp;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Forms;
using Pririvia.FormFillerControls;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The signing jobs through the program's own joins (the main window's eApp module, as its
	/// Form and Sale menus call them), and the sale's time stamp from the time server.
	/// </summary>
	public class SignTests : IDisposable
	{
		private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
		// The main window with its eApp module and a signed-in user with agents, as the sale tests
		// have them; the current folder is the program's, where the event list is read and the
		// event log written.
		private readonly SaleTests _Program = new SaleTests();
		/// <summary>
		/// Field initialisers run in order, so SaleTests has already made the assembly folder
		/// current when this path is taken from it.
		/// </summary>
		private readonly string _EventLog = Path.Combine(Directory.GetCurrentDirectory(), "EventLog.xml");
		private readonly EappModule _Module;

		public SignTests()
		{
			_Module = _Program._Module;
			File.Delete(_EventLog);
		}

		public void Dispose()
		{
			File.Delete(_EventLog);
			_Program.Dispose();
		}

		private ApplicationForm NamedApplication()
		{
			ApplicationForm app = _Program.NewApplication();
			SaleTests.Type(app.InsuredName, "doe,john");
			return app;
		}

		private ApplicationForm SignedApplication()
		{
			ApplicationForm app = NamedApplication();
			_Module.CaptureSignature = delegate (FormFillerSignature signature) { signature.SignatureText = "John Doe"; };
			Assert.True(_Module.SignForm(app));
			return app;
		}

		[Fact]
		public void SignLocksBindsTheSignaturesIntoThePageImageAndSignsTheSale()
		{
			ApplicationForm app = NamedApplication();
			// An empty capture leaves the signature blank. SignForm then reports failure, but the
			// form stays locked with the signature field enabled and the sale unsigned.
			_Module.CaptureSignature = delegate { };
			Assert.False(_Module.SignForm(app));
			Assert.Equal(FormStatusEnumeration.Locked, app.Form.Status);
			Assert.True(app.InsuredSignature.Enabled);
			Assert.Equal(DateTime.MinValue, _Module.Sale.SaleSignedDate);

			string captured = "";
			_Module.CaptureSignature = delegate (FormFillerSignature signature) { captured += signature.Name; signature.SignatureText = "John Doe"; };
			Assert.True(_Module.SignForm(app));
			Assert.Equal("sigInsured", captured);
			Assert.Equal(FormStatusEnumeration.Signed, app.Form.Status);
			// The signed image is read back as a TIFF from memory; its description names the
			// signature field bound into it.
			using (Tiff tiff = Tiff.ClientOpen("signed", "r", new MemoryStream(app.Form.Image), new TiffStream()))
				Assert.Contains("sigInsured", tiff.GetField(TiffTag.IMAGEDESCRIPTION)[0].ToString());

			EappSale sale = _Module.Sale;
			Assert.True(sale.AllFormsSigned());
			// Signing the only form signs the sale at about the current time and logs one Signed
			// event, which is written to the event log with user 7 from SaleTests.
			Assert.True(Math.Abs((sale.SaleSignedDate - DateTime.Now).TotalSeconds) < 10);
			Assert.Equal(EAppSaleTrackingEvent.EAppSaleTrackingEventEnum.Signed, Assert.Single(sale.SaleTrackingEventLogCollection).Event);
			string log = File.ReadAllText(_EventLog);
			Assert.Contains("<UserId>7</UserId>", log);
			Assert.Contains("<EventId>1</EventId>", log);
			Assert.Contains("SaleID=" + sale.ObjectID, log);
		}

		[Fact]
		public void SignedFormDrawsItsValuesAndSignature()
		{
			ApplicationForm app = SignedApplication();
			SortedList pages = app.DrawAll();
			Bitmap page = (Bitmap)Assert.Single(pages.Values);
			// The page image is 850 x 1100, the paper's size: the fields' bounds are their places.
			Assert.True(FormFillerTests.DarkPixels(page, app.InsuredName.Bounds) > 20);
			Assert.True(FormFillerTests.DarkPixels(page, app.InsuredSignature.Bounds) > 20);
			app.DisposeBitmaps(pages);
		}

		/// <summary>
		/// Signs through the capture dialog, as Form > Sign does, typing "Jane Smith" and then
		/// "John Doe", and answering No to any question.
		/// </summary>
		[Fact]
		public void AnotherNameThanTheInsuredsIsQuestionedAndNoCapturesAgain()
		{
			ApplicationForm app = NamedApplication();
			Queue<string> names = new Queue<string>(new[] { "Jane Smith", "John Doe" });
			string asked = "";
			// A Windows Forms timer ticks on the UI thread while SignForm's modal dialogs run
			// their message loops, so it can answer them.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
			t.Tick += delegate
			{
				// The newest visible modal window is the one waiting for input.
				Form active = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
				FormFillerSignatureCapture capture = active as FormFillerSignatureCapture;
				if (capture != null)
				{
					// The names are used in order: the first is questioned, and the second matches
					// and is kept.
					capture.Controls["txtSignature"].Text = names.Dequeue();
					((Button)capture.Controls["btnSign"]).PerformClick();
				}
				else if (active != null)
				{
					asked += active.Text;
					// Any other modal window is the question box; its title is recorded and its No
					// button pressed, and the capture then runs again with the next name.
					active.Controls.OfType<Button>().First(b => b.Text.Contains("No")).PerformClick();
				}
			};
			t.Start();
			Assert.True(_Module.SignForm(app));
			t.Stop();
			Assert.Equal("Signature does not match", asked);
			Assert.Equal("John Doe", app.InsuredSignature.SignatureText);
		}

		[Fact]
		public void SignedSaleOpenedAgainIsLockedWithoutBeingSignedAgain()
		{
			ApplicationForm app = SignedApplication();
			DateTime signedAt = _Module.Sale.SaleSignedDate;
			_Module.SaveSale();
			string log = File.ReadAllText(_EventLog);
			// More than a second passes, so a second signing would show in the date to the second.
			Thread.Sleep(1100);

			EappSale sale = _Module.OpenSale(_Module.Sale.ObjectID);
			ApplicationForm reopened = (ApplicationForm)_Module.GetDocument((EappForm)Assert.Single(sale.EappFormCollection));
			Assert.Equal(FormStatusEnumeration.Signed, reopened.Form.Status);
			Assert.True(reopened.Form.FormData.Insured1.IsLocked);
			Assert.Equal(log, File.ReadAllText(_EventLog));
			Assert.Equal(signedAt.ToString("s"), sale.SaleSignedDate.ToString("s"));
		}

		[Fact]
		public void UnlockNeedsTenCharactersAndKeepsTheReasonOnTheSale()
		{
			ApplicationForm app = SignedApplication();
			using (UnlockInfo dialog = new UnlockInfo((int)DialogBoxButtonsEnum.OkCancel, "Why?"))
			{
				dialog.rbYes.Checked = true;
				// Five characters keep OK disabled, while the 16-character reason enables it; the
				// reason is checked only when validatingRadio is called.
				dialog.txtReason.Text = "typo ";
				dialog.validatingRadio();
				Assert.False(((Button)dialog.AcceptButton).Enabled);
				dialog.txtReason.Text = "wrong birth date";
				dialog.validatingRadio();
				Assert.True(((Button)dialog.AcceptButton).Enabled);
			}

			// Unlocking with the customer clears the page image and the signature, so the sale is
			// no longer fully signed, and it records the reason on the sale.
			_Module.UnlockForm(app, "wrong birth date", true);
			Assert.Equal(FormStatusEnumeration.Normal, app.Form.Status);
			Assert.Empty(app.Form.Image);
			Assert.False(app.InsuredSignature.IsValid());
			Assert.False(_Module.Sale.AllFormsSigned());
			Assert.Equal("wrong birth date", _Module.Sale.SaleUnlockedReason);
			Assert.True(_Module.Sale.SaleUnlockedWithCustomer);
		}

		/// <summary>
		/// Prints to preview on the stand-in printer (stubs/printer, started here).
		/// </summary>
		[Fact]
		public void PrintGivesTheFilledPage()
		{
			// The printer script runs to completion before printing starts.
			using (Process p = Process.Start("bash", "\"" + Path.Combine(Stubs, "printer", "start.sh") + "\""))
				p.WaitForExit();
			ApplicationForm app = NamedApplication();
			PrintDocument doc = _Module.GetPrintDocument(app);
			PreviewPrintController preview = new PreviewPrintController();
			doc.PrintController = preview;
			doc.Print();

			Bitmap page = new Bitmap(Assert.Single(preview.GetPreviewPageInfo()).Image);
			// The insured's name at its place on 850 x 1100 paper units.
			Rectangle name = app.InsuredName.Bounds;
			// Scales the field's rectangle from 850 x 1100 paper units to the preview's pixels; on
			// a 1700-pixel-wide page a Left of 100 becomes 200.
			Rectangle printed = new Rectangle(page.Width * name.Left / 850, page.Height * name.Top / 1100, page.Width * name.Width / 850, page.Height * name.Height / 1100);
			Assert.True(FormFillerTests.DarkPixels(page, printed) > 20);
		}

		[Fact]
		public void PaymentCardNeedsTheRingAndACodeForTheSaleAndCard()
		{
			NamedApplication();
			Assert.False(_Module.MayTakePaymentCard());
			// Adding the payment-card ring to the user's key ring is what allows card payments.
			Program.Controller.User.KeyRing.Rings.Add(SystemRings.EAPP_PAYMENTCARD);
			Assert.True(_Module.MayTakePaymentCard());

			// The sale id is fixed before the reference number is read to make the code.
			_Module.Sale.ObjectID = "6f1c2e0a-9b3d-4c5e-8f7a-1b2c3d4e5f60";
			string code = PaymentCardUtilities.GeneratePaymentCardResponseCode(_Module.PaymentReferenceNumber, "4242",
				new PaymentResponseCodeInfo { CompanyType = PaymentResponseCodeCompanyTypes.MasterCard, CreditType = PaymentResponseCodeCreditTypes.Debit });
			// A code made for a card ending 4242 is refused for 4243, and nothing is stored.
			Assert.Throws<PaymentCardResponseCodeValidationException>(() => _Module.TakePaymentCard("4243", code));
			Assert.Equal("", _Module.Sale.PaymentCardRQCode);

			_Module.TakePaymentCard("4242", code);
			EappSale sale = _Module.Sale;
			Assert.Equal(code, sale.PaymentCardRQCode);
			Assert.Equal("4242", sale.PaymentCardLast4);
			Assert.Equal(PaymentResponseCodeCreditTypes.Debit, sale.PaymentCardCreditType);
			Assert.Equal(1, sale.PaymentCardSequence);
		}

		[Fact]
		public void SaleTimeComesFromTheTimeServerAndFallsBackToLocalTime()
		{
			DateTime local = new DateTime(2001, 2, 3, 4, 5, 6);
			// No time server answers: the local time stands.
			Assert.Equal(local, EappUtilities.TimeServerCheck("Sale Signed", local));

			Process ntp = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Stubs, "Ntp/bin/Debug/Ntp.exe") + "\" 123") { UseShellExecute = false });
			try
			{
				// Gives the time server time to start listening on port 123 before the query.
				Thread.Sleep(1500);
				DateTime stamped = EappUtilities.TimeServerCheck("Sale Signed", local);
				Assert.True(Math.Abs((stamped - DateTime.Now).TotalSeconds) < 5, "time server gave " + stamped);
			}
			finally
			{
				// Killing the server in the finally block keeps it from outliving a failing
				// assertion.
				ntp.Kill();
			}
		}
	}
}
