/*
 * Checks plan choice, issue ages, units, faces and premiums read from the plan file against
 * hand-worked figures, and the form catalogue read from the same file. Each test builds a fresh
 * ApplicationCoverage through Coverage, which fixes the insured as a male non-smoker on a monthly
 * bank draft valued on CalcDate, and answers the coverage's "DBFile" setting request with the plan
 * file beside the test assembly. FullCoverage layers the base plan, its rider and its benefit onto
 * such a coverage for the total, fee and reload tests. The catalogue test instead opens the file
 * directly with Db4oPlanManager and disconnects in a finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Pririvia.Eapp.Pdf;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// Plans and premiums of part 001 through ApplicationCoverage on the shipped plan file
	/// (Eapp/ilpdf.db, copied next to the test assembly). The expected figures are worked by hand
	/// from the file's rates; README "The plan file" lists them.
	/// </summary>
	public class PlanTests
	{
		private static readonly string PlanFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ilpdf.db");
		/// <summary>
		/// A fixed valuation date keeps the ages, and so the available plans and rates, from moving
		/// with the clock; the applicant born 10 Mar 1984 is 40 on it.
		/// </summary>
		private static readonly DateTime CalcDate = new DateTime(2024, 6, 15);

		/// <summary>
		/// No second insured is passed, and a child is added only when one is given. The handler is
		/// attached before the coverage is returned, so any setting request made later in the test
		/// receives the plan file path; keys other than "DBFile" are left unanswered.
		/// </summary>
		private static ApplicationCoverage Coverage(DateTime dob, string state, PsuedoLineOfBusinessEnumeration lob, Insured child = null)
		{
			Insured primary = new Insured(dob, CSex.Types.Male);
			primary.Smoker = new CSmoker(false);
			PdfCriteria criteria = new PdfCriteria(primary, null, child, state, lob,
				new BillingType(BillFormEnumeration.BankDraft, BillModeEnumeration.Monthly), CalcDate);
			ApplicationCoverage coverage = new ApplicationCoverage(criteria);
			// The program answers this setting from options.xml; here it names the shipped file.
			coverage.SettingRequest += (sender, e) => { if (e.Key == "DBFile") e.Data = PlanFile; };
			return coverage;
		}

		private static ApplicationCoverage Life40()
		{
			return Coverage(new DateTime(1984, 3, 10), "GA", PsuedoLineOfBusinessEnumeration.Life);
		}

		/// <summary>
		/// Casts the untyped list to IPlan so that whole id sequences can be compared with
		/// Assert.Equal.
		/// </summary>
		private static string[] Ids(ArrayList plans)
		{
			return plans.Cast<IPlan>().Select(p => p.Id).ToArray();
		}

		[Fact]
		public void BasePlansAreThoseOfTheApplicantsStateLineAndAge()
		{
			ApplicationCoverage coverage = Life40();
			Assert.Equal(new[] { "WL01" }, Ids(coverage.AvailableBasePlans));
			Plan plan = (Plan)coverage.AvailableBasePlans[0];
			Assert.Equal("TR10", plan.RiderCollection.Single().Id);
			Assert.Equal("10", plan.BenefitCollection.Single().Id);

			// The same applicant in NY, and a 70-year-old in GA, get no life plan; a TX applicant
			// for hospital cover gets the hospital plan instead.
			Assert.Empty(Coverage(new DateTime(1984, 3, 10), "NY", PsuedoLineOfBusinessEnumeration.Life).AvailableBasePlans);
			Assert.Empty(Coverage(new DateTime(1954, 3, 10), "GA", PsuedoLineOfBusinessEnumeration.Life).AvailableBasePlans);
			Assert.Equal(new[] { "HS01" }, Ids(Coverage(new DateTime(1984, 3, 10), "TX", PsuedoLineOfBusinessEnumeration.Hospital).AvailableBasePlans));
		}

		[Fact]
		public void AgeRulesLastAndNearestBirthdayDecideTheIssueAge()
		{
			// Born 1 Sep 1958: 65 last birthday, 66 nearest; the life plan (L, 18-65) takes him.
			Assert.Single(Coverage(new DateTime(1958, 9, 1), "GA", PsuedoLineOfBusinessEnumeration.Life).AvailableBasePlans);
			// Born 1 Sep 1959: 64 last birthday, 65 nearest; the hospital plan (N, 18-64) does not.
			Assert.Empty(Coverage(new DateTime(1959, 9, 1), "GA", PsuedoLineOfBusinessEnumeration.Hospital).AvailableBasePlans);
			// Born 1 Mar 1960: 64 either way.
			Assert.Single(Coverage(new DateTime(1960, 3, 1), "GA", PsuedoLineOfBusinessEnumeration.Hospital).AvailableBasePlans);
		}

		[Fact]
		public void UnitsFaceAndPremiumOfPlanRiderAndBenefitMatchHandFigures()
		{
			Plan plan = (Plan)Life40().AvailableBasePlans[0];
			// Face maps to units at 1000 a unit (25 units give 25000), so 3000 would be 3 units
			// and is raised to the plan's minimum.
			plan.Face = 3000;                   // 3 units, under the minimum of 5
			Assert.Equal(5, plan.Units);
			plan.Units = 25;
			Assert.Equal(25000, plan.Face);
			// 12.34 x 25 = 308.50, + policy fee 30 = 338.50; monthly 338.50 / 12 = 28.2083 -> 28.21, + collection fee 1 = 29.21
			Assert.Equal(338.50, plan.Premium.Annual, 2);
			Assert.Equal(29.21, plan.Premium.Modal, 2);

			Rider rider = plan.RiderCollection[0];
			rider.Units = 10;
			// 2.57 x 10 = 25.70, no fees; 25.70 / 12 = 2.1417 -> 2.14
			Assert.Equal(10000, rider.Face);
			Assert.Equal(25.70, rider.Premium.Annual, 2);
			Assert.Equal(2.14, rider.Premium.Modal, 2);

			Benefit adb = plan.BenefitCollection[0];
			adb.Units = 40;                     // capped at the base plan's 25 units
			Assert.Equal(25, adb.Units);
			// 0.85 x 25 = 21.25; 21.25 / 12 = 1.7708 -> 1.77
			Assert.Equal(21.25, adb.Premium.Annual, 2);
			Assert.Equal(1.77, adb.Premium.Modal, 2);
		}

		private static ApplicationCoverage FullCoverage()
		{
			ApplicationCoverage coverage = Life40();
			Plan plan = (Plan)coverage.AvailableBasePlans[0];
			// The rider and the benefit are the objects in the base plan's own collections, so
			// they carry the rates checked in the previous test; each is sized before it is added.
			coverage.AddPlan(plan);
			plan.Units = 25;
			plan.RiderCollection[0].Units = 10;
			coverage.AddPlan(plan.RiderCollection[0]);
			plan.BenefitCollection[0].Units = 25;
			coverage.AddPlan(plan.BenefitCollection[0]);
			return coverage;
		}

		[Fact]
		public void TotalPremiumAndCwaFollowAddAndRemove()
		{
			ApplicationCoverage coverage = FullCoverage();
			// 308.50 + 25.70 + 21.25 = 355.45; + 30 = 385.45; / 12 = 32.1208 -> 32.12; + 1 = 33.12
			Assert.Equal(355.45, coverage.TotalPremium.Annual, 2);
			Assert.Equal(33.12, coverage.TotalPremium.Modal, 2);
			// group C21 carries an agent policy fee of 5
			Assert.Equal(38.12, coverage.TotalCWA, 2);

			coverage.RemovePlan(coverage.Riders[0]);
			// 308.50 + 21.25 + 30 = 359.75; / 12 = 29.9792 -> 29.98; + 1 = 30.98
			Assert.Equal(30.98, coverage.TotalPremium.Modal, 2);
			// The cash with application is still the modal total plus the agent fee of 5: 30.98 +
			// 5 = 35.98.
			Assert.Equal(35.98, coverage.TotalCWA, 2);

			// Removing the base plan brings both totals to zero, fee included, although the
			// benefit was added on its own.
			coverage.RemovePlan(coverage.BasePlan);
			Assert.Equal(0, coverage.TotalPremium.Modal);
			Assert.Equal(0, coverage.TotalCWA);
		}

		[Fact]
		public void CoverageDataLoadsBackIntoANewCoverage()
		{
			// The data comes from one coverage and is loaded into a separate fresh one, so the
			// checks below see only what CoverageData carries; the modal total works out again to
			// 33.12.
			CoverageData data = FullCoverage().GetCoverageData();

			ApplicationCoverage loaded = Life40();
			loaded.Load(data);
			Assert.Equal("WL01", loaded.BasePlan.Id);
			Assert.Equal(25, loaded.BasePlan.Units);
			Assert.Equal(10, loaded.Riders.Single().Units);
			Assert.Equal(25, loaded.Benefits["10"].Units);
			Assert.Equal(33.12, loaded.TotalPremium.Modal, 2);
		}

		[Fact]
		public void HealthRateAddsTheRateOfEachChild()
		{
			ApplicationCoverage coverage = Coverage(new DateTime(1984, 3, 10), "AL", PsuedoLineOfBusinessEnumeration.Hospital, new Insured(new DateTime(2015, 1, 1), CSex.Types.Female));
			Plan plan = (Plan)coverage.AvailableBasePlans[0];
			coverage.AddPlan(plan);
			plan.Units = 2;
			// one child: rate 20 + 5 = 25; 25 x 2 = 50, + 12 = 62; 62 / 12 = 5.1667 -> 5.17, + 1 = 6.17
			Assert.Equal(62, plan.Premium.Annual, 2);
			Assert.Equal(6.17, plan.Premium.Modal, 2);

			// Only the child count changes; the plan already in the coverage is repriced, as its
			// own annual premium shows.
			coverage.ChangeNumberOfChildren(2);
			// two children: 20 + 2 x 5 = 30; 30 x 2 = 60, + 12 = 72; 72 / 12 = 6.00, + 1 = 7.00
			Assert.Equal(72, plan.Premium.Annual, 2);
			Assert.Equal(7.00, coverage.TotalPremium.Modal, 2);
		}

		[Fact]
		public void FormCatalogueForAStateAndDate()
		{
			// Connect must succeed before any query, and the finally block disconnects even when
			// an assertion fails.
			Db4oPlanManager pm = new Db4oPlanManager(PlanFile);
			Assert.True(pm.Connect());
			try
			{
				// The class names are sorted, so the check does not depend on the order in which
				// the file returns them.
				string[] forms = pm.GetForms("GA", CalcDate).Cast<FormInformationData>().Select(f => f.ClassName).OrderBy(n => n).ToArray();
				Assert.Equal(new[] { "Pririvia.Forms.ApplicationForm", "Pririvia.Forms.QuestionnaireForm" }, forms);
				Assert.Empty(pm.GetForms("NY", CalcDate));
				// A 1999 date finds no forms for GA, so forms are chosen by date as well as by
				// state.
				Assert.Empty(pm.GetForms("GA", new DateTime(1999, 1, 1)));

				Assert.Equal(FormTypeEnumeration.Application, pm.GetForm("Pririvia.Forms.ApplicationForm").Type);
				// The variation is found both without the extra argument and with "Y", while "N"
				// finds none.
				Assert.Equal("Pririvia.Forms.QuestionnaireForm", pm.GetFormVariation("HEALTH_QUESTIONNAIRE", "GA", CalcDate).ClassName);
				Assert.Equal("Pririvia.Forms.QuestionnaireForm", pm.GetFormVariation("HEALTH_QUESTIONNAIRE", "GA", "Y", CalcDate).ClassName);
				Assert.Null(pm.GetFormVariation("HEALTH_QUESTIONNAIRE", "GA", "N", CalcDate));
				Assert.Equal("Alabama", ((MibBirthplaceData)pm.GetMibBirthplaces()[0]).Description);
			}
			finally
			{
				pm.Disconnect();
			}
		}
	}
}
