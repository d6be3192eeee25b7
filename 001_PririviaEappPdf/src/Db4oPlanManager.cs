/*
 * Stores and queries plan, form and MIB birthplace records in a db4o object file, and builds Plan
 * objects from them. Connect must run first: it applies the global db4o settings and opens _db,
 * which every query and save uses until Disconnect closes it. GetBasePlans selects plan codes for
 * the criteria's line of business and state at the calculation date. GetPlan then turns each code
 * into a Plan with rates, limits, mode rules, screen units, riders and benefits. Each save method
 * stores one object and commits, returning false after logging a failure.
 */
using System;
using System.Collections;
using System.Linq;

using com.db4o;
using com.db4o.query;

using Pririvia.Framework;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf
{
	public class Db4oPlanManager : PlanManagerBase
	{
		private ObjectContainer _db;

        // Encryption password for the .db4o file.
        private string _DB4oClient = "";
        
        // Whether to encrypt or not the data in the .db4o db file.
        private bool _Encrypt = false;
        
        /// <summary>
        /// The default file name is the environment's company code followed by ilpdf.db, so each
        /// company code gets its own database file.
        /// </summary>
        public Db4oPlanManager()
			: base(Pririvia.Framework.Environment.CompanyCode + "ilpdf.db")
		{}

		public Db4oPlanManager(string fileName)
			: base(fileName)
		{}

		public override bool Connect()
		{
			bool CanConnect = false;

			Db4o.Configure().MarkTransient("Pririvia.Framework.Delegate");
            // Depth 99 lets reads and updates reach the deeply nested state, rider and benefit
            // collections of a plan, which GetPlan walks without activating them explicitly.
            Db4o.Configure().ActivationDepth(99);
            Db4o.Configure().UpdateDepth(99);
            Db4o.Configure().Password(_DB4oClient);
			Db4o.Configure().Encrypt(_Encrypt);
			Db4o.Configure().MessageLevel(0);

			// These indexes cover the fields GetBasePlans constrains: Plob and BaseType on the
			// plan code, and State, StartDate and EndDate on its state rows. They are set before
			// OpenFile so this container uses them.
			Db4o.Configure().ObjectClass(typeof(PlanCodeData)).ObjectField("Plob").Indexed(true);
			Db4o.Configure().ObjectClass(typeof(PlanCodeData)).ObjectField("BaseType").Indexed(true);
			Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("State").Indexed(true);
			Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("StartDate").Indexed(true);
			Db4o.Configure().ObjectClass(typeof(PlanStateData)).ObjectField("EndDate").Indexed(true);
			

			_db = Db4o.OpenFile(DatabaseFile);
			if (null != _db)
				CanConnect = true;

			return CanConnect;
		}

		public override void Disconnect()
		{
			// Valid only after Connect has set _db.
			_db.Close();
		}

		public override ArrayList GetBasePlans(PdfCriteria criteria)
		{
			LogMethod("GetBasePlans() : Begin");
			ArrayList PlanCollection = new ArrayList();
			// A null criteria returns an empty list without touching the database.
			if (null != criteria)
			{
				ArrayList codeList = new ArrayList();

				Query q = _db.Query();
				q.Constrain(typeof(PlanCodeData));
				// Plob holds one character, so the enum value is cast to char and wrapped in a
				// one-character string for an exact match.
				q.Descend("Plob").Constrain(new string((char)criteria.PsuedoLineOfBusiness, 1));
				// Each Not removes one base type, so codes with base type 1, 4 or 7 are never
				// returned as base plans.
				q.Descend("BaseType").Constrain("1").Not();
				q.Descend("BaseType").Constrain("4").Not();
				q.Descend("BaseType").Constrain("7").Not();

				Query stateQuery = q.Descend("PlanStateDataCollection");
				// A state row must match criteria.State and have StartDate <= CalculationDate <=
				// EndDate. Each bound is built as Smaller-or-Equal or Greater-or-Equal, so both
				// ends are inclusive and a row ending on the calculation date still qualifies.
				stateQuery.Descend("State").Constrain(criteria.State)
                    .And(stateQuery.Descend("StartDate").Constrain(criteria.CalculationDate).Smaller().Or(stateQuery.Descend("StartDate").Constrain(criteria.CalculationDate).Equal())
                    .And(stateQuery.Descend("EndDate").Constrain(criteria.CalculationDate).Greater().Or(stateQuery.Descend("EndDate").Constrain(criteria.CalculationDate).Equal())));

				ObjectSet result = q.Execute();
				Log("Finished query.", PriorityEnumeration.Low);
				while (result.HasNext())
				{
					PlanCodeData pcd = (PlanCodeData) result.Next();
					// The trimmed code is recorded only after GetPlan returns a plan. A later row
					// with the same code is still tried when an earlier one yields null, but once
					// one succeeds, repeats are skipped.
					if (!codeList.Contains(pcd.Code.Trim()))
					{
						Plan p = GetPlan(pcd, criteria);
						if (p != null)
						{
							PlanCollection.Add(p);
							codeList.Add(pcd.Code.Trim());
						}
					}
				}
			}
			return PlanCollection;
		}

		public override PlanCodeData GetPlanCodeData(string planCode)
		{
			PlanCodeData pcd = null;
			Query q = _db.Query();
			q.Constrain(typeof(PlanCodeData));
			// Matching is exact and untrimmed, unlike the duplicate check in GetBasePlans, so any
			// padding in the stored Code must also be in planCode. When several rows match, only
			// the first is returned.
			q.Descend("Code").Constrain(planCode);

			ObjectSet result = q.Execute();
			if (result.HasNext())
			{
				pcd = (PlanCodeData) result.Next();
			}
			else	// log a message because the planCodeData should exist
				Log("Failed to find plancode [" + planCode + "].",PriorityEnumeration.Error);

			return pcd;
		}

		/// <summary>
		/// Save an instance of PlanCodeData to the db4o database.
		/// </summary>
		/// <param name="planCode">Instance of PlanCodeData that is to be saved.</param>
		/// <returns>true if save succuess, false if there was a problem.</returns>
		public bool SavePlanCode(PlanCodeData planCode)
		{
			bool success = true;
			try
			{
				// Set stores the object, or updates it if this container already holds it, and
				// Commit makes the change durable. An exception from either call is logged at
				// Medium priority and turned into false.
				_db.Set(planCode);
				_db.Commit();
			}
			catch (Exception e)
			{
				// log the message as an error.
				Log(e.Message, PriorityEnumeration.Medium);
				success = false;
			}
			return success;
		}

		public ArrayList GetMibBirthplaces()
		{
			ArrayList list = new ArrayList();
			Query q = _db.Query();
			q.Constrain(typeof(MibBirthplaceData));

			ObjectSet result = q.Execute();
			while(result.HasNext())
			{
				list.Add(result.Next());
			}
			// Sort uses the default comparer, so the order comes from how MibBirthplaceData
			// compares itself.
			list.Sort();
			return list;
		}

		/// <summary>
		/// Save an instance of MibBirthplaceData to the db4o database.
		/// </summary>
		/// <param name="birthPlace">Instance of MibBirthplaceData that is to be saved.</param>
		/// <returns>true if save succuess, false if there was a problem.</returns>
		public bool SaveMibBirthplaceData(MibBirthplaceData birthPlace)
		{
			bool success = true;
			try
			{
				_db.Set(birthPlace);
				_db.Commit();
			}
			catch(Exception e)
			{
				// log the message as an error.
				Log(e.Message, PriorityEnumeration.Medium);
				success = false;
			}
			return success;
		}

		public ArrayList GetAllActiveForms(DateTime appDate)
		{
			ArrayList formList = new ArrayList();
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
			Query sq = q.Descend("FormStateDataCollection");
			// Any state qualifies, and both bounds are strict, so a form whose StartDate or
			// EndDate equals appDate is left out.
			sq.Descend("StartDate").Constrain(appDate).Smaller().And(sq.Descend("EndDate").Constrain(appDate).Greater());
			
			ObjectSet result = q.Execute();
			while (result.HasNext())
			{
				formList.Add(result.Next());
			}
			return formList;
		}
		public ArrayList GetForms(string state, FormTypeEnumeration formType, DateTime appDate)
		{
			ArrayList formList = new ArrayList();
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
			Query sq = q.Descend("FormStateDataCollection");
			// State, the strict date window and Type must all hold; a form starting or ending on
			// appDate is excluded.
			sq.Descend("State").Constrain(state).And(sq.Descend("StartDate").Constrain(appDate).Smaller().And(sq.Descend("EndDate").Constrain(appDate).Greater()));
			q.Descend("Type").Constrain(formType);
			
			ObjectSet result = q.Execute();
			while (result.HasNext())
			{
				formList.Add(result.Next());
			}
			return formList;
		}
		
		public ArrayList GetForms(string state, DateTime appDate)
		{
			ArrayList formList = new ArrayList();
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
            Query sq = q.Descend("FormStateDataCollection");
			// Here the start bound is inclusive and the end strict: a form starting on appDate is
			// returned, while one ending on appDate is not.
			sq.Descend("State").Constrain(state).And(sq.Descend("StartDate").Constrain(appDate).Smaller().Or(sq.Descend("StartDate").Constrain(appDate).Equal()).And(sq.Descend("EndDate").Constrain(appDate).Greater()));
			
			ObjectSet result = q.Execute();
			while (result.HasNext())
			{
				formList.Add(result.Next());
			}
			return formList;
		}
		public FormInformationData GetForm(string className)
		{
			FormInformationData fid = null;
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
			q.Descend("ClassName").Constrain(className);

			ObjectSet result = q.Execute();
			// The first form with this exact ClassName is returned; when none is found, an error
			// is logged and null returned.
			if (result.HasNext())
			{
				fid = (FormInformationData) result.Next();
			}
			else
				Log("Failed to find form [" + className + "].",PriorityEnumeration.Error);

			return fid;
		}
		public FormInformationData GetFormVariation(string groupId, string state, DateTime appDate)
		{
			FormInformationData fid = null;
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
			Query sq = q.Descend("FormStateDataCollection");
			sq.Descend("State").Constrain(state).And(sq.Descend("StartDate").Constrain(appDate).Smaller().And(sq.Descend("EndDate").Constrain(appDate).Greater()));
			// Uses the same strict window as GetForms and returns the first match for this group
			// and state.
			q.Descend("GroupId").Constrain(groupId);
		
			ObjectSet result = q.Execute();
			if (result.HasNext())
			{
				fid = (FormInformationData) result.Next();
			}
			else
				Log("Failed to find form [" + groupId + "] for state [" + state + "].",PriorityEnumeration.Error);
			return fid;
		}
		public FormInformationData GetFormVariation(string groupId, string state, string criteria, DateTime appDate)
		{
			FormInformationData fid = null;
			Query q = _db.Query();
			q.Constrain(typeof(FormInformationData));
			Query sq = q.Descend("FormStateDataCollection");
			sq.Descend("State").Constrain(state).And(sq.Descend("StartDate").Constrain(appDate).Smaller().And(sq.Descend("EndDate").Constrain(appDate).Greater()));
			q.Descend("GroupId").Constrain(groupId);
			// AdditionalCriteria must also match exactly, though the failure message names only
			// the group and state.
			q.Descend("AdditionalCriteria").Constrain(criteria);
		
			ObjectSet result = q.Execute();
			if (result.HasNext())
			{
				fid = (FormInformationData) result.Next();
			}
			else
				Log("Failed to find form [" + groupId + "] for state [" + state + "].",PriorityEnumeration.Error);
			return fid;
		}

		public bool SaveForm(FormInformationData form)
		{
			bool success = true;
			try
			{
				_db.Set(form);
				_db.Commit();
			}
			catch(Exception e)
			{
				// log the message as an error.
				Log(e.Message, PriorityEnumeration.Medium);
				success = false;
			}
			return success;
		}

		public Plan GetPlan(PlanCodeData data, PdfCriteria criteria)
		{
			LogMethod("GetPlan(" + data.Code + ") : Begin");
			Plan p = new Plan();
			Log("Created an empty plan object.", PriorityEnumeration.Low);
			AgeRange range;
			CInsureds insureds = new CInsureds(data.Insureds);
			PlanStateData psd = null;
			Log("Finished Additional setup.", PriorityEnumeration.Low);

			// A plan is built only when the primary's sex and smoker class and the insured set
			// match this plan code, and GetPlanStateData then returns a row. Otherwise null is
			// returned, and GetBasePlans skips the code.
			if (criteria.Primary.Sex.Equals(data.Sex)
				&& insureds.Equals(criteria.Insureds)
				&& criteria.Primary.Smoker.Equals(data.SmokerPlan))
			{
				psd = data.GetPlanStateData(criteria);
			}
			Log("Finished getting plan state data.", PriorityEnumeration.Low);
			if(null != psd)
			{				
				Log("Plan is available.", PriorityEnumeration.Low);
				p.AgeRule = psd.AgeCalculationRule;
				p.IssueRange = psd.IssueRange;
				p.AllowedInsureds = new CInsureds(data.Insureds);
				p.Description = data.Description;
				p.Id = data.Code;
				p.GroupId = data.GroupId;
			    p.Smoker = (SmokerEnumeration) data.SmokerPlan;
				// Cash value is flagged only when CashValueUse is exactly "1".
				p.HasCashValue = data.CashValueUse == "1" ? true : false;

				Log("Checkpoint 1.", PriorityEnumeration.Low);
				// Vpu is computed before the limits because the min and max limits are derived
				// from it.
				p.Vpu = data.GetVpu(criteria, p.AgeRule);
				Log("Checkpoint 2.", PriorityEnumeration.Low);
				LimitData limitData = data.GetLimitData(criteria, p.AgeRule);
				Log("Checkpoint 2.1.", PriorityEnumeration.Low);
				if (null != limitData)
					p.Limits = new LimitRange(limitData.GetMinLimit(p.Vpu), limitData.MinLimitUse, limitData.GetMaxLimit(p.Vpu), limitData.MaxLimitUse);
				PremiumLimitData premiumLimitData = data.GetPremiumLimitData(criteria, p.AgeRule);
				Log("Checkpoint 2.2.", PriorityEnumeration.Low);
				if (null != premiumLimitData)
					p.PremiumLimits = new LimitRange(premiumLimitData.MinLimit, premiumLimitData.MaxLimit);
				// Life plans carry a single rate; any other line of business gets a collection of
				// health rates instead.
				if (criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life)
					p.Rate = data.GetLifeRate(criteria, p.AgeRule);
				else
					p.HealthRateCollection = data.GetHealthRates(criteria, p.AgeRule);
				Log("Checkpoint 3.", PriorityEnumeration.Low);
				p.AllowedSex = new CSex((CSex.Types)data.Sex);
				p.ShortName = data.ShortName;
				p.ScreenName = data.ScreenName;
				p.PolicyFee = data.GetPolicyFee(criteria, p.AgeRule);
				p.CalculationRules = new Rules();
				Log("Checkpoint 4.", PriorityEnumeration.Low);
				ModeCalculationData mode = data.GetModeCalculationData(criteria, p.AgeRule);
				// Missing mode data or an empty AssembleRule aborts the whole plan with an
				// exception naming the age and plan code, instead of returning null.
				if (null == mode || string.IsNullOrEmpty(mode.AssembleRule))
                {
                    throw new Exception("Failed to get mode calculation data. age: " + criteria.Primary.Age.ToString() + " plancode :" + data.Code);
                }
                p.CalculationRules.AgeRule = p.AgeRule;
				// Each rule is the first character of its mode string; RoundingRule's character is
				// cast to the enum by its char code.
				p.CalculationRules.AssembleRule = mode.AssembleRule[0];
				p.CalculationRules.BenefitRule = mode.BenefitRule[0];
				p.CalculationRules.CollectionFee = (double) mode.CollectionFee;
				p.CalculationRules.DirectFormRule = mode.DirectFormRule[0];
				p.CalculationRules.MonthlyFactor = (double) mode.MonthlyFactor;
				p.CalculationRules.OtherFormRule = mode.OtherFormRule[0];
				p.CalculationRules.QuarterlyFactor = (double) mode.QuarterlyFactor;
				p.CalculationRules.RoundingRule = new Rounding((RoundingRuleEnumeration)mode.RoundingRule[0]);
				p.CalculationRules.SemiAnnualFactor = (double) mode.SemiannualFactor;
				p.CalculationRules.ValidAges = new AgeRange(mode.AgeLow,mode.AgeHigh,p.AgeRule);
				p.CollectionFee = p.CalculationRules.CollectionFee;
				// SetModeFactor receives the completed rules, so it runs only after every factor
				// and fee above has been copied in.
				p.SetModeFactor(criteria, p.CalculationRules);
				p.SetInsuredsCovered(criteria);
				p.SetNumberOfChildren(criteria.NumberOfChildren);
				Log("Number of riders: " + data.RiderDataCollection.Count.ToString(), PriorityEnumeration.Low);
				foreach(ScreenUnitData sud in data.ScreenUnitCollection)
				{
					range = new AgeRange(sud.AgeLow,sud.AgeHigh,p.AgeRule, criteria.CalculationDate);
					// Only screen units whose age band contains the primary's date of birth at the
					// calculation date are added, keyed by description.
					if (range.Contains(criteria.Primary.Dob) == ContainsOutComeEnumeration.Yes)
					{
						p.ScreenUnitCollection.Add(sud.Description,sud.Units);
					}
				}
				Log("Finished loading screen units.", PriorityEnumeration.Low);
                // This 0 to 99 range serves only to compute ages under the plan's age rule at the
                // calculation date; the rider and benefit loops below compare those ages with each
                // band.
                range = new AgeRange(0,99,p.AgeRule, criteria.CalculationDate);
				int age = range.GetAge(criteria.Primary.Dob);
				int childAge;
				// With no child, childAge is 99, so the child test below passes only for inherent
				// riders whose band reaches 99.
				if (criteria.Child == null) childAge = 99;
                else
                    childAge = range.GetAge(criteria.Child.Dob);
				foreach(RiderData rd in data.InherentRiderDataCollection)
				{
					// Inherent riders qualify on either the primary's or the child's age. For
					// example, a band of 0 to 17 with a primary aged 40 and a child aged 5 still
					// adds the rider. A null rider is skipped.
					if ((rd.AgeLow <= age && age <= rd.AgeHigh)||(rd.AgeLow <= childAge && childAge <= rd.AgeHigh))
					{
						Rider r = GetRider(rd.Code, criteria, p.CalculationRules);
						if(null != r)
							p.InherentRiderCollection.Add(r);
					}
				}
				Log("Finished loading inherent riders.", PriorityEnumeration.Low);
				foreach(RiderData rd in data.RiderDataCollection)
				{
					// Optional riders test only the primary's age.
					if (rd.AgeLow <= age && age <= rd.AgeHigh)
					{
						Rider r = GetRider(rd.Code, criteria, p.CalculationRules);
						if(null != r)
							p.RiderCollection.Add(r);
					}
				}
				Log("Finished loading riders.", PriorityEnumeration.Low);
				foreach(SupplementalBenefitData sbd in data.InherentBenefitDataCollection)
				{
					// Inherent benefits check age only, with no effective-date test.
					if (sbd.AgeLow <= age && age <= sbd.AgeHigh)
					{
						Benefit benefit = GetBenefit(sbd, criteria, p.CalculationRules);
						if (null != benefit)
							p.InherentBenefitCollection.Add(benefit);
					}
				}
				Log("Finished loading inherent benefits.", PriorityEnumeration.Low);
				foreach(SupplementalBenefitData sbd in data.SupplementalBenefitDataCollection)
				{
					// Supplemental benefits must also be in effect, with EffectiveDate <=
					// CalculationDate <= LastEffectiveDate inclusive, before their age band is
					// checked.
					if (criteria.CalculationDate >= sbd.EffectiveDate && criteria.CalculationDate <= sbd.LastEffectiveDate)
					{
						if (sbd.AgeLow <= age && age <= sbd.AgeHigh)
						{
							Benefit benefit = GetBenefit(sbd, criteria, p.CalculationRules);
							if (null != benefit)
								p.BenefitCollection.Add(benefit);
						}
					}
				}
				Log("Finished loading benefits.", PriorityEnumeration.Low);
			}
			else
				p = null;
			LogMethod("GetPlan() : End");
			return p;
		}
	}
}
