/*
 * Declares the enumerations the PDF library uses for plan, billing, age, smoker and form settings.
 * Several give their members character values, so each such member's underlying integer is that
 * character's code.
 */
namespace Pririvia.Eapp.Pdf
{
	public enum BaseTypeEnumeration 
	{ 
		MaleOrFemaleBasic ,
		MaleOrFemaleRider,
		MaleOrFemaleBasicAndRider ,
		MaleBasic ,
		MaleRider,
		MaleBasicAndRider ,
		FemaleBasic ,
		FemaleRider ,
		FemaleBasicAndRider 
	};
    public enum AgeCalculationRuleEnumeration 
	{ 
		AgeLast = 'L',
		AgeNear = 'N',
		All = 'A'
	};
	public enum SmokerEnumeration 
	{ 
		Undetermined,
		Smoker,
		NonSmoker 
	};
	public enum BillModeEnumeration 
	{
		/// <summary>
		/// Each value equals the number of months between payments, so 12 divided by a mode gives
		/// the payments per year: Quarterly is 3, and 12 / 3 gives 4.
		/// </summary>
		Monthly = 1,
		Quarterly = 3,
		SemiAnnual = 6,
		Annual  = 12
	};

	public enum BillFormEnumeration 
	{ 
		DirectBillByMail = '0', 
		DirectPayForDAF = '3', 
		DirectMilitaryAllotment = '6', 
		DirectBankDraft = '7', 
		DirectGovernmentAllotment = '8', 
		DirectVisaOrMasterCard = '9',
		PayForDAF = 'C', 
		MilitaryAllotment = 'F', 
		BankDraft = 'G', 
		SalarySavingsA = 'H',
		SalarySavingsB = 'Y'		
	};

	public enum RoundingRuleEnumeration 
	{ 
		High = '5', 
		Near = '1' 
	};

	public enum PlanTypeEnumeration 
	{ 
		Plan, 
		Rider, 
		Benefit 
	};
	public enum ContainsOutComeEnumeration 
	{ 
		/// <summary>
		/// NotValid sits below Low, Low below Yes, and Yes below High, so the numeric values keep
		/// that order.
		/// </summary>
		NotValid   = -2, 
		Low        = -1, 
		Yes        =  0, 
		High       =  1 
	};
	public enum PsuedoLineOfBusinessEnumeration 
	{ 
		Life = 'L', 
		Accident = 'A' , 
		Hospital = 'H', 
		Cancer = 'C' , 
		Disability = 'D',
		C21 = '2'
	};
	public enum MibTypeEnumeration 
	{ 
		UnitedStates, 
		Canada, 
		Other 
	};

	public enum FormMediaTypeEnumeration
	{
		Electronic = 'E', 
		Paper = 'P'	
	};

	public enum FormTypeEnumeration 
	{ 
		Application = 'A', 
		Questionnaire = 'Q', 
		Informational = 'I', 
		Replacement = 'R', 
		Authorization = 'Z', 
		Other = 'O', 
		Summary = 'S', 
		Survey = 'V', 
		Notes = 'N',
		ED3 = 'E',
		Message = 'M',
		Video = 'D',
		Web = 'W'
	};
}
