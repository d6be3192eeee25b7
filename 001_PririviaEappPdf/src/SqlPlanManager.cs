/*
 * Reads plan, rate, benefit, form and birthplace reference data from SQL Server and turns each row
 * into a data object, gathered into ArrayLists. Connect must run first, because it creates the one
 * SqlConnection that every query uses, and Disconnect closes it. Top-level loaders first read a
 * list of keys into memory and close that reader. Only then do they call the per-key loaders,
 * which run their own commands on the same connection. GetPlanCodeData fans out to about a dozen
 * per-table loaders for each plan. Progress is reported through the ProcessStatusChange event as a
 * message and, in the two bulk loops, a percentage.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Pririvia.Framework.Logging;

namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Every query method runs on the shared _db connection. Each one closes its reader in a
	/// finally block before it returns or issues another command. A SqlConnection without multiple
	/// active result sets allows only one open reader, so a nested loader called while a reader is
	/// still open would fail.
	/// </summary>
	public class SqlPlanManager : PlanManagerBase
	{
		/*
		 * Member variable declaration section  
		 ***************************************/

		// The database instance
		private string _connectionString;
		/// <summary>
		/// Stays null until Connect runs, so any query or Disconnect made before that throws.
		/// Connect replaces it each time it is called.
		/// </summary>
		private SqlConnection _db;
		/*
		 * Event Handler section
		 ***************************************/

		/// <summary>
		/// Status change event
		/// </summary>
		public event EventHandler ProcessStatusChange;

		/*
		 * Method section  
		 ***************************************/

		/// <summary>
		/// fires/invokes the ProcessStatusChange event
		/// </summary>
		/// <param name="e">The event's argument</param>
		protected void OnProcessStatusChange(StatusChangeArgs e)
		{
			// With no subscribers the event field is null and the status message is simply
			// dropped.
			if (ProcessStatusChange != null)
				ProcessStatusChange(this, (EventArgs)e);
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public SqlPlanManager(string connectionString) : base(connectionString)
		{
			// Kept here as well as passed to the base, because Connect builds a new SqlConnection
			// from it on every call.
			_connectionString = connectionString;
		}

		/// <summary>
		/// Open the DB connection
		/// </summary>
		/// <returns></returns>
		public override bool Connect()
		{
			// Returns true only when Open succeeds. A SqlException is logged as Critical and turns
			// into false.
			var ret = false;

			// Open Sql connection
			//------------------------
			_db = new SqlConnection(_connectionString);

			// The connection is constructed above this try, so an ArgumentException from a
			// malformed connection string reaches the caller. Non-SqlException errors from Open
			// also reach the caller.
			try
			{
				// Subscribers always see this message, even if Open then fails, but they see
				// "Connected" only after a successful open.
				OnProcessStatusChange(new StatusChangeArgs {Message = "Connecting to sql server" });
				_db.Open();

				OnProcessStatusChange(new StatusChangeArgs { Message = "Connected" });
				ret = true;
			}
			catch (SqlException sex)
			{
				Log("Failed to connect to database." + System.Environment.NewLine + sex.Message, PriorityEnumeration.Critical);
				ret = false;
			}

			return ret;
		}


		/// <summary>
		/// Close the DB connection
		/// </summary>
		public override void Disconnect()
		{
			// Throws if Connect was never called. The Disconnected event fires only after Close
			// returns without an exception.
			_db.Close();
			OnProcessStatusChange(new StatusChangeArgs { Message = "Disconnected" });
		}


		/// <summary>
		/// Get the base/head plans for a certain set of criteria
		/// </summary>
		/// <param name="criteria"></param>
		/// <returns></returns>
		public override System.Collections.ArrayList GetBasePlans(PdfCriteria criteria)
		{
			// Collects the plan codes that match the applicant's sex, state and line of business,
			// then builds a Plan for each code through GetPlan.
			OnProcessStatusChange(new StatusChangeArgs { Message = "Getting base plans" });

			// Results
			var baseplans = new System.Collections.ArrayList();

			// Collect plan codes to go retrieve
			//------------------------------
			var planCodes = new System.Collections.ArrayList();

			// Rows with sex = 0 match any applicant's sex code. Rows whose base value is in the
			// listed literals are excluded.
			var sql = @"SELECT  plancode FROM AvailablePlans WHERE (sex = @p1 or sex = 0)   and state = @p2    and lob = @p3    and base not in ('1', '4', '7')";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", criteria.Primary.Sex.Code);
			cmd.Parameters.AddWithValue("@p2", criteria.State);
			cmd.Parameters.AddWithValue("@p3", criteria.PsuedoLineOfBusiness);

			// All plan codes are buffered before any plan is built, because GetPlan issues its own
			// commands and this reader must be closed first.
			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					planCodes.Add(rdr.GetStringValueByIndex(0));
				}
			}
			finally
			{
				rdr.Close();
			}
			OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("Total {0} base plans", planCodes.Count) });

            // Codes for which GetPlan returns null are left out, so the result can be shorter than
            // the count reported just above.
            foreach (string planCode in planCodes)
            {
                Plan plan = GetPlan(planCode, criteria);
                if (null != plan)
                    baseplans.Add(plan);
            }

			return baseplans;
		}

		public System.Collections.ArrayList GetAvailablePlanCodes()
		{
			// Loads full PlanCodeData for every distinct plan code in AvailablePlans and reports
			// progress after each code.
			OnProcessStatusChange(new StatusChangeArgs { Message = "Getting Available PlanCodes" });

			// Results
			var results = new System.Collections.ArrayList();

			// Collect plan codes to go retrieve
			//------------------------------
			var planCodes = new System.Collections.ArrayList();

			// DISTINCT is needed because AvailablePlans can hold several rows per plan code.
			// Without it the same code would be loaded more than once.
			var sql = @"SELECT distinct plancode FROM AvailablePlans";

			var cmd = new SqlCommand(sql, _db);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					planCodes.Add(rdr.GetStringValueByIndex(0));
				}
			}
			finally
			{
				rdr.Close();
			}
			OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("Total {0} plan codes", planCodes.Count) });

			// Counts the codes processed so far and drives the Percentage value.
			var s = 0;
			foreach (string planCode in planCodes)
			{
				PlanCodeData pcd = GetPlanCodeData(planCode);
				if (null != pcd)
					results.Add(pcd);
				s++;	
				// Integer arithmetic truncates the percentage: with 3 codes the values are 100*1/3
				// = 33, then 66, then 100. An empty code list never enters the loop, so the
				// division never sees a zero count.
				OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("plancodes", new object[0]), Percentage = 100 * s / planCodes.Count });
			}

			return results;
		}

		/// <summary>
		/// Builds the birthplace list from the mib table. It keeps ISO rows and any Int rows whose
		/// ccomment is CAN or USA, sorted by cweight and then cname.
		/// </summary>
		public System.Collections.ArrayList GetMibBirthplaces()
		{
			// Results
			var birthplaces = new System.Collections.ArrayList();

			// The four selected columns map by position: cname becomes Description, ccomment
			// becomes the type text, ccurrent becomes Code and cweight becomes Weight.
			var sql = @"SELECT distinct cname , ccomment , ccurrent , cweight FROM mib WHERE (ctype = 'Int' AND (ccomment = 'CAN' OR ccomment = 'USA')) " +
				   "   OR ctype = 'ISO' ORDER BY cweight , cname";

			var cmd = new SqlCommand(sql, _db);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var bpd = new MibBirthplaceData();
					bpd.Description = rdr.GetStringValueByIndex(0).Trim();
					// Trimmed before the comparisons below, so padded values such as "USA " still
					// match.
					var type = rdr.GetStringValueByIndex(1).Trim();
					bpd.Code = rdr.GetStringValueByIndex(2).Trim();
					bpd.Weight = rdr.GetStringValueByIndex(3).Trim();

					// Only the exact texts USA and CAN get their own type. Every other comment
					// value, including those on ISO rows, becomes Other.
					if (type == "USA")
					{
						bpd.Type = MibTypeEnumeration.UnitedStates;
					}
					else if (type == "CAN")
					{
						bpd.Type = MibTypeEnumeration.Canada;
					}
					else
						bpd.Type = MibTypeEnumeration.Other;

					birthplaces.Add(bpd);
				}
			}
			finally
			{
				rdr.Close();
			}
			return birthplaces;
		}

		/// <summary>
		/// Loads full FormInformationData for every distinct form name in eaForms and reports
		/// progress the same way GetAvailablePlanCodes does.
		/// </summary>
		public System.Collections.ArrayList GetForms()
		{
			// Results
			var forms = new System.Collections.ArrayList();

			// Collect form names to go retrieve
			//------------------------------
			var formNames = new System.Collections.ArrayList();

			var sql = @"SELECT distinct formName FROM eaForms";

			var cmd = new SqlCommand(sql, _db);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					// Names are trimmed here, so GetFormInformationData queries with the trimmed
					// name.
					formNames.Add(rdr.GetStringValueByIndex(0).Trim());
				}
			}
			finally
			{
				rdr.Close();
			}
			OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("Total {0} forms", formNames.Count) });

			var s = 0;
			foreach (string formName in formNames)
			{
				FormInformationData fid = GetFormInformationData(formName);
				if (null != fid)
					forms.Add(fid);
				s++;
				// Same truncating percentage as the plan-code loop: for 4 forms the values are 25,
				// 50, 75, 100.
				OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("forms", new object[0]), Percentage = 100 * s / formNames.Count });
			}

			return forms;
		}

		/// <summary>
		/// Reads only the first eaForms row for the name and then loads that form's state rows. If
		/// no row matches, a default object comes back and formId stays 0, so GetFormStates runs
		/// with 0.
		/// </summary>
		public virtual FormInformationData GetFormInformationData(string formName)
		{
			var result = new FormInformationData();
			var formId = 0;

			var sql = @"SELECT  f.formname , f.formtype , f.formdesc , f.mediatype , f.groupid , f.formid , f.criteria , f.dms_doctyp " +
				   "FROM eaForms f " +
			   "WHERE f.formname = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", formName);

			var rdr = cmd.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					result.ClassName = rdr.GetStringValueByIndex(0).Trim();
					// Casting a char to an enum uses its numeric character code, so the enum
					// members must carry the codes of the letters stored in formtype. Only the
					// first character counts, and it is not trimmed, so a leading space would be
					// cast as a space.
					result.Type = (FormTypeEnumeration)rdr.GetStringValueByIndex(1)[0];
					result.Description = rdr.GetStringValueByIndex(2).Trim();
					// Trimmed before indexing, so leading spaces are skipped. An empty trimmed
					// value would make [0] throw.
					result.MediaType = (FormMediaTypeEnumeration)rdr.GetStringValueByIndex(3).Trim()[0];
					result.GroupId = rdr.GetStringValueByIndex(4).Trim();
					// formId is captured here and used only after the reader is closed, because
					// GetFormStates needs the connection free.
					formId = rdr.GetInt32(5);
					result.AdditionalCriteria = rdr.GetStringValueByIndex(6).Trim();
					result.DmsDocumentType = rdr.GetStringValueByIndex(7).Trim();
				}
			}
			finally
			{
				rdr.Close();
			}

			// Collections
			result.FormStateDataCollection = GetFormStates(formId);

			return result;
		}

		/// <summary>
		/// Returns one FormStateData per eaFormState row for the form id, in whatever order the
		/// server returns them. The list is empty when none match.
		/// </summary>
		public virtual System.Collections.ArrayList GetFormStates(int formId)
		{
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  state , startdate , enddate FROM eaFormState WHERE formId = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", formId);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var fsd = new FormStateData();
					fsd.State = rdr.GetStringValueByIndex(0).Trim();
					fsd.StartDate = rdr.GetDateTime(1);
					fsd.EndDate = rdr.GetDateTime(2);

					result.Add(fsd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}


		/// <summary>
		/// Retrieve all information for a plan given a code
		/// </summary>
		/// <param name="planCode"></param>
		/// <returns></returns>
		public override PlanCodeData GetPlanCodeData(string planCode)
		{
			// Builds a complete PlanCodeData: one joined header row, then thirteen collections,
			// each from its own query.
			OnProcessStatusChange(new StatusChangeArgs { Message = string.Format("Getting plan code {0}", planCode) });

			// Results
			var result = new PlanCodeData();

			// Inner join: a plan code that lacks a matching row in either availablePlans or
			// eaPlanCodes produces no header, and the fields keep their defaults. Only the first
			// joined row is read when availablePlans holds several rows for the code.
			var sql = @"SELECT  p.plancode , p.shortname , p.form , p.classcode , p.basecode , p.subcode , a.plandesc , p.sex , p.base , a.insureds , a.ridermask , a.lob , a.screenCode , a.planGroup , p.smoker , p.cvuse FROM availablePlans a " +
				   "  join eaPlanCodes p on p.planCode = a.planCode " +
			   "WHERE p.plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					result.Code = rdr.GetStringValueByIndex(0).Trim();
					result.ShortName = rdr.GetStringValueByIndex(1).Trim();
					result.Form = rdr.GetStringValueByIndex(2).Trim();
					result.ClassCode = rdr.GetStringValueByIndex(3).Trim();
					result.BaseCode = rdr.GetStringValueByIndex(4).Trim();
					result.SubCode = rdr.GetStringValueByIndex(5).Trim();
					result.Description = rdr.GetStringValueByIndex(6).Trim();
					result.Sex = rdr.GetInt32(7);
					result.BaseType = rdr.GetStringValueByIndex(8).Trim();
					result.Insureds = rdr.GetInt32(9);
					result.RiderInsureds = rdr.GetInt32(10);
					result.Plob = rdr.GetStringValueByIndex(11).Trim();
					result.ScreenName = rdr.GetStringValueByIndex(12).Trim();
					result.GroupId = rdr.GetStringValueByIndex(13).Trim();
					result.SmokerPlan = rdr.GetInt32(14);
					result.CashValueUse = rdr.GetStringValueByIndex(15).Trim();
				}
			}
			finally
			{
				rdr.Close();
			}

			// Collections
			result.SupplementalBenefitDataCollection = GetSupplementalBenefits(planCode);
			// These loaders run only after the header reader is closed, and each opens and closes
			// its own reader on the shared connection in turn.
			result.VpuCollection = GetVPUs(planCode);
			result.PlanStateDataCollection = GetPlanStates(planCode);
			result.ModeCalculationDataCollection = GetModeCalcs(planCode);
			result.LimitDataCollection = GetLimits(planCode);
			result.PremiumLimitDataCollection = GetPremiumLimits(planCode);
			result.HealthRateDataCollection = GetHealthRates(planCode);
			result.LifeRateDataCollection = GetLifeRates(planCode);
			result.PolicyFeeDataCollection = GetPolicyFees(planCode);
			result.RiderDataCollection = GetRiders(planCode);
			result.InherentBenefitDataCollection = GetInherentBenefits(planCode);
			result.InherentRiderDataCollection = GetInherentRiders(planCode);
			result.ScreenUnitCollection = GetScreenUnits(planCode);

			return result;
		}


		/// <summary>
		/// Returns distinct age-banded screen units for the given code. GetBenefits also calls this
		/// with a benefit id, matched against the same planCode column.
		/// </summary>
		public System.Collections.ArrayList GetScreenUnits(string planCode)
		{
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT distinct r.agelo , r.agehi , r.units , r.screenDesc FROM eaScreenUnits r WHERE r.planCode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var sud = new ScreenUnitData();
					sud.AgeLow = rdr.GetInt32(0);
					sud.AgeHigh = rdr.GetInt32(1);
					// The decimal column is converted to double for ScreenUnitData.Units.
					sud.Units = (double)rdr.GetDecimal(2);
					sud.Description = rdr.GetStringValueByIndex(3).Trim();

					result.Add(sud);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Lists the riders that come with the plan, each described by its own availablePlans row.
		/// </summary>
		public System.Collections.ArrayList GetInherentRiders(string planCode)
		{
			var result = new System.Collections.ArrayList();

			// DISTINCT collapses duplicates that the availablePlans join would otherwise create
			// for riders listed there more than once with the same description. Riders with no
			// availablePlans row are dropped by the inner join.
			var sql = @"SELECT distinct r.agelo , r.agehi , r.rider , a.planDesc FROM eaInherentRiders r " +
				   "  JOIN availablePlans a ON a.plancode = r.rider WHERE r.planCode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var rd = new RiderData();
					rd.AgeLow = rdr.GetInt32(0);
					rd.AgeHigh = rdr.GetInt32(1);
					rd.Code = rdr.GetStringValueByIndex(2).Trim();
					rd.Description = rdr.GetStringValueByIndex(3).Trim();

					result.Add(rd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}


		/// <summary>
		/// Lists the plan's riders from eaRiders minus those that GetInherentRiders returns. The
		/// left join finds a matching inherent rider, and the null test keeps only rows without
		/// one, so the two lists never share a rider code for the same plan.
		/// </summary>
		public System.Collections.ArrayList GetRiders(string planCode)
		{
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT distinct r.agelo , r.agehi , r.rider , a.planDesc FROM eaRiders r " +
				   "  JOIN availablePlans a ON a.plancode = r.rider " +
			  "  LEFT JOIN eaInherentRiders ir ON ir.planCode = r.planCode AND ir.rider = r.rider " +
				   "WHERE r.planCode = @p1 AND ir.rider is null ";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var rd = new RiderData();
					rd.AgeLow = rdr.GetInt32(0);
					rd.AgeHigh = rdr.GetInt32(1);
					rd.Code = rdr.GetStringValueByIndex(2).Trim();
					rd.Description = rdr.GetStringValueByIndex(3).Trim();

					result.Add(rd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Loads the benefits that are inherent to the plan, mirroring GetSupplementalBenefits but
		/// with an inner join to eaInherentBenefits instead of an exclusion. Rows whose eaBenefits
		/// description equals the literal in the filter are left out.
		/// </summary>
		public System.Collections.ArrayList GetInherentBenefits(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  b.agelo , b.agehi , b.benefitID , b.mbeneitem , b.fbeneitem , b.vpu , b.assemble , b.shortName , b.minlimit , b.minlimitu , b.maxlimit , b.maxlimitu , b.assulimit , b.assulimitu , b.effdate , b.lastdate FROM eaSuppBenefits b " +
				   "  JOIN eaInherentBenefits ib ON ib.benefitID = b.benefitID and ib.plancode = b.planCode " +
		   "  JOIN eaBenefits be on be.benefitId = b.benefitId " +
				   "WHERE b.plancode = @p1" +
				   "  AND be.benefdesc <> 'UNDEF'";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var sbd = new SupplementalBenefitData();
					sbd.AgeLow = rdr.GetInt32(0);
					sbd.AgeHigh = rdr.GetInt32(1);
					// A placeholder holding only the id, which the loop after the reader replaces
					// with the full BenefitData.
					sbd.Benefit = new BenefitData();
					sbd.Benefit.BenefitId = rdr.GetStringValueByIndex(2).Trim();
					// Columns 3 and 4 are skipped, so the remaining reads use the positions from
					// the SELECT list, not consecutive ones.
					sbd.Vpu = rdr.GetDecimal(5);
					sbd.Assemble = rdr.GetStringValueByIndex(6).Trim();
					sbd.ShortName = rdr.GetStringValueByIndex(7).Trim();
					sbd.MinLimit = rdr.GetDecimal(8);
					sbd.MinLimitUse = rdr.GetStringValueByIndex(9).Trim();
					sbd.MaxLimit = rdr.GetDecimal(10);
					sbd.MaxLimitUse = rdr.GetStringValueByIndex(11).Trim();
					sbd.AssumedLimit = rdr.GetDecimal(12);
					sbd.AssumedLimitUse = rdr.GetStringValueByIndex(13).Trim();
					sbd.EffectiveDate = rdr.GetDateTime(14);
					sbd.LastEffectiveDate = rdr.GetDateTime(15);

					result.Add(sbd);
				}
			}
			finally
			{
				rdr.Close();
			}

			// Runs after the reader is closed because each step issues further commands.
			// GetBenefits must run first, since the two rate lookups read the id from the object
			// it returns.
			foreach (SupplementalBenefitData sbd in result)
			{
				//	Benefit information/screen data retrieval per benefit
				sbd.Benefit = GetBenefits(sbd.Benefit.BenefitId);
				sbd.BenefitRateDataCollection = GetBenefitRates(planCode, sbd.Benefit.BenefitId);
				sbd.HealthBenefitRateDataCollection = GetHealthBenefitRates(planCode, sbd.Benefit.BenefitId);
			}

			return result;
		}

		/// <summary>
		/// Loads the plan's non-inherent benefits, meaning eaSuppBenefits rows with no
		/// eaInherentBenefits match, together with their benefit details and rates. It returns them
		/// sorted by AgeLow.
		/// </summary>
		public System.Collections.ArrayList GetSupplementalBenefits(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			// The left join plus "ib.benefitID is null" keeps only benefits that are not inherent
			// for this plan, so this list and GetInherentBenefits never share a benefit for the
			// same plan.
			var sql = @"SELECT  b.agelo , b.agehi , b.benefitID , b.mbeneitem , b.fbeneitem , b.vpu , b.assemble , b.shortName , b.minlimit , b.minlimitu , b.maxlimit , b.maxlimitu , b.assulimit , b.assulimitu , b.effdate , b.lastdate FROM eaSuppBenefits b " +
				   "  LEFT JOIN eaInherentBenefits ib ON ib.benefitID = b.benefitID and ib.planCode = b.planCode " +
		   "  JOIN eaBenefits be on be.benefitId = b.benefitId " +
				   "WHERE b.plancode = @p1 and ib.benefitID is null " +
				   "  AND be.benefdesc <> 'UNDEF'";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var sbd = new SupplementalBenefitData();
					sbd.AgeLow = rdr.GetInt32(0);
					sbd.AgeHigh = rdr.GetInt32(1);
					sbd.Benefit = new BenefitData();
					sbd.Benefit.BenefitId = rdr.GetStringValueByIndex(2).Trim();
					sbd.Vpu = rdr.GetDecimal(5);
					sbd.Assemble = rdr.GetStringValueByIndex(6).Trim();
					sbd.ShortName = rdr.GetStringValueByIndex(7).Trim();
					sbd.MinLimit = rdr.GetDecimal(8);
					sbd.MinLimitUse = rdr.GetStringValueByIndex(9).Trim();
					sbd.MaxLimit = rdr.GetDecimal(10);
					sbd.MaxLimitUse = rdr.GetStringValueByIndex(11).Trim();
					sbd.AssumedLimit = rdr.GetDecimal(12);
					sbd.AssumedLimitUse = rdr.GetStringValueByIndex(13).Trim();
					sbd.EffectiveDate = rdr.GetDateTime(14);
					sbd.LastEffectiveDate = rdr.GetDateTime(15);

					result.Add(sbd);
				}
			}
			finally
			{
				rdr.Close();
			}

			foreach (SupplementalBenefitData sbd in result)
			{
				//	Benefit information/screen data retrieval per benefit
				sbd.Benefit = GetBenefits(sbd.Benefit.BenefitId);
				sbd.BenefitRateDataCollection = GetBenefitRates(planCode, sbd.Benefit.BenefitId);
				sbd.HealthBenefitRateDataCollection = GetHealthBenefitRates(planCode, sbd.Benefit.BenefitId);
			}

			// Sort plan ages in ascending order 
			var d = result.ToArray().Select(item => new { o = item, hrd = (SupplementalBenefitData)item }).Select(a => a.hrd);
			// OrderBy is a stable sort, so rows with equal AgeLow keep their reader order. AgeLow
			// values 40, 0, 18 come out as 0, 18, 40.
			var ascending = d.OrderBy(o => o.AgeLow).ToArray();
			result = new System.Collections.ArrayList(ascending);

			return result;
		}

		/// <summary>
		/// Returns the plan's value-per-unit bands from eaVPU, one object per row, unsorted.
		/// </summary>
		public System.Collections.ArrayList GetVPUs(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , vpu FROM eaVPU WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var vpu = new ValuePerUnitData();
					vpu.AgeLow = rdr.GetInt32(0);
					vpu.AgeHigh = rdr.GetInt32(1);
					vpu.Vpu = rdr.GetDecimal(2);

					result.Add(vpu);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		public System.Collections.ArrayList GetPlanStates(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			// maxpolfee is the SQL literal 0.0, so MaxPolicyFee is zero on every row. The inner
			// join with eaIssueAges yields one entry per issue-age row for each state, and omits
			// states that have none.
			var sql = @"SELECT  ps.state , 0.0 as maxpolfee , ps.startdate , ps.enddate , i.issuelo , i.issuehi , i.agecalc FROM eaPlanState ps " +
				   "  join eaIssueAges i on ps.plancode = i.plancode and ps.state = i.state " +
			   "WHERE ps.plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var psd = new PlanStateData();
					psd.State = rdr.GetStringValueByIndex(0).Trim();
					psd.MaxPolicyFee = rdr.GetValueByIndex<decimal>(1);
					psd.StartDate = rdr.GetDateTime(2);
					psd.EndDate = rdr.GetDateTime(3);
					psd.AgeLow = rdr.GetInt32(4);
					psd.AgeHigh = rdr.GetInt32(5);
					psd.AgeCalc = rdr.GetStringValueByIndex(6).Trim();

					result.Add(psd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns the plan's mode-calculation rows, with the three mode factors turned from
		/// percentages into fractions.
		/// </summary>
		public System.Collections.ArrayList GetModeCalcs(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , semi , quarterly , monthly , assemrule , benerule , roundrule , dfrule , ofrule , collectfee , effctdate , lastdate FROM eaModeCalc WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var mcd = new ModeCalculationData();
					mcd.AgeLow = rdr.GetInt32(0);
					mcd.AgeHigh = rdr.GetInt32(1);
					// The stored values are percentages: 52 becomes 0.52 and 8.5 becomes 0.085.
					mcd.SemiannualFactor = rdr.GetDecimal(2) / 100;
					mcd.QuarterlyFactor = rdr.GetDecimal(3) / 100;
					mcd.MonthlyFactor = rdr.GetDecimal(4) / 100;
					mcd.AssembleRule = rdr.GetStringValueByIndex(5).Trim();
					mcd.BenefitRule = rdr.GetStringValueByIndex(6).Trim();
					mcd.RoundingRule = rdr.GetStringValueByIndex(7).Trim();
					mcd.DirectFormRule = rdr.GetStringValueByIndex(8).Trim();
					mcd.OtherFormRule = rdr.GetStringValueByIndex(9).Trim();
					mcd.CollectionFee = rdr.GetDecimal(10);
					mcd.EffectiveDate = rdr.GetDateTime(11);
					mcd.LastEffectiveDate = rdr.GetDateTime(12);

					// Keeps the effective range from being inverted. A last date earlier than the
					// effective date collapses to the effective date itself.
					if (mcd.LastEffectiveDate < mcd.EffectiveDate)
					{
						// Just set the last date to the effective date
						mcd.LastEffectiveDate = mcd.EffectiveDate;
					}

					result.Add(mcd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns the plan's limit rows from eaLimits.
		/// </summary>
		public System.Collections.ArrayList GetLimits(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , minlimit , minuse , maxlimit , maxuse , rider , rideruse , effdate , lstdate FROM eaLimits WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					// Reads the columns strictly in SELECT order. A column added to the query must
					// have its read inserted at the same position, or every later field shifts.
					var index = 0;

					var ld = new LimitData();
					ld.AgeLow = rdr.GetInt32(index++);
					ld.AgeHigh = rdr.GetInt32(index++);
					ld.MinLimit = rdr.GetDecimal(index++);
					ld.MinLimitUse = rdr.GetStringValueByIndex(index++).Trim();
					ld.MaxLimit = rdr.GetDecimal(index++);
					ld.MaxLimitUse = rdr.GetStringValueByIndex(index++).Trim();
					ld.RiderLimit = rdr.GetDecimal(index++);
					ld.RiderLimitUse = rdr.GetStringValueByIndex(index++).Trim();
					ld.EffectiveDate = rdr.GetDateTime(index++);
					ld.LastEffectiveDate = rdr.GetDateTime(index++);

					result.Add(ld);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns premium limits. Unlike most tables here, the age columns are named agelow and
		/// agehigh.
		/// </summary>
		public System.Collections.ArrayList GetPremiumLimits(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelow , agehigh , minlimit , maxlimit FROM eaPremiumLimits WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var index = 0;

					var pld = new PremiumLimitData();
					pld.AgeLow = rdr.GetInt32(index++);
					pld.AgeHigh = rdr.GetInt32(index++);
					// The decimal columns are converted to double because PremiumLimitData stores
					// them that way. Precision beyond double's is lost.
					pld.MinLimit = Convert.ToDouble(rdr.GetDecimal(index++));
					pld.MaxLimit = Convert.ToDouble(rdr.GetDecimal(index++));

					result.Add(pld);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns the plan's health rate rows in server order. GetHealthBenefitRates reads the
		/// same column layout from eaHBenefitRates.
		/// </summary>
		public System.Collections.ArrayList GetHealthRates(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , sex , varycode , premkey , premium , unitvar , unitvaru FROM eaHealthRates WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var hrd = new HealthRateData();
					hrd.AgeLow = rdr.GetInt32(0);
					hrd.AgeHigh = rdr.GetInt32(1);
					hrd.Sex = rdr.GetInt32(2);
					hrd.VaryCode = rdr.GetStringValueByIndex(3).Trim();
					hrd.PremiumKey = rdr.GetStringValueByIndex(4).Trim();
					hrd.Rate = rdr.GetDecimal(5);
					hrd.UnitVariation = rdr.GetDecimal(6);
					hrd.UnitVariationUse = rdr.GetStringValueByIndex(7).Trim();

					result.Add(hrd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		public System.Collections.ArrayList GetLifeRates(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			// Sorted by agelo in SQL, so callers get ascending bands without any sorting in C#.
			var sql = @"SELECT  agelo , agehi , itemCode , rate FROM eaLifeRates WHERE plancode = @p1 ORDER BY agelo";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var lrd = new LifeRateData();
					lrd.AgeLow = rdr.GetInt32(0);
					lrd.AgeHigh = rdr.GetInt32(1);
					// itemCode is read with GetInt32 into Sex, so that column must hold an integer
					// value.
					lrd.Sex = rdr.GetInt32(2);
					lrd.Rate = rdr.GetDecimal(3);

					result.Add(lrd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns the plan's policy fee rows, each with its age band, fee amount and factor code.
		/// </summary>
		public System.Collections.ArrayList GetPolicyFees(string planCode)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , fee , factorCode FROM eaPolFees WHERE plancode = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var pfd = new PolicyFeeData();
					pfd.AgeLow = rdr.GetInt32(0);
					pfd.AgeHigh = rdr.GetInt32(1);
					pfd.Fee = rdr.GetDecimal(2);
					pfd.FactorCode = rdr.GetStringValueByIndex(3).Trim();

					result.Add(pfd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Retrieve benefit rates using a plan code and a benefitId
		/// </summary>
		/// <param name="planCode"></param>
		/// <param name="benefitID"></param>
		/// <returns></returns>
		public System.Collections.ArrayList GetBenefitRates(string planCode, string benefitID)
		{
			// Results
			var result = new System.Collections.ArrayList();

			// Sorted in SQL by age band and then by sex, so entries for the same band sit next to
			// each other.
			var sql = @"SELECT  agelo , agehi , sex , rate FROM eaBenefitRates WHERE plancode = @p1 and benefitID = @p2 ORDER BY agelo, agehi, sex";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);
			cmd.Parameters.AddWithValue("@p2", benefitID);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var brd = new BenefitRateData();
					brd.AgeLow = rdr.GetInt32(0);
					brd.AgeHigh = rdr.GetInt32(1);
					brd.Sex = rdr.GetInt32(2);
					brd.Rate = rdr.GetDecimal(3);

					result.Add(brd);
				}
			}
			finally
			{
				rdr.Close();
			}

			return result;
		}

		/// <summary>
		/// Returns health rate rows for one benefit of one plan, sorted by AgeLow in C# after
		/// reading.
		/// </summary>
		public System.Collections.ArrayList GetHealthBenefitRates(string planCode, string benefitID)
		{
			// Results
			var result = new System.Collections.ArrayList();

			var sql = @"SELECT  agelo , agehi , sex , varyCode , premkey , premium , unitvar , unitvaru FROM eaHBenefitRates WHERE plancode = @p1 and benefitID = @p2";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", planCode);
			cmd.Parameters.AddWithValue("@p2", benefitID);

			var rdr = cmd.ExecuteReader();
			try
			{
				while (rdr.Read())
				{
					var hrd = new HealthRateData();
					hrd.AgeLow = rdr.GetInt32(0);
					hrd.AgeHigh = rdr.GetInt32(1);
					hrd.Sex = rdr.GetInt32(2);
					hrd.VaryCode = rdr.GetStringValueByIndex(3).Trim();
					hrd.PremiumKey = rdr.GetStringValueByIndex(4).Trim();
					hrd.Rate = rdr.GetDecimal(5);
					hrd.UnitVariation = rdr.GetDecimal(6);
					hrd.UnitVariationUse = rdr.GetStringValueByIndex(7).Trim();

					result.Add(hrd);
				}
			}
			finally
			{
				rdr.Close();
			}

			// Sort plan ages in ascending order 
			var d = result.ToArray().Select(item => new { o = item, hrd = (HealthRateData)item }).Select(a => a.hrd);
			var ascending = d.OrderBy(o => o.AgeLow).ToArray();
			result = new System.Collections.ArrayList(ascending);

			return result;
		}

		/// <summary>
		/// Retrieve benefit information and screens for a benefit
		/// </summary>
		/// <param name="benefitId"></param>
		/// <returns></returns>
		public BenefitData GetBenefits(string benefitId)
		{
			// Fields keep their defaults, including BenefitId, when eaBenefits has no row for the
			// id. Only the first matching row is read.
			var result = new BenefitData();

			var sql = @"SELECT  benefdesc , screenCode , startDate , endDate FROM eaBenefits WHERE benefitId = @p1";

			var cmd = new SqlCommand(sql, _db);
			cmd.Parameters.AddWithValue("@p1", benefitId);

			var rdr = cmd.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					result.BenefitId = benefitId;
					result.BenefitDescription = rdr.GetStringValueByIndex(0).Trim();
					result.ScreenCode = rdr.GetStringValueByIndex(1).Trim();
					result.StartDate = rdr.GetDateTime(2);
					result.EndDate = rdr.GetDateTime(3);
				}
			}
			finally
			{
				rdr.Close();
			}

			// Passes the benefit id as the planCode argument, so benefit screen units are the
			// eaScreenUnits rows whose planCode column equals the benefit id.
			result.ScreenUnitCollection = GetScreenUnits(benefitId);

			return result;
		}

		/// <summary>
		/// Payload for ProcessStatusChange. Percentage stays 0 unless set, and only the plan-code
		/// and form loops set it.
		/// </summary>
		public class StatusChangeArgs : EventArgs
		{
			public string Message
			{
				get;
				set;
			}

			public int Percentage
			{
				get;
				set;
			}
		}
	}
}
