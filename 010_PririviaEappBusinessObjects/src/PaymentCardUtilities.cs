/*
 * Builds and checks four-character payment card response codes. Each code binds a payment
 * reference number, the card's last four digits, and its company and credit type.
 * GeneratePaymentCardResponseCode mixes those inputs into three sums plus a check digit.
 * ValidatePaymentCardResponseCode tests only the check digit. GetPaymentCardResponseCodeInfo
 * recovers the company and credit type by regenerating the code for each valid pair and comparing
 * it with the input.
 */
using System;
using Pririvia.Eapp.BusinessObjects;

namespace Pririvia.Eapp.BusinessObjects
{
	public class PaymentCardUtilities
	{
		/// <summary>
		/// 22 letters; the two letter positions of a code index this string by a sum modulo its
		/// length.
		/// </summary>
		private static string _Letters = "ABCDEFGHJKMNPRSTUVWXYZ";

		#region GENERATE/VALIDATE SALE CODE
		/// <summary>
		/// d + DELTAS[d] yields each of 0 to 9 exactly once for d from 0 to 9, so check-digit
		/// indexes are never negative.
		/// </summary>
		static int[] DELTAS = new int[]{+0, +1, +2, +3, +4, -4, -3, -2, -1, 0};
		static int[] CHECK = new int[]{9, 2, 7, 4, 5, 6, 3, 8, 1};

		public static string PaymentResponseCodeCreditTypeMetricName(PaymentResponseCodeCreditTypes prcct)
		{
			// Unknown, or any value not listed below, yields an empty name.
			string name = "";
			switch (prcct)
			{
				case PaymentResponseCodeCreditTypes.Credit:
					name = "PCC";
					break;
				case PaymentResponseCodeCreditTypes.Debit:
					name = "PCD";
					break;
				case PaymentResponseCodeCreditTypes.PrePaid:
					name = "PCP";
					break;
				default:
					break;
			}
			return name;
		}

		public static string GeneratePaymentCardResponseCode(string paymentReferenceNumber, string lastFourDigits, PaymentResponseCodeInfo cardInfo)
		{
			string lastFourName = lastFourDigits.PadLeft(4, '0');
			string credit = cardInfo.GetCreditTypeFactor().ToLower();
			string company = cardInfo.GetCompanyTypeFactor().ToLower();

			// Inserting from the highest index down keeps the earlier positions fixed. A
			// 34-character reference number becomes 48 characters; one shorter than 18 characters
			// makes Insert throw.
			string checkName = paymentReferenceNumber.ToLower().Insert(18, credit).Insert(12, company).Insert(8, lastFourName);
			int[] sum = new int[3];

			for (int i = 0; i < checkName.Length; i++)
			{
				int num = GetNum(checkName, i);
				// Each character adds to one of three running sums, chosen by its position.
				// Characters at even positions also add a DELTAS adjustment taken from the last
				// digit of their value.
				sum[i % 3] += num;
				if (i % 2 == 0)
					sum[i % 3] += DELTAS[num % 10];
			}
			
			int[] digits = new int[4];
			digits[0] = sum[0] % _Letters.Length;
			digits[1] = sum[1] % 10;
			digits[2] = sum[2] % _Letters.Length;			
			// Worked example: digits 0, 5 and 3 give (0 + 5 - 4 + 3) % 9 = 4, and CHECK[4] = 5, so
			// the code is "A5D5".
			digits[3] = CHECK[(digits[0] + digits[1] + DELTAS[digits[1]] + digits[2]) % CHECK.Length];

			return String.Format("{0}{1}{2}{3}", _Letters[digits[0]], digits[1], _Letters[digits[2]], digits[3]);
		}

		public static bool ValidatePaymentCardResponseCode(string paymentCardResponseCode)
		{
			// Null, empty, or any length other than four is rejected before any character is read.
			if (String.IsNullOrEmpty(paymentCardResponseCode) || paymentCardResponseCode.Length != 4)
				return false;

			int[] values = new int[4];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = GetValue(paymentCardResponseCode[i]);
				if (values[i] < 0)
					return false;
			}

			// values[1] indexes DELTAS, so values of 10 or more are rejected.
			if (values[1] >= DELTAS.Length)
				return false;
			
			int check = CHECK[(values[0] + values[1] + DELTAS[values[1]] + values[2]) % CHECK.Length];

			return values[3] == check;
		}

		public static PaymentResponseCodeInfo GetPaymentCardResponseCodeInfo(string paymentCardResponseCode, string paymentReferenceNumber, string lastFourDigits)
		{
			PaymentResponseCodeInfo rc = new PaymentResponseCodeInfo();

			// An invalid code returns the Unknown/Unknown info set by the constructor.
			if (!ValidatePaymentCardResponseCode(paymentCardResponseCode))
				return rc;

			// Set the company type.
			foreach (PaymentResponseCodeCompanyTypes c in Enum.GetValues(typeof(PaymentResponseCodeCompanyTypes)))
			{
				rc.CompanyType = c;

				// Unknown types are skipped, so at most nine pairs are generated. The first pair
				// whose code equals the input exactly, case included, is returned.
				if (!rc.IsAnyValidCompanyType()) continue;

				// Set the credit type.
				foreach (PaymentResponseCodeCreditTypes cc in Enum.GetValues(typeof(PaymentResponseCodeCreditTypes)))
				{
					rc.CreditType = cc;

					if (!rc.IsAnyValidCreditType()) continue;

					// Once we've set both the company and the credit type, we can generate a payment card response code...
					string testPaymentCardResponseCode = GeneratePaymentCardResponseCode(paymentReferenceNumber, lastFourDigits, rc);

					if (testPaymentCardResponseCode == paymentCardResponseCode)
						return rc;
				}
			}

			return rc;
		}

		public static string GetPaymentReferenceNumber(Guid saleID, int sequenceNumber)
		{
			// The "N" format gives 32 hex digits without hyphens. A sequence under 100 is padded
			// to two digits (7 becomes "07"), for 34 characters in all.
			return saleID.ToString("N") + sequenceNumber.ToString().PadLeft(2,'0');
        }

		protected static int GetNum(string checkString, int i)
		{
			int num = 0;
			char c = checkString.ToLower()[i];
			// Digits map to 0 to 9 and letters to 10 upward, so the hex digits a to f become 10 to
			// 15.
			if (c >= '0' && c <= '9')
				num = c - '0';
			else
				num = c - 'a' + 10;

			return num;
		}
		protected static int GetValue(char x)
		{
			// Digits give 0 to 9 and letters give their index in _Letters. Lowercase and other
			// characters give -1, which the validator rejects.
			int value = 0;
			if (x >= '0' && x <= '9')
				value = x - '0';
			else
				value = Array.IndexOf<char>(_Letters.ToCharArray(), x);
			return value;
		}

		#endregion
	}
}
