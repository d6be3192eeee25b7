/*
 * Collects the inputs for one lookup: the primary, spouse and child persons, state, optional form
 * ID, pseudo line of business, billing mode and form, the set of covered people and a calculation
 * date. Each of the four constructors derives the covered set from which persons were supplied.
 * They differ only in whether a form ID is given (otherwise null) and whether the calculation date
 * is given (otherwise the clock at construction). After construction, only NumberOfChildren can
 * change. The static helpers return fixed lists of value–label pairs for selection lists.
 */
using System;
using System.Collections;
using Pririvia.Utilities;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Summary description for PdfCriteria.
	/// </summary>
	[Serializable()]
	public class PdfCriteria
	{
		private IMainFramePerson		_Primary;
		private IMainFramePerson		_Spouse;
		private IMainFramePerson		_Child;
		private int						_NumberOfChildren;
		private string					_State;
		/// <summary>
		/// Kept as object, so any identifier type can be passed; the constructors without it store
		/// null.
		/// </summary>
		private	object					_FormID;
		private PsuedoLineOfBusinessEnumeration	_PsuedoLineOfBusiness;
		private BillModeEnumeration		_BillingMode;
		private BillFormEnumeration		_BillingForm;
		/// <summary>
		/// Built once in the constructor and not updated if NumberOfChildren changes later.
		/// </summary>
		private CInsureds				_Insureds;
		private DateTime				_CalculationDate;

		public PdfCriteria(IMainFramePerson primary,IMainFramePerson spouse,IMainFramePerson child,object formID,string state
							,PsuedoLineOfBusinessEnumeration plob, BillingType billType)
		{
			// Primary is always in the set, even when primary is null; for example, a spouse and
			// no child gives 1 | 2 = 3.
			int	cins = CInsureds.Primary;

			_Primary	= primary;
			_Spouse		= spouse;
			_Child		= child;

			if(spouse != null)
			{
				cins	|= CInsureds.Spouse;
			}

			if(child != null)
			{
				// A child argument counts as one child; a larger count can only be given through
				// the NumberOfChildren setter afterwards.
				_NumberOfChildren = 1;
				cins	|= CInsureds.Child;
			}

			_State					= state;
			_FormID					= formID;
			_PsuedoLineOfBusiness	= plob;
			// billType must not be null; only its form and mode are kept, not its description or
			// abbreviation.
			_BillingMode			= billType.BillingMode;
			_BillingForm			= billType.BillingForm;
			_Insureds				= new CInsureds(cins);
			// The clock is read once here, so later reads of CalculationDate return the same
			// moment.
			_CalculationDate		= DateTime.Now;
		}

		public PdfCriteria(IMainFramePerson primary,IMainFramePerson spouse,IMainFramePerson child,object formID,string state
							,PsuedoLineOfBusinessEnumeration plob, BillingType billType, DateTime calcDate)
		{
			int	cins = CInsureds.Primary;

			_Primary	= primary;
			_Spouse		= spouse;
			_Child		= child;

			if(spouse != null)
			{
				cins	|= CInsureds.Spouse;
			}

			if(child != null)
			{
				_NumberOfChildren = 1;
				cins	|= CInsureds.Child;
			}

			_State					= state;
			_FormID					= formID;
			_PsuedoLineOfBusiness	= plob;
			_BillingMode			= billType.BillingMode;
			_BillingForm			= billType.BillingForm;
			_Insureds				= new CInsureds(cins);
			_CalculationDate		= calcDate;
		}

		public PdfCriteria(IMainFramePerson primary,IMainFramePerson spouse,IMainFramePerson child,string state
			,PsuedoLineOfBusinessEnumeration plob, BillingType billType)
		{
			int	cins = CInsureds.Primary;

			_Primary	= primary;
			_Spouse		= spouse;
			_Child		= child;

			if(spouse != null)
			{
				cins	|= CInsureds.Spouse;
			}

			if(child != null)
			{
				_NumberOfChildren = 1;
				cins	|= CInsureds.Child;
			}

			_State					= state;
			_FormID					= null;
			_PsuedoLineOfBusiness	= plob;
			_BillingMode			= billType.BillingMode;
			_BillingForm			= billType.BillingForm;
			_Insureds				= new CInsureds(cins);
			_CalculationDate		= DateTime.Now;
		}
		
		public PdfCriteria(IMainFramePerson primary,IMainFramePerson spouse,IMainFramePerson child,string state
			,PsuedoLineOfBusinessEnumeration plob, BillingType billType, DateTime calcDate)
		{
			int	cins = CInsureds.Primary;

			_Primary	= primary;
			_Spouse		= spouse;
			_Child		= child;

			if(spouse != null)
			{
				cins	|= CInsureds.Spouse;
			}

			if(child != null)
			{
				_NumberOfChildren = 1;
				cins	|= CInsureds.Child;
			}

			_State					= state;
			_FormID					= null;
			_PsuedoLineOfBusiness	= plob;
			_BillingMode			= billType.BillingMode;
			_BillingForm			= billType.BillingForm;
			_Insureds				= new CInsureds(cins);
			_CalculationDate		= calcDate;
		}

		public IMainFramePerson		Primary
		{
			get { return _Primary;}
		}
		public IMainFramePerson		Spouse
		{
			get { return _Spouse;}
		}
		public IMainFramePerson		Child
		{
			get { return _Child;}
		}

		public DateTime CalculationDate
		{
			get{return _CalculationDate;}
		}
		

		public int NumberOfChildren
		{
			get { return this._NumberOfChildren; }
			set { this._NumberOfChildren = value; }
		}
		public string State
		{
			get { return _State;}
		}
		
		public object FormID
		{
			get { return _FormID;}
		}

		public PsuedoLineOfBusinessEnumeration PsuedoLineOfBusiness
		{
			get { return _PsuedoLineOfBusiness;}
		}

		public BillModeEnumeration BillingMode
		{
			get { return _BillingMode; }
		}

		public BillFormEnumeration BillingForm
		{
			get { return _BillingForm; }
		}

		public CInsureds Insureds
		{
			get { return _Insureds; }
		}

		public char LineOfBusiness
		{
			get
			{
				// Only Life maps to 'L'; Accident, Cancer, Hospital and any other value map to
				// 'A'.
				return (this.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life)
					 ? 'L' : 'A';
			}
		}

		/// <summary>
		/// One entry, bank draft, matching the only form BillingType.GetBillingTypes offers.
		/// </summary>
		public static ArrayList GetBillForms()
		{
			ArrayList billForms = new ArrayList();

			billForms.Add(new ComboData(BillFormEnumeration.BankDraft,"Bank Draft"));
			
			return billForms;
		}

		/// <summary>
		/// Four lines of business in the order shown; each ComboData pairs an enum value with its
		/// display label.
		/// </summary>
		public static ArrayList GetPsuedoLinesOfBusiness()
		{
			ArrayList linesOfBusiness = new ArrayList();

			linesOfBusiness.Add(new ComboData(PsuedoLineOfBusinessEnumeration.Life,"Life"));
			linesOfBusiness.Add(new ComboData(PsuedoLineOfBusinessEnumeration.Accident,"Accident"));
			linesOfBusiness.Add(new ComboData(PsuedoLineOfBusinessEnumeration.Cancer,"Cancer"));
			linesOfBusiness.Add(new ComboData(PsuedoLineOfBusinessEnumeration.Hospital,"Hospital"));
			
			return linesOfBusiness;
		}

		/// <summary>
		/// Three modes, in the order annual, quarterly, monthly; semi-annual is not offered.
		/// </summary>
		public static ArrayList GetBillModes()
		{
			ArrayList billModes = new ArrayList();

			billModes.Add (new ComboData(BillModeEnumeration.Annual,"Annual"));
			billModes.Add (new ComboData(BillModeEnumeration.Quarterly,"Quaterly"));
			billModes.Add (new ComboData(BillModeEnumeration.Monthly,"Monthly"));
			
			return billModes;
		}	
	}
}
