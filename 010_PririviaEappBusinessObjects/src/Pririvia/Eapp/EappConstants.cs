/*
 * Shared string keys name the people on an application (insureds, spouse, children, payor, owners,
 * agent), coverage riders and personal fields. Further keys name RAE calls, and two constants give
 * the maximum ADB amount and disclaimer texts. PreSignedURL and StatusChecker match the names that
 * EappCommunityVar.GetUriForRAE compares against, so renaming either value changes which URI that
 * method returns.
 */
using System.Windows.Forms;


namespace Pririvia.Eapp
{
    /// <summary>
    /// Every member is a const, so its value is copied into each calling assembly at build time; a
    /// changed value only takes effect in callers after they are rebuilt.
    /// </summary>
    public class EappConstants
    {
        /// <summary>
        /// The numbered families stop at fixed counts: six insureds, one spouse, nine children and
        /// two owners. Code that builds a key from a number cannot go beyond these without a new
        /// constant.
        /// </summary>
        public const string Insured1 = "Insured1";
        public const string Insured2 = "Insured2";
        public const string Insured3 = "Insured3";
        public const string Insured4 = "Insured4";
        public const string Insured5 = "Insured5";
        public const string Insured6 = "Insured6";
        public const string Spouse1 = "Spouse1";
        public const string Child1 = "Child1";
        public const string Child2 = "Child2";
        public const string Child3 = "Child3";
        public const string Child4 = "Child4";
        public const string Child5 = "Child5";
        public const string Child6 = "Child6";
        public const string Child7 = "Child7";
        public const string Child8 = "Child8";
        public const string Child9 = "Child9";
        public const string Payor1 = "Payor1";
        public const string PayorAddress = "PayorAddress";
        public const string Applicant = "Applicant";
        public const string Owner1 = "Owner1";
        public const string OwnerAddress = "OwnerAddress";
        public const string Owner2 = "Owner2";
        public const string Owner2Address = "Owner2Address";
        public const string Money = "Money";
        public const string Agent = "Agent";

        // financial info
        public const string BillType = "BillType";

        // Riders info
        public const string Life1Coverage = "Life1Coverage";
        /// <summary>
        /// These keys pair Life1 with the spouse and each of the nine child slots, one key per
        /// person covered by the first life rider.
        /// </summary>
        public const string Life1SpouseCoverage = "Life1SpouseCoverage";
        public const string Life1Child1Coverage = "Life1Child1Coverage";
        public const string Life1Child2Coverage = "Life1Child2Coverage";
        public const string Life1Child3Coverage = "Life1Child3Coverage";
        public const string Life1Child4Coverage = "Life1Child4Coverage";
        public const string Life1Child5Coverage = "Life1Child5Coverage";
        public const string Life1Child6Coverage = "Life1Child6Coverage";
        public const string Life1Child7Coverage = "Life1Child7Coverage";
        public const string Life1Child8Coverage = "Life1Child8Coverage";
        public const string Life1Child9Coverage = "Life1Child9Coverage";
        public const string Accident1Coverage = "Accident1Coverage";
        public const string Hospital1Coverage = "Hospital1Coverage";
        public const string Cancer1Coverage = "Cancer1Coverage";
        public const string Cancer2Coverage = "Cancer2Coverage";
        public const string CriticalIllness1Coverage = "CriticalIllness1Coverage";

        // Personal info
        public const string Dob = "DOB";
        /// <summary>
        /// Dob's value is upper case "DOB", unlike its member name; anything keyed by string must
        /// use the value.
        /// </summary>
        public const string Sex = "Sex";
        public const string Smoker = "Smoker";

        //RAE
        public const string EnveloperCreator = "EnveloperCreator";
        /// <summary>
        /// These values must stay equal to the literals tested in GetUriForRAE; any other string
        /// makes that method return an empty URI.
        /// </summary>
        public const string PreSignedURL = "PreSignedURL";
        public const string StatusChecker = "StatusChecker";

        /// <summary>
        /// A double holding 200000; the disclaimer texts do not read this value.
        /// </summary>
        public const double NIL_ADB_MAX = 200000;


        /// <summary>
        /// The dollar figure and the NY limit of five times the life face amount are literal text,
        /// so changing NIL_ADB_MAX leaves this message unchanged.
        /// </summary>
        public const string NIL_ADB_DISCLAIMER = "* The maximum amount of accidental death coverage to insure any one person is $300,000 inclusive of any/all EVRITOR individual policies and/or coverage insuring that person.\n   However, NY regulation limits the amount of ADB to 5 times the life face amount.";

        /// <summary>
        /// Also a fixed literal, with no link to NIL_ADB_MAX.
        /// </summary>
        public const string PRIRIVIA_ADB_DISCLAIMER = "* The maximum amount of accidental death coverage available to insure any one person is $300,000, inclusive of any and all Northgate Mutual individual policies and/or coverage insuring that person.";
    }

}
