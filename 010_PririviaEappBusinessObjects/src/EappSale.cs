using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using Pririvia.Framework;
using Pririvia.Eapp.Pdf;
using Pririvia.FormFillerControls;
using System.IO;
using System.Diagnostics;
using System.Linq;

namespace Pririvia.Eapp.BusinessObjects
{
    /// <summary>
    /// A sale owns its active forms and a removed-form list that keeps dropped forms for reuse.
    /// Changing the agent or state clears both lists.
    /// </summary>
    public class EappSale : EappBase
    {
        string _eAppCurrentVersion = string.Empty;
        string _eAppCreatedversion = string.Empty;

        public enum PresentationStatusEnumeration
        {
            ByPass = 0,
            Started = 10,
            LeadTypeComplete = 40,
            SurveyComplete = 50,
            VideoStarted = 60,
            VideoComplete = 70,
            ProposalComplete = 80,
            OfferComplete = 90,
            Complete = 100,
            Delete = 200
        }
        public enum SaleStatusEnumeration
        {
        Open = 0
		,WaitingForSignatures = 90
		,ReadyToTransmit = 100
        ,TransmitInProgress = 101
        ,SentToHomeOffice = 110
        ,TransmitFailed = 120
        ,Processed = 190
        ,RemovedFromClient = 191
        }
        public enum SaleBankingTypeEnumeration
        {
             ACH = 0
            ,PCC = 1
            ,PCD = 2
            ,PCP = 3
        }

        /// <summary>
        /// Enum used for SaleMode
        /// </summary>
        public enum SaleModeEnumeration
        {
             InPerson = 1
            ,VirtualZoom = 2
            ,VirtualDocuSign = 3
            ,None = 4
        }
        public enum RemoteSaleStatusEnumeration
        {
             Started = 0
            ,Sent = 1
            ,Voided = 2
            ,Declined = 3
            ,DeliveryFailed = 4
            ,Completed = 5
        }


        string _Description = string.Empty;

        string _State = string.Empty;

        // Canada - Disclosures module with state & language
        string _Country = string.Empty;
        DateTime _ApplicationDate = DateTime.MinValue;
        AgentRecapQuestions _RecapQuestions = null;
        Pririvia.Business.PririviaAgent _Agent = null;

        ArrayList _EappFormCollection = new ArrayList();
        ArrayList _EappRemovedFormCollection = new ArrayList();
        SaleStatusEnumeration _Status = SaleStatusEnumeration.Open;
        string _AgentLicenseType = string.Empty;


        EappSaleInfo _Info = new EappSaleInfo();
        ArrayList _AutoCompleteCollection = new ArrayList();
        ArrayList _BoundAutoCompleteCollection = new ArrayList();
        int _UserId = 0;
        SortedList _SaleDuration = new SortedList();
        string _SaleDurationCurrentKey = string.Empty;

        DateTime _StartTimePresentation = DateTime.MinValue;
        DateTime _StartTimeSaleForms = DateTime.MinValue;
        DateTime _SaleStoppedDate = DateTime.MinValue;
        DateTime _SaleSignedDate = DateTime.MinValue;
        DateTime _SaleLockedDate = DateTime.MinValue;

        PresentationStatusEnumeration _PresentationStatus = PresentationStatusEnumeration.ByPass;
        string _PresentationType = string.Empty;
        string _PresentationVideoLanguage = string.Empty;
        string _EntryScreenAffiliationType = string.Empty;
        string _GroupNumber = string.Empty;
        string _GroupName = string.Empty;
        string _FamilyStatus = string.Empty;

        SortedList _sigCacheCollection = null;

        List<string> _ImplicitForms = new List<string> { 
             "EAPP_SUMMARY"
            ,"EAPP_SURVEY"
            ,"EAPP_SURVEYCHILDREN"
            ,"EAPP_SALE_NOTES"
            ,"EAPP_INITIALPREMIUMOPTION"
            ,"EAPP_SALEMODEOPTION"
            ,"EAPP_CERTIFICATE"
            };

        bool _RecruitingVideoPlayed = false;
        string _RecruitingVideoDuration = string.Empty;
        string _RecruitingPlayedDuration = string.Empty;
        int _NumRecruitingReferrals = 0;

        bool _IsSaleRemote = true;
        DocuSignSaleEnvelope _DocuSignSaleEnvelope = new DocuSignSaleEnvelope();
        RemoteSaleStatusEnumeration _RemoteSaleStatus = RemoteSaleStatusEnumeration.Started;
        SaleModeEnumeration _SaleMode = SaleModeEnumeration.VirtualDocuSign;
        bool _IsAgentRAEEnabled = false;

        object _Offer = null;
        object _Proposal = null;
        bool _IsSkipToFinalOfferClicked = false;
        bool _IsSkipToAppClicked = false;
        bool _IsSkipToSurveyClicked = false;
        SaleBankingTypeEnumeration _CWAType = SaleBankingTypeEnumeration.ACH;
        bool _SaleAllowPaymentCard = false;

        string _SaleAbandonReason = string.Empty;
        bool _Training = false;

        public Dictionary<string, string> SurveyFormControlsData
        { get;  set; }

        bool _SaleUnlockedWithCustomer = false;
        string _SaleUnlockedReason = string.Empty;

