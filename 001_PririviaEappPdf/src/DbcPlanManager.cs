/*
 * Reads plan, form, benefit and birthplace reference data over one OLE DB connection and builds
 * PlanCodeData, FormInformationData and related data objects from the rows. Connect must run
 * first, because it opens the _db connection that every query method reuses, and Disconnect closes
 * it. The lookups are layered. GetPlanCodeData loads one plan row and then calls a dozen per-plan
 * readers, and the two benefit readers call GetBenefits and both rate readers for each benefit.
 * Methods that fan out first buffer their keys from a reader and close it, so each follow-up query
 * on the shared connection starts with no reader open.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using Pririvia.Framework.Logging;


namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Plan source backed by the database file named by the base class's DatabaseFile. The query
	/// methods work only between a successful Connect and a Disconnect.
	/// </summary>
	public class DbcPlanManager : PlanManagerBase
	{
		/// <summary>
		/// This one connection is shared by every query below. Each Connect call replaces it with a
		/// fresh instance, and it is null until the first call.
		/// </summary>
		OleDbConnection _db;

		public DbcPlanManager(string filename) : base(filename) {}

    /// <summary>
    /// Returns true only when Open succeeds. An OleDbException is logged at Critical priority and
    /// turned into false, while any other exception type propagates to the caller.
    /// </summary>
    public override bool Connect()
    {
      var connected = false;
      _db = new OleDbConnection();
      // The file path from DatabaseFile is concatenated into the connection string as it stands.
      _db.ConnectionString = "Provider=VFPOLEDB.1;Data Source=" + DatabaseFile + ";";

      try
      {
        _db.Open();
        connected = true;
      }
      catch (OleDbException e)
      {
        // The provider's message is appended on a new line. _db still holds the unopened
        // connection after a failure.
        Log("Failed to connect to database." + System.Environment.NewLine + e.Message, PriorityEnumeration.Critical);
        connected = false;
      }

      return connected;
    }

    public override void Disconnect()
    {
    	// Throws NullReferenceException if Connect was never called, because _db is still null
    	// then.
    	_db.Close();
    }


        ///<summary>
        ///Gets list of base plans meeting criteria
        ///</summary>
    public override ArrayList GetBasePlans(PdfCriteria criteria)
    {
      var plans = new ArrayList();
      var plancodes = new ArrayList();
      // The sex filter accepts rows whose sex equals the applicant's code or is 0, so a plan
      // stored with sex 0 matches every applicant. Rows whose base is '1', '4' or '7' are left
      // out.
      var sql = "SELECT " +
                " plancode " + 
                "FROM AvailablePlans " + 
                "WHERE (sex = ? or sex = 0) " + 
                "  and state = ? " + 
                "  and lob = ? " +
                "  and base not in ('1', '4', '7')";
      var command = new OleDbCommand(sql, _db);
      // OLE DB binds '?' markers by position, not by name, so these three Add calls must stay in
      // the same order as the markers in the WHERE clause.
      command.Parameters.Add("@p1", OleDbType.Integer, 8).Value = criteria.Primary.Sex.Code;
      command.Parameters.Add("@p2", OleDbType.Char, 2).Value = criteria.State;
      // The line-of-business enum's numeric value is sent as a single character to match the
      // one-character lob parameter.
      command.Parameters.Add("@p3", OleDbType.Char, 1).Value = (char)criteria.PsuedoLineOfBusiness;
     
      // The codes are buffered and the reader is closed before any GetPlan call, so each plan
      // lookup runs its own queries on _db with no reader still open.
      var reader = command.ExecuteReader();

      try
      { 
        while(reader.Read())
        {
          plancodes.Add(reader.GetString(0));
        }
      }
      finally
      {
        reader.Close();
      }

      foreach(string pc in plancodes)
      {
        // A code for which GetPlan returns null is skipped, so the result can be shorter than the
        // code list. An empty query result gives an empty list.
        var plan = GetPlan(pc, criteria);
        if (plan != null)
          plans.Add(plan);
      }
      return plans;
    }


		/// <summary>
		/// Gets a list of all the available plan codes <see cref="pririvia.eapp.pdf.PlanCodeData"/> objects.
		/// </summary>
		public ArrayList GetAvailablePlanCodes()
		{
			ArrayList dataCollection = new ArrayList();
			ArrayList plans = new ArrayList();
			// DISTINCT keeps one entry per code even when AvailablePlans lists a code on several
			// rows.
			var sql = "SELECT distinct plancode FROM AvailablePlans";
			var command = new OleDbCommand(sql, _db);

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					plans.Add(reader.GetString(0));
				}
			}
			finally
			{
				reader.Close();
			}

			// Each code triggers a full GetPlanCodeData load, which runs more than a dozen further
			// queries, so the cost grows with the number of distinct codes.
			foreach (string p in plans)
			{
				var data = GetPlanCodeData(p);

				if (data != null)
					dataCollection.Add(data);
			}

			return dataCollection;
		}


		/// <summary>
		/// Loads birthplace entries from the mib table: rows of type 'Int' whose comment is 'CAN'
		/// or 'USA', plus every 'ISO' row. They are sorted by cweight and then cname, so the list
		/// comes back in weight order.
		/// </summary>
		public ArrayList GetMibBirthplaces()
		{
			var list = new ArrayList();

			var sql = "SELECT distinct cname , ccomment , ccurrent , cweight " +
							"FROM mib " +
							"WHERE (ctype = 'Int' AND (ccomment = 'CAN' OR ccomment = 'USA')) " +
							"   OR ctype = 'ISO' " +
							"ORDER BY cweight , cname";
			var command = new OleDbCommand(sql, _db);

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new MibBirthplaceData();

					data.Description = reader.GetString(0).Trim();

					// ccomment is used only to pick the Type below and is not stored on the
					// object.
					var type = reader.GetString(1).Trim();

					// Code comes from the ccurrent column, and Weight keeps cweight as trimmed
					// text rather than a number.
					data.Code = reader.GetString(2).Trim();
					data.Weight = reader.GetString(3).Trim();

					// The comparisons are exact after Trim, so 'usa' or any ISO row whose comment
					// is not one of these two values gets Other.
					if (type == "USA")
					{
						data.Type = MibTypeEnumeration.UnitedStates;
					}
					else if (type == "CAN")
					{
						data.Type = MibTypeEnumeration.Canada;
					}
					else
						data.Type = MibTypeEnumeration.Other;

					list.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return list;
		}


		/// <summary>
		/// Gets a list of all the available forms <see cref="pririvia.eapp.pdf.FormInformationData"/> objects.
		/// </summary>
		public ArrayList GetForms()
		{
			ArrayList dataCollection = new ArrayList();
			ArrayList forms = new ArrayList();

			var sql = "SELECT distinct formName FROM eaForms";
			var command = new OleDbCommand(sql, _db);

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					// The names are trimmed here, so GetFormInformationData receives them without
					// trailing padding.
					forms.Add(reader.GetString(0).Trim());
				}
			}
			finally
			{
				reader.Close();
			}

			foreach (string p in forms)
			{
				var data = GetFormInformationData(p);

				if (data != null)
					dataCollection.Add(data);
			}

			return dataCollection;
		}



		/// <summary>
		/// Gets a single <see cref="pririvia.eapp.pdf.FormInformationData"/> object based on key.
		/// </summary>
		public virtual FormInformationData GetFormInformationData (string formName)
		{
			// Returns a default-filled object rather than null when no eaForms row has this name.
			// formId then stays 0, and GetFormStates is queried with 0.
			var data = new FormInformationData();
			var formId = 0;

			var sql = 
				"SELECT " + 
					" f.formname " +
					", f.formtype " + 
					", f.formdesc " +
					", f.mediatype " + 
					", f.groupid " +
					", f.formid " +
          ", f.criteria " +
          ", f.dms_doctyp " +
				" FROM eaForms f " + 
				"WHERE f.formname = ?";

			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 50).Value = formName;

			var reader = command.ExecuteReader();

			try
			{
				// Only the first matching row is read, and any further rows with the same name are
				// ignored.
				if (reader.Read())
				{
					data.ClassName = reader.GetString(0).Trim();
					// The type and the media type are each the first character of their column
					// cast to an enum, so those enum values are character codes. formtype is
					// indexed without Trim, so a leading space becomes the value. An empty media
					// type throws IndexOutOfRangeException at [0].
					data.Type = (FormTypeEnumeration) reader.GetString(1)[0];
					data.Description = reader.GetString(2).Trim();
					data.MediaType = (FormMediaTypeEnumeration) reader.GetString(3).Trim()[0];
					data.GroupId = reader.GetString(4).Trim();

					formId = reader.GetInt32(5);

					data.AdditionalCriteria = reader.GetString(6).Trim();
          data.DmsDocumentType = reader.GetString(7).Trim();
        }
			}
			finally
			{
				reader.Close();
			}

			// Runs after the reader is closed, so the state query does not share _db with an open
			// reader.
			data.FormStateDataCollection = GetFormStates(formId);

			return data;
		}


		/// <summary>
		/// Gets a list of all the valid form state <see cref="pririvia.eapp.pdf.FormStateData"/> objects.
		/// </summary>
		public virtual ArrayList GetFormStates(int formId)
		{
			// Collects every eaFormState row for the form ID, with the state trimmed and both
			// dates kept. No matching row gives an empty list.
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  state " +
						"      , startdate " +
						"      , enddate " +
						"FROM eaFormState " +
						"WHERE formId = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Integer, 6).Value = formId;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new FormStateData();

					data.State = reader.GetString(0).Trim();
					data.StartDate = reader.GetDateTime(1);
					data.EndDate = reader.GetDateTime(2);

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}

		/// <summary>
		/// Gets a single <see cref="pririvia.eapp.pdf.PlanCodeData"/> object based on key.
		/// </summary>
		public override PlanCodeData GetPlanCodeData(string planCode)
		{
			// Always returns a new PlanCodeData. When no joined row matches the code, its scalar
			// fields keep their defaults, but the child collections below are still loaded for
			// that code.
			var planData = new PlanCodeData();

			// The inner join means a plan must exist in both eaPlanCodes and availablePlans to be
			// found. The ordinals read below follow this column order exactly.
			var sql = "SELECT  p.plancode " +
                "      , p.shortname " +
                "      , p.form " +
                "      , p.classcode " +
                "      , p.basecode " +
                "      , p.subcode " +
                "      , a.plandesc " +
                "      , p.sex " +
                "      , p.base " +
                "      , a.insureds " +
                "      , a.ridermask " +
                "      , a.lob " +
                "      , a.screenCode " +
                "      , a.planGroup " +
                "      , p.smoker" +
                "      , p.cvuse " +
                "FROM availablePlans a " +
                "  join eaPlanCodes p on p.planCode = a.planCode " +
                "WHERE p.plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var planReader = command.ExecuteReader();

      try
      {
        // Only the first joined row is used.
        if (planReader.Read())
        {
          planData.Code = planReader.GetString(0).Trim();
          planData.ShortName = planReader.GetString(1).Trim();
          planData.Form = planReader.GetString(2).Trim();
          planData.ClassCode = planReader.GetString(3).Trim();
          planData.BaseCode = planReader.GetString(4).Trim();
          planData.SubCode = planReader.GetString(5).Trim();
          planData.Description = planReader.GetString(6).Trim();
          planData.Sex = planReader.GetInt32(7);
          planData.BaseType = planReader.GetString(8).Trim();
          planData.Insureds = planReader.GetInt32(9);
					// RiderInsureds is filled from the ridermask column.
					planData.RiderInsureds = planReader.GetInt32(10);
					planData.Plob = planReader.GetString(11).Trim();

          planData.ScreenName = planReader.GetString(12).Trim();
          planData.GroupId = planReader.GetString(13).Trim();
          planData.SmokerPlan = planReader.GetInt32(14);
          planData.CashValueUse = planReader.GetString(15).Trim();
        }
      }
      finally
      {
        planReader.Close();
      }

      // Each child loader opens and closes its own reader after planReader is closed, and none of
      // them reads another's result. All of them must stay after the finally block.
      planData.SupplementalBenefitDataCollection = GetSupplementalBenefits(planCode);
      planData.VpuCollection = GetVPUs(planCode);
      planData.PlanStateDataCollection = GetPlanStates(planCode);
      planData.ModeCalculationDataCollection = GetModeCalcs(planCode);
      planData.LimitDataCollection = GetLimits(planCode);
			planData.PremiumLimitDataCollection = GetPremiumLimits(planCode);
			planData.HealthRateDataCollection = GetHealthRates(planCode);
			planData.LifeRateDataCollection = GetLifeRates(planCode);
       
      planData.PolicyFeeDataCollection = GetPolicyFees(planCode);
      planData.RiderDataCollection = GetRiders(planCode);
      planData.InherentBenefitDataCollection = GetInherentBenefits(planCode);
      planData.InherentRiderDataCollection = GetInherentRiders(planCode);
      planData.ScreenUnitCollection = GetScreenUnits(planCode);
      
			return planData;
		}


    public ArrayList GetScreenUnits(string planCode)
    {
      ArrayList dataCollection = new ArrayList();

      // DISTINCT drops rows that repeat across all four columns.
      var sql = "SELECT distinct r.agelo " +
                "      , r.agehi " +
                "      , r.units " +
                "      , r.screenDesc " +
                "FROM eaScreenUnits r " +
                "WHERE r.planCode = ?";

      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      {
        while (reader.Read())
        {
          var data = new ScreenUnitData();
          data.AgeLow = reader.GetInt32(0);
          data.AgeHigh = reader.GetInt32(1);
          // Units arrive as decimal and are narrowed to double.
          data.Units = (double)reader.GetDecimal(2);
          data.Description = reader.GetString(3).Trim();
          dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }
      return dataCollection;
    }


		/// <summary>
		/// Inherent riders are the rows in eaInherentRiders. The join to availablePlans supplies
		/// each rider's description and drops any rider code that availablePlans does not list.
		/// </summary>
		public ArrayList GetInherentRiders(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT distinct r.agelo " +
								"      , r.agehi " +
								"      , r.rider " + 
								"      , a.planDesc " +
								"FROM eaInherentRiders r " +
								"  JOIN availablePlans a ON a.plancode = r.rider " + 
								"WHERE r.planCode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new RiderData();
					data.AgeLow = reader.GetInt32(0);
					data.AgeHigh = reader.GetInt32(1);
					data.Code = reader.GetString(2).Trim();
					data.Description = reader.GetString(3).Trim();

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


    public ArrayList GetRiders(string planCode)
    {
      ArrayList dataCollection = new ArrayList();

      // The LEFT JOIN with 'ir.rider is null' keeps only riders that have no eaInherentRiders row
      // for the same plan. A rider is therefore returned either here or by GetInherentRiders,
      // never by both.
      var sql = "SELECT distinct r.agelo " +
                "      , r.agehi " +
                "      , r.rider " + 
                "      , a.planDesc " +
                "FROM eaRiders r " +
                "  JOIN availablePlans a ON a.plancode = r.rider " + 
                "  LEFT JOIN eaInherentRiders ir ON ir.planCode == r.planCode AND ir.rider == r.rider " +
                "WHERE r.planCode = ? AND ir.rider is null " ;
      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      {
        while (reader.Read())
        {
            var data = new RiderData();
            data.AgeLow = reader.GetInt32(0);
            data.AgeHigh = reader.GetInt32(1);
            data.Code = reader.GetString(2).Trim();
            data.Description = reader.GetString(3).Trim();
          
            dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }

      return dataCollection;
    }


    /// <summary>
    /// Returns the eaSuppBenefits rows that also appear in eaInherentBenefits for the plan, leaving
    /// out any whose eaBenefits description is 'UNDEF'. GetSupplementalBenefits returns the
    /// non-inherent rest.
    /// </summary>
    public ArrayList GetInherentBenefits(string planCode)
    {
      ArrayList dataCollection = new ArrayList();

      var sql = "SELECT " + 
                "  b.agelo " +
                "  , b.agehi " +
                "  , b.benefitID " +
                "  , b.mbeneitem " +
                "  , b.fbeneitem " +
                "  , b.vpu " +
                "  , b.assemble " +
                "  , b.shortName " +
                "  , b.minlimit " +
                "  , b.minlimitu " +
                "  , b.maxlimit " +
                "  , b.maxlimitu " +
                "  , b.assulimit " +
                "  , b.assulimitu " +
                "  , b.effdate " +
                "  , b.lastdate " +
                "FROM eaSuppBenefits b " +
                "  JOIN eaInherentBenefits ib ON ib.benefitID == b.benefitID and ib.plancode == b.planCode " +
                "  JOIN eaBenefits be on be.benefitId = b.benefitId " +
                "WHERE b.plancode = ? " +
                "  AND be.benefdesc != 'UNDEF'" ;

      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      {
        while (reader.Read())
        {
          var data = new SupplementalBenefitData();
                
          data.AgeLow = reader.GetInt32(0);
          data.AgeHigh = reader.GetInt32(1);
          data.Benefit = new BenefitData();
          // Only the ID is set here. The placeholder BenefitData is replaced in the second pass
          // below.
          data.Benefit.BenefitId = reader.GetString(2).Trim();
          data.Vpu = reader.GetDecimal(5);
          data.Assemble = reader.GetString(6).Trim();
          data.ShortName = reader.GetString(7).Trim();
          data.MinLimit = reader.GetDecimal(8);
          data.MinLimitUse = reader.GetString(9).Trim();
          data.MaxLimit = reader.GetDecimal(10);
          data.MaxLimitUse = reader.GetString(11).Trim();
          data.AssumedLimit = reader.GetDecimal(12);
          data.AssumedLimitUse = reader.GetString(13).Trim();
          data.EffectiveDate = reader.GetDateTime(14);
          data.LastEffectiveDate = reader.GetDateTime(15);
          
          dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }

      // In a second pass after the reader closes, each row's benefit is replaced with its full
      // eaBenefits record. Its rate lists are then loaded using the ID read back from that record.
      foreach(SupplementalBenefitData b in dataCollection)
      {
        b.Benefit = GetBenefits(b.Benefit.BenefitId);
        b.BenefitRateDataCollection = GetBenefitRates(planCode, b.Benefit.BenefitId);
        b.HealthBenefitRateDataCollection = GetHealthBenefitRates(planCode, b.Benefit.BenefitId);
      }

      return dataCollection;
    }


		/// <summary>
		/// Gets a list of all the valid supplemental benefit <see cref="pririvia.eapp.pdf.SupplementalBenefitData"/> objects.
		/// </summary>
		public ArrayList GetSupplementalBenefits(string planCode)
		{
      ArrayList dataCollection = new ArrayList();

      // Mirrors GetInherentBenefits with the join inverted: the LEFT JOIN plus 'ib.benefitID is
      // null' keeps only benefits not marked inherent for this plan. Each benefit therefore lands
      // in at most one of the two lists.
      var sql = "SELECT " + 
                "  b.agelo " +
                "  , b.agehi " +
                "  , b.benefitID " +
                "  , b.mbeneitem " +
                "  , b.fbeneitem " +
                "  , b.vpu " +
                "  , b.assemble " +
                "  , b.shortName " +
                "  , b.minlimit " +
                "  , b.minlimitu " +
                "  , b.maxlimit " +
                "  , b.maxlimitu " +
                "  , b.assulimit " +
                "  , b.assulimitu " +
                "  , b.effdate " +
                "  , b.lastdate " +
                "FROM eaSuppBenefits b  " +
                "  LEFT JOIN eaInherentBenefits ib ON ib.benefitID == b.benefitID and ib.planCode == b.planCode " +
                "  JOIN eaBenefits be on be.benefitId = b.benefitId " +
                "WHERE b.plancode = ? and ib.benefitID is null " + 
                "  AND be.benefdesc != 'UNDEF'" ;
      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      { 
        while(reader.Read())
        {
          var data = new SupplementalBenefitData();
          
          data.AgeLow = reader.GetInt32(0);
          data.AgeHigh = reader.GetInt32(1);
          data.Benefit = new BenefitData();
          data.Benefit.BenefitId = reader.GetString(2).Trim();
          data.Vpu = reader.GetDecimal(5);
          data.Assemble = reader.GetString(6).Trim();
          data.ShortName = reader.GetString(7).Trim();
          data.MinLimit = reader.GetDecimal(8);
          data.MinLimitUse = reader.GetString(9).Trim();
          data.MaxLimit = reader.GetDecimal(10);
          data.MaxLimitUse = reader.GetString(11).Trim();
          data.AssumedLimit = reader.GetDecimal(12);
          data.AssumedLimitUse = reader.GetString(13).Trim();
          data.EffectiveDate = reader.GetDateTime(14);
          data.LastEffectiveDate = reader.GetDateTime(15);
          
          dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }

      // This is the same enrichment pass as in GetInherentBenefits. It needs the buffered list
      // because the nested queries run on _db.
      foreach(SupplementalBenefitData b in dataCollection)
      {
        b.Benefit = GetBenefits(b.Benefit.BenefitId);
        b.BenefitRateDataCollection = GetBenefitRates(planCode, b.Benefit.BenefitId);
        b.HealthBenefitRateDataCollection = GetHealthBenefitRates(planCode, b.Benefit.BenefitId);
      }

      return dataCollection;
		}


		/// <summary>
		/// Gets a list of all the valid VPU <see cref="pririvia.eapp.pdf.ValuePerUnitData"/> objects.
		/// </summary>
		public ArrayList GetVPUs(string planCode)
		{
			// Builds one ValuePerUnitData per eaVPU row for the plan, each keyed by its age band.
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelo " +
						"      , agehi " +
						"      , vpu " +
						"FROM eaVPU " +
						"WHERE plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();		

			try
			{
				while (reader.Read())
				{
					var data = new ValuePerUnitData();
					data.AgeLow = reader.GetInt32(0);
					data.AgeHigh = reader.GetInt32(1);
					data.Vpu = reader.GetDecimal(2);

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}
		
		
		/// <summary>
		/// Gets a list of all the valid plan states <see cref="pririvia.eapp.pdf.PlanStateData"/> objects.
		/// </summary>
		public ArrayList GetPlanStates(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			// The join to eaIssueAges on plan and state yields one row per matching issue-age row.
			// A state with several issue-age bands therefore appears several times, and a state
			// with none is dropped.
			var sql = "SELECT  ps.state " +
						"      , 0 as maxpolfee " +
						"      , ps.startdate " +
						"      , ps.enddate " +
						"      , i.issuelo " +
						"      , i.issuehi " +
						"      , i.agecalc " +
						"FROM eaPlanState ps " +
            "     join eaIssueAges i on ps.plancode == i.plancode and ps.state = i.state " +
						"WHERE ps.plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new PlanStateData();
					data.State = reader.GetString(0).Trim();
					// MaxPolicyFee is read from the constant 0 column that the query supplies, not
					// from a table.
					data.MaxPolicyFee = reader.GetDecimal(1);
					data.StartDate = reader.GetDateTime(2);
					data.EndDate = reader.GetDateTime(3);
					data.AgeLow = reader.GetInt32(4);
					data.AgeHigh = reader.GetInt32(5);
					data.AgeCalc = reader.GetString(6).Trim();

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}
		
		
		/// <summary>
		/// Gets a list of all the valid mode calc <see cref="pririvia.eapp.pdf.ModeCalculationData"/> objects.
		/// </summary>
		public ArrayList GetModeCalcs(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelo " +
						"      , agehi " +
						"      , semi " +
						"      , quarterly " +
						"      , monthly " +
						"      , assemrule " +
						"      , benerule " +
						"      , roundrule " +
						"      , dfrule " +
						"      , ofrule " +
						"      , collectfee " +
						"      , effctdate " +
						"      , lastdate " +
						"FROM eaModeCalc " +
						"WHERE plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new ModeCalculationData();
					data.AgeLow = reader.GetInt32(0);
					data.AgeHigh = reader.GetInt32(1);
					// The stored factors are percentages, and dividing by 100 turns them into
					// fractions. For example, a stored 26.5 becomes 0.265.
					data.SemiannualFactor = reader.GetDecimal(2) / 100;
					data.QuarterlyFactor = reader.GetDecimal(3) / 100;
					data.MonthlyFactor = reader.GetDecimal(4) / 100;
					data.AssembleRule = reader.GetString(5).Trim();
					data.BenefitRule = reader.GetString(6).Trim();
					data.RoundingRule = reader.GetString(7).Trim();
					data.DirectFormRule = reader.GetString(8).Trim();
					data.OtherFormRule = reader.GetString(9).Trim();
					data.CollectionFee = reader.GetDecimal(10);
					data.EffectiveDate = reader.GetDateTime(11);
					data.LastEffectiveDate = reader.GetDateTime(12);

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


		/// <summary>
		/// Gets a list of all the valid benefit <see cref="pririvia.eapp.pdf.LimitData"/> objects.
		/// </summary>
		public ArrayList GetLimits(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelo " +
						"      , agehi " +
						"      , minlimit " +
						"      , minuse " +
						"      , maxlimit " +
						"      , maxuse " +
						"      , rider " +
						"      , rideruse " +
						"      , effdate " +
						"      , lstdate " +
						"FROM eaLimits " +
						"WHERE plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new LimitData();
					// The running index i advances in SELECT column order. Adding or moving a
					// column in the query means moving the matching read here too.
					var i = 0;

					data.AgeLow = reader.GetInt32(i++);
					data.AgeHigh = reader.GetInt32(i++);
					data.MinLimit = reader.GetDecimal(i++);
					data.MinLimitUse = reader.GetString(i++).Trim();
					data.MaxLimit = reader.GetDecimal(i++);
					data.MaxLimitUse = reader.GetString(i++).Trim();
					data.RiderLimit = reader.GetDecimal(i++);
					data.RiderLimitUse = reader.GetString(i++).Trim();
					data.EffectiveDate = reader.GetDateTime(i++);
					data.LastEffectiveDate = reader.GetDateTime(i++);

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


		/// <summary>
		/// Gets a list of all the valid premium limit <see cref="pririvia.eapp.pdf.PremiumLimitData"/> objects.
		/// </summary>
		public ArrayList	GetPremiumLimits(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelow " +
						"      , agehigh " +
						"      , minlimit " +
						"      , maxlimit " +
						"FROM eaPremiumLimits " +
						"WHERE plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new PremiumLimitData();
					var i = 0;

					data.AgeLow = reader.GetInt32(i++);
					data.AgeHigh = reader.GetInt32(i++);
					// The limits are read as decimal and converted to double for PremiumLimitData.
					data.MinLimit = Convert.ToDouble(reader.GetDecimal(i++));
					data.MaxLimit = Convert.ToDouble(reader.GetDecimal(i++));

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


		/// <summary>
		/// Gets a list of all the valid health <see cref="pririvia.eapp.pdf.HealthRateData"/> objects.
		/// </summary>
		public ArrayList GetHealthRates(string planCode)
		{
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelo " +
						"      , agehi " +
						"      , sex " +
						"      , varycode " +
						"      , premkey " +
						"      , premium " +
						"      , unitvar " +
						"      , unitvaru " +
						"FROM eaHealthRates " +
						"WHERE plancode = ?";
			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new HealthRateData();
					var i = 0;

					data.AgeLow = reader.GetInt32(i++);
					data.AgeHigh = reader.GetInt32(i++);
					data.Sex = reader.GetInt32(i++);
					data.VaryCode = reader.GetString(i++).Trim();
					data.PremiumKey = reader.GetString(i++).Trim();
					// The premium column fills Rate.
					data.Rate = reader.GetDecimal(i++);
					data.UnitVariation = reader.GetDecimal(i++);
					data.UnitVariationUse = reader.GetString(i++).Trim();

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


    /// <summary>
    /// Gets a list of all the valid life <see cref="pririvia.eapp.pdf.LifeRateData"/> objects.
    /// </summary>
    public ArrayList GetLifeRates(string planCode)
    {
      ArrayList dataCollection = new ArrayList();

      // ORDER BY agelo returns the age bands lowest first, unlike the other per-plan readers,
      // which impose no order.
      var sql = "SELECT  agelo " +
                "      , agehi " +
                "      , itemCode " +
                "      , rate " +
                "FROM eaLifeRates " +
                "WHERE plancode = ? " +
                "ORDER BY agelo";
      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      {
        while (reader.Read())
        {
          var data = new LifeRateData();
          var i = 0;

          data.AgeLow = reader.GetInt32(i++);
          data.AgeHigh = reader.GetInt32(i++);
          data.Sex = reader.GetInt32(i++);
          data.Rate = reader.GetDecimal(i++);
          
          dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }
      return dataCollection;
    }

    public ArrayList GetPolicyFees(string planCode)
    {
      // Builds one PolicyFeeData per eaPolFees row for the plan, read by the running index in
      // SELECT order.
      ArrayList dataCollection = new ArrayList();

      var sql = "SELECT  agelo " +
                "      , agehi " +
                "      , fee " +
                "      , factorCode " +
                "FROM eaPolFees " +
                "WHERE plancode = ?";
      var command = new OleDbCommand(sql, _db);
      command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;

      var reader = command.ExecuteReader();

      try
      {
        while (reader.Read())
        {
          var data = new PolicyFeeData();
          var i = 0;

          data.AgeLow = reader.GetInt32(i++);
          data.AgeHigh = reader.GetInt32(i++);
          data.Fee = reader.GetDecimal(i++);
          data.FactorCode = reader.GetString(i++).Trim();

          dataCollection.Add(data);
        }
      }
      finally
      {
        reader.Close();
      }
      return dataCollection;
    }

		/// <summary>
		/// Gets a list of all the valid benefit rate <see cref="pririvia.eapp.pdf.BenefitRateData"/> objects.
		/// </summary>
		public ArrayList GetBenefitRates(string planCode, string benefitID)
		{
			// Called once per benefit by both benefit loaders. The plan code is bound first and
			// the benefit ID second, matching the marker order.
			ArrayList dataCollection = new ArrayList();

			var sql = "SELECT  agelo " +
						"      , agehi " +
						"      , sex " +
						"      , rate " +
						"FROM eaBenefitRates " +
						"WHERE plancode = ? and benefitID = ?";

			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;
			command.Parameters.Add("@p2", OleDbType.Char, 2).Value = benefitID;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new BenefitRateData();
					var i = 0;

					data.AgeLow = reader.GetInt32(i++);
					data.AgeHigh = reader.GetInt32(i++);
					data.Sex = reader.GetInt32(i++);
					data.Rate = reader.GetDecimal(i++);

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


		/// <summary>
		/// Gets a list of all the valid health benefit rate <see cref="pririvia.eapp.pdf.HealthBenefitRateData"/> objects.
		/// </summary>
		public ArrayList GetHealthBenefitRates(string planCode, string benefitID)
		{
			ArrayList dataCollection = new ArrayList();

			// Uses the same column layout as GetHealthRates but also filters by benefit, so it
			// fills HealthRateData in the same read order.
			var sql =
				"SELECT  agelo " +
				"      , agehi " +
				"      , sex " +
        "      , varyCode " +
				"      , premkey " +
				"      , premium " +
				"      , unitvar " +
				"      , unitvaru " +
				"FROM eaHBenefitRates " +
				"WHERE plancode = ? and benefitID = ?";

			var command = new OleDbCommand(sql, _db);
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = planCode;
			command.Parameters.Add("@p2", OleDbType.Char, 2).Value = benefitID;

			var reader = command.ExecuteReader();

			try
			{
				while (reader.Read())
				{
					var data = new HealthRateData();
					var i = 0;

					data.AgeLow = reader.GetInt32(i++);
					data.AgeHigh = reader.GetInt32(i++);
					data.Sex = reader.GetInt32(i++);
					data.VaryCode = reader.GetString(i++).Trim();
					data.PremiumKey = reader.GetString(i++).Trim();
					data.Rate = reader.GetDecimal(i++);
					data.UnitVariation = reader.GetDecimal(i++);
					data.UnitVariationUse = reader.GetString(i++).Trim();

					dataCollection.Add(data);
				}
			}
			finally
			{
				reader.Close();
			}

			return dataCollection;
		}


		/// <summary>
		/// Gets an <see cref="pririvia.eapp.pdf.BenefitData"/> object based on key.
		/// </summary>
		public BenefitData GetBenefits(string benefitId)
		{
			// The fields are filled only when a row exists. With no match, the object keeps its
			// defaults, including an unset BenefitId.
			var data = new BenefitData();

			var sql = "SELECT  benefdesc " +
						"      , screenCode " +
						"      , startDate " +
						"      , endDate " +
						"FROM eaBenefits " +
						"WHERE benefitId = ?";

			var command = new OleDbCommand(sql, _db);
			// The ID is bound here as a 6-character parameter.
			command.Parameters.Add("@p1", OleDbType.Char, 6).Value = benefitId;

			var reader = command.ExecuteReader();

			try
			{
				if (reader.Read())
				{
					data.BenefitId = benefitId;
					data.BenefitDescription = reader.GetString(0).Trim();
					data.ScreenCode = reader.GetString(1).Trim();
					data.StartDate = reader.GetDateTime(2);
					data.EndDate = reader.GetDateTime(3);
				}
			}
			finally
			{
				reader.Close();
			}

			// The benefit ID is passed to GetScreenUnits, which matches it against the planCode
			// column of eaScreenUnits.
			data.ScreenUnitCollection = GetScreenUnits(benefitId);

			return data;
		}

	}
}
