using System;
using System.Collections;
using System.Drawing.Design;
using System.Globalization;
using Pririvia.Eapp.Pdf;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.FormFillerControls;
namespace Pririvia.Eapp.BusinessObjects
{
    /// <summary>
    /// Implements a person on the application.
    /// </summary>
    [Serializable]
    public class EappPerson : EappBase, IMainFramePerson, IInsured, IDragDrop
    {
        ///<summary>
        ///Often the person is asked to supply the pull down menu for us so they come into the system as strings rather than obejct we can compare
        ///thus the _BoundBirthPlace is most likely to be a string that may or may not hold the description of a birthplace or it may hold the indexed value
        ///of _BirthPlaceCollection that the character typed in represems
        ///So we can have passed a value but that value cannot yet be obtained until the code has aligned a value from the collection to one we can use - in birthplace the value must be of the correct format index of char '_' index of number returrned by Mib
        ///We cannot align this before the collection is set.
        ///Before this collection is passed though, we cannot generate the soruce code so we will lose the value the person has supplied
        ///we have to proess the string after the collection is created, but before the source code is created and if no collection is created we have to deal with the string as we normally would
        ///
        ///The solution is simple, create a new propert place the string into it, and if the BirthPlaceCollection is set generate a new valid string in the Birthplace and blast the _BoundBirthPlace - if the collection was not generaed then stick the _BoundBirthplace in the place that it goes normally.
        /// </summary>

        /// <summary>
        /// Flag the kids are not expected to smoke
        /// when false if found to be anything but in an OnSave event the policy will be declined
        /// or the kids turned to be cigarette smokers as the smokefree policy does not cover kids
        /// recognrising this does no good after the kids are dead and the smoke has alarraam'd on the wind
        /// </summary>
        private bool _areKidsSmokers;

        /// <summary>
        /// Store the list of birthplaces for the Mib Code
        /// </summary>
        private ArrayList _BirthPlaceCollection;

        #region Main Fields
        private string _BoundBirthPlace = "";
        private string _Name = "";
        private string _DateOfBirth = "";
        private CSex _Sex = null;
        private string _Disclosure = "";
        private string _SSN = "";
        private int _Weight = 0;
        private string _DriversLicense = "";
        private string _Occupation = "";
        private int _Age = 0;
        private bool _ISaw = false;
        private string _ISawReason = "";
        private string _DriversLicenseState = "";
        private int _Height = 0;
        private string _Employer = "";
        private string _Phone = "";
        private string _CellPhone = "";
        private string _Union = "";
        private string _Email = "";
        private string _FirstName = "";
        private string _LastName = "";
        #endregion

        private CSmoker _Smoker = new CSmoker();
        private Pririvia.FormFillerControls.FormFillerSignature.SignerType _signerType = Pririvia.FormFillerControls.FormFillerSignature.SignerType.Applicant;
        private bool _nonTobaccoUser = false;

        private bool _isOwnerProposedA = false;
        private bool _isOwnerProposedB = false;
        private string _policyOwnerName = "";
        private string _policyOwnerAddress = "";
        private string _policyOwnerSSN = "";

        [Pririvia.Framework.Delegate()]
        [field: NonSerialized]
        public event System.EventHandler ObjectDescriptionChanged;
        
        public Pririvia.FormFillerControls.FormFillerSignature.SignerType SignerType
        {
            get { return _signerType; }
            set { _signerType = value; }
        }

        public string ObjectDescription
        {
            get
            {
                return FullName;
            }
        }


        /// <summary>
        /// Smoker related methods
        /// </summary>
        public CSmoker Smoker
        {
            get
            {
                // Children aged 14 or under read a fresh CSmoker that is never stored, so changes
                // made through it are lost. The stored value stays as it was. Age is 0 when there
                // is no date of birth, so that case also gets a fresh object.
                if (_Smoker == null) _Smoker = new CSmoker();

                CSmoker smoker = _Smoker;
                if (Age <= 14) smoker = new CSmoker();

                return smoker;
            }
            set
            {
                CSmoker oldValue = _Smoker;
                // The first real value is accepted without IsAllowedToChange when the current one
                // is null or undetermined. After that, a value is taken only if it differs and the
                // change is allowed. The notice carries this person, not the smoker.
                if ((oldValue == null || oldValue.IsUndetermined) || (!oldValue.Equals(value) && IsAllowedToChange("Smoker", oldValue, value, "Smoker")))
                {
                    _Smoker = value;

                    OnObjectChanged(new ObjectChangedArgs(this, "Smoker"));
                }
            }
        }

