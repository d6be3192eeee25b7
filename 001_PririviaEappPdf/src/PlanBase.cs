using System;
using System.Collections;
using System.Collections.Generic;
using Pririvia.Framework;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Priced plan for one applicant's criteria. SetModeFactor can only clear CollectionFee, never
	/// set it, so callers must assign CollectionFee before calling it. Premium, Face and Units are
	/// linked: setting Premium or Face recomputes Units.
	/// </summary>
	[Serializable]
	public class PlanBase : PririviaBase, IPlan
	{
		/// <summary>
		/// This has no initializer and stays null until it is assigned. The builders assign it only
		/// for non-life lines, so life plans keep null here.
		/// </summary>
		ArrayList _HealthRateCollection;

		CInsureds _AllowedInsureds = new CInsureds(CInsureds.None);
		CSex _AllowedSex = new CSex(CSex.Types.Regardless);
		double _CollectionFee = 0.0;
		Rules _CalculationRules = new Rules();
		string _Description = "";
		string _Id = "";		
		CInsureds _InsuredsCovered = new CInsureds(CInsureds.None);
		AgeRange _IssueRange = new AgeRange(0, 0, AgeCalculationRuleEnumeration.AgeLast);
		LimitRange _Limits = new LimitRange(0, 0);
		LimitRange _PremiumLimits = new LimitRange(0, 1000000);
		ModeFactor _Mode = new ModeFactor();
		int _NumberOfChildren = 0;
		CPremium _Premium = new CPremium(0, 0);
		double _PolicyFee = 0;
		double _Rate = 0;	
		string _ShortName = "";
		string _ScreenName = "";
		double _Units = 0;
		double _Vpu = 0;
		SortedList _ScreenUnitCollection = new SortedList();
		string _GroupId = "";
		SmokerEnumeration _Smoker = SmokerEnumeration.Undetermined;

		/// <summary>
		/// When true, the Premium setter stores the value without recomputing Units.
		/// </summary>
		protected bool IsUpdating = false;

		public PlanBase()
		{
		}

		

		#region Virtual Methods
		/// <summary>
		/// Set the modal factors for this object based on the <see cref="PdfCriteria"/> and the <see cref="Rules"/>.
		/// </summary>
		/// <param name="criteria">The calculation criteria.</param>
		/// <param name="rules">The calculation rules.</param>
		public virtual void SetModeFactor(PdfCriteria criteria, Rules rules)
		{
			ModeFactor mf = new ModeFactor();

			string numbers = "0123456789";
			// The billing form enum value is read as a single character. A digit character marks a
			// conventional form.
			string form = new String((char) criteria.BillingForm, 1);

			bool isConventional = form.IndexOfAny(numbers.ToCharArray()) >= 0;

			// Modal premium is the annual amount times MultiplyFactor divided by DivideFactor, the
			// inverse of the Premium setter. Annual leaves the factors at their defaults.
			switch (criteria.BillingMode)
			{
				case BillModeEnumeration.Annual:
					break;

				case BillModeEnumeration.Monthly:
					if (isConventional)
						mf.MultiplyFactor = rules.MonthlyFactor;
					else
						mf.DivideFactor = 12;
					break;

				case BillModeEnumeration.Quarterly:
					if (isConventional)
						mf.MultiplyFactor = rules.QuarterlyFactor;
					else
						mf.MultiplyFactor = 0.25;
					break;

				case BillModeEnumeration.SemiAnnual:
					if (isConventional)
						mf.MultiplyFactor = rules.SemiAnnualFactor;
					else
						mf.MultiplyFactor = 0.5;
					break;
				default:
					break;
			}

			// Apply Rules
			switch(rules.AssembleRule)
			{
			// '1' is the only supported assemble rule. Any other value logs and throws.
			case '1':	// Multiple rules, normal calculations

				// Collection Fee
				if (isConventional)
				{
					// No collection fee unless Bank Draw & ( Monthly or Quarterly or SemiAnnual ) on a form 5 to 9
					if (!(criteria.BillingForm == BillFormEnumeration.BankDraft && criteria.BillingMode != BillModeEnumeration.Annual) || 
						form.IndexOfAny("56789".ToCharArray()) < 0)
					{
						CollectionFee = 0.0;
					}
					switch(rules.DirectFormRule)
					{
						case '0':
							break;

						// Monthly is priced as a third of the quarterly factor. With a quarterly
						// factor of 0.26, monthly is 0.26 / 3 ≈ 0.0867 of annual.
						case '1':
							if (criteria.BillingMode == BillModeEnumeration.Monthly)
							{
								mf.MultiplyFactor = rules.QuarterlyFactor;
								mf.DivideFactor = 3.0;
							}
							break;

						default:
							throw new Exception("Direct Form Rule not supported.");
					}
				}
				else
				{
					// On non-conventional forms, annual billing always drops the collection fee,
					// whatever the rule.
					if (criteria.BillingMode == BillModeEnumeration.Annual)
					{
						CollectionFee = 0.0;
					}
					switch(rules.OtherFormRule)
					{
						case '1':
							break;

						// This resets DivideFactor to 1, replacing the monthly divide-by-12 set
						// above, so monthly becomes annual × 0.0834.
						case '2':
							switch (criteria.BillingMode)
							{
								case BillModeEnumeration.Monthly:
									mf.MultiplyFactor = 8.34/100;
									mf.DivideFactor = 1;
									break;

								case BillModeEnumeration.Quarterly:
									mf.MultiplyFactor = 0.25;
									mf.DivideFactor = 1;
									break;

								case BillModeEnumeration.SemiAnnual:
									mf.MultiplyFactor = 0.5;
									mf.DivideFactor = 1;
									break;

								case BillModeEnumeration.Annual:
									break;
							}
							break;

						// Only monthly changes here. Other modes keep the factors from the first
						// switch.
						case '3':
							if (criteria.BillingMode == BillModeEnumeration.Monthly)
							{
								mf.MultiplyFactor = 0.0858;
								mf.DivideFactor = 1;
							}
							break;

						// The fee survives only for a monthly bank draft.
						case '4':
							if (criteria.BillingMode != BillModeEnumeration.Monthly || criteria.BillingForm != BillFormEnumeration.BankDraft)
							{
								CollectionFee = 0;
							}
							break;

						case '5':
							break;

						default:							
							Log("Direct Form  Rule [" + rules.DirectFormRule.ToString() + "] not supported.", Framework.Logging.PriorityEnumeration.Fatal);
							throw new Exception("Direct Form Rule not supported.");
					}
				}
				break;
			default:
				Log("Assemble Rule [" + rules.AssembleRule.ToString() + "] not supported.", Framework.Logging.PriorityEnumeration.Fatal);
				throw new Exception("Assemble Rule not supported.");
			}

			// Mode is replaced only after every rule passes, so an unsupported rule leaves the
			// previous Mode in place. CollectionFee may already have been cleared by then.
			this._Mode = mf;
		}

		/// <summary>
		/// Set who is covered by this object based on the insureds allowed by this object and the insureds in the criteria.
		/// </summary>
		/// <param name="criteria"></param>
		public virtual void SetInsuredsCovered(PdfCriteria criteria)
		{
			CInsureds insureds = new CInsureds(CInsureds.None);

			// Bitwise intersection: only insureds both requested and allowed are covered. If
			// either side is None, nothing is covered.
			insureds = criteria.Insureds & this._AllowedInsureds;

			this._InsuredsCovered = insureds;
		}
		#endregion
		#region Events
		[Pririvia.Framework.Delegate]
		public event EventHandler CalculationChanged;

		protected void OnCalculationChanged(EventArgs e)
		{
			if (CalculationChanged != null)
				CalculationChanged(this, e);
		}
		#endregion
		#region Methods

		/// <summary>
		/// This stores the count without passing Units back through the virtual Units setter,
		/// unlike the NumberOfChildren property.
		/// </summary>
		public void SetNumberOfChildren(int count) { this._NumberOfChildren = count; }
		#endregion
		#region Properties
		public int NumberOfChildren
		{
			get { return this._NumberOfChildren; }
			// This re-assigns Units to itself so that an overriding Units setter can recompute
			// with the new child count.
			set { this._NumberOfChildren = value; this.Units = _Units; }
		}

		public double UnitRate
		{
			// Rate × Units, rounded to cents by the plan's rounding rule. For example, rate 1.235
			// and 10 units give 12.35.
			get { return this.CalculationRules.RoundingRule.Round(this.Rate * this.Units, 2); }
		}

		/// <summary>
		/// <see cref="Rules"/>
		/// </summary>
		public Rules CalculationRules
		{
			get { return this._CalculationRules; }
			set { this._CalculationRules = value; }
		}

		public CInsureds InsuredsCovered
		{
			get { return this._InsuredsCovered; }
		}

		public double PolicyFee
		{
			get	{	return _PolicyFee; }
			set	{	_PolicyFee = value;	}
		}

		/// <summary>
		/// The collection fee will be based on <b>Mode</b> and the form of payment.
		/// </summary>
		public double CollectionFee
		{
			get	{	return _CollectionFee; }
			set	{	_CollectionFee = value;	}
		}

		/// <summary>
		/// The mode factors for the criteria being used.
		/// </summary>
		public ModeFactor Mode
		{
			get { return this._Mode; }
		}
		
		/// <summary>
		/// The premium amount based on the criteria being used.
		/// </summary>
		public CPremium Premium
		{
			get { return this._Premium; }
			set 
			{
				this._Premium = value;

				// Undoes the modal calculation to get units: ((modal − collection fee) ×
				// DivideFactor / MultiplyFactor − policy fee) / Rate. For example, (30.50 − 0.50)
				// × 1 / 0.25 = 120; 120 − 20 = 100; 100 / 5 = 20 units. Rate and MultiplyFactor
				// must be non-zero for a finite result.
				if (value != null && !IsUpdating)
				{
					double modal = value.Modal;

					modal = modal - this.CollectionFee;
					modal = modal * this.Mode.DivideFactor;
					modal = modal / this.Mode.MultiplyFactor;
					modal = modal - this.PolicyFee;
					modal = modal / this.Rate;

					this.Units = modal;
				}
			}
		}

		/// <summary>
		/// Face amount of the plan.
		/// </summary>
		public double Face
		{
			get { return this._Vpu * this._Units; }
			// Vpu must be non-zero. Otherwise Units becomes infinite or NaN.
			set	{ this.Units = value / this._Vpu; }
		}

		/// <summary>
		/// Number of units based on the criteria being used.
		/// </summary>
		public virtual double Units
		{
			get { return this._Units; }
			set { this._Units = value; }
		}

		

		/// <summary>
		/// An id that identifies this object.
		/// </summary>
		public string Id
		{
			get { return this._Id; }
			set { this._Id = value; }
		}

		/// <summary>
		/// A brief description of this object.
		/// </summary>
		public string Description
		{
			get	{ return this._Description; }
			set	{ this._Description = value; }
		}

		/// <summary>
		/// Value returned by installing one unit of this object.
		/// </summary>
		public double Vpu
		{
			get	{ return this._Vpu; }
			set	{ this._Vpu = value; }
		}

		/// <summary>
		/// A brief description identifying this object.
		/// </summary>
		public string ShortName
		{
			get	{ return this._ShortName; }
			set	{ this._ShortName = value; }
		}

		/// <summary>
		/// A brief description identifying this object on the screen.
		/// </summary>
		public string ScreenName
		{
			get	{ return this._ScreenName; }
			set	{ this._ScreenName = value; }
		}

		/// <summary>
		/// Range of ages that applies to this object.
		/// </summary>
		public AgeRange IssueRange
		{
			get	{ return this._IssueRange; }
			set	{ this._IssueRange = value; }
		}

		/// <summary>
		/// Get or set the rate.
		/// </summary>
		public virtual double Rate
		{
			get	{ return this._Rate; }
			set	{ this._Rate = value; }
		}

		public LimitRange Limits
		{
			get { return _Limits; }
			set { _Limits = value; }
		}

		/// <summary>
		/// Insureds allowed for this object.
		/// </summary>
		public CInsureds AllowedInsureds
		{
			get	{ return this._AllowedInsureds; }
			set	{ this._AllowedInsureds = value; }
		}

		/// <summary>
		/// Sex allowed for this object.
		/// </summary>
		public CSex AllowedSex
		{
			get	{ return this._AllowedSex; }
			set	{ this._AllowedSex = value; }
		}
		#endregion

		public LimitRange PremiumLimits
		{
			get	{ return this._PremiumLimits; }
			set	{ this._PremiumLimits = value; }
		}
		
		public virtual string GroupId
		{
			get { return this._GroupId; }
			set { this._GroupId = value; }
		}
		
		public SmokerEnumeration Smoker
		{
			get { return this._Smoker; }
			set { this._Smoker = value; }
		}

		public SortedList ScreenUnitCollection
		{
			get { return this._ScreenUnitCollection; }
			set { this._ScreenUnitCollection = value; }
		}
		
		public ArrayList HealthRateCollection
		{
			get { return this._HealthRateCollection; }
			set { this._HealthRateCollection = value; }
		}
	}
}
