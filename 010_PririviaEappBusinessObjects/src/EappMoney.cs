using System;
using Pririvia.Eapp.Pdf;
using Pririvia.Framework;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappMoney.
	/// </summary>
	public class EappMoney : EappBase, IDragDrop
	{
		[Pririvia.Framework.Delegate()]
		public event System.EventHandler ObjectDescriptionChanged;

        #region Fields

        private int _Id = 8;
        private string _Key = "";
        private int _Sequence = 0;
        private int _Status = 0;
        private int _Cwa = 0;
        private string _PaidBy = "NN";
        private string _CwaType = "ACH";
        private string _BillControl = "";
        private int _DrawDay = 0;
        private int _ApplicationCount = 0;
        private string _Policies = "";
        private int _Dirty = 1;
        private string _DiscountCard = "";
        private string _FreeSpace = "";
        private string _Clerk = "EAP";
        private string _BankName = "";
        private string _Address1 = "";
        private string _Address2 = "";
        private string _Address3 = "";
        private string _City = "";
        private string _State = "";
        private string _Zip = "";
        private string _Country = "";
        private string _RoutingNumber = "";
        private string _AccountNumber = "";
        private string _PayorSSN = "";
        private int _PaymentCard_Sequence = 0;
        private string _PaymentCard_QRCode = "";
        private string _PaymentCard_PaymentType = "";
        private string _PaymentCard_Last4 = "";
        private string _PaymentCard_TypeOfCard = "";
        private string _PaymentCard_CardHolderName = "";
        private string _AccountType = "";
        private string _Branch = "";
        private string _AccountName = "";

        #endregion Fields
        /// <summary>
        /// A new object starts as bank draft billed monthly.
        /// </summary>
        private Pririvia.Eapp.Pdf.BillingType _BillType = new Pririvia.Eapp.Pdf.BillingType(Pririvia.Eapp.Pdf.BillFormEnumeration.BankDraft, Pririvia.Eapp.Pdf.BillModeEnumeration.Monthly);
		private Pririvia.Eapp.BusinessObjects.EappPerson _Payor = new Pririvia.Eapp.BusinessObjects.EappPerson();
		private Pririvia.Eapp.BusinessObjects.EappAddress _PayorAddress = new EappAddress();
		public string ObjectDescription
		{
			get
			{
				return BankName;
			}
		}
		public string BoundBillType
		{
			get
			{
                return BillType.Abbreviation;
            }
			set
			{
				Pririvia.Eapp.Pdf.BillingType bt = _BillType;

				// The first letter picks the mode: M monthly, A annually, Q quarterly. The rest
				// picks the form: BD for bank draft, DVMC for Visa/MasterCard. For example,
				// "QDVMC" gives card billing paid quarterly.
				switch (value)
				{
					case "MBD":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Monthly);
						break;
					case "ABD":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Annual);
						break;
					case "QBD":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Quarterly);
						break;
					case "MDVMC":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.DirectVisaOrMasterCard, BillModeEnumeration.Monthly);
						break;
					case "ADVMC":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.DirectVisaOrMasterCard, BillModeEnumeration.Annual);
						break;
					case "QDVMC":
						bt = new Pririvia.Eapp.Pdf.BillingType(BillFormEnumeration.DirectVisaOrMasterCard, BillModeEnumeration.Quarterly);
						break;
				}

				// An unrecognised code leaves bt equal to the current bill type, so nothing
				// changes. A recognised code is applied only when it differs and IsAllowedToChange
				// agrees.
				if (!bt.Equals(_BillType) && IsAllowedToChange("BillType", _BillType, bt, "BillType"))
				{
					_BillType = bt;
					if (_BillType != null) OnObjectChanged(new ObjectChangedArgs(_BillType, "BillType"));
				}
			}
		}

		/// <summary>
		/// The bank account address
		/// </summary>
		public Pririvia.Eapp.BusinessObjects.EappAddress PayorAddress
		{
			get
			{
				// Recreated on read, so this getter never returns null, even after null was
				// assigned.
				if (_PayorAddress == null) _PayorAddress = new EappAddress();
				return _PayorAddress;
			}
			set
			{
				_PayorAddress = value; if (_PayorAddress != null) OnObjectChanged(new ObjectChangedArgs(_PayorAddress, "PayorAddress"));
			}
		}
		/// <summary>
		/// The bank account persone.
		/// </summary>
		public Pririvia.Eapp.BusinessObjects.EappPerson Payor
		{
			get { if (_Payor == null) _Payor = new EappPerson(); return _Payor; }
			// Change notices for this property use the name "Payor1", and listeners must match
			// that name. Assigning null raises no notice.
			set { _Payor = value; if (_Payor != null) OnObjectChanged(new ObjectChangedArgs(_Payor, "Payor1")); }
		}
		/// <summary>
		/// indicates the method of premium payment.
		/// (A=Annual by month, M=Monthly by month, Q=Quartley by month, S=Semi-annually by month)
		/// </summary>
		public Pririvia.Eapp.Pdf.BillingType BillType
		{
			get { return _BillType; }
			// No equality test here, so assigning the same value raises the change notice again if
			// allowed. Null is accepted and makes BillForm return "".
			set { if (IsAllowedToChange("BillType", _BillType, value, "BillType")) { _BillType = value; if (_BillType != null) OnObjectChanged(new ObjectChangedArgs(_BillType, "BillType")); } }
		}

		/// <summary>
		/// the customers full name
		/// </summary>
		public string AccountName
		{
			get
			{
				// Falls back to the payor's full name and caches it. After that, later payor name
				// changes do not show here until the value is set back to empty.
				if (string.IsNullOrEmpty(_AccountName))
				{
					if (Payor == null || string.IsNullOrEmpty(Payor.FullName))
					{
						_AccountName = "";
					}
					else
					{
						_AccountName = Payor.FullName;
					}
				}

				return _AccountName;
			}
			set
			{
				_AccountName = value;
			}
		}

		/// <summary>
		/// The branch #
		/// </summary>
		public string Branch
		{
			get { return _Branch; }
			// Null is stored as "", so the getter never returns null.
			set { if (value == null) { _Branch = ""; } else { _Branch = value; } }
		}


		/// <summary>
		/// Application id = 8 for Bankdraft
		/// </summary>
		public int Id { get { return _Id; } set { _Id = value; } }
		/// <summary>
		/// Application Key
		/// </summary>
		public string Key { get { return _Key; } set { _Key = value; } }
		public int Sequence { get { return _Sequence; } set { _Sequence = value; } }

		public int PaymentCard_Sequence { get { return _PaymentCard_Sequence; } set { _PaymentCard_Sequence = value; } }

		public int Status { get { return _Status; } set { _Status = value; } }
		/// <summary>
		/// Generates Checkwrite Advise if true
		/// </summary>
		public int Cwa { get { return _Cwa; } set { _Cwa = value; } }
		public string PaidBy { get { return _PaidBy; } set { _PaidBy = value; } }
		/// <summary>
		/// Type of Check Advise
		/// </summary>
		public string CwaType { get { return _CwaType; } set { _CwaType = value; } }
		/// <summary>
		/// Bill Control
		/// </summary>
		public string BillControl { get { return _BillControl; } set { _BillControl = value; } }
		/// <summary>
		/// 1 through 25
		/// </summary>
		public int DrawDay { get { return _DrawDay; } set { _DrawDay = value; } }
		/// <summary>
		/// Number of applications. Should be 1
		/// </summary>
		public int ApplicationCount { get { return _ApplicationCount; } set { _ApplicationCount = value; } }
		/// <summary>
		/// Policy Numbers
		/// </summary>
		public string Policies { get { return _Policies; } set { _Policies = value; } }
		public int Dirty { get { return _Dirty; } set { _Dirty = value; } }
		public string DiscountCard { get { return _DiscountCard; } set { _DiscountCard = value; } }
		/// <summary>
		/// User Data
		/// </summary>
		public string FreeSpace { get { return _FreeSpace; } set { _FreeSpace = value; } }
		/// <summary>
		/// Writing agent
		/// </summary>
		public string Clerk { get { return _Clerk; } set { _Clerk = value; } }

		/// <summary>
		/// Bank DisplayName or the id for the bank in the Bank_Data table
		/// </summary>
		public string BankName
		{
			get { return _BankName; }
			set
			{
				_BankName = value;
				// ObjectDescription returns BankName, so listeners are told the description
				// changed.
				OnObjectDescriptionChanged(); // Description automatically updated
			}
		}
		/// <summary>
		/// bank address
		/// </summary>
		public string Address1 { get { return _Address1; } set { _Address1 = value; } }
		/// <summary>
		/// Bank Address
		/// </summary>
		public string Address2 { get { return _Address2; } set { _Address2 = value; } }
		public string Address3 { get { return _Address3; } set { _Address3 = value; } }
		/// <summary>
		/// The City
		/// </summary>
		public string City { get { return _City; } set { _City = value; } }
		/// <summary>
		/// STate
		/// </summary>
		public string State { get { return _State; } set { _State = value; } }
		/// <summary>
		/// ZIp Code
		/// </summary>
		public string Zip { get { return _Zip; } set { _Zip = value; } }
		/// <summary>
		/// The contry that the account in in
		/// </summary>
		public string Country { get { return _Country; } set { _Country = value; } }
		/// <summary>
		/// US Bank Number. Must be 9 digits and pass the checksum
		/// </summary>
		public string RoutingNumber { get { return _RoutingNumber; } set { _RoutingNumber = value; } }

		/// <summary>
		/// QR Code for the form
		/// </summary>
		public string PaymentCard_QRCode { get { return _PaymentCard_QRCode; } set { _PaymentCard_QRCode = value; } }
		
		public string PaymentCard_PaymentType { get { return _PaymentCard_PaymentType; } set { _PaymentCard_PaymentType = value; } }

		/// <summary>
		/// Last four digits of the card
		/// </summary>
		public string PaymentCard_Last4 { get { return _PaymentCard_Last4; } set { _PaymentCard_Last4 = value; } }

		/// <summary>
		/// Type of Credit Card
		/// </summary>
		public string PaymentCard_TypeOfCard { get { return _PaymentCard_TypeOfCard; } set { _PaymentCard_TypeOfCard = value; } }

		/// <summary>
		/// Name on the credit card
		/// </summary>
		public string PaymentCard_CardHolderName { get { return _PaymentCard_CardHolderName; } set { _PaymentCard_CardHolderName = value; } }

		/// <summary>
		/// Customer Bank Account number
		/// </summary>
		public string AccountNumber { get { return _AccountNumber; } set { _AccountNumber = value; } }



		public string AccountType { get { return _AccountType; } set { _AccountType = value; } }



		public string BoundDrawDay
		{
			get
			{
				return DrawDay.ToString();
			}
			set
			{
				// Empty, non-numeric or out-of-range text for a short sets 0, and null also gives
				// 0. The 1 to 25 range is not enforced here, so "30" is stored as 30.
				try
				{
					DrawDay = Convert.ToInt16(value);
				}
				catch { DrawDay = 0; }
			}
		}

		/// <summary>
		/// The bank record form filler code
		/// </summary>
		public string BillForm
		{
			get
			{
				// The enum value is cast to char, so BillFormEnumeration values must be character
				// codes.
				if (_BillType == null) return ""; else return ((char)_BillType.BillingForm).ToString();
			}
		}

		/// <summary>
		/// The Social Security number of the policy holder 
		/// </summary>
		public string PayorSSN
		{
			get { return _PayorSSN; }
			set { _PayorSSN = value; }
		}

		

		public EappMoney() : base()
		{
		}

		public IDragDrop NewObject()
		{
			return new EappMoney();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Checks to ensure the U.S Bank Routing number is correct.
		/// Numbers starting with 5 are rejected.
		/// </summary>
		/// <param name="routingNumber"></param>
		/// <returns></returns>
		public bool IsValidUSRoutingNumber(string routingNumber)
		{
			// The weights 3, 7, 1 repeat across the nine digits, and the weighted sum must be a
			// multiple of 10. For "011000015" the sum is 7+1+7+5 = 20, so it passes.
			int RunningTotal = 0;
			// Validate the routing number
			if (routingNumber == null) return false;

			// Surrounding spaces are accepted because of the trim; inner spaces fail the digit
			// test.
			routingNumber = routingNumber.Trim();
			if (routingNumber.Length != 9) return false;
			// All zeros gives a sum of 0, which would pass the checksum, so it is rejected here.
			if (routingNumber == "000000000") return false;
			if (routingNumber.StartsWith("5")) return false;

			for (int i = 0; i < 9; i++)
			{
				if (!char.IsDigit(routingNumber[i])) return false;

				switch (i)
				{
					case 0:
					case 3:
					case 6:
						RunningTotal += 3 * Convert.ToInt32(routingNumber.Substring(i, 1));
						break;
					case 1:
					case 4:
					case 7:
						RunningTotal += 7 * Convert.ToInt32(routingNumber.Substring(i, 1));
						break;
					case 2:
					case 5:
					case 8:
						RunningTotal += 1 * Convert.ToInt32(routingNumber.Substring(i, 1));
						break;
				}
			}

			return ((RunningTotal % 10) == 0);
		}

		/// <summary>
		/// All Canada bank numbers should be three digits long
		/// </summary>
		/// <param name="bankNumber"></param>
		/// <returns></returns>
		public bool IsValidCanadaInstitutionNumber(string bankNumber)
		{
			// Exactly three digits, with no trimming and no checksum; " 001" fails.
			if (string.IsNullOrEmpty(bankNumber) ||
				bankNumber.Length != 3
			) return false;


			for (int i = 0; i < bankNumber.Length; i++)
			{
				if (!char.IsDigit(bankNumber[i])) return false;
			}

			return true;
		}

		/// <summary>
		/// All Canada bank numbers should be five digits long
		/// </summary>
		/// <param name="branchNumber"></param>
		/// <returns></returns>
		public bool IsValidCanadaBranchNumber(string branchNumber)
		{
			// Exactly five digits, with no trimming and no checksum.
			if (string.IsNullOrEmpty(branchNumber) ||
				branchNumber.Length != 5
			) return false;


			for (int i = 0; i < branchNumber.Length; i++)
			{
				if (!char.IsDigit(branchNumber[i])) return false;
			}

			return true;
		}

		/// <summary>
		/// New Zealand Bank Numbers must be six digits long
		/// </summary>
		/// <param name="bankNumber"></param>
		/// <returns></returns>
		public bool IsValidNZRoutingNumber(string bankNumber)
		{
			// Exactly six digits, with no trimming and no checksum.
			if (string.IsNullOrEmpty(bankNumber) ||
				bankNumber.Length != 6
			) return false;


			for (int i = 0; i < bankNumber.Length; i++)
			{
				if (!char.IsDigit(bankNumber[i])) return false;
			}

			return true;
		}

		protected void OnObjectDescriptionChanged()
		{
			// Raised only when a handler is attached.
			if (ObjectDescriptionChanged != null)
			{
				ObjectDescriptionChanged(this, new EventArgs());
			}
		}
	}
}
