/*
 * Checks a driver's licence number against per-state formats loaded from an XML settings file.
 * CheckStateName finds a state by abbreviation and remembers it as CurrentState, and
 * CheckLicenseNumber then tests the number against that state's styles. A state must therefore be
 * chosen first, through CheckStateName or the CurrentState setter.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using Pririvia.Framework;
using System.Text.RegularExpressions;

#region EappDriverLicense
namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappDriverLicense.
	/// </summary>
	public class EappDriverLicense : EappBase
	{
		public PririviaBase Controller = new PririviaBase();
		private State _currentState;
		/// <summary>
		/// Each read deserializes the settings file anew, so repeated access rereads it.
		/// </summary>
		public DriverLicenseSettings driverLicense 
		{get{return GetStates();}}
		public State CurrentState
		{
			get{return _currentState;}
			set{_currentState=value;}
		}
		public EappDriverLicense()
		{			
		}

		#region DriverLicense Methods
		private DriverLicenseSettings GetStates()
		{
			XmlSerializer Serializer = new XmlSerializer(typeof(DriverLicenseSettings));
			FileStream SettingsReader = new FileStream(this.RequestSetting("SYSTEM", "PATHS", "DRIVERLICENSE", "DriverLicense.xml"), FileMode.Open);
			DriverLicenseSettings driverLicenseData = (DriverLicenseSettings) Serializer.Deserialize(SettingsReader);
			SettingsReader.Close();
			return driverLicenseData;
		}

		/// <summary>
		/// True if any style accepts the number. A style whose UseSsn is exactly "Yes" accepts only
		/// a number equal to ssn; any other style needs its RegEx to match somewhere in the number
		/// unless the pattern is anchored. For example, with pattern ^\d{9}$, "123456789" passes
		/// and "A123456789" fails.
		/// </summary>
		public bool CheckLicenseNumber(string licenseNbr, string ssn)
		{
			bool rtn = false;
			foreach(Style s in _currentState.Styles)
			{
				if(s.UseSsn == "Yes")
				{
					if(licenseNbr == ssn)
					{
						rtn=true;
					}
				}
				else
				{
					if(Regex.IsMatch(licenseNbr, s.RegEx))
					{
						rtn = true;
					}
				}
			}

			return rtn;
		}

		/// <summary>
		/// Case-sensitive exact match on Abbreviation; the first hit becomes CurrentState, and when
		/// nothing matches CurrentState keeps its old value.
		/// </summary>
		public bool CheckStateName(string stateParam)
		{
			bool rtn = false;
			foreach (State s in driverLicense.States)
			{
				if(stateParam == s.Abbreviation)
				{
					this._currentState = s;
					rtn=true;
					break;
				}
			}

			return rtn;
		}
		#endregion
	}

	#region License Classes
	[Serializable()] 
	public class DriverLicenseSettings
	{
		public State[] States = new State[50];
	}

	[Serializable()]
	public class State
	{
		[System.Xml.Serialization.XmlAttribute()]
		public string Name;
		[System.Xml.Serialization.XmlAttribute()]
		public string Abbreviation;
		public Style[] Styles = new Style[1];
	}

	[Serializable()]
	public class Style
	{	
		[System.Xml.Serialization.XmlAttribute()]
		public string MaxLength;
		[System.Xml.Serialization.XmlAttribute()]
		public string VariableLength;
		[System.Xml.Serialization.XmlAttribute()]
		public string UseSsn;
		[System.Xml.Serialization.XmlAttribute()]
		public string RegEx;
	}
	#endregion
}
#endregion
