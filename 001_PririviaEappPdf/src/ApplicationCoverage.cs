/*
 * Holds one insurance application's chosen coverage (a base plan, its riders and benefits, and the
 * premium worked out from them) and exposes it as the fields of a mainframe application record.
 * Base plans are read lazily from a plan database, filtered by the PdfCriteria given to the
 * constructor. AddPlan and RemovePlan keep BasePlan, Riders, Benefits and LoadedPlans in step,
 * then call Calculate, which rebuilds TotalPremium and raises Calculated. Plan CalculationChanged
 * events also lead into Calculate. Load and LoadCoverageForC21 rebuild the selection from a
 * CoverageData snapshot, GetCoverageData produces one, and LoadedPlans supplies the keys that tie
 * plans back to that snapshot.
 */
using System;
using System.Collections;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Business;
using System.Collections.Generic;

namespace Pririvia.Eapp.Pdf {

	/// <summary>
	/// Serializable so that Clone can deep-copy it through a binary round trip, which means every
	/// field's type must be serializable as well.
	/// </summary>
	[Serializable]
	public class ApplicationCoverage : PririviaBase, IMainFrameApplication, ICloneable {

		/// <summary>
		/// Search criteria and applicant data, set only by the constructor; most Mf members
		/// dereference it without a null check.
		/// </summary>
		private PdfCriteria _criteria;
		private PririviaAgent _agent;
		/// <summary>
		/// Cached result of the plan database query; it stays null until a query succeeds.
		/// </summary>
		private ArrayList _AvailableBasePlans;
		private double _agentPolicyFee;
		private string _Citizen;
		private string _ObjectID;

		private int _DispositionCode = 100;
		private string _Disclosure = "N";
		private string _MQClean = "C";
		/// <summary>
		/// The selected base plan, where null means nothing is selected; giving a Plan to AddPlan
		/// empties the other collections before setting it.
		/// </summary>
		public Plan BasePlan = null;
		public List<IPlan> Riders = new List<IPlan>();
		/// <summary>
		/// Keyed by plan Id, with BenefitCoverage wrappers as values; each wrapper merges a benefit
		/// with the same-Id benefits of the selected riders.
		/// </summary>
		public SortedList<string, IPlan> Benefits = new SortedList<string, IPlan>();
		/// <summary>
		/// Maps a load key (from CoverageData or a plan's ShortName) to a plan object.
		/// GetCoverageData searches it by value to recover each plan's key, and HookupEvents and
		/// UnHookEvents reach only the plans listed here.
		/// </summary>
		public SortedList LoadedPlans = new SortedList();
		/// <summary>
		/// Extra amount added into TotalCWA, but only when the modal premium is nonzero.
		/// </summary>
		public double PremiumBuffer = 0;
		public CPremium TotalPremium = null; 
		/// <summary>
		/// Stored APL flag; reading MfApl can overwrite it with 'N'.
		/// </summary>
		private char _apl = 'N';

		// ****************** Events BEGIN **************************

		[Pririvia.Framework.Delegate]
		public event EventHandler Calculated;

		[Pririvia.Framework.Delegate]
		public event EventHandler BasePlanChanged;

		// ****************** Events END **************************


		public string ObjectID {
			// The first read with a null or empty id assigns a new GUID string; later reads return
			// that same value until it is set again.
			get {
				// Temporary id to track plan object types
				if (_ObjectID == null || _ObjectID == "") {
					_ObjectID = System.Guid.NewGuid().ToString();
				}

				return _ObjectID;
			}
			set { _ObjectID = value; }
		}


		public double AgentPolicyFee {
			get {
				return _agentPolicyFee;
			}
			// The assigned value is not stored: any assignment recomputes the fee from the base
			// plan's GroupId, and with no base plan the switch sees "QQ" and falls to the default
			// of 0. For example, an H34 base plan in KY first gets 10 and then 6, while a C10 plan
			// in KY stays at 10.
			set {
				String BasePlanGroupId = (BasePlan == null) ? "QQ" : BasePlan.GroupId;

				switch (BasePlanGroupId) {
					case "A71":
					case "CNM":
					case "C20":
					case "C21":
					case "CNP":
					case "CI":
						_agentPolicyFee = 5;
						break;
					case "C10":
					case "H34":
						_agentPolicyFee = 10;
						String state = this.Criteria.State;
						if(BasePlanGroupId == "H34" && (state == "CT" || state == "KY" || state == "MS")) _agentPolicyFee = 6;
						break;
					default:
						_agentPolicyFee = 0;
						break;
				}
			}
		}