        /// <summary>
        /// PRIRIVIA discount card properties
        /// </summary>
        public DicountCard DisCountCard
        {
            get;
            set;
        }
        public DicountCardOwnerAddress DicountCardOwnerAddress
        {
            get;
            set;
        }
        public string EAppCurrentVersion
        {
            get
            {
                return _eAppCurrentVersion;
            }
            set
            {
                _eAppCurrentVersion = value;
            }
        }
        public string EAppCreatedversion
        {
            get
            {
                return _eAppCreatedversion;
            }
            set
            {
                _eAppCreatedversion = value;
            }
        }
        public bool SaleAllowPaymentCard
        {
            get
            {
                return _SaleAllowPaymentCard;
            }
            set
            {
                _SaleAllowPaymentCard = value;
            }
        }
        public string AgentLicenseType
        {
            get
            {
                return _AgentLicenseType;
            }
            set
            {
                _AgentLicenseType = value;
            }
        }
        /// <summary>
        /// SaleUnlockedWithCustomer boolean specifying whether should unlock sale w/out user ID checking for active user
        /// </summary>
        public bool SaleUnlockedWithCustomer
        {
            get
            {
                return _SaleUnlockedWithCustomer;
            }
            set
            {
                _SaleUnlockedWithCustomer = value;
            }
        }
        /// <summary>
        /// SaleUnlocked reason - constants specified in EappUtilities.UnlcokedSaleCriteria
        /// </summary>
        public string SaleUnlockedReason
        {
            get
            {
                return _SaleUnlockedReason;
            }
            set
            {
                _SaleUnlockedReason = value;
            }
        }
        public bool RecruitingVideoPlayed
        {
            get
            {
                return _RecruitingVideoPlayed;
            }
            set
            {
                _RecruitingVideoPlayed = value;
            }
        }
        public string RecruitingVideoDuration
        {
            get
            {
                return _RecruitingVideoDuration;
            }
            set
            {
                _RecruitingVideoDuration = value;
            }
        }
        public string RecruitingPlayedDuration
        {
            get
            {
                return _RecruitingPlayedDuration;
            }
            set
            {
                _RecruitingPlayedDuration = value;
            }
        }
        public int NumRecruitingReferrals
        {
            get
            {
                return _NumRecruitingReferrals;
            }
            set
            {
                _NumRecruitingReferrals = value;
            }
        }
        public PresentationStatusEnumeration PresentationStatus
        {
            get
            {
                return _PresentationStatus;
            }
            set
            {
                _PresentationStatus = value;
            }
        }
        public DateTime SaleStoppedDate
        {
            get
            {
                return _SaleStoppedDate;
            }
            set
            {
                _SaleStoppedDate = value;
            }
        }
        public SortedList SaleDuration
        {
            get
            {
                return _SaleDuration;
            }
            set
            {
                _SaleDuration = value;
            }
        }
        public string SaleDurationCurrentKey
        {
            get
            {
                return _SaleDurationCurrentKey;
            }
            set
            {
                _SaleDurationCurrentKey = value;
            }
        }

        public DateTime StartTimePresentation
        {
            get
            {
                return _StartTimePresentation;
            }
            set
            {
                _StartTimePresentation = value;
            }
        }
        public DateTime StartTimeSaleForms
        {
            get
            {
                return _StartTimeSaleForms;
            }
            set
            {
                _StartTimeSaleForms = value;
            }
        }
        public DateTime SaleSignedDate
        {
            get
            {
                return _SaleSignedDate;
            }
            set
            {
                _SaleSignedDate = value;
            }
        }
        public DateTime SaleLockedDate
        {
            get
            {
                return _SaleLockedDate;
            }
            set
            {
                _SaleLockedDate = value;
            }
        }
        public string SaleAbandonReason
        {
            get
            {
                return _SaleAbandonReason;
            }
            set
            {
                _SaleAbandonReason = value;
            }
        }
        public bool Training
        {
            get
            {
                return _Training;
            }
            set
            {
                _Training = value;
            }
        }
        public object Offer
        {
            get
            {
                return _Offer;
            }
            set
            {
                _Offer = value;
            }
        }
        public object Proposal
        {
            get
            {
                return _Proposal;
            }
            set
            {
                _Proposal = value;
            }
        }

