using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Pririvia.FormFillerControls;
using Pririvia.Eapp.BusinessObjects;


namespace Pririvia.Eapp
{
    /// <summary>
    /// The main purpose of this class is to remove redundancy, in other word also can be refactored to further limit the code duplication
    /// </summary>
    public class EappCommunityVar
    {
        /// <summary>
        /// This setting is the amount of full days that need to pass
        /// before an eApp will automatically be deleted
        /// </summary>
        public static int ForceAbandonAgeInDays = 3;

        /// <summary>
        /// This setting is the amount of full days that need to pass
        /// before an eApp that was backtracked will automatically be uploaded
        /// </summary>
        public static int ForceUploadAgeInDays = 3;


        // Training Sale
        public static int DeleteTrainingSaleAgeInHours = 48;

        /// <summary>
        /// Flag used to define NTP diagnostic information is used or not
        /// </summary>
        public static bool NTPSetting = true;


        /// <summary>
        /// for front end to figure out which states do not offer discount card, it shares with Prime Web Apps.
        /// </summary>
        public static string[] DiscountCardNotOffered = { "NY", "NZ", "AB", "BC", "LB", "MB", "NB", "NL", "NF", "NT", "NS", "ON", "PE", "PQ", "SK", "YT" };

        /// <summary>
        /// This array contains all subdirectories under the application folder and is used to create new 
        /// subfolders under the TestDocuments directory when needed.
        /// </summary>
        public static string[] ApplicationDataDirectories = { "Sales", "Training Sales", "Presentations", "Referrals", "Metrics", "Logs", "Config" };
        /// <summary>
        /// Setting to debug Group A eApps when not using the beta site
        /// </summary>
        public static bool ShowBetaSalesOutsideBetaEapp = true;

        /// <summary>
        /// Setting to debug Group A eApps when not using the beta site
        /// </summary>
        public static bool EnableBetaSalesOutsideBetaEapp = true;

