/*
 * Holds a card's company and credit type, with value equality, validity checks and the factor
 * strings that GeneratePaymentCardResponseCode splices into the reference number. Both properties
 * start as Unknown. IsValid needs each one set to one of its three known values. Equals, == and
 * GetHashCode compare only the two enum values.
 */
using System;

namespace Pririvia.Eapp.BusinessObjects
{
	[Serializable()]
	public class PaymentResponseCodeInfo
	{
		#region PUBLIC PROPERTIES
		public PaymentResponseCodeCreditTypes CreditType {get; set;}
		public PaymentResponseCodeCompanyTypes CompanyType {get; set;}
		#endregion

		#region CONSTRUCTORS
		public PaymentResponseCodeInfo()
		{
			this.CreditType = PaymentResponseCodeCreditTypes.Unknown;
			this.CompanyType = PaymentResponseCodeCompanyTypes.Unknown;
		}
		#endregion

		#region PUBLIC METHODS
		public override string ToString()
		{
			// For example, "Visa/Credit".
			return String.Format("{0}/{1}", this.CompanyType, this.CreditType);
		}

		public override int GetHashCode()
		{
			// XOR of the two enum values: Visa (3) with Credit (2) gives 1. Objects that compare
			// equal always get the same hash.
			return (int)this.CreditType ^ (int)this.CompanyType;
		}

		/// <summary>
		/// The "as" cast gives null for any other type, so such objects compare unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			PaymentResponseCodeInfo that = obj as PaymentResponseCodeInfo;

			if (that == null)
				return false;

			return (this.CompanyType == that.CompanyType && this.CreditType == that.CreditType);
		}

		public bool Equals(PaymentResponseCodeInfo that)
		{
			if (that == null)
				return false;

			return (this.CompanyType == that.CompanyType && this.CreditType == that.CreditType);}

		public bool IsValid()
		{
			return (this.IsAnyValidCompanyType() && this.IsAnyValidCreditType());
		}

		public bool IsAnyValidCreditType()
		{
			return IsAnyValidCreditType(this.CreditType);
		}

		public bool IsAnyValidCompanyType()
		{
			return IsAnyValidCompanyType(this.CompanyType);
		}
		#endregion

		#region PUBLIC STATIC METHODS
		public static bool IsAnyValidCreditType(PaymentResponseCodeInfo cardInfo)
		{
			return IsAnyValidCreditType(cardInfo.CreditType);
		}

		/// <summary>
		/// Only Credit, Debit and PrePaid count. Unknown, and any undefined integer cast to the
		/// enum, return false.
		/// </summary>
		public static bool IsAnyValidCreditType(PaymentResponseCodeCreditTypes credit)
		{
			switch (credit)
			{
				case PaymentResponseCodeCreditTypes.Credit:
				case PaymentResponseCodeCreditTypes.Debit:
				case PaymentResponseCodeCreditTypes.PrePaid:
					return true;

				default:
					return false;
			}
		}

		public static bool IsAnyValidCompanyType(PaymentResponseCodeInfo cardInfo)
		{
			return IsAnyValidCompanyType(cardInfo.CompanyType);
		}

		public static bool IsAnyValidCompanyType(PaymentResponseCodeCompanyTypes company)
		{
			switch (company)
			{
				case PaymentResponseCodeCompanyTypes.Visa:
				case PaymentResponseCodeCompanyTypes.MasterCard: 
				case PaymentResponseCodeCompanyTypes.Discover:
					return true;

				default:
					return false;
			}
		}

		public string GetCreditTypeFactor()
		{
			return GetCreditTypeFactor(this.CreditType);
		}

		public string GetCompanyTypeFactor()
		{
			return GetCompanyTypeFactor(this.CompanyType);
		}

		public static string GetCreditTypeFactor(PaymentResponseCodeCreditTypes creditType)
		{
			string number = ((int)creditType).ToString();
			// The last digit of the enum's integer, repeated four times: Credit gives "2222" and
			// PrePaid "8888". Unknown (-1) gives "1111", because only the final character of "-1"
			// is taken.
			return new String(number.Substring(number.Length - 1, 1)[0], 4);
		}

		public static string GetCompanyTypeFactor(PaymentResponseCodeCompanyTypes companyType)
		{
			string number = ((int)companyType).ToString();
			// Same rule with six copies: MasterCard (5) gives "555555".
			return new String(number.Substring(number.Length - 1, 1)[0], 6);
		}
		#endregion


		#region OVERLOADED OPERATORS
		/// <summary>
		/// Null-safe: two nulls are equal, and one null against a non-null is not. The object casts
		/// in the null test keep this operator from calling itself.
		/// </summary>
		public static bool operator == (PaymentResponseCodeInfo a, PaymentResponseCodeInfo b)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Return true if the fields match:
			return a.CompanyType == b.CompanyType && a.CreditType == b.CreditType;
		}

		public static bool operator != (PaymentResponseCodeInfo a, PaymentResponseCodeInfo b)
		{
			return !(a == b);
		}
		#endregion
	}
}