		public ArrayList AvailableBasePlans {
			// Loaded once, on first read. It opens the database file named by the PDF DBFile
			// setting (defaulting to the company code plus "ilpdf.db"), queries base plans for the
			// criteria and disconnects. With null criteria or a failed connect nothing is cached
			// and null is returned, so the next read tries again.
			get {
				if (_AvailableBasePlans == null) {
					String file = RequestSetting("Internal", "PDF", "DBFile", Pririvia.Framework.Environment.CompanyCode + "ilpdf.db");
					
					if (_criteria != null) {
						Db4oPlanManager pm = new Db4oPlanManager(file);
						// Routes the manager's log events through this object during the query;
						// the handler is removed afterwards whether or not the connect succeeded.
						HookUpHandler(pm);
						
						if (pm.Connect()) {
							Log("Getting base plans ...", Pririvia.Framework.Logging.PriorityEnumeration.Finest);
							_AvailableBasePlans = pm.GetBasePlans(_criteria);
							pm.Disconnect();
						}
					
						UnhookHandler(pm);
					}
				}
				return _AvailableBasePlans;
			}
			set {
				_AvailableBasePlans = value;
			}
		}


		public string Disclosure {
			get { return _Disclosure; }
			set { _Disclosure = value; }
		}

		public string Citizen {
			get { return _Citizen; }
			set { _Citizen = value; }
		}

		public string MQClean {
			get { return _MQClean; }
			set { _MQClean = value; }
		}


		public char PsuedoLineOfBusiness {
			get {
				// Casts the criteria's enum to char, so the enum's underlying values are the
				// characters returned.
				return (char)_criteria.PsuedoLineOfBusiness;
			}
		}

		public int DispositionCode {
			get { return _DispositionCode; }
			set { _DispositionCode = value; }
		}

		public PdfCriteria Criteria {
			get { return _criteria; }
		}

		/// <summary>
		/// Example: modal 25.50, fee 5 and buffer 2 give 32.50; a modal of 0 gives 0, and so does
		/// having no TotalPremium yet.
		/// </summary>
		public double TotalCWA {
			get { return (TotalPremium != null) ? TotalPremium.Modal + ((TotalPremium.Modal == 0) ? 0 : this.AgentPolicyFee) + ((TotalPremium.Modal == 0) ? 0 : this.PremiumBuffer) : 0; }
		}
		


		public CInsureds InsuredsCovered {
			// Uses a bitwise OR, so bits shared by several plans count once: a base covering 1 and
			// a rider covering 1 and 4 give 5, not 6. With no base plan the mask is 0. Every
			// element of Riders must be a Rider, or the loop's cast throws.
			get {
				int people = 0;
				if (BasePlan != null) {
					people = BasePlan.InsuredsCovered.People;

					if (Riders != null) {
						foreach (Rider r in Riders) {
							people |= r.InsuredsCovered.People;    //Bit masking.  1,2,4,8,16
						}
					}
				}

				return new CInsureds(people); //bit values are all added together (5 or 21 etc)
			}
		}

		public PririviaAgent Agent {
			get { return _agent; }
			set { _agent = value; }
		}



		public ApplicationCoverage(PdfCriteria criteria) {
			_criteria = criteria;
		}