        /// <summary>
        /// for front end to determine if the referral is ADD referral
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static bool IsADDReferral(string State)
        {
            // Only VT, MS and PA are excluded; any other value, including null or empty, counts as
            // an ADD referral. The match is exact and case-sensitive.
            if (State == "VT" || State == "MS" || State == "PA")
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// To determine if eapp country and state offer the discount card
        /// </summary>
        /// <param name="country"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool IsDiscountCardAvailableInCountryAndState(string country, string state)
        {
            // Stays false for every country other than exactly "US", whatever the state. Within
            // the US only "NY" is excluded.
            bool bReturn = false;
            if (country == "US")
            {
                if (state == "NY")
                {
                    bReturn = false;
                }
                else
                {
                    bReturn = true;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// To determine if the state offers the discount card referral
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static bool IsDiscountCardReferral(string State)
        {
            // No country is checked here, so only "NY" returns false and every other value, null
            // included, returns true.
            if (State == "NY")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// for front end to figure out which states are region 1, it shares with Prime Web Apps.
        /// </summary>
        public static bool IsRegion1(string FileName, string State)
        {
            // Underscores are stripped before matching, so "_NJ" becomes "NJ" and qualifies. A
            // null State throws here, before the file name is looked at.
            State = State.Replace("_", "");
            // Only these four accident file names can be region 1. Any other file name returns
            // false whatever the state.
            if (FileName == "PRIRIVIA_Product_Accident" || FileName == "PRIRIVIA_SP_Product_Accident" || FileName == "PRIRIVIA_SG_Product_Accident" || FileName == "PRIRIVIA_SG_SP_Product_Accident")
            {
                if (State == "FL" || State == "NJ" || State == "VA")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// to be shared with Testing/SelfTest project, for sending RAE
        /// </summary>
        /// <param name="Enviornment"></param>
        /// <param name="lamdafunction"></param>
        public static string GetUriForRAE(string Enviornment, string lamdafunction)
        {
            // Only PreSignedURL and StatusChecker map to an address. Any other function name, or
            // an environment not listed here, returns an empty string rather than null.
            // Environment names must match exactly, upper case.
            string Uri = string.Empty;
            if (Enviornment == "DEVELOPMENT")
            {
                if (lamdafunction == "PreSignedURL")
                {
                    Uri = "https://dev-agentapi.example/AgentAPI/generatepresignedurl";
                }
                else if (lamdafunction == "StatusChecker")
                {
                    Uri = "https://dev-agentapi.example/AgentAPI/envelopestatuschecker";
                }
            }
            // Options.xml is read from the startup folder on every MODEL call. If the file is
            // missing, the DataSet has no "Setting" table, so the model addresses below are used.
            if (Enviornment == "MODEL")
            {
                DataSet DsOptionsXML = new DataSet();
                bool AWSDEV = false;
                if (File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, "Options.xml")))
                {
                    DsOptionsXML.ReadXml(Path.Combine(System.Windows.Forms.Application.StartupPath, "Options.xml"));
                }
                if (DsOptionsXML.Tables["Setting"] != null)
                {
                    foreach (DataRow dr in DsOptionsXML.Tables["Setting"].Rows)
                    {
                        // The rows need "name" and "value" columns. The DataRow indexer throws if
                        // the table lacks either one.
                        if (dr["name"].ToString() == "AWSDEV")
                        {
                            // The value check ignores case, so "True" and "TRUE" also switch MODEL
                            // to the dev addresses. A row with any other value leaves the search
                            // running.
                            if (dr["value"].ToString().ToLower() == "true")
                            {
                                if (lamdafunction == "PreSignedURL")
                                {
                                    Uri = "https://dev-agentapi.example/AgentAPI/generatepresignedurl";
                                }
                                else if (lamdafunction == "StatusChecker")
                                {
                                    Uri = "https://dev-agentapi.example/AgentAPI/envelopestatuschecker";
                                }
                                AWSDEV = true;
                                // The first AWSDEV row set to true decides the result, and any
                                // later rows are not read.
                                break;
                            }
                        }
                    }
                }
                // This is reached when there is no file, no Setting table or no AWSDEV row set to
                // true.
                if (!AWSDEV)
                {
                    if (lamdafunction == "PreSignedURL")
                    {
                        Uri = "https://model-agentapi.example/AgentAPI/generatepresignedurl";
                    }
                    else if (lamdafunction == "StatusChecker")
                    {
                        Uri = "https://model-agentapi.example/AgentAPI/envelopestatustracker";
                    }
                }
            }
            // STAGE uses the same addresses as DEVELOPMENT.
            if (Enviornment == "STAGE")
            {
                if (lamdafunction == "PreSignedURL")
                {
                    Uri = "https://dev-agentapi.example/AgentAPI/generatepresignedurl";
                }
                else if (lamdafunction == "StatusChecker")
                {
                    Uri = "https://dev-agentapi.example/AgentAPI/envelopestatuschecker";
                }
            }
            if (Enviornment == "PRODUCTION")
            {
                if (lamdafunction == "PreSignedURL")
                {
                    Uri = "https://prod-agentapi.example/Production/generatepresignedurl";
                }
                else if (lamdafunction == "StatusChecker")
                {
                    Uri = "https://prod-agentapi.example/Production/envelopestatustracker";
                }
            }
            return Uri;
        }

        /// <summary>
        /// For sending RAE
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static bool IsRAEEnabled(string State)
        {
            // Only these seven states send RAE. Null or any other value returns false.
            if (State == "NY" || State == "CA" || State == "FL" || State == "GA" || State == "MA" || State == "NJ" || State == "TX")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// To determine which states all forms have to be bilingual for competing eApp
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static bool IsResidencyBilingual(string State)
        {
            // The list is rebuilt on every call. Contains uses exact, case-sensitive string
            // equality, and null returns false.
            List<string> competingResidencyBilingalTemplateStates = new List<string>()
            {"AZ",
                "CA",
                "CO",
                "FL",
                "GA",
                "IL",
                "IN",
                "MA",
                "NC",
                "NJ",
                "NV",
                "OK",
                "SC",
                "TX",
                "UT"
            };
            if (competingResidencyBilingalTemplateStates.Contains(State))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// To determine which forms will put English on left, Spanish on right only for residency(2539)
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        public static bool IsResidencyBilingualForm(string formName)
        {
            // Whole form names must match, suffixes included. Other revisions or states of 2539
            // are not matched by prefix.
            List<string> competingResidencyBilingalForms = new List<string>()
            {
                "AG_2539_R22_SP",
                "AG_2539_1_R22_SP",
                "AG_2539_5_R22_SP_NJ",
                "AG_2539_7_R22_SP_MA",
                "AG_2539_11_R22_SP_UT"
            };
            if (competingResidencyBilingalForms.Contains(formName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// to determine if CR forms should be translated to Spanish, currently based on state, in CA, NY and TX, in company property also
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static bool IsConditionalReceiptBilingual(string State)
        {
            // The list is matched exactly, so lower-case or padded state codes return false.
            List<string> ConditionalReceiptBilingalStates = new List<string>()
            {
                "CA",
                "NY",
                "TX"
            };
            if (ConditionalReceiptBilingalStates.Contains(State))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// To get key for calling API Gateway (RAE)
        /// </summary>
        /// <param name="Enviornment"></param>
        /// <returns></returns>  
        public static string GetKeyForRAE(string Enviornment)
        {
            // Every environment other than exactly "PRODUCTION" gets the non-production key. That
            // includes MODEL, STAGE, null and misspelled values.
            string key = string.Empty;
            if (Enviornment == "PRODUCTION")
            {
                key = "YOUR_PRODUCTION_RAE_API_KEY";
            }
            else
            {
                key = "YOUR_NONPRODUCTION_RAE_API_KEY";
            }
            return key;
        }

        /// <summary>
        /// To determine if the form has custom dimensions size in FormFillerDotNet
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        public static bool CheckCustomDimensions(string formName)
        {
            // Membership is an exact, case-sensitive whole-name match, so the order of entries has
            // no effect.
            List<string> groupIDs = new List<string>()
            {
                 "AG_1635_C_NJ",
                 "AG_1635_C_PA",
                 "AG_1635_C_R05_CD",
                 "AG_1635_C_R10_MA",
                 "AG_1635_C_R14_NH",
                 "AG_1635_C_R16_CA",
                 "AG_1635_C_R0902_ME",
                 "AG_1635_C_SC",
                 "AG_1635_C_TN",
                 "AG_1635_C_TX",
                 "AG_1635_C_UT",
                 "AG_1635_C_VT",
                 "AG_1635_C_WA",
                 "AG_1635_D",
                 "AG_1635_D_CO",
                 "AG_1635_D_CT",
                 "AG_1635_D_FL",
                 "AG_1635_D_GA",
                 "AG_1635_D_ID",
                 "AG_1635_D_IL",
                 "AG_1635_D_KS",
                 "AG_1635_D_MO",
                 "AG_1635_D_MT",
                 "AG_1635_D_NJ",
                 "AG_1635_D_PA",
                 "AG_1635_D_R05_CD",
                 "AG_1635_D_R10_MA",
                 "AG_1635_D_R14_NH",
                 "AG_1635_D_R16_CA",
                 "AG_1635_D_R0902_ME",
                 "AG_1635_D_SC",
                 "AG_1635_D_TN",
                 "AG_1635_D_TX",
                 "AG_1635_D_UT",
                 "AG_1635_D_VA",
                 "AG_1635_D_VT",
                 "AG_1635_D_WA",
                 "AG_1635_E_FL",
                 "AG_1635_E_NJ",
                 "AG_1635_E_VA",
                 "AG_1635_NJ_DOUBLE",

                 "AG_2198_5",
                 "AG_2464 _NY",
                 "AG_2464",
                 "AG_2464_1",
                 "AG_2464_3",
                 "AG_2464_4",
                 "AG_2464_5",
                 "AG_2464_6",
                 "AG_2464_7",
                 "AG_2464_9",
                 "AG_2464_10",
                 "AG_2464_NY",
                 "AG_2474",
                 "AG_2474_A",
                 "AG_2474_B",
                 "AG_2474_C",
                 "AG_2646",
                 "AG_2719",
                 "AG_2724_IL",
                 "AG_2728",
                 "UW094",
                 "UW095",
                 "AG_1635_C",
                 "AG_1635_C_CO",
                 "AG_1635_C_CT",
                 "AG_1635_C_GA",
                 "AG_1635_C_ID",
                 "AG_1635_C_IL",
                 "AG_1635_C_KS",
                 "AG_1635_C_MO",
                 "AG_1635_C_MT",
            };
            if (groupIDs.Contains(formName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// There are rules to determine which form uses MID to generate the Field Category for wrong signature
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="signerType"></param>
        /// <param name="sigControlName"></param>
        /// <returns></returns>
        public static bool CheckWrongSignatures(string groupID, FormFillerSignature.SignerType signerType, string sigControlName)
        {
            // Tuple equality compares all three parts, so the new tuple below matches a listed one
            // only when group, signer and control name are all equal. For example ("AG_2365",
            // Spouse, "sigSpouse") gives true, but ("AG_2380", Spouse, "sigSpouse") gives false
            // because AG_2380 is paired only with "sigApplicant2".
            List<Tuple<string, FormFillerSignature.SignerType, string>> data = new List<Tuple<string, FormFillerSignature.SignerType, string>>()
            {
                new Tuple<string, FormFillerSignature.SignerType, string>("AG_2380", FormFillerSignature.SignerType.Spouse, "sigApplicant2"),
                new Tuple<string, FormFillerSignature.SignerType, string>("AG_2365", FormFillerSignature.SignerType.Spouse, "sigSpouse"),
                new Tuple<string, FormFillerSignature.SignerType, string>("AG_2366", FormFillerSignature.SignerType.Spouse, "sigSpouse"),
                new Tuple<string, FormFillerSignature.SignerType, string>("AG_2370", FormFillerSignature.SignerType.Spouse, "sigSpouse"),
            };
            if (data.Contains(new Tuple<string, FormFillerSignature.SignerType, string>(groupID, signerType, sigControlName)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Depend on these forms, they have to be processed with head start for load window selection
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public static bool CheckForHeadStart(string GroupID)

        {
            // Only membership is checked, so repeated entries have no effect on the result.
            List<string> groupIDs = new List<string>()
            {
                "AG_2091",
                "AG_2159",
                "AG_2194",
                "AG_2195",
                "AG_2196",
                "AG_2197",
                "AG_2198",
                "AG_2199",
                "AG_2200",
                "AG_2201",
                "AG_2228",
                "AG_2229",
                "AG_2230",
                "AG_2231",
                "AG_2232",
                "AG_2233",
                "AG_2234",
                "AG_2236",
                "AG_2236",
                "AG_2251",
                "AG_2252",
                "AG_2365",
                "AG_2366",
                "AG_2370",
                "AG_2380",
                "AG_2385",
                "AG_2391",
                "AG_2439_LONG",
                "AG_2465",
                "AG_2466",
                "AG_2467",
                "AG_2468",
                "AG_2469",
                "AG_2470",
                "AG_2471",
                "AG_2471",
                "AG_2472",
                "AG_2472",
                "AG_2498",
                "AG_2615",
                "EAPP_MEDICAL",
                "NEEDS_ANALYSIS_SURVEY",
            };
            if (groupIDs.Contains(GroupID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Depend on these forms, they have to be processed with special head start, which the images are already prepared
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public static bool CheckForSpecialHeadStart(string GroupID)
        {
            // None of these ids is in the CheckForHeadStart list, so for a given id at most one of
            // the two checks is true.
            List<string> groupIDs = new List<string>()
            {
                "AG_2235",
                "LIFE_REPLACEMENT",
                "AH_REPLACEMENT",
            };
            if (groupIDs.Contains(GroupID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