        public bool NonTobaccoUser
        {
            get
            {
                // This getter writes _Smoker. An undetermined status is settled here as
                // non-smoker.
                if (_Smoker == null || _Smoker.IsUndetermined) _Smoker = new CSmoker(false);

                // Age falls back to the last stored value when DateOfBirth is empty, so a set Age
                // of 40 skips this block. Under 18 with an unparseable birth date reads as a
                // smoker. Otherwise it uses _areKidsSmokers, which the constructor sets to false.
                if (Age < 18)
                {
                    if (Dob == DateTime.MinValue)
                        _Smoker = new CSmoker(true);
                    else
                        _Smoker = new CSmoker(this._areKidsSmokers);

                }
                return !_Smoker.IsSmoker;
            }
            set
            {
                CSmoker oldValue = _Smoker;
                // CSmoker takes "is smoker", so the flag is inverted.
                CSmoker newValue = new CSmoker(!value);

                if ((oldValue == null || oldValue.IsUndetermined) || !oldValue.Equals(newValue))
                {
                    if (IsAllowedToChange("Smoker", oldValue, newValue, "Smoker"))
                    {
                        _Smoker = newValue;
                        OnObjectChanged(new ObjectChangedArgs(this, "Smoker"));
                    }
                }
            }
        }

        public string Employer
        {
            get { if (_Employer == null) _Employer = ""; return _Employer; }
            set { _Employer = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string FullName
        {
            get
            {
                // Moves any legacy _Name into the first and last name fields before reading them.
                CheckName();
                string s = "";

                // The format is "Last,First" with no space after the comma. LastName " Smith " and
                // FirstName "John" give "Smith,John". With no last name this gives ",John".
                if (_LastName != null && _LastName.Trim().Length >= 1)
                {
                    s += _LastName.Trim();
                }
                if (_FirstName != null && _FirstName != string.Empty)
                {
                    s += "," + _FirstName.Trim();
                }
                return s;
            }
            set
            {
                if (value != null && value != "")
                {
                    // "Smith, John" sets last name "Smith" and first name "John". Parts after a
                    // second comma are dropped, and "Smith, " stores an empty first name. A
                    // missing part only logs and keeps the old names, but the description notice
                    // still fires.
                    string[] p = value.Trim().Split(new Char[] { ',' });
                    if (p.Length < 2 || string.IsNullOrEmpty(p[0]) || string.IsNullOrEmpty(p[1]))
                    {
                        // Don't throw exception.
                        Log("Name [" + value + "] is not formated correctly.  The format is:" + System.Environment.NewLine + GetHelpText("FullName"), PriorityEnumeration.Information | PriorityEnumeration.Hidden);
                    }
                    else
                    {
                        _FirstName = p[1].Trim();
                        _LastName = p[0].Trim();
                    }
                    OnObjectDescriptionChanged();
                }
                else
                {
                    // Empty or null input changes nothing and raises no description notice.
                    Log("The person's name may not be empty.", PriorityEnumeration.Information | PriorityEnumeration.Hidden);
                }

            }
        }
        public string FirstName
        {
            get { if (_FirstName == null) _FirstName = ""; return _FirstName; }
            set { _FirstName = value; }
        }
        public string LastName
        {
            get { if (_LastName == null) _LastName = ""; return _LastName; }
            set { _LastName = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string DateOfBirth
        {
            get { return _DateOfBirth; }
            set
            {
                string currentDob = DateOfBirth;
                // The first non-empty value skips IsAllowedToChange. Re-setting the same value
                // does nothing.
                if (String.IsNullOrEmpty(currentDob) || (currentDob != value && IsAllowedToChange("DOB", currentDob, value, "Date of Birth")))
                {
                    _DateOfBirth = value;
                    OnObjectChanged(new ObjectChangedArgs(this, "DOB"));
                }
            }
        }

        [System.ComponentModel.DefaultValue(null)]
        public string BoundSex
        {
            get
            {
                if (_Sex == null) return ""; else return Convert.ToString(_Sex.CharCode);
            }
            set
            {
                string strCurrentSex = BoundSex;
                CSex newSex = null;

                // "" clears the sex to null. The first value is taken without IsAllowedToChange,
                // and later values are compared as character code strings.
                if (value != "")
                    newSex = new CSex(value);

                if (string.IsNullOrEmpty(strCurrentSex) || (strCurrentSex != value && IsAllowedToChange("Sex", _Sex, newSex, "Sex")))
                {
                    _Sex = newSex;
                    OnObjectChanged(new ObjectChangedArgs(this, "Sex"));
                }
            }
        }

        /// <summary>
        /// Property to store the birthplace collection
        /// </summary>
        public ArrayList BirthPlaceCollection
        {
            get { return _BirthPlaceCollection; }
            set { _BirthPlaceCollection = value; }
        }

        /// <summary>
        /// 2 character birthplace code for the Mib HA field
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string BirthPlace
        {
            get
            {
                // Used when a collection is present but nothing in it matches the bound text.
                string value = "1_XX"; // Mib abbreviation code defaults to 1_XX
                int pos;

                // Some companies do not send a collection, there fore we should check that first 
                //  as the 2 letter abbriviation is most likely to be the case
                if (this._BirthPlaceCollection == null)
                {
                    // Without a collection, the bound text is used as typed, so "" gives "".
                    value = this._BoundBirthPlace;
                }
                else
                    foreach (MibBirthplaceData data in this._BirthPlaceCollection)
                    {
                        // Each item is cast to MibBirthplaceData, so any other item type throws.
                        // The bound text may match either the description or the code.
                        if (data.Description == this._BoundBirthPlace || data.Code == this._BoundBirthPlace)
                        {
                            value = data.Code;
                            break;
                        }
                    }

                //parse the MIB Coe into the correct code.
                pos = value.IndexOf('_');

                // Everything up to and including the first underscore is stripped: "1_XX" gives
                // "XX". A value without an underscore, or ending in one such as "5_", is returned
                // unchanged.
                if (pos >= 0 && value.Length > (pos + 1))
                {
                    pos++;
                    value = value.Substring(pos, value.Length - pos);
                }

                return value;
            }
        }

        public string BoundBirthPlace
        {
            get { return _BoundBirthPlace; }
            set { _BoundBirthPlace = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string Disclosure
        {
            get { return _Disclosure; }
            set { _Disclosure = value; }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        [System.ComponentModel.DefaultValue("")]
        public string Ssn
        {
            get { return _SSN; }
            set { _SSN = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string DriversLicense
        {
            get { return _DriversLicense; }
            set { _DriversLicense = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string DriversLicenseState
        {
            get { return _DriversLicenseState; }
            set { _DriversLicenseState = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string Occupation
        {
            get { return _Occupation; }
            set { _Occupation = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool ISaw
        {
            get { return _ISaw; }
            set { _ISaw = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string ISawReason
        {
            get { return _ISawReason; }
            set { _ISawReason = value; }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Age
        {
            get
            {
                // Recomputed from Dob on every read whenever a date string exists, which
                // overwrites any value assigned through the setter.
                if (DateOfBirth != string.Empty)
                {
                    Pririvia.Eapp.Pdf.AgeRange ar = new Pririvia.Eapp.Pdf.AgeRange(0, 80, AgeCalculationRuleEnumeration.All);

                    _Age = ar.GetAge(Dob);
                }
                return _Age;
            }
            set
            {
                _Age = value;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsOwnerProposedA
        {
            get { return _isOwnerProposedA; }
            set { _isOwnerProposedA = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool IsOwnerProposedB
        {
            get { return _isOwnerProposedB; }
            set { _isOwnerProposedB = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string PolicyOwnerName
        {
            get { return _policyOwnerName; }
            set { _policyOwnerName = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string PolicyOwnerAddress
        {
            get { return _policyOwnerAddress; }
            set { _policyOwnerAddress = value; }
        }

        [System.ComponentModel.DefaultValue("")]
        public string PolicyOwnerSSN
        {
            get { return _policyOwnerSSN; }
            set { _policyOwnerSSN = value; }
        }

        public EappPerson()
        {
            // Nothing in this class changes the flag later, so under-18s with a valid date read as
            // non-tobacco users.
            _areKidsSmokers = false;
        }

        public IDragDrop NewObject()
        {
            return new EappPerson();
        }

        public override string GetHelpText(string property)
        {
            switch (property)
            {
                case "FullName":
                    return "<LastName>,<FirstName>";
                default:
                    return base.GetHelpText(property);
            }
        }

        /// <summary>
        /// Clears the main fields on this object
        /// </summary>
        public void Clear()
        {
            // Each assignment goes through its property setter, so change checks, logging and
            // notices apply as for user input.
            CheckName();
            this.FirstName = "";
            this.LastName = "";
            OnObjectDescriptionChanged();
            this.BoundSex = "";
            this.DateOfBirth = "";
            this.Disclosure = "";
            this.BoundBirthPlace = "";
        }

        /// <summary>
        /// Checks to see if the name is in the two new fields or the Legacy Name field
        /// If in Legacy then it puts it into the two others.
        /// </summary>
        public void CheckName()
        {
            // The legacy name is converted once and then cleared, so later edits to the split
            // fields are not overwritten. "Smith, John" gives last name "Smith" and first name
            // "John". Text without a comma becomes the last name and keeps the current first name.
            if (_Name != null && _Name != string.Empty)
            {
                if (_Name.IndexOf(",") < 0)
                {
                    _LastName = _Name;
                }
                else
                {
                    _FirstName = _Name.Substring(_Name.IndexOf(",") + 1).Trim();
                    _LastName = _Name.Substring(0, _Name.IndexOf(",")).Trim();
                }
                _Name = "";
            }
        }

        /// <summary>
        /// Email address for this person
        /// </summary>
        public string Email
        {
            get { if (_Email == null) _Email = ""; return _Email; }
            set { _Email = value; }
        }
        /// <summary>
        /// Phone number for this person
        /// </summary>
        public string Phone
        {
            get { if (_Phone == null) _Phone = ""; return _Phone; }
            set { _Phone = value; }
        }
        /// <summary>
        /// Cell Phone number for this person
        /// </summary>
        public string CellPhone
        {
            get { if (_CellPhone == null) _CellPhone = ""; return _CellPhone; }
            set { _CellPhone = value; }
        }
        /// <summary>
        /// Union affiliaton for this person
        /// </summary>
        public string Union
        {
            get { if (_Union == null) _Union = ""; return _Union; }
            set { _Union = value; }
        }

        /// <summary>
        /// GENDER Returns Male/Female
        /// </summary>
        public CSex Sex
        {
            get
            {

                return _Sex;
            }
            set
            {
                // Unlike BoundSex, this skips IsAllowedToChange and raises no change notice.
                _Sex = value;
            }
        }

        /// <summary>
        /// DATE_OF_BIRTH in US Format 
        /// </summary>
        public DateTime Dob
        {
            get
            {
                try
                {
                    // Parsed as US month/day, so "03/04/1990" is March 4 on any machine culture.
                    // Unparseable text gives MinValue, which NonTobaccoUser treats as an unknown
                    // birth date.
                    return Convert.ToDateTime(_DateOfBirth,new CultureInfo("en-US", false).DateTimeFormat);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                // Stored in en-US general format including the time, for example "3/4/1990
                // 12:00:00 AM". It goes through DateOfBirth, so the same change checks apply.
                DateOfBirth = Convert.ToString(value, new CultureInfo("en-US", false).DateTimeFormat);
            }
        }

        protected void OnObjectDescriptionChanged()
        {
            if (ObjectDescriptionChanged != null)
            {
                ObjectDescriptionChanged(this, new EventArgs());
            }
        }
    }
}