        /// <summary>
        /// SortedList ordered by formObjectID key of a SortedList of signature text keyed by signer ("mypsf" 1, "theirpsf" 2, "insured2" 3, etc..)
        /// </summary>
        public SortedList SignatureCache
        {
            get
            {
                return _sigCacheCollection;
            }
            set
            {
                _sigCacheCollection = value;
            }
        }
        public ArrayList BoundAutoCompleteCollection
        {
            get
            {
                return _BoundAutoCompleteCollection;
            }
            set
            {
                _BoundAutoCompleteCollection = value;
            }
        }
        public ArrayList AutoCompleteCollection
        {
            get
            {
                // Build Issue - Sale not getting locked or stopped
                if (_AutoCompleteCollection == null)
                {
                    // A rebuilt list holds one empty string, not zero entries.
                    _AutoCompleteCollection = new ArrayList();
                    _AutoCompleteCollection.Add("");
                }
                return _AutoCompleteCollection;
            }
            set
            {
                _AutoCompleteCollection = value;
            }
        }
        public int UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                _UserId = value;
            }
        }

        int _PaymentCardSequence = 0;
        PaymentResponseCodeCreditTypes _PaymentCardCreditType = PaymentResponseCodeCreditTypes.Unknown;
        string _PaymentCardRQCode = string.Empty;
        string _PaymentCardLast4 = string.Empty;

        public int PaymentCardSequence
        {
            get
            {
                return _PaymentCardSequence;
            }
            set
            {
                _PaymentCardSequence = value;
            }
        }
        public PaymentResponseCodeCreditTypes PaymentCardCreditType
        {
            get
            {
                return _PaymentCardCreditType;
            }
            set
            {
                _PaymentCardCreditType = value;
            }
        }
        public string PaymentCardRQCode
        {
            get
            {
                return _PaymentCardRQCode;
            }
            set
            {
                _PaymentCardRQCode = value;
            }
        }
        public string PaymentCardLast4
        {
            get
            {
                return _PaymentCardLast4;
            }
            set
            {
                _PaymentCardLast4 = value;
            }
        }

        public EappSaleInfo Info
        {
            get
            {
                // When Info is null it is rebuilt from the current Description, ObjectID and
                // Status.
                if (_Info == null)
                {
                    _Info = new EappSaleInfo();
                    _Info.Description = this.Description;
                    _Info.SaleID = this.ObjectID;
                    _Info.Status = this.Status;
                }
                return _Info;
            }
            set
            {
                _Info = value;
            }
        }
        public AgentRecapQuestions RecapQuestions
        {
            get
            {
                return _RecapQuestions;
            }
            set
            {
                _RecapQuestions = value;
            }
        }
        public string PresentationVideoLanguage
        {
            get
            {
                return _PresentationVideoLanguage;
            }
            set
            {
                _PresentationVideoLanguage = value;
            }
        }
        public string PresentationType
        {
            get
            {
                return _PresentationType;
            }
            set
            {
                _PresentationType = value;
            }
        }
        public string EntryScreenAffiliationType
        {
            get
            {
                return _EntryScreenAffiliationType;
            }
            set
            {
                _EntryScreenAffiliationType = value;
            }
        }
        

        public string GroupNumber
        {
            get
            {
                return _GroupNumber;
            }
            set
            {
                _GroupNumber = value;
            }
        }
        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                _GroupName = value;
            }
        }
        public string FamilyStatus
        {
            get
            {
                return _FamilyStatus;
            }
            set
            {
                _FamilyStatus = value;
            }
        }

        public bool TextMessageOptIn { get; set; } = true;
        public bool IsSaleDiscountCardPRIRIVIAPlusWebsite { get; set; } = false;
        

        public EappSale()
        {
            _Info.SaleID = this.ObjectID;
            _ApplicationDate = System.Convert.ToDateTime(System.DateTime.Now, new CultureInfo("en-US", false).DateTimeFormat);

        }

        /// <summary>
        /// Assign Event Handler function to event
        /// </summary>
        /// <param name="o"></param>
        public override void HookUpHandler(IPririviaBase o)
        {
            base.HookUpHandler(o);

            EappForm form = o as EappForm;
            // Each handler is removed before it is added. Removing a handler that is not attached
            // does nothing, so repeated calls from AddForm and WireUpEvents leave exactly one
            // subscription per event.
            if (form != null)
            {
                //need to unHook before Hook to only sync once
                form.FormGenerated -= new FormGeneratedEventHandler(myForm_FormGenerated);
                form.FormStatusChanged -= new EventHandler(myForm_FormStatusChanged);
                form.MayObjectChange -= new MayObjectChangeHandler(Handle_MayObjectChange);
                form.ObjectChanged -= new ObjectChangedHandler(Handle_ObjectChanged);

                form.MayObjectChange += new MayObjectChangeHandler(Handle_MayObjectChange);
                form.FormGenerated += new FormGeneratedEventHandler(myForm_FormGenerated);
                form.FormStatusChanged += new EventHandler(myForm_FormStatusChanged);
                form.ObjectChanged += new ObjectChangedHandler(Handle_ObjectChanged);
            }
        }


        public EappForm AddForm(FormInformationData formInfo, EappForm parentForm, EappForm.EappFormCreator howCreated, EappFormData criteriaData, ArrayList AutoCompleteCollection, ArrayList BoundAutoCompleteCollection)
        {
            LogMethod("EappSale::AddForm() - Begin");

            EappForm newForm = null;
            // This writes Agent into the caller's criteriaData before the existing-form lookup
            // compares criteria.
            criteriaData.SetObject("Agent", Agent);

            //set application language that may be used for forms
            criteriaData.ApplicationLanguage = PresentationVideoLanguage.ToString();

            bool okayToAddForm = true;
            // PRIRIVIA Discount card starts here
            if (formInfo.ClassName.Equals("AG_2178") || formInfo.ClassName.Contains("AG_2592") || formInfo.ClassName.Contains("AG_2692"))
            {
                // This may only be false when an active form with this name exists and parentForm
                // is not among its parents.
                okayToAddForm = CanAddOneFormPerSale(formInfo.ClassName, parentForm);
            }
            //PRIRIVIA discount card ends here

            //only reuse forms if created electronically
            if (howCreated == EappForm.EappFormCreator.Electronic) newForm = GetExistingForm(formInfo, criteriaData, howCreated, true);

            // When okayToAddForm is false, a form found by GetExistingForm is still returned. It
            // is not linked to parentForm, and FormAdded does not fire for it.
            if (newForm == null && okayToAddForm)
            {
                // it doesn't exist - so let's make it and add it
                newForm = new EappForm(formInfo, howCreated, ApplicationDate, AutoCompleteCollection, BoundAutoCompleteCollection);

                // this seems slightly goofy, but assigning a property which sets the payload
                newForm.CriteriaData = criteriaData;


                // Payor application filled in by payorinfo
                //  Related to pipeline to have the child be a "payor info" form when filling in child app version of section
                if (formInfo.GroupId == "EAPP_PAYORINFO")
                {
                    // This branch reads parentForm, so a payor-info form must always be added with
                    // a parent.
                    newForm.FormData.Money = parentForm.FormData.Money;
                    newForm.FormData.SetObject("Applicant", (parentForm.CriteriaData.Insured1 == null) ? parentForm.FormData.Owner1 : parentForm.FormData.Insured1);
                    newForm.FormData.FormDataStore.Set("Application", "ID", "", "", parentForm.ObjectID);
                    // Insured1 is chosen by the parent's data. With no insured it is Child1. With
                    // an insured aged 18 or over it is that insured. Otherwise it is Owner1. For
                    // example, an insured aged 17 makes the parent's Owner1 the payor form's
                    // Insured1.
                    newForm.FormData.Insured1 = (
                        parentForm.FormData.Insured1 == null ?
                            parentForm.FormData.Child1 :    // this is a kid's application
                            (
                                parentForm.FormData.Insured1.Age > 17 ?
                                parentForm.FormData.Insured1 :
                                parentForm.FormData.Owner1
                            )
                    );
                    // Payor is copied only when the owner has a name, while PayorAddress is always
                    // copied.
                    if (parentForm.FormData.Owner1.FullName != string.Empty)
                    {
                        newForm.FormData.Payor = parentForm.FormData.Owner1;
                    }
                    newForm.FormData.PayorAddress = parentForm.FormData.OwnerAddress;
                }

                //setting owner1 field present in form data with owner1 field of parent form to make owner and insured fields disabled
                if (parentForm != null)
                {
                    // For a minor insured (under 18), the parent's owner is given to the child
                    // form, but only if that form has no Owner1 yet.
                    if (parentForm.FormData.Insured1 != null && parentForm.FormData.Insured1.Age < 18 && parentForm.FormData.Owner1 != null)
                    {
                        if (newForm.FormData.Owner1 == null)
                        {
                            newForm.FormData.SetObject("Owner1", parentForm.FormData.Owner1);
                        }
                    }
                }

                // The form joins the collection first, then loads and wires its own events. The
                // sale's handlers are attached last.
                EappFormCollection.Add(newForm);
                newForm.LoadData();
                newForm.WireUpEvents();
                HookUpHandler(newForm);
            }


            // Reused and new forms both pass through here. Discard is reset, both sides of the
            // parent link are set, and every object container of the parent is shared with the
            // child.
            if (newForm != null && okayToAddForm)
            {
                newForm.Discard = false;
                if (parentForm != null)
                {
                    newForm.AddParentForm(parentForm);
                    parentForm.AddChildForm(newForm);
                    foreach (ObjectContainer oStore in parentForm.FormData.ObjectContainerCollection.AllValues)
                    {
                        newForm.FormData.ObjectContainerCollection.Add(oStore);
                    }
                }                
                OnFormAdded(new FormAddedEventArgs(newForm));
            }

            LogMethod("EappSale::AddForm() - End");

            return newForm;
        }
        public void RemoveForm(EappForm oForm, EappForm parentForm)
        {
            RemoveForm(oForm, parentForm, true);
        }
        public void RemoveForm(EappForm oForm, EappForm parentForm, bool fireEvent)
        {
            LogMethod("EappSale::RemoveForm() - Begin");

            if (parentForm != null)
            {
                // Payor application filled in by payorinfo
                // Relates to pipeline of having arrangement of a kid is a "payor form" and filling in child app
                if (oForm.FormInfo.GroupId == "EAPP_PAYORINFO")

                {
                    oForm.FormData.Money = parentForm.FormData.Money;
                    oForm.FormData.SetObject("Applicant", (parentForm.FormData.Insured1 == null || parentForm.FormData.Insured1.FullName == string.Empty) ? parentForm.FormData.Child1 : parentForm.FormData.Insured1); 
                    oForm.FormData.FormDataStore.Set("Application", "ID", "", "", ObjectID);
                    oForm.FormData.Insured1 = (parentForm.FormData.Insured1 == null || parentForm.FormData.Insured1.FullName == string.Empty) ? parentForm.FormData.Child1 : parentForm.FormData.Insured1;
                    oForm.FormData.Payor = parentForm.FormData.Owner1;
                    oForm.FormData.PayorAddress = parentForm.FormData.OwnerAddress;

                }

                oForm.ParentFormCollection.Remove(parentForm);
                parentForm.ChildFormCollection.Remove(oForm);
            }

            // A form that still has another parent in the active collection stays active. Only
            // forms with no active parent are moved to the removed list and unlocked.
            if (IsIndependent(oForm))
            {
                EappFormCollection.Remove(oForm);
                EappRemovedFormCollection.Add(oForm);
                oForm.Unlock();
            }

            //clean up children too
            if (parentForm == null)
            {
                // Only a top-level removal, with parentForm null, cascades. Children are removed
                // with a null parent, so their link to oForm stays in place for RestoreForm.
                // Because oForm has already left EappFormCollection, a child whose only parent was
                // oForm now counts as independent and is removed too. The loop runs backwards so
                // removals can't shift the indexes still to be visited.
                for (int iF = oForm.ChildFormCollection.Count - 1; iF >= 0; iF--)
                {
                    RemoveForm((EappForm)oForm.ChildFormCollection[iF], null, false);
                }
            }

            // The nested child removals pass false, so one top-level removal raises FormRemoved
            // only once, for oForm.
            if (fireEvent) OnFormRemoved(new FormRemovedEventArgs(oForm));

            LogMethod("EappSale::RemoveForm() - End");
        }
        public bool IsIndependent(EappForm form)
        {
            LogMethod("EappSale::IsIndependent(1) - Begin");

            // The result is true when no parent is in the active collection, and also when the
            // form has no parents at all.
            bool isIndependent = true;
            if (form.ParentFormCollection.Count > 0)
            {
                foreach (EappForm eAppForm in form.ParentFormCollection)
                {
                    if (EappFormCollection.Contains(eAppForm))
                    {
                        isIndependent = false;
                        break;
                    }
                }
            }

            LogMethod("EappSale::IsIndependent(1) - End");

            return isIndependent;
        }
        public void RestoreForm(EappForm form)
        {
            LogMethod("EappSale::RestoreForm(1) - Begin");
            if (EappRemovedFormCollection.Contains(form))
            {
                // Only FormStatusChanged is re-attached here, unhooked first so it is not doubled.
                form.FormStatusChanged -= new EventHandler(myForm_FormStatusChanged);
                form.FormStatusChanged += new EventHandler(myForm_FormStatusChanged);

                EappFormCollection.Add(form);
                EappRemovedFormCollection.Remove(form);
                // Children that are already active are left alone. The others are restored and
                // linked back to this form.
                foreach (EappForm childForm in form.ChildFormCollection)
                {
                    if (!EappFormCollection.Contains(childForm))
                    {
                        RestoreForm(childForm, form);
                    }
                }
            }
            LogMethod("EappSale::RestoreForm(1) - End");
        }
        public void RestoreForm(EappForm form, EappForm parentForm)
        {
            RestoreForm(form);
            parentForm.AddChildForm(form);
            form.AddParentForm(parentForm);
        }
        public EappForm GetExistingForm(FormInformationData formInfo, EappFormData criteriaData, EappForm.EappFormCreator howCreated, bool lookInRemovedForms)
        {
            EappForm foundForm = null;


            //check non-removed forms
            foreach (EappForm form in EappFormCollection)
            {

                // The first match wins. Forms whose GroupId contains EAPP_PAYORINFO or AG_2178
                // match on class name and creator alone, whatever their criteria. So only one such
                // active form per class name is reused.
                if (form.FormName == formInfo.ClassName && form.HowCreated == howCreated
                    && (
                    ((form.CriteriaData).Equals(criteriaData)
                        || (form.FormInfo.GroupId.Contains("EAPP_PAYORINFO") || (form.FormInfo.GroupId.Contains("AG_2178")))//PRIRIVIA DISCOUNT CARDD                
                    )))
                {
                    foundForm = form;
                    break;
                }
            }

            //check all removed forms for one that matches
            if (lookInRemovedForms && foundForm == null)
            {
                // Removed forms need an exact criteria match. One found here is moved back to the
                // active list as a side effect, but it is not linked to a parent or rehooked;
                // AddForm does that afterwards.
                foreach (EappForm form in EappRemovedFormCollection)
                {
                    if (form.FormName == formInfo.ClassName && form.HowCreated == howCreated && (form.CriteriaData).Equals(criteriaData))
                    {
                        foundForm = form;
                        break;
                    }
                }
                if (foundForm != null)
                {
                    EappFormCollection.Add(foundForm);
                    EappRemovedFormCollection.Remove(foundForm);
                }

            }

            return foundForm;

        }

        public void LoadData()
        {
            LogMethod("EappSale::LoadData(1) - Begin");

            foreach (EappForm eAppForm in EappFormCollection)
            {
                eAppForm.LoadData();
            }

            LogMethod("EappSale::LoadData(1) - End");
        }
        public void SaveData()
        {
            LogMethod("EappSale::SaveData(1) - Begin");

            foreach (EappForm eAppForm in EappFormCollection)
            {
                eAppForm.SaveData();
            }

            // Removed forms are saved too, because GetExistingForm and RestoreForm can bring them
            // back.
            foreach (EappForm eAppForm in EappRemovedFormCollection)
            {
                eAppForm.SaveData();
            }

            LogMethod("EappSale::SaveData(1) - End");
        }

        void myForm_FormGenerated(object sender, CreateFormEventArgs e)
        {

            // as dependent forms do not want empty criteria data
            if (string.Equals(e.FormGroupID, "Needs_Analysis_Survey", StringComparison.InvariantCultureIgnoreCase))
            {
                // A survey request with no survey control data is ignored, and e.Form is left as
                // it arrived.
                if (SurveyFormControlsData == null
                    || SurveyFormControlsData.Count == 0)
                {
                    return;
                }
            }

            LogMethod("EappSale::MyForm_FormGenerated(1) - Begin");

            FormInformationData myInfo;

            Db4oPlanManager pm = new Db4oPlanManager();
            pm.Connect();
            // A null SelectionCriteria uses the lookup by group, state and date alone.
            if (e.SelectionCriteria == null)
            {
                myInfo = pm.GetFormVariation(e.FormGroupID, State, ApplicationDate);
            }
            else
            {
                myInfo = pm.GetFormVariation(e.FormGroupID, State, e.SelectionCriteria, ApplicationDate);
            }
            pm.Disconnect();
            if (myInfo != null)
            {
                // The sender, which is the form raising the event, becomes the parent of the added
                // form.
                if (e.IsAdding)
                    e.Form = AddForm(myInfo, (EappForm)sender, EappForm.EappFormCreator.Electronic, e.FormData, _AutoCompleteCollection, this._BoundAutoCompleteCollection);
                else
                {
                    // The lookup for removal ignores removed forms, so it never moves a form back
                    // to the active list.
                    EappForm myForm = GetExistingForm(myInfo, e.FormData, EappForm.EappFormCreator.Electronic, false);
                    if (myForm != null)
                        RemoveForm(myForm, (EappForm)sender);
                    e.Form = null;
                }
            }
            else
            {
                e.Form = null;
            }
            LogMethod("EappSale::MyForm_FormGenerated(1) - End");
        }

        public void WireUpEvents()
        {
            LogMethod("EappSale::WireUpEvents(1) - Begin");

            foreach (EappForm eAppForm in EappFormCollection)
            {
                HookUpHandler(eAppForm);
                eAppForm.WireUpEvents();
            }

            // Removed forms are hooked as well, so they raise events to this sale like active
            // ones.
            foreach (EappForm eAppForm in EappRemovedFormCollection)
            {
                HookUpHandler(eAppForm);
                eAppForm.WireUpEvents();
            }

            LogMethod("EappSale::WireUpEvents(1) - End");
        }

        [Delegate]
        public event EventHandler FormStatusChanged;

        [Delegate]
        public event EventHandler AgentChanged;

        [Delegate]
        public event ChangingEventHandler AgentChanging;

        [Delegate]
        public event ChangingEventHandler StateChanging;

        [Delegate]
        public event EventHandler StateChanged;

        public Pririvia.Business.PririviaAgent Agent
        {
            get
            {
                return _Agent;
            }
            set
            {
                if (this._Agent == value)
                {
                    return;
                }

                // Only a change from one agent to another can be vetoed. That change drops every
                // active and removed form and clears State. The first assignment, from null, keeps
                // both.
                if (this._Agent != null)
                {
                    ChangingEventArgs e1 = new ChangingEventArgs();
                    if (AgentChanging != null)
                        AgentChanging(this, e1);
                    if (!e1.AllowChange)
                        return;

                    EappFormCollection.Clear();
                    EappRemovedFormCollection.Clear();
                    // This writes the field directly, so StateChanging and StateChanged do not
                    // fire and Country keeps its old value.
                    _State = string.Empty;
                    
                
                }

                _Agent = value;

                if (AgentChanged != null)
                    AgentChanged(this, new EventArgs());
            }
        }

        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                if (_State == value) return;
                // State starts as an empty string, not null, so even the first assignment asks
                // StateChanging and clears all forms when allowed.
                if (_State != null)
                {
                    ChangingEventArgs e1 = new ChangingEventArgs();
                    if (StateChanging != null)
                        StateChanging(this, e1);
                    if (!e1.AllowChange)
                        return;

                    // Any allowed state change discards every form, including removed ones, so
                    // none can be restored afterwards.
                    EappFormCollection.Clear();
                    EappRemovedFormCollection.Clear();
                }
                _State = value;

                // Canada - Disclosures module with state & language
                _Country = EappUtilities.GetCountryCode(_State);

                if (StateChanged != null)
                    StateChanged(this, new EventArgs());


            }
        }

        // Canada - Disclosures module with state & language
        public string Country
        {
            get
            {
                return _Country;
            }
        }

        public ArrayList EappFormCollection
        {
            get
            {
                return _EappFormCollection;
            }
        }
        public ArrayList EappRemovedFormCollection
        {
            get
            {
                return _EappRemovedFormCollection;
            }
        }

        public SaleStatusEnumeration Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Info.Status is written even when the value is unchanged, keeping the summary in
                // step with the sale.
                if (_Status != value)
                    _Status = value;
                _Info.Status = value;
            }
        }

        public SaleBankingTypeEnumeration CWAType
        {
            get
            {
                return _CWAType;
            }
            set
            {
                if (_CWAType != value)
                    _CWAType = value;

            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Info.Description = value;
                _Description = value;
            }
        }
        /// <summary>
        /// Application date property.  If not assigned, will return date time now.
        /// </summary>
        public DateTime ApplicationDate
        {
            get
            {
                // The first read of an unset date fixes it to the current time, so later reads
                // return that same moment.
                if (_ApplicationDate == DateTime.MinValue) _ApplicationDate = DateTime.Now;
                return _ApplicationDate;
            }
            set
            {
                _ApplicationDate = value;
            }
        }

        public List<string> ImplicitForms
        {
            get
            {
                return _ImplicitForms;
            }
            set
            {
                _ImplicitForms = value;
            }
        }

        public bool IsSaleRemote
        {
            get { return _IsSaleRemote; }
            set { _IsSaleRemote = value; }
        }

        public DocuSignSaleEnvelope DocuSignSaleEnvelope
        {
            get { return _DocuSignSaleEnvelope; }
            set { _DocuSignSaleEnvelope = value; }
        }

        public RemoteSaleStatusEnumeration RemoteSaleStatus
        {
            get { return _RemoteSaleStatus; }
            set { _RemoteSaleStatus = value; }
        }

        public SaleModeEnumeration SaleMode
        {
            get { return _SaleMode; }
            set { _SaleMode = value; }
        }

        public string DynamoDbId
        {
            get { return _DynamoDbId; }
            set { _DynamoDbId = value; }
        }

        public bool IsAgentRAEEnabled
        {
            get { return _IsAgentRAEEnabled; }
            set { _IsAgentRAEEnabled = value; }
        }

        string _DynamoDbId = string.Empty;

        /// <summary>
        /// collection of eApp Sale Event Tracking
        /// </summary>
        public List<EAppSaleTrackingEvent> SaleTrackingEventLogCollection
        {
            get
            {
                return _SaleTrackingEventLogCollection;
            }
            set
            {
                _SaleTrackingEventLogCollection = value;
            }
        }

        /// <summary>
        /// string of serialized eApp Sale Event Tracking Xml
        /// </summary>
        public string SaleTrackingEventLogXml
        {
            get
            {
                return GetTrackingEventLogXml(this.SaleTrackingEventLogCollection);
            }
        }

		List<EAppSaleTrackingEvent> _SaleTrackingEventLogCollection = new List<EAppSaleTrackingEvent>();

        public bool IsSkipToFinalOfferClicked
        {
            get { return _IsSkipToFinalOfferClicked; }
            set { _IsSkipToFinalOfferClicked = value; }
        }

        public bool IsSkipToAppClicked
        {
            get { return _IsSkipToAppClicked; }
            set { _IsSkipToAppClicked = value; }
        }

        public bool IsSkipToSurveyClicked
        {
            get { return _IsSkipToSurveyClicked; }
            set { _IsSkipToSurveyClicked = value; }
        }


        #region Signature Cache

        /// <summary>
        /// Key is formObjectID. Value is SortedList with signature text keyed by signer ("1","2"...)
        /// </summary>
        /// <param name="formID"></param>
        /// <returns></returns>
        public SortedList GetSignatureCache(string formID)
        {
            if (_sigCacheCollection == null) _sigCacheCollection = new SortedList();

            //points to the app form if form is a child form, else to formID
            string myAppFormID = GetApplicationFormObjectID(formID);

            //search for this form key
            if (!_sigCacheCollection.ContainsKey(myAppFormID))
            {
                _sigCacheCollection.Add(myAppFormID, new SortedList());
            }
            return (SortedList)_sigCacheCollection[myAppFormID];
        }
        string GetApplicationFormObjectID(string formObjectID)
        {

            // An ID not found among active forms, or belonging to a main application, maps to
            // itself.
            string myAppFormID = formObjectID;

            foreach (EappForm form in EappFormCollection)
            {
                if (form.ObjectID == formObjectID)
                {
                    if (form.FormInfo.Type == FormTypeEnumeration.Application)
                    {
                        break;
                    }
                    // A form with several parents maps to the first parent that is a
                    // MainApplication whose FormName contains "2549", or to "" when none is. A
                    // form with one parent maps to that parent if it is a MainApplication, else to
                    // "". A form with no parents maps to itself.
                    if (form.ParentFormCollection.Count > 1)
                    {
                        foreach (EappForm parentForm in form.ParentFormCollection)
                        {
                            if (parentForm.FormInfo.Type == FormTypeEnumeration.Application && parentForm.FormName.Contains("2549"))
                            {
                                //found our man
                                myAppFormID = parentForm.ObjectID;
                                break;
                            }
                            // This is reset after every non-matching parent, so only a match
                            // followed by break keeps a parent's ID.
                            myAppFormID = "";
                        }
                    }
                    else if (form.ParentFormCollection.Count == 1)
                    {
                        //mayBeParent was problematic for some forms, hence cast explicitly
                        if (((EappForm)form.ParentFormCollection[0]).FormInfo.Type == FormTypeEnumeration.Application)
                            myAppFormID = ((EappForm)form.ParentFormCollection[0]).ObjectID;
                        else
                            myAppFormID = "";
                    }

                    break;
                }
            }

            return myAppFormID;

        }
        ArrayList GetAllFormIDsForApplication(string formID)
        {
            //key is formObjectID. Value is SortedList with signature text keyed by signer ("1","2"...)
            ArrayList ids = new ArrayList();
            // GetSignatureCache uses "" as a key like any other, so all forms that resolve to ""
            // share one cache. The list holds the app ID first, then its children's IDs. It holds
            // only the one ID when the app form is not active.
            string myAppFormID = GetApplicationFormObjectID(formID);//points to app form or even self
            ids.Add(myAppFormID);

            foreach (EappForm form in EappFormCollection)
            {
                if (form.ObjectID == myAppFormID)
                {
                    foreach (EappForm childForm in form.ChildFormCollection)
                    {
                        ids.Add(childForm.ObjectID);
                    }
                    break;
                }
            }

            return ids;
        }

        /// <summary>
        /// Event handler for signature cache
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            // Signer keys are the signer's string form. A repeated signer replaces the earlier
            // text instead of adding a second entry.
            string signer = e.Signer.ToString();
            SortedList sigCache = GetSignatureCache(e.FormObjectID);

            if (!sigCache.ContainsKey(signer))
            {
                sigCache.Add(signer, e.SignatureText);
            }
            else
            {
                //replace value
                sigCache[signer] = e.SignatureText;
            }

            // ParentChildFormIDs is filled only when someone listens, so the sibling lookup is
            // skipped otherwise.
            if (SignatureCacheChanged != null)
            {
                e.ParentChildFormIDs = GetAllFormIDsForApplication(e.FormObjectID);
                SignatureCacheChanged(this, e);
            }
        }

        #endregion
        #region Events

        [Delegate]
        public event FormAddedEventHandler FormAdded;

        [Delegate]
        public event FormFillerSignature.SignatureChangedEventHandler SignatureCacheChanged;
        protected virtual void OnFormAdded(FormAddedEventArgs e)
        {
            if (FormAdded != null)
            {
                FormAdded(this, e);
            }
        }
        [Delegate]
        public event FormRemovedEventHandler FormRemoved;
        protected virtual void OnFormRemoved(FormRemovedEventArgs e)
        {
            if (FormRemoved != null)
            {
                FormRemoved(this, e);
            }
        }

        void myForm_FormStatusChanged(object sender, EventArgs e)
        {
            bool eappIndividual = false;

            // Any status other than Signed sends the whole sale back to Open. The one exception is
            // an implicit form on a remote sale that is already ReadyToTransmit. _Status is
            // written directly, so Info.Status is not updated here, unlike through the Status
            // setter.
            if (((EappForm)sender).Status != FormStatusEnumeration.Signed)
            {
                // ignore changing to unsigned state for the implicit forms.
                //  They will be removed from the collection very soon after signing.
                if (IsSaleRemote && _ImplicitForms.Contains(((EappForm) sender).FormName) && _Status == SaleStatusEnumeration.ReadyToTransmit)
                {
                    ;;
                }
                else
                {
                    // any changed or unsinged form, let's get it back to open
                    _Status = SaleStatusEnumeration.Open;
                }
            }

            if (FormStatusChanged != null) FormStatusChanged(sender, e);


            // Signing an implicit form never counts as the sale being signed. Here _ImplicitForms
            // is matched against FormName, while AllFormsSigned matches it against
            // FormInfo.GroupId.
            if (_ImplicitForms.Contains(((EappForm)sender).FormName))
            {
                if (((EappForm)sender).Status == FormStatusEnumeration.Signed)
                    eappIndividual = true;

            }

            // Runs each time a non-implicit form changes status while AllFormsSigned holds, so the
            // signed event, the tracking entry and SaleSignedDate are written again on every such
            // change, and SaleSignedDate keeps the latest time. The Count check is needed because
            // AllFormsSigned returns true for an empty collection.
            if (!eappIndividual && AllFormsSigned() && _EappFormCollection.Count > 0)
            {
                RecordEvent("eApp Sale Sign", "eApp sale was signed by the user", "eAppSale.myForm_FormStatusChanged", Info.SaleID.ToString());

                // create tracking event
                this.RecordTrackingLog(EAppSaleTrackingEvent.CreateTrackingEvent(EAppSaleTrackingEvent.EAppSaleTrackingEventEnum.Signed, "EappSale::myForm_FormStatusChanged"));

                // stamp the date time sale was signed. Used to calc Status of Sale Days
                SaleSignedDate = System.Convert.ToDateTime(EappUtilities.TimeServerCheck("Sale Signed", DateTime.Now), new CultureInfo("en-US", false).DateTimeFormat);
            }
        }
        #endregion

        void RecordEvent(string eventKey, string evtMessage, string methodName, string saleID)
        {
            try
            {
                //were in the customer's context
                Dictionary<string, int> methods = EappUtilities.GetEventList();
                // An unknown event key throws here and ends up in the catch. Event logging
                // failures are logged at high priority and never stop the caller.
                string evtId = methods[eventKey].ToString();

                EappUtilities.RecordEvent(UserId.ToString(), evtId, evtMessage, methodName, "SaleID=" + saleID);
                
            }
            catch (Exception ex)
            {
                Log("EventLog Error: " + ex.Message + System.Environment.NewLine + ex.StackTrace, Pririvia.Framework.Logging.PriorityEnumeration.High);
            }
           
        }

        /// <summary>
        /// record the tracking event for sales
        /// </summary>
        /// <param name="saleEventTrackingLog"></param>///
        public void RecordTrackingLog(EAppSaleTrackingEvent saleEventTrackingLog)
        {
            this.SaleTrackingEventLogCollection.Add(saleEventTrackingLog);
        }

        /// <summary>
        /// Serialize SaleTrackingEventLog list into Xml format
        /// </summary>
        /// <param name="logCollection"></param>
        /// <returns></returns>
        private string GetTrackingEventLogXml(List<EAppSaleTrackingEvent> logCollection)
        {
            string xml = string.Empty;

            // An empty log gives an empty string, not an empty XML document.
            if (!logCollection.Any() && logCollection.Count == 0)
            {
                return xml;
            }
            else
            {
                xml = BuildXmlFromLogCollection(logCollection);
            }

            return xml;
        }

        /// <summary>
        /// Build Xml message from a list of sale event tracking Log
        /// </summary>
        /// <param name="logCollection"></param>
        /// <returns></returns>
        private string BuildXmlFromLogCollection(List<EAppSaleTrackingEvent> logCollection)
        {
            // One line per event, and the message gets a trailing newline. Two events A and B give
            // "A", newline, "B", newline.
            string message = string.Join(System.Environment.NewLine, logCollection.Select(o=>o.ToString()));
            EAppSaleEventLog log = new EAppSaleEventLog();
            log.UserId = this.UserId.ToString();
            log.SID = EappUtilities.GetSID();
            log.ExecPath = Directory.GetCurrentDirectory();
            log.Program = Process.GetCurrentProcess().MainModule.ModuleName;
            log.Method = "GetEventTrackingLogXml";
            log.Message = message + System.Environment.NewLine;
            return log.ToString();
        }


        /// <summary>
        /// Code Base Normalization - Dashboard issues
        /// </summary>
        /// <returns></returns>
        public bool AllFormsSigned()
        {
            // An empty collection counts as all signed. The first unsigned form ends the check;
            // later forms are passed over.
            bool isSigned = true;
            foreach (EappForm oForm in EappFormCollection)
            {
                if (isSigned)
                    switch (oForm.FormInfo.Type)
                    {
                        // Message, Video and Web forms never block the sale from counting as
                        // signed.
                        case Pririvia.Eapp.Pdf.FormTypeEnumeration.Message:
                        case Pririvia.Eapp.Pdf.FormTypeEnumeration.Video:
                        case Pririvia.Eapp.Pdf.FormTypeEnumeration.Web:
                            //don't include these form types in "allformssigned" functionality
                            break;
                        default:
                            // A Generated form always counts as unsigned, even when its group is
                            // implicit. Other forms of an implicit group count as signed in any
                            // status.
                            if ((oForm.Status != FormStatusEnumeration.Signed && !this._ImplicitForms.Contains(oForm.FormInfo.GroupId)) || oForm.Status == FormStatusEnumeration.Generated)

                                isSigned = false;
                            break;
                    }
            }
            return isSigned;
        }

        public EappSaleFormsSignedEnum AllAppsSigned()
        {
            EappSaleFormsSignedEnum mySaleFormsSignedEnum = EappSaleFormsSignedEnum.NoAppRecords;
            int totalAppsDisplayed = 0;
            int totalAppsSigned = 0;
            foreach (EappForm oForm in EappFormCollection)
            {
                if (oForm.FormInfo.Type == FormTypeEnumeration.Application)
                {
                    totalAppsDisplayed++;
                    // Here Generated counts as signed, unlike in AllFormsSigned.
                    if (oForm.Status == FormStatusEnumeration.Signed || oForm.Status == FormStatusEnumeration.Generated)
                    {
                        totalAppsSigned++;
                    }
                }

            }

            // For example, three main applications with one signed give SomeAppsSigned. None
            // signed gives NoAppsSigned. No main applications at all give NoAppRecords.
            if (totalAppsDisplayed > 0)
            {
                if (totalAppsDisplayed == totalAppsSigned)
                {
                    mySaleFormsSignedEnum = EappSaleFormsSignedEnum.AllAppsSigned;
                }
                else
                {
                    if (totalAppsSigned == 0)
                    {
                        mySaleFormsSignedEnum = EappSaleFormsSignedEnum.NoAppsSigned;
                    }
                    else
                    {
                        mySaleFormsSignedEnum = EappSaleFormsSignedEnum.SomeAppsSigned;
                    }
                }
            }
            else
            {
                mySaleFormsSignedEnum = EappSaleFormsSignedEnum.NoAppRecords;
            }
            return mySaleFormsSignedEnum;
        }

        public double GetPremium()
        {
            return GetPremium(0);
        }
        /// <summary>
        /// </summary>
        /// <param name="dispositionCode"></param>
        /// <returns></returns>
        public double GetPremium(int dispositionCode)
        {
            double premium = 0;
            // Only active forms add to the premium. Removed forms are left out.
            foreach (EappForm oForm in EappFormCollection)
            {
                premium += oForm.FormData.GetTotalCWA(dispositionCode);
            }
            return premium;
        }

        /// <summary>
        /// Pdf attachment ordering: allows a form only once per parent form in the sale
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="parentForm"></param>
        /// <returns></returns>
        private bool CanAddOneFormPerSale(string formName, EappForm parentForm)
        {
            bool canAddForm = true;
            // Only the first active form with this name is checked. The answer is true when
            // parentForm is among its parents or it has no parents. So a form with this name
            // already under parent A can be reused for A but not added under B.
            foreach (EappForm eappForm in this.EappFormCollection)
            {
                if (eappForm.FormName.Equals(formName))
                {
                    foreach (EappForm oParentForm in eappForm.ParentFormCollection)
                    {
                        // parentForm is dereferenced here, so it must not be null once a form with
                        // this name has parents.
                        if (oParentForm.ObjectID.Equals(parentForm.ObjectID))
                        {
                            canAddForm = true;
                            break;
                        }
                        else
                        {
                            canAddForm = false;
                        }
                    }
                    break;
                }
            }
            return canAddForm;
        }
    }

}
