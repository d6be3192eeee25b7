using System;
using System.Collections;
using System.Windows.Forms;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp
{
	/// <summary>
	/// Form > Sign, Unlock and Print, and Sale > Payment card: each job through the form document's
	/// and the sale's own methods; the menu handlers only ask for the user's answers.
	/// </summary>
	public partial class EappModule
	{
		/// <summary>
		/// Captures one signature: clicking its button opens the capture dialog; a test signs itself.
		/// </summary>
		public Action<FormFillerSignature> CaptureSignature = delegate (FormFillerSignature signature)
		{
			signature.btnSign.PerformClick();
		};

		private void AddSignMenus(ToolStripMenuItem sale, ToolStripMenuItem form)
		{
			sale.DropDownItems.Add("&Payment card...", null, new EventHandler(TakePaymentCard));
			form.DropDownItems.Add("&Sign", null, new EventHandler(SignForm));
			form.DropDownItems.Add("&Unlock...", null, new EventHandler(UnlockForm));
			form.DropDownItems.Add("&Print...", null, new EventHandler(PrintForm));
		}

		#region Jobs
		/// <summary>
		/// Locks the form, captures its missing signatures, makes its page image from the filled
		/// pages, binds the signatures into it and marks it signed; the sale, when every form is
		/// signed, stamps its time and records the event. False while a signature is missing.
		/// </summary>
		public bool SignForm(EappFormDocument document)
		{
			WriteActiveField(document);
			if (document.Form.Status != FormStatusEnumeration.Locked)
			{
				document.LockForm();
			}
			ArrayList missing = new ArrayList();
			document.ValidateSignatures(missing);
			foreach (EappValidation signature in missing)
			{
				CaptureSignature((FormFillerSignature)signature.Control);
			}
			missing.Clear();
			document.ValidateSignatures(missing);
			if (missing.Count > 0)
			{
				return false;
			}
			document.Form.Image = document.GetTiff();
			document.SignForm();
			if (document.Form.Status == FormStatusEnumeration.Generated)
			{
				document.SetStatus(FormStatusEnumeration.Signed);
			}
			return document.Form.Status == FormStatusEnumeration.Signed;
		}

		/// <summary>
		/// Unlocks the form for the reason given, kept on the sale with whether the applicant is there.
		/// </summary>
		public void UnlockForm(EappFormDocument document, string reason, bool withApplicant)
		{
			Sale.SaleUnlockedReason = reason;
			Sale.SaleUnlockedWithCustomer = withApplicant;
			document.UnlockForm();
		}

		/// <summary>
		/// The filled pages of the form as a document to print.
		/// </summary>
		public FormFillerPrintDocument GetPrintDocument(EappFormDocument document)
		{
			WriteActiveField(document);
			return new FormFillerPrintDocument(document.DrawAll(), document.PaperSize);
		}

		/// <summary>
		/// Whether the signed-in user's rings allow payment cards.
		/// </summary>
		public bool MayTakePaymentCard()
		{
			return Program.Controller.CheckSecurity(Pririvia.Application.MasterRing.ALLOW_PAYMENTCARD);
		}

		/// <summary>
		/// The reference of the sale's next card payment, which the payment's response code answers.
		/// </summary>
		public string PaymentReferenceNumber
		{
			get { return PaymentCardUtilities.GetPaymentReferenceNumber(new Guid(Sale.ObjectID), Sale.PaymentCardSequence + 1); }
		}

		/// <summary>
		/// Keeps the card payment on the sale once its response code decodes for the last four digits.
		/// </summary>
		public void TakePaymentCard(string lastFour, string responseCode)
		{
			PaymentResponseCodeInfo info = PaymentCardUtilities.GetPaymentCardResponseCodeInfo(responseCode, PaymentReferenceNumber, lastFour);
			if (!info.IsValid())
			{
				throw new PaymentCardResponseCodeValidationException("The response code " + responseCode + " is not valid for this sale and card.");
			}
			Sale.PaymentCardSequence++;
			Sale.PaymentCardRQCode = responseCode;
			Sale.PaymentCardLast4 = lastFour;
			Sale.PaymentCardCreditType = info.CreditType;
		}
		#endregion

		#region Menu handlers
		private EappFormDocument ActiveDocument(string title)
		{
			Form active = MdiContainer == null ? null : MdiContainer.ActiveMdiChild;
			EappFormDocument document = active != null && active.Controls.Count > 0 ? active.Controls[0] as EappFormDocument : null;
			if (document == null)
			{
				MessageBox.Show("Open a form first.", title);
			}
			return document;
		}

		private void SignForm(object sender, EventArgs e)
		{
			EappFormDocument document = ActiveDocument("Sign");
			if (document == null)
			{
				return;
			}
			if (!SignForm(document))
			{
				MessageBox.Show("The form is locked; it is signed once every signature is given.", "Sign");
				return;
			}
			MessageBox.Show(Sale.AllFormsSigned()
				? "The sale is signed: " + Sale.SaleSignedDate.ToString("yyyy-MM-dd HH:mm:ss")
				: "The form is signed; the sale has forms still to sign.", "Sign");
		}

		private void UnlockForm(object sender, EventArgs e)
		{
			EappFormDocument document = ActiveDocument("Unlock");
			if (document == null)
			{
				return;
			}
			using (UnlockInfo dialog = new UnlockInfo((int)DialogBoxButtonsEnum.OkCancel, "Why is the form unlocked?"))
			{
				if (dialog.ShowDialog() == DialogResult.Yes)
				{
					UnlockForm(document, dialog.txtReason.Text.Trim(), dialog.rbYes.Checked);
				}
			}
		}

		private void PrintForm(object sender, EventArgs e)
		{
			EappFormDocument document = ActiveDocument("Print");
			if (document == null)
			{
				return;
			}
			using (PrintPreviewDialog preview = new PrintPreviewDialog())
			{
				preview.Document = GetPrintDocument(document);
				preview.Size = new System.Drawing.Size(800, 900);
				preview.ShowDialog();
			}
		}

		private void TakePaymentCard(object sender, EventArgs e)
		{
			if (!MayTakePaymentCard())
			{
				MessageBox.Show("You may not take payment cards.", "Payment card");
				return;
			}
			if (!HasSale())
			{
				return;
			}
			string[] answers = Ask("Payment reference: " + PaymentReferenceNumber, "Card's last four digits=", "Response code=");
			if (answers == null)
			{
				return;
			}
			try
			{
				TakePaymentCard(answers[0], answers[1].ToUpper());
				MessageBox.Show("Payment card taken: " + Sale.PaymentCardCreditType + " card ending " + Sale.PaymentCardLast4 + ".", "Payment card");
			}
			catch (PaymentCardException ex)
			{
				MessageBox.Show(ex.Message, "Payment card");
			}
		}
		#endregion
	}
}
