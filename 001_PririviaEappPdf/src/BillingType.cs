/*
 * Pairs a billing form with a billing mode and, on construction, builds a readable description and
 * a short code from the pair. The description is the mode word plus " - " plus the form name. The
 * code is the mode letter followed by the form letters. Both can later be overwritten through
 * their setters without changing the pair. Equality looks only at form and mode, and
 * GetBillingTypes supplies a fixed list of bank-draft choices.
 */
using System;
using System.Collections;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for BillingType.
	/// </summary>
	[Serializable()]
	public class BillingType
	{
		private BillFormEnumeration	_BillingForm;
		private BillModeEnumeration	_BillingMode;
		private	string				_Description;
		private	string				_Abbreviation;
		
		public BillingType(BillFormEnumeration form, BillModeEnumeration mode)
		{
			_BillingForm	= form;
			_BillingMode	= mode;

			// Built separately from the description, so an unrecognised mode leaves no prefix on
			// either string.
			string abrev = "";

			// For example, Monthly with BankDraft gives "Monthly - BankDraft" and "MBD", and
			// Quarterly with DirectVisaOrMasterCard gives "Quarterly - DirectVisaOrMasterCard" and
			// "QDVMC".
			switch(mode)
			{
				case BillModeEnumeration.Annual :		_Description = "Annual - ";			abrev = "A";	break;
				case BillModeEnumeration.Monthly :		_Description = "Monthly - ";		abrev = "M";	break;
				case BillModeEnumeration.Quarterly :	_Description = "Quarterly - ";		abrev = "Q";	break;
				case BillModeEnumeration.SemiAnnual :	_Description = "SemiAnnual - ";		abrev = "S";	break;
				// A mode outside the four named ones leaves the description empty and the code
				// without a mode letter.
				default:								_Description = "";															break;
			}

			// A form with no case here appends nothing, so the result can be just the mode prefix,
			// such as "Annual - " and "A".
			switch(form)
			{

				case BillFormEnumeration.BankDraft :					_Description += "BankDraft";						abrev += "BD";	break;
				case BillFormEnumeration.DirectBankDraft :				_Description += "DirectBankDraft";					abrev += "DBD";	break;
				case BillFormEnumeration.DirectBillByMail :				_Description += "DirectBillByMail";					abrev += "DBM";	break;
				case BillFormEnumeration.DirectGovernmentAllotment :	_Description += "DirectGovermentAllotment";			abrev += "DGA";	break;
				case BillFormEnumeration.DirectMilitaryAllotment :		_Description += "DirectMilitaryAllotment";			abrev += "DMA";	break;
				case BillFormEnumeration.DirectPayForDAF :				_Description += "DirectPayForDAF";					abrev += "DDAF";break;
				case BillFormEnumeration.DirectVisaOrMasterCard :		_Description += "DirectVisaOrMasterCard";			abrev += "DVMC";break;
				case BillFormEnumeration.MilitaryAllotment :			_Description += "MilitaryAllotment";				abrev += "MA";	break;
				case BillFormEnumeration.PayForDAF :					_Description += "PayForDAF";						abrev += "DAF";	break;
				case BillFormEnumeration.SalarySavingsA :				_Description += "SalarySavingsA";					abrev += "SSA";	break;
				case BillFormEnumeration.SalarySavingsB :				_Description += "SalarySavingsB";					abrev += "SSB";	break;
			}
			_Abbreviation = abrev;
		}


		public string Abbreviation
		{
			get { return _Abbreviation; }
			set {_Abbreviation = value; }
		}

		public string Description
		{
			get { return _Description; }
			set{_Description=value; }
		}

		public BillFormEnumeration BillingForm
		{
			get { return _BillingForm; }
		}

		public BillModeEnumeration  BillingMode
		{
			get { return _BillingMode; }
		}


		public static ArrayList GetBillingTypes(bool paymentCard)
		{
			ArrayList billingTypes = new ArrayList();
			
			// Always three entries, all bank draft, in the order monthly, annual, quarterly.
			billingTypes.Add(new BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Monthly));
			billingTypes.Add(new BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Annual));
			billingTypes.Add(new BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Quarterly));

			return billingTypes;
		}

		public override bool Equals(object obj)
		{
			// Two instances with the same form and mode are equal even if their Description or
			// Abbreviation were set to different text.
			BillingType bType = obj as BillingType;
			
			if(bType != null)
			{
				return (bType.BillingForm == this.BillingForm && bType.BillingMode == this.BillingMode);
			}
			else
			{
				// Any other object, including null, falls back to reference equality and so is
				// never equal.
				return base.Equals(obj);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
	}
}