		/// <summary>
		/// Clears everything, then takes the first available base plan whose GroupId and smoker
		/// status match the snapshot. It then adds the base plan's riders and benefits that appear
		/// in the snapshot with a matching smoker status, restoring their units and load keys. The
		/// base plan must go in first, because adding a Plan resets Riders and Benefits. A null
		/// snapshot leaves the coverage empty, and AvailableBasePlans must not be null or the loop
		/// throws.
		/// </summary>
		public void Load(CoverageData data) 
		{
			this.ClearPlans();

			if (data != null) {
				foreach (IPlan p in this.AvailableBasePlans) 
				{
					if (p.GroupId == data.BasePlan.GroupId && CSmoker.IsMatch(p.Smoker, data.BasePlan.Smoker)) 
					{
						this.AddPlan(p, data.BasePlan.Key);        
						p.Units = data.BasePlan.Units;
						// Assigning this recomputes the fee from the new base plan's group, so the
						// snapshot's own fee value is not kept.
						this.AgentPolicyFee = data.AgentPolicyFee;

						break;
					}
				}

				if (this.BasePlan != null) {
					foreach (IPlan rider in this.BasePlan.RiderCollection) {
						// Riders are matched by GroupId against the snapshot, so every base-plan
						// rider sharing a listed group and smoker status is added with that
						// entry's key and units.
						if (data.RiderCollection.ContainsKey(rider.GroupId) && CSmoker.IsMatch(data.RiderCollection[rider.GroupId].Smoker, rider.Smoker)) {
							AddPlan(rider, data.RiderCollection[rider.GroupId].Key);
							rider.Units = data.RiderCollection[rider.GroupId].Units;
						}
					}

					foreach (IPlan benefit in this.BasePlan.BenefitCollection) {
						if (data.BenefitCollection.ContainsKey(benefit.GroupId) && CSmoker.IsMatch(data.BenefitCollection[benefit.GroupId].Smoker, benefit.Smoker)) {
							AddPlan(benefit, data.BenefitCollection[benefit.GroupId].Key);
							benefit.Units = data.BenefitCollection[benefit.GroupId].Units;
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like Load except in choosing the base plan. When the criteria include a spouse,
		/// only a matching plan whose People mask is exactly 2 is accepted and other matches are
		/// skipped; without a spouse the first match is taken. If no plan qualifies, BasePlan stays
		/// null and no riders or benefits are restored.
		/// </summary>
		public void LoadCoverageForC21(CoverageData data)
		{
			this.ClearPlans();

			if (data != null)
			{
				//base plan
				foreach (IPlan p in this.AvailableBasePlans)
				{
					if (p.GroupId == data.BasePlan.GroupId && CSmoker.IsMatch(p.Smoker, data.BasePlan.Smoker))
					{
						if (this._criteria.Spouse != null)
						{
							if (p.InsuredsCovered.People == 2)
							{
								this.AddPlan(p, data.BasePlan.Key);
								p.Units = data.BasePlan.Units;
								this.AgentPolicyFee = data.AgentPolicyFee;
								break;
							}
						}
						else
						{
							this.AddPlan(p, data.BasePlan.Key);
							p.Units = data.BasePlan.Units;
							this.AgentPolicyFee = data.AgentPolicyFee;
							break;
						}
					}
				}

				// Get rider and benefits....
				if (this.BasePlan != null)
				{
					foreach (IPlan rider in this.BasePlan.RiderCollection)
					{
						if (data.RiderCollection.ContainsKey(rider.GroupId) && CSmoker.IsMatch(data.RiderCollection[rider.GroupId].Smoker, rider.Smoker))
						{
							AddPlan(rider, data.RiderCollection[rider.GroupId].Key);
							rider.Units = data.RiderCollection[rider.GroupId].Units;
						}
					}

					foreach (IPlan benefit in this.BasePlan.BenefitCollection)
					{
						if (data.BenefitCollection.ContainsKey(benefit.GroupId) && CSmoker.IsMatch(data.BenefitCollection[benefit.GroupId].Smoker, benefit.Smoker))
						{
							AddPlan(benefit, data.BenefitCollection[benefit.GroupId].Key);
							benefit.Units = data.BenefitCollection[benefit.GroupId].Units;
						}
					}
				}
			}
		}



		/// <summary>
		/// Builds the snapshot Load consumes: null when there is no base plan, otherwise the base
		/// plan's group, units, smoker status, fee and key, plus one entry per rider and benefit
		/// group. Keys are found by reverse lookup in LoadedPlans, and riders or benefits not
		/// listed there get an empty key. When two riders or benefits share a GroupId, only the
		/// first is recorded.
		/// </summary>
		public CoverageData GetCoverageData() {
			CoverageData coverageData = null;

			if (this.BasePlan != null) {
				coverageData = new CoverageData(this.BasePlan.GroupId, this.BasePlan.Units, this.BasePlan.Smoker);
			
				if (LoadedPlans.ContainsValue(this.BasePlan)) {
					coverageData.BasePlan.Key = (string)LoadedPlans.GetKey(LoadedPlans.IndexOfValue(this.BasePlan));
				}

				coverageData.AgentPolicyFee = AgentPolicyFee;
			}

			if (coverageData != null) {
				foreach (IPlan rider in this.Riders) {
					if (!coverageData.RiderCollection.ContainsKey(rider.GroupId)) {
						string key = "";
						if (LoadedPlans.ContainsValue(rider)) key = (string) LoadedPlans.GetKey(LoadedPlans.IndexOfValue(rider));
						coverageData.RiderCollection.Add(rider.GroupId, new CoverageInfo(rider.GroupId, rider.Units, rider.Smoker, key));
					}
				}
			}

			if (coverageData != null) {
				foreach (IPlan benefit in this.Benefits.Values) {
					if (!coverageData.BenefitCollection.ContainsKey(benefit.GroupId)) {
						string key = "";
						int benefitIndex= LoadedPlans.IndexOfValue(benefit);
						if (benefitIndex >= 0) { 
							key = (string)LoadedPlans.GetKey(benefitIndex);
						}
						coverageData.BenefitCollection.Add(benefit.GroupId, new CoverageInfo(benefit.GroupId, benefit.Units, benefit.Smoker, key));
					}
				}
			}

			return coverageData;
		}


		/// <summary>
		/// Returns true when any insured present in the criteria gets a different age under the
		/// plan's issue range than under a 0 to 99 range built from the plan's age rule and
		/// currentDate. Requires a base plan.
		/// </summary>
		public bool WouldAgeChange(DateTime currentDate) {
			bool result = false;

			AgeRange currentRange = new AgeRange(0,99,this.BasePlan.AgeRule,currentDate);
			AgeRange issueRange = this.BasePlan.IssueRange;
			if (this._criteria.Primary != null && issueRange.GetAge(this._criteria.Primary.Dob) != currentRange.GetAge(this._criteria.Primary.Dob)) result = true;
			if (this._criteria.Spouse != null && issueRange.GetAge(this._criteria.Spouse.Dob) != currentRange.GetAge(this._criteria.Spouse.Dob)) result = true;
			if (this._criteria.Child != null && issueRange.GetAge(this._criteria.Child.Dob) != currentRange.GetAge(this._criteria.Child.Dob)) result = true;
			return result;
		}

		

		/// <summary>
		/// Stores the count in the criteria and pushes it to the base plan, every rider and every
		/// benefit wrapper. Riders must hold Rider objects and Benefits must hold BenefitCoverage
		/// objects, or the casts throw.
		/// </summary>
		public void ChangeNumberOfChildren(int numberOfChildren) {
			this._criteria.NumberOfChildren = numberOfChildren;

			if (this.BasePlan != null) this.BasePlan.NumberOfChildren = this._criteria.NumberOfChildren;
			foreach(Rider r in Riders) r.NumberOfChildren = this._criteria.NumberOfChildren;
			foreach(BenefitCoverage b in Benefits.Values) b.NumberOfChildren = this._criteria.NumberOfChildren;
		}

		/// <summary>
		/// Removing a handler that is not attached does nothing in C#, so calling this again
		/// changes nothing further.
		/// </summary>
		public void UnHookEvents() {
			foreach (IPlan plan in LoadedPlans.Values) {
				plan.logged -= new LogEvent(this.OnLogged);
				plan.CalculationChanged -= new EventHandler(this.OnPlan_CalculationChanged);
			}
		}

		/// <summary>
		/// Each call adds another handler to every listed plan, so calling it twice makes each
		/// change run Calculate twice.
		/// </summary>
		public void HookupEvents() {
			foreach (IPlan plan in LoadedPlans.Values) {
				plan.logged += new LogEvent(this.OnLogged);
				plan.CalculationChanged += new EventHandler(this.OnPlan_CalculationChanged);
			}
		}


		/// <summary>
		/// Any change reported by a plan reprices the whole coverage.
		/// </summary>
		private void OnPlan_CalculationChanged(Object sender, EventArgs e) {
			this.Calculate();
		}



		/// <summary>
		/// Removing the base plan also empties Riders and Benefits, raises BasePlanChanged and
		/// recalculates. When no base plan is set, Riders and Benefits are left as they are and
		/// only LoadedPlans is emptied.
		/// </summary>
		public void ClearPlans() {
			this.UnHookEvents();
			if (this.BasePlan != null) this.RemovePlan(this.BasePlan);

			LoadedPlans = new SortedList();
		}

		/// <summary>
		/// Detaches the plan's handlers, drops it from LoadedPlans, updates the collections
		/// according to the kind of plan, and then always recalculates; a null plan is ignored.
		/// </summary>
		public void RemovePlan(IPlan thePlan) {
			if (thePlan != null) {
				thePlan.logged -= new LogEvent(this.OnLogged);
				thePlan.CalculationChanged -= new EventHandler(this.OnPlan_CalculationChanged);
				if (LoadedPlans.ContainsValue(thePlan)) this.LoadedPlans.RemoveAt(LoadedPlans.IndexOfValue(thePlan));

				if (thePlan is Plan) {
					foreach (IPlan p in this.Riders) {
						p.CalculationChanged -= new EventHandler(this.OnPlan_CalculationChanged);
					}

					foreach (IPlan p in this.Benefits.Values) {
						p.CalculationChanged -= new EventHandler(this.OnPlan_CalculationChanged);
					}

					// BasePlan is set to null before the fee is assigned, so the setter sees no
					// base plan and yields 0.
					this.Riders = new List<IPlan>();
					this.Benefits = new SortedList<string, IPlan>();
					this.LoadedPlans = new SortedList();
					this.BasePlan = null;
					this.AgentPolicyFee = 0;

					if (this.BasePlanChanged != null) this.BasePlanChanged(this, new EventArgs());
				}
				else if (thePlan is Rider) {
					// The removed rider's benefits are also taken out of the matching wrappers in
					// Benefits, undoing the merge AddPlan made.
					if (this.Riders.Contains(thePlan)) {
						this.Riders.Remove(thePlan);
						foreach(Benefit b in ((Rider) thePlan).Benefits.Values) {
							if (this.Benefits.ContainsKey(b.Id)) {
								((BenefitCoverage) this.Benefits[b.Id]).RemoveBenefit(b);
							}
						}
					}
				}
				else if (thePlan is Benefit || thePlan is BenefitCoverage) {
					// Removal is by Id, so passing either the wrapper or a raw Benefit with that
					// Id removes the wrapper.
					if (this.Benefits.ContainsKey(thePlan.Id)) {
						this.Benefits.Remove(thePlan.Id);
					}
				}

				//if riders or benefits were attached then recalc
				Calculate();
			}
		}

		/// <summary>
		/// Add a new plan to the collection indexed by groupid. If  
		/// it is a base plan replace all other plans with it.
		/// </summary>
		public IPlan AddPlan(IPlan thePlan) {
			return AddPlan(thePlan, null);
		}
		/// <summary>
		/// Add a new plan to the collection indexed by groupid. If  
		/// it is a base plan replace all other plans with it.
		/// </summary>
		public IPlan AddPlan(IPlan thePlan, Object key) {
			// Logging is hooked on the plan passed in, while CalculationChanged is later hooked on
			// the returned object, which for a new benefit is its wrapper.
			thePlan.logged += new LogEvent(this.OnLogged);

			IPlan result = thePlan;

			// A base plan replaces everything: the collections are emptied, and then its inherent
			// benefits and riders are added through recursive calls with no key.
			if (thePlan is Plan) {
				this.Riders = new List<IPlan>();
				this.Benefits = new SortedList<string, IPlan>();
				this.LoadedPlans = new SortedList();
				this.BasePlan = (Plan) thePlan;
				// BasePlan is already set, so this assignment makes the setter compute the fee
				// from the new group; for example, a C10 plan ends with 10, not 0.
				this.AgentPolicyFee = 0;

				// Inherent benefits go in before inherent riders, because a rider merges its
				// benefits only into wrappers already in Benefits. Each inherent plan needs a
				// ShortName, which becomes its LoadedPlans key when a key was given; an empty one
				// throws after that plan has already been added.
				foreach(IPlan p in ((Plan) thePlan).InherentBenefitCollection) {
					AddPlan(p);
					if (p.ShortName == null || p.ShortName == "")
						throw new Exception("ShortName is empty exception");
					if (key != null && !this.LoadedPlans.Contains(p.ShortName)) this.LoadedPlans.Add(p.ShortName, p);
				}

				foreach(IPlan p in ((Plan) thePlan).InherentRiderCollection) {
					AddPlan(p);
					if (p.ShortName == null || p.ShortName == "")
						throw new Exception("ShortName is empty exception");
					if (key != null && !this.LoadedPlans.Contains(p.ShortName)) this.LoadedPlans.Add(p.ShortName, p);
				}

				if (this.BasePlanChanged != null) this.BasePlanChanged(this, new EventArgs());
			}
			else if (thePlan is Rider) {
				// Adding a rider that is already present changes nothing except the recalculation
				// below.
				if (!this.Riders.Contains(thePlan)) {
					this.Riders.Add(thePlan);
					foreach(Benefit b in ((Rider) thePlan).Benefits.Values) {
						if (this.Benefits.ContainsKey(b.Id)) {
							((BenefitCoverage) this.Benefits[b.Id]).AddBenefit(b);
						}
					}
				}
			}
			else if (thePlan is Benefit) {
				// A new benefit gets a BenefitCoverage wrapper seeded with it plus any same-Id
				// benefit of the riders already selected, each given the current child count. The
				// wrapper is stored and returned in place of the benefit. If the Id is already
				// present, nothing is stored and the benefit itself is returned.
				if (!this.Benefits.ContainsKey(thePlan.Id)) {
					BenefitCoverage bc = new BenefitCoverage();
					bc.AddBenefit(thePlan);
					foreach(Rider r in Riders) {
						if (r.Benefits.ContainsKey(thePlan.Id)) {
							Benefit b = (Benefit) r.Benefits[thePlan.Id];
							b.SetNumberOfChildren(this._criteria.NumberOfChildren);
							bc.AddBenefit(b);
						}
					}
					this.Benefits.Add(thePlan.Id, bc);
					result = bc;
				}
			}

			Calculate();

			// The returned object (a wrapper, for benefits) is stored under the key, and an
			// existing key is not overwritten.
			if (key != null && !this.LoadedPlans.ContainsKey(key)) this.LoadedPlans.Add(key, result);
			if (result != null) {
				result.CalculationChanged += new EventHandler(this.OnPlan_CalculationChanged);
			}
			return result;
		}


		/// <summary>
		/// Only AssembleRule '1' produces a premium; 'K', any other rule, or having no base plan
		/// leave both amounts at 0. Under '1' the unit rates are summed and the policy fee is added
		/// if the sum is positive. The result is multiplied by the mode's multiply factor and then
		/// divided by its divide factor, rounding to 2 places each time. Example: rates 10+3+2=15
		/// plus fee 1 give 16, factors 12 and 4 give 48.00, and a 0.50 collection fee yields
		/// CPremium(15, 48.50).
		/// </summary>
		public void Calculate() {
			double plannedDividedPremium = 0;
			double planned = 0;
			double plannedMultipliedPremium = 0;

			if (BasePlan != null) {
				switch (BasePlan.CalculationRules.AssembleRule) {
					case 'K':
						break;          //Benefits are kept separately
					case '1':
						plannedMultipliedPremium = BasePlan.UnitRate;

						foreach (Rider r in Riders)
							plannedMultipliedPremium += r.UnitRate;

						foreach (BenefitCoverage b in Benefits.Values)
							plannedMultipliedPremium += b.UnitRate;

						planned = plannedMultipliedPremium;

						if (planned > 0)
							planned += BasePlan.PolicyFee;

						plannedDividedPremium = BasePlan.CalculationRules.RoundingRule.Round(planned * BasePlan.Mode.MultiplyFactor, 2);

						plannedDividedPremium = BasePlan.CalculationRules.RoundingRule.Round(plannedDividedPremium / BasePlan.Mode.DivideFactor, 2);

						if (plannedDividedPremium > 0)
							plannedDividedPremium += BasePlan.CollectionFee;    //Don't add collection fee if total planned

						break;
				}
			}
			TotalPremium = new CPremium(plannedMultipliedPremium, plannedDividedPremium);

			if (Calculated != null) Calculated(this, new EventArgs());
		}


		/// <summary>
		/// Puts each plan in the first bucket whose name is a prefix of its ScreenName, else in
		/// "Other"; duplicate names are skipped and "Other" is added only once. Buckets are tried
		/// in sorted key order, so with "AB" and "ABC" a plan named "ABCD" lands in "AB".
		/// </summary>
		public SortedList SplitByScreenName(string[] screenNames, ArrayList plans) {
			SortedList result = new SortedList();

			foreach(string s in screenNames) {
				if (!result.Contains(s) && s != "Other")
					result.Add(s, new ArrayList());
			}
			result.Add("Other", new ArrayList());

			bool found = false;
			foreach(IPlan p in plans) {
				found = false;
				foreach(string s in result.Keys) { 
					if (p.ScreenName.StartsWith(s)) {
						((ArrayList) result[s]).Add(p);
						found = true;
						break;
					}
				}

				if (!found)
					((ArrayList) result["Other"]).Add(p);
			}

			return result;
		}

		/// <summary>
		/// Same grouping as SplitByScreenName, but matched on ShortName.
		/// </summary>
		public SortedList SplitByShortName(string[] shortNames, ArrayList plans) {
			SortedList result = new SortedList();

			foreach(string s in shortNames) {
				if (!result.Contains(s) && s != "Other")
					result.Add(s, new ArrayList());
			}
			result.Add("Other", new ArrayList());

			bool found = false;
			foreach(IPlan p in plans) {
				found = false;
				foreach(string s in result.Keys) { 
					if (p.ShortName.StartsWith(s)) {
						((ArrayList) result[s]).Add(p);
						found = true;
						break;
					}
				}

				if (!found)
					((ArrayList) result["Other"]).Add(p);
			}

			return result;
		}


		/// <summary>
		/// Returns one row per base plan, rider and benefit wrapper; riders keep their add order
		/// and benefits follow in Id order. Requires a base plan.
		/// </summary>
		public ArrayList GetSummary() {
			ArrayList summary = new ArrayList();

			CoverageSummary s = new CoverageSummary(this.BasePlan.Description, this.BasePlan.Face, this.BasePlan.Premium.Modal);
			summary.Add(s);

			foreach(Rider r in this.Riders) {
				s = new CoverageSummary(r.Description, r.Face, r.Premium.Modal);
				summary.Add(s);
			}

			foreach(BenefitCoverage b in this.Benefits.Values) {
				s = new CoverageSummary(b.Description, b.Face, b.Premium.Modal);
				summary.Add(s);
			}

			return summary;
		}



		/// <summary>
		/// Rider group ids whose face amounts count toward the total in NYCheckADB.
		/// </summary>
		private List<string> GetLifeProductNames(){
			List<string> l = new List<string>();
			l.Add("10RC");
			l.Add("TC20");
			l.Add("DT15");
			l.Add("DT30");
			l.Add("T65");
			return l;
		}

		/// <summary>
		/// Acts only for company code "N" with benefit "10" selected; otherwise it returns true.
		/// The limit is the smaller of 200000 and five times the sum of the base face, the faces of
		/// benefits outside groups ADB and TIR, and the faces of listed riders. Example: base 20000
		/// plus a listed rider of 10000 give a limit of 150000, so an ADB face of 180000 is cut to
		/// 150000 and false is returned.
		/// </summary>
		public bool NYCheckADB(){
			bool ok = true;
			if(Pririvia.Framework.Environment.CompanyCode=="N")
				if(this.Benefits.ContainsKey("10")){	//ADB
					List<string> alternatives = GetLifeProductNames();
					BenefitCoverage adb = (BenefitCoverage) this.Benefits["10"];
					double total = 0;
					total+=this.BasePlan.Face;
					BenefitCoverage b;
					foreach(object o in Benefits.Values){
						b = (BenefitCoverage) o;
						if(b.GroupId!="ADB" && b.GroupId!="TIR")
							total+=b.Face;
					}
					Rider r;
					foreach(object o in Riders){
						r = (Rider) o;
						if(alternatives.Contains(r.GroupId))
							total+=r.Face;
					}
					double max = Math.Min(200000,5*total);
					if(adb.Face>max){
						ok = false;
						adb.Face = max;
					}
				}
			return ok;
		}


		#region Main Frame Proxy

		#region IMainFrameApplication Members

		/// <summary>
		/// This and several fields below return fixed codes that do not depend on the application
		/// data.
		/// </summary>
		public char MfStatus {
			get { return '0'; }
		}

		public string MfBillMode {
			// The billing mode enum's integer value, as a decimal string.
			get { return ((int)this._criteria.BillingMode).ToString(); }
		}

		public DateTime MfApplicationDate {
			get { return this._criteria.CalculationDate; }
		}

		public string MfApplicationState {
			get { return this._criteria.State; }
		}

		public DateTime MfPolicyDate {
			get { return this._criteria.CalculationDate; }
		}

		public char MfRestrictOwner {
			get { return 'N'; }
		}

		public char MfRestrictJuvenile {
			// 'Y' when the primary insured's age is under 18.
			get { return (this._criteria.Primary.Age < 18) ? 'Y' : 'N'; }
		}

		public char MfLanguage {
			get { return ' '; }
		}

		public char MfApl {
			// An unset flag, or a base plan without cash value, forces 'N' and stores it, so a 'Y'
			// set earlier is lost once it is read here while such a plan is selected.
			get {
				if (this._apl == (char) 0 || (this.BasePlan != null && !this.BasePlan.HasCashValue)) {
					this._apl = 'N'; 
				} 
				return this._apl; 
			}
			set { this._apl = value; }
		}

		public string MfUnion {
			get { return this._criteria.Primary.Union; }
		}

		public string MfEmailAddress {
			get { return this._criteria.Primary.Email; }
		}

		public string MfAgentNumber {
			// These agent fields fall back to an empty string when no agent is set.
			get { return (this._agent != null) ? this._agent.Number : ""; }
		}

		public string MfAgentGag {
			get { return (this._agent != null) ? this._agent.Gag : ""; }
		}

		public string MfAgentSit {
			get { return (this._agent != null) ? this._agent.ActiveSituation.Code : ""; }
		}

		public char MfEcAdvance {
			get { return 'N'; }
		}
		
		public char MfFcAdvance {
			get { return 'N'; }
		}

		public char MfNoAdvance {
			get { return 'N'; }
		}

		public char MfNoProduction {
			get { return 'N'; }
		}

		public char MfNoChecks {
			get { return 'N'; }
		}

		public char MfLob {
			// Every line of business other than Life maps to 'A'.
			get { return (this._criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life) ? 'L' : 'A'; }
		}

		public string MfInsuredSsn {
			get { 
				// A 9-character value is split 3-2-4 with dashes; any other length is returned
				// unchanged.
				if (this._criteria.Primary.Ssn.Length == 9)
					return this._criteria.Primary.Ssn.Substring(0, 3) + "-" + this._criteria.Primary.Ssn.Substring(3,2) + "-" + this._criteria.Primary.Ssn.Substring(5,4);
				else
					return this._criteria.Primary.Ssn;
			}
		}

		public string MfInsuredDriversLicenseNumber {
			get {
				// Defaults to "UNK" padded to 19 characters. The insured's license replaces it
				// only when an agent is set, the agent number does not start with "N", and the
				// license is not blank.
				string text = "UNK".PadRight(19, ' ');
				if (this._agent != null && !this._agent.Number.StartsWith("N") && this._criteria.Primary.DriversLicense.Trim() != string.Empty) text = this._criteria.Primary.DriversLicense; 
				return text;
			}
		}

		public string MfInsuredDriversLicenseState {
			get { 
				// Same conditions as the license number, with "XX" as the fallback.
				string text = "XX";
				if (this._agent != null && !this._agent.Number.StartsWith("N") && this._criteria.Primary.DriversLicenseState.Trim() != string.Empty) text = this._criteria.Primary.DriversLicenseState;
				return text;
			}
		}

		public string MfInsuredPhone {
			get {
				// Strips parentheses, dashes and spaces. With at least 10 characters left, the
				// first ten are formatted 3-3-4, so "(555) 123 4567" becomes "555-123-4567" and
				// any extra characters are dropped. Shorter input is returned as entered,
				// unstripped.
				string phone = this._criteria.Primary.Phone.Replace("(", "").Replace(")","").Replace("-","").Replace(" ","");
				if (phone.Length >= 10)
					return phone.Substring(0,3) + "-" + phone.Substring(3,3) + "-" + phone.Substring(6, 4);
				else
					return this._criteria.Primary.Phone;
			}
		}

		public string MfInsuredCellPhone {
			get {
				// Same formatting as MfInsuredPhone, applied to the cell phone.
				string phone = this._criteria.Primary.CellPhone.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
				if (phone.Length >= 10)
					return phone.Substring(0, 3) + "-" + phone.Substring(3, 3) + "-" + phone.Substring(6, 4);
				else
					return this._criteria.Primary.CellPhone;
			}
		}

		public int MfNumberOfChildren {
			get { return this._criteria.NumberOfChildren; }
		}


		/// <summary>
		/// Gets the array of coverages
		/// </summary>
		public ArrayList MfCoverages {
			// Puts the base plan for the primary at sequence 0, then for each rider a primary row
			// numbered upward from 4, with spouse and child rows at fixed sequences. Spouse
			// defaults to 2 and child to 3. Life swaps them; otherwise a base ShortName containing
			// "RC20M" moves the child to 2. Requires a base plan, and any covered spouse or child
			// must exist in the criteria.
			get {
				bool bIsSpouseCovered = false;
				bool bIsChildCovered = false;
				int iSpouseSequence = 2;
				int iChildSequence = 3;
				int iRiderSequence = 4;
				ArrayList list = new ArrayList();

				if (this._criteria.PsuedoLineOfBusiness == PsuedoLineOfBusinessEnumeration.Life) {
					iSpouseSequence = 3;
					iChildSequence = 2;
				} else if (this.BasePlan.ShortName.Contains("RC20M"))  {
					iChildSequence = 2;
					// if rider policyfee is waived for spouse, use sequence 3
					foreach(Rider rider in this.Riders) {
						if(rider.InsuredsCovered.IsCovered(CInsureds.Spouse)) {
							iChildSequence = 3;
						}
					}
				}

				list.Add(new MF_Coverage(this.BasePlan, this._criteria.Primary.Dob, this.BasePlan.IssueRange.GetAge(this._criteria.Primary.Dob), this._criteria.Primary.Sex.CharCode, this._criteria.Primary.BirthPlace, 0, this.Disclosure, this.Criteria.Primary.ISaw, this.Criteria.Primary.Height, this.Criteria.Primary.Weight));

				foreach(Rider rider in this.Riders) {
					if (rider.InsuredsCovered.IsCovered(CInsureds.Primary))
						list.Add(new MF_Coverage(rider, this._criteria.Primary.Dob, rider.IssueRange.GetAge(this._criteria.Primary.Dob), this._criteria.Primary.Sex.CharCode, this._criteria.Primary.BirthPlace, iRiderSequence++, "N", this.Criteria.Primary.ISaw, this.Criteria.Primary.Height, this.Criteria.Primary.Weight));

					if (rider.InsuredsCovered.IsCovered(CInsureds.Spouse)) {
						bIsSpouseCovered = true;
						list.Add(new MF_Coverage(rider, this._criteria.Spouse.Dob, rider.IssueRange.GetAge(this._criteria.Spouse.Dob), this._criteria.Spouse.Sex.CharCode, this._criteria.Spouse.BirthPlace, iSpouseSequence, this.Disclosure, this.Criteria.Spouse.ISaw, this.Criteria.Spouse.Height, this.Criteria.Spouse.Weight));
					}

					if (rider.InsuredsCovered.IsCovered(CInsureds.Child)) {
						bIsChildCovered = true;
						list.Add(new MF_Coverage(rider, this._criteria.Child.Dob, rider.IssueRange.GetAge(this._criteria.Child.Dob), 'C', this._criteria.Child.BirthPlace, iChildSequence, this.Disclosure, this.Criteria.Child.ISaw, this.Criteria.Child.Height, this.Criteria.Child.Weight));
					}
				}

				// The base plan gets a zero-unit spouse row only when it covers the spouse and no
				// rider already produced one; the child row below follows the same rule.
				if (!bIsSpouseCovered && this.BasePlan.InsuredsCovered.IsCovered(CInsureds.Spouse)) {
					MF_Coverage coverage = new MF_Coverage(this.BasePlan, this._criteria.Spouse.Dob, this.BasePlan.IssueRange.GetAge(this._criteria.Spouse.Dob), this._criteria.Spouse.Sex.CharCode, this._criteria.Spouse.BirthPlace, iSpouseSequence, this.Disclosure, this.Criteria.Spouse.ISaw, this.Criteria.Spouse.Height, this.Criteria.Spouse.Weight);
					coverage.Units = 0;

					list.Add(coverage);
				}

				if (!bIsChildCovered && this.BasePlan.InsuredsCovered.IsCovered(CInsureds.Child)) {
					MF_Coverage coverage = new MF_Coverage(this.BasePlan, this._criteria.Child.Dob, this.BasePlan.IssueRange.GetAge(this._criteria.Child.Dob), 'C', this._criteria.Child.BirthPlace, iChildSequence, this.Disclosure, this.Criteria.Child.ISaw, this.Criteria.Child.Height, this.Criteria.Child.Weight);
					coverage.Units = 0;

					list.Add(coverage);
				}

				return list;
			}
		}

		/// <summary>
		/// Gets the array of benefits
		/// </summary>
		public ArrayList MfBenefits {
			get 
			{
				ArrayList list = new ArrayList();
				// One MF_Benefit per benefit wrapper, in Id order.
				foreach(IPlan b in this.Benefits.Values) list.Add(new MF_Benefit(b));
				return list;
			}
		}

		public IMainFramePerson MfPrimary {
			get { return this._criteria.Primary; }
		}

		public IMainFramePerson MfSpouse {
			get { return this._criteria.Spouse; }
		}

		public IMainFramePerson MfChild {
			get { return this._criteria.Child; }
		}

		#endregion


		#endregion


		private void HandleInsuredChanged(Object sender, EventArgs e) {
			
		}

		#region ICloneable Members

		public object Clone() {
			// Deep copy made by serializing the whole object graph into memory and reading it
			// back, so every object reachable from the fields must be serializable or Serialize
			// throws. Position is reset to 0 so that Deserialize reads from the start.
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.MemoryStream memStream = new System.IO.MemoryStream();
			binForm.Serialize(memStream, this);
			memStream.Flush();
			memStream.Position = 0;
			return binForm.Deserialize(memStream);
		}

		#endregion
	}


	/// <summary>
	/// Read-only row of description, face and modal premium, built by GetSummary.
	/// </summary>
	[Serializable]
	public class CoverageSummary {
		private string _desc;
		private double _face;
		private double _premium;

		public CoverageSummary(string description, double face, double premium) {
			_desc = description;
			_face = face;
			_premium = premium;
		}

		public string Description {
			get { return _desc; }
		}
		public double Face {
			get { return _face; }
		}
		public double Premium {
			get { return _premium; }
		}		
	}	
}
