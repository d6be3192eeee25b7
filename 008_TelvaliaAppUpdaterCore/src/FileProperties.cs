/*
 * Describes one manifest file, with its relative path, last write time, size, checksum and two
 * override settings, and is exchanged with the update service as a WCF data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Telvalia.AppUpdaterCore
{
	[DataContract]
	public class FileProperties
	{
		private string _RelativeFilePath;
private DateTime _LastModified = new DateTime(1981, 12, 22);
/// <summary>
/// Stays zero until set; GetFileProperties stores -1 for a missing file.
/// </summary>
private long _Size;
/// <summary>
/// Starts empty so GetFileProperties can tell that no cached checksum was found and compute one.
/// </summary>
private string _CheckSum = string.Empty;
private FileOverrideTypes _FileOverrideType;
private FileOverrideExistTypes _FileOverrideExistType;

		[DataMember]
		public string RelativeFilePath
		{
			get
			{
				return _RelativeFilePath;
			}
			set
			{
				_RelativeFilePath = value;
			}
		}

		[DataMember]
		public DateTime LastModified
		{
			get
			{
				return _LastModified;
			}
			set
			{
				_LastModified = value;
			}
		}

		[DataMember]
		public long Size
		{
			get
			{
				return _Size;
			}
			set
			{
				_Size = value;
			}
		}

		[DataMember]
		public string CheckSum
		{
			get
			{
				return _CheckSum;
			}
			set
			{
				_CheckSum = value;
			}
		}

		[DataMember]
		public FileOverrideTypes FileOverrideType
		{
			get
			{
				return _FileOverrideType;
			}
			set
			{
				_FileOverrideType = value;
			}
		}

		[DataMember]
		public FileOverrideExistTypes FileOverrideExistType
		{
			get
			{
				return _FileOverrideExistType;
			}
			set
			{
				_FileOverrideExistType = value;
			}
		}
	}


}
