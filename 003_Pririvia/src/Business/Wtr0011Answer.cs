/*
 * Carries one parsed answer: identifiers, territory and location fields, the raw full answer text
 * and a list of locations. Every property is a plain get/set pair except ErrorCode, whose setter
 * also overwrites ErrorDescription from a fixed table of codes. Setting ErrorDescription after
 * ErrorCode keeps the explicit text, while setting ErrorCode afterwards replaces it.
 */
using System.Collections;

namespace Pririvia.Business
{
	public class Wtr0011Answer
	{
		private string _DataId;
		private string _ErrorCode;
		private string _ErrorDescription;
		private string _FullAnswer;
		private string _SgaLocation;
		private string _SgaNumber;
		private string _SgaSitCode;
		private string _TerritoryType;
		/// <summary>
		/// Starts as an empty list so callers can add locations without a null check, but the
		/// setter can replace it with any ArrayList, including null.
		/// </summary>
		private ArrayList _LocationCollection = new ArrayList();

		public string DataId
		{
			get{ return _DataId;}
			set{ _DataId = value;}
		}

		public string ErrorDescription
		{
			get{ return _ErrorDescription;}
			set{ _ErrorDescription = value;}
		}

		public string FullAnswer
		{
			get{ return _FullAnswer;}
			set{ _FullAnswer = value;}
		}

		public ArrayList LocationCollection
		{
			get{ return _LocationCollection;}
			set{ _LocationCollection = value;}
		}

		public string SgaLocation
		{
			get{ return _SgaLocation;}
			set{ _SgaLocation = value;}
		}

		public string SgaNumber
		{
			get{ return _SgaNumber;}
			set{ _SgaNumber = value;}
		}

		public string SgaSitCode
		{
			get{ return _SgaSitCode;}
			set{ _SgaSitCode = value;}
		}

		public string TerritoryType
		{
			get{ return _TerritoryType;}
			set{ _TerritoryType = value;}
		}

		public string ErrorCode
		{
			get{ return _ErrorCode;}
			set
			{
				_ErrorCode = value;
				// Any code other than the six listed, including null or different letter case,
				// falls to the default and gives "Unknown".
				switch(_ErrorCode)
				{
					case "CLS":		// Mainframe Files Closed
						_ErrorDescription = "Mainframe files are closed";
						break;
					case "NO1":		// No record type 1 found on mainframe
						_ErrorDescription = "No type 1 record found on the mainframe";
						break;
					case "NO3":		// NO RECORD 3 FOR THIS DATAID
						_ErrorDescription = "No type 3 record found on the mainframe";
						break;
					case "NOZ":		// NO ZIP CODE FOUND
						_ErrorDescription = "Zip not found";
						break;
					case "NOA":		// LOCATION NOT AUTHORIZED FOR THIS DATAID
						_ErrorDescription = "Location is not authorized for the dataid";
						break;
					case "NOC":		// AN ERROR HAS OCCURRED CONNECTING TO VTAM
						_ErrorDescription = "Error connecting to mainframe";
						break;
					default:
						_ErrorDescription = "Unknown";
						break;
				}
			}
		}
	}
}
