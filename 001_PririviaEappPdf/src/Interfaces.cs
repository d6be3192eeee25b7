/*
 * Defines the contracts the PDF library works against: a plan manager that connects to a database
 * file and hands out plans and plan code data, a plan with its rating values and a change event,
 * and a read-only view of a mainframe application with its people and address. IMainFramePerson
 * extends IInsured, so each such person also gives a birth date, sex and smoker status.
 */
using System;
using System.Collections;

using Pririvia.Framework.Logging;


namespace Pririvia.Eapp.Pdf
{
	/// <summary>
	/// Interface for the Plan Manager.  Any implementation of this interface
	/// defines to the PDF library how an application retrieves plan information.
	/// </summary>
	public interface IPlanManager
	{
		string DatabaseFile {get;}
		/// <summary>
		/// Returns a bool, so callers learn of a failed connection from the result, while
		/// Disconnect returns nothing.
		/// </summary>
		bool Connect();
		void Disconnect();
		ArrayList GetBasePlans(PdfCriteria criteria);
		Plan GetPlan(string planCode, PdfCriteria criteria);
		PlanCodeData GetPlanCodeData(string planCode);
	}

	/// <summary>
	/// Inherits Framework.ILog, so every plan also carries that logging contract;
	/// CalculationChanged uses the plain EventHandler signature.
	/// </summary>
	public interface IPlan : Framework.ILog
	{
		event EventHandler CalculationChanged;
		string Id{get;set;}
		string Description {get;set;}
		double Vpu{get;set;}
		string ShortName {get;set;}
		string ScreenName {get;set;}
		AgeRange IssueRange{get;set;}
		double Rate{get;set;}
		LimitRange Limits{get;set;}
		CInsureds AllowedInsureds{get;set;}
		CSex AllowedSex{get;set;}
		CPremium Premium{get;set;}
		double Face{get;set;}
		double Units{get;set;}
		double PolicyFee {get;set;}
		double CollectionFee {get;set;}
		/// <summary>
		/// Mode and InsuredsCovered have getters only, so no member of this interface sets them.
		/// </summary>
		ModeFactor Mode{get;}
		CInsureds InsuredsCovered{get;}
		int NumberOfChildren{get;set;}
		SortedList ScreenUnitCollection{get;set;}
		string GroupId{get;set;}
		SmokerEnumeration Smoker{get;set;}
	}

	public interface IMainFrameApplication
	{
		/// <summary>
		/// Every member is get-only, and flag-style values are single char codes rather than bool.
		/// </summary>
		char MfStatus {get;}
		string MfBillMode {get;}
		DateTime MfApplicationDate {get;}
		string MfApplicationState {get;}
		DateTime MfPolicyDate {get;}
		char MfRestrictOwner {get;}
		char MfRestrictJuvenile {get;}
		char MfLanguage {get;}
		char MfApl {get;}
		string MfUnion {get;}
		string MfEmailAddress {get;}
		string MfAgentNumber {get;}
		string MfAgentGag {get;}
		string MfAgentSit {get;}
		char MfEcAdvance {get;}
		char MfFcAdvance {get;}
		char MfNoAdvance {get;}
		char MfNoProduction {get;}
		char MfNoChecks {get;}
		char MfLob {get;}
		string MfInsuredSsn {get;}
		string MfInsuredDriversLicenseNumber {get;}
		string MfInsuredDriversLicenseState {get;}
		string MfInsuredPhone {get;}
		string MfInsuredCellPhone {get;}
		int MfNumberOfChildren {get;}

		/// <summary>
		/// Benefits and coverages are untyped ArrayLists, so callers must cast each element.
		/// </summary>
		ArrayList MfBenefits {get;}
		ArrayList MfCoverages {get;}

		IMainFramePerson MfPrimary {get;}
		IMainFramePerson MfSpouse {get;}
		IMainFramePerson MfChild {get;}
	}

	public interface IInsured
	{
		DateTime Dob{get;}
		CSex Sex {get;}
		/// <summary>
		/// Smoker is the only settable member here, while Dob and Sex are read-only.
		/// </summary>
		CSmoker Smoker {get;set;}
	}

	public interface IMainFramePerson : IInsured
	{
		int Age{get;}
		string Ssn {get;}
		string DriversLicenseState {get;}
		string DriversLicense {get;}
		string Phone {get;}
		string CellPhone {get;}
		string Union {get;}
		string Email {get;}
		string BirthPlace {get;}
		string Disclosure {get;}
		string FullName {get;}
		string FirstName {get;}
		string LastName {get;}
		bool ISaw {get;}
		int Height {get;}
		int Weight {get;}
	}

	public interface IMainFrameAddress
	{
		string Address1 {get;}
		string Address2 {get;}
		string City {get;}
		string State {get;}
		string Zip {get;}
		string Country {get;}
	}
}
