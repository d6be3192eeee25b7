/*
 * Bundles plan calculation settings in public fields with no behaviour of its own; each field
 * keeps its default, null or zero, until a caller sets it.
 */
using System;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for Rules.
	/// </summary>
	[Serializable()]
	public class Rules
	{
		public AgeRange					ValidAges;
		public AgeCalculationRuleEnumeration		AgeRule				;
		public double					SemiAnnualFactor	;
		public double					QuarterlyFactor		;
		public double					MonthlyFactor		;
		public char						AssembleRule		;
		public char						BenefitRule			;
		public Rounding					RoundingRule		;
		public int						OtherFormRule		;
		public int						DirectFormRule		;
		public double					CollectionFee		;
	}
}
