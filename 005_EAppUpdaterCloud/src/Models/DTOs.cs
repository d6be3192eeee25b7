using System;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;


namespace EAppUpdaterCloud.Models
{
    /// <summary>
    /// Manages download information.
    /// </summary>
    public class DownloadDataDto : DTOObjectBase
    {
        /// <summary>
        /// S3BusinessUnit
        /// </summary>
        public string S3BusinessUnit { get; set; }

        /// <summary>
        /// S3Environment
        /// </summary>
        public string S3Environment { get; set; }

        /// <summary>
        /// S3Version
        /// </summary>
        public string S3Version { get; set; }

        /// <summary>
        /// ExistingEAppVersion
        /// </summary>
        public string ExistingEAppVersion { get; set; }

        /// <summary>
        /// PresignedUrl
        /// </summary>
        public List<DownloadFileInfoDto> PresignedUrlWithCredentials { get; set; }

        /// <summary>
        /// IsVersionUpToDate
        /// </summary>
        public bool IsVersionUpToDate { get; set; }

        /// <summary>
        /// BucketName
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// S3DownloadPrefix
        /// </summary>
        public string S3DownloadPrefix { get; set; }

        /// <summary>
        /// StatusCode
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// Is Cloud Call Success.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Defines the root element name for this class
        /// </summary>
        [JsonIgnore]
        public override string RootElementName
        {
            // JsonIgnore keeps RootElementName out of the JSON.
            get
            {
                return "DownloadData";
            }
        }
    }


    /// <summary>
    /// Copied unchanged into AppUpdaterResponse.ErrorMessageData. The detailed message and code sit
    /// in the nested Result.
    /// </summary>
    public class ErrorMessageDto
    {
        public bool IsSuccess { get; set; }
        public string ResponseMessage { get; set; }        
        public int StatusCode { get; set; }
        public Result Result { get; set; }
    }
    public class Result
    {
        public string Message { get; set; }
        public string Status { get; set; }
        public int ErrorCode { get; set; }
        public bool IsSuccess { get; set; }
    }


    /// <summary>
    /// Manages Secure Authentication information.
    /// </summary>
    public class SecureAuthenticateData
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Phone1
        /// </summary>
        public string Phone1 { get; set; }

        /// <summary>
        /// Email1
        /// </summary>
        public string Email1 { get; set; }

        /// <summary>
        /// AgentProfileId
        /// </summary>
        public string AgentProfileId { get; set; }

        /// <summary>
        /// PasswordLastSetUtc
        /// </summary>
        public string PasswordLastSetUtc { get; set; }

        /// <summary>
        /// DaysToExpire
        /// </summary>
        public int DaysToExpire { get; set; }

        /// <summary>
        /// ShowPasswordExpireMessage
        /// </summary>
        public bool ShowPasswordExpireMessage { get; set; }

        /// <summary>
        /// StatusCode
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// Is Cloud Call Success.
        /// </summary>
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Carries the same profile fields as SecureAuthenticateData, without the expiry, status and
    /// success fields.
    /// </summary>
    public class AgentProfileDto : DTOObjectBase
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Phone1
        /// </summary>
        public string Phone1 { get; set; }

        /// <summary>
        /// Email1
        /// </summary>
        public string Email1 { get; set; }

        /// <summary>
        /// AgentProfileId
        /// </summary>
        public string AgentProfileId { get; set; }

        /// <summary>
        /// PasswordLastSetUtc
        /// </summary>
        public string PasswordLastSetUtc { get; set; }

        /// <summary>
        /// Defines the root element name for this class
        /// </summary>
        [JsonIgnore]
        public override string RootElementName
        {
            get
            {
                return "AgentProfile";
            }
        }

    }


    /// <summary>
    /// Result of GetEappUpdaterData. The password-expiry fields are set only after secure
    /// authentication passes, and EappUser, download data and SGAPercent only after authorization
    /// passes as well. Until then EappUser is an empty object, not null.
    /// </summary>
    public class AppUpdaterResponse
    {
        public Pririvia.Eapp.BusinessObjects.EappUser EappUser { get; set; }
        public string SGAPercent { get; set; }
        public bool SecureAuthenticationSuccess { get; set; }
        public DownloadDataDto AppUpdaterDownloadData { get; set; } 
        /// <summary>
        /// Passed through as the text received; it is not parsed here.
        /// </summary>
        public string PasswordLastSetUtc { get; set; }
        public int DaysToExpire { get; set; }
        public bool ShowPasswordExpireMessage { get; set; }

        public string ErrorMessage { get; set; }

        public ErrorMessageDto ErrorMessageData { get; set; }
    }

    /// <summary>
    /// Manages Secure Authentication information.
    /// </summary>
    public class SecureAuthenticate
    {
        /// <summary>
        /// AgentProfileDto
        /// </summary>
        public AgentProfileDto AgentProfileDto { get; set; }

        /// <summary>
        /// StatusCode 
        /// </summary>
        public int StatusCode { get; set; }
    }


    /// <summary>
    /// Manages User information.
    /// </summary>
    public class AuthorizationData
    {
        /// <summary>
        /// AppUpdate UserDto.
        /// </summary>
        public UserDto UserDTO { get; set; }

        /// <summary>
        /// SecurityRingDto.
        /// </summary>
        public List<SecurityRingDto> SecurityRingDTO { get; set; }

        /// <summary>
        /// SystemRingDto.
        /// </summary>
        public List<SystemRingDto> SystemRingDto { get; set; }

        /// <summary>
        /// AgentCollection.
        /// </summary>
        public AgentLicenseDto[] AgentCollection { get; set; }

        /// <summary>
        /// SGAPercent
        /// </summary>
        public string SGAPercent { get; set; }

        /// <summary>
        /// StatusCode
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// Is Cloud Call Success.
        /// </summary>
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// Manages Authorization information.
    /// </summary>
    public class AuthorizationDataDto : DTOObjectBase
    {
        /// <summary>
        /// AppUpdate UserDto.
        /// </summary>
        public UserDto UserDTO { get; set; }

        /// <summary>
        /// SecurityRingDto.
        /// </summary>
        public List<SecurityRingDto> SecurityRingDTO { get; set; }

        /// <summary>
        /// AgentCollection.
        /// </summary>
        public AgentLicenseDto[] AgentCollection { get; set; }

        /// <summary>
        /// SGAPercent
        /// </summary>
        public string SGAPercent { get; set; }

        /// <summary>
        /// Defines the root element name for this class
        /// </summary>
        [JsonIgnore]
        public override string RootElementName
        {
            get
            {
                // The root element name is "User", not the class name.
                return "User";
            }
        }
    }

    /// <summary>
    /// Built into an PririviaAgent by the manager. Situation and LicenseCollection have no defaults, and
    /// the manager reads both without null checks.
    /// </summary>
    public class AgentLicenseDto
    { 
        /// <summary>
        /// Number
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gag
        /// </summary>
        public string Gag
        {
            // The first five characters of LastName, padded with spaces: "Li" gives "Li   " and
            // "Anderson" gives "Ander". A null LastName throws.
            get { return LastName.PadRight(5, ' ').Substring(0, 5); }
        }

        /// <summary>
        /// LastName
        /// </summary>
        public string LastName { get; set; } = string.Empty;

        /// <summary>
        /// MiddleName
        /// </summary>
        public string MiddleName { get; set; } = string.Empty;

        /// <summary>
        /// FirstName
        /// </summary>
        public string FirstName { get; set; }


        /// <summary>
        /// NameSuffix
        /// </summary>
        public string NameSuffix { get; set; } = string.Empty;

        /// <summary>
        /// FullName
        /// </summary>
        public string FullName
        {
            // Example: "Doe", "Jane" and "A" give "Doe, Jane A". FirstName has no default, so it
            // must be set before reading this.
            get { return LastName.Trim() + ", " + FirstName.Trim() + " " + MiddleName.Trim();  }
        }

        /// <summary>
        /// Address1
        /// </summary>
        public string Address1 { get; set; } = string.Empty;

        /// <summary>
        /// Address2
        /// </summary>
        public string Address2 { get; set; } = string.Empty;

        /// <summary>
        /// Address
        /// </summary>
        public string Address
        {
            // With an empty Address2, the result ends in a space, for example "1 A St ".
            get { return Address1.Trim() + " " + Address2.Trim(); }
        }

        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; } = string.Empty;

        /// <summary>
        /// State
        /// </summary>
        public string State { get; set; } = string.Empty;

        /// <summary>
        /// Zip
        /// </summary>
        public string Zip { get; set; } = string.Empty;

        /// <summary>
        /// FullAddress
        /// </summary>
        public string FullAddress
        {
            // Example: Address1 "1 A St", empty Address2, City "X", State "Y" and Zip "1" give "1
            // A St , X, Y 1".
            get { return Address1.Trim() + " " + Address2.Trim() + ", " + City.Trim() + ", " + State.Trim() + " " + Zip.Trim(); }
        }

        /// <summary>
        /// HomePhone
        /// </summary>
        public string HomePhone { get; set; } = string.Empty;


        /// <summary>
        /// CellPhone
        /// </summary>
        public string CellPhone { get; set; } = string.Empty;

        /// <summary>
        /// Situation
        /// </summary>
        public SituationDTO Situation { get; set; }

        /// <summary>
        /// LicenseCollection
        /// </summary>
        public LicenseDto[] LicenseCollection { get; set; }

        /// <summary>
        /// TaxId
        /// </summary>
        public string TaxId { get; set; } = string.Empty;

    }

 
    /// <summary>
    /// No contract resolver is used when the request is serialized, so these lower-case names are
    /// the JSON field names sent.
    /// </summary>
    public class EAppLoginRequest
    {
        public string username { get; set; }
        public string password { get; set; }
        public int sgapercentformat { get; set; }
        public string s3BusinessUnit { get; set; }
        public string existingEAppVersion { get; set; }
    }

    /// <summary>
    /// Has the same shape as DownloadFileInfo, which the downloader consumes.
    /// </summary>
    public class DownloadFileInfoDto
    {
        public string FileName { get; set; }
        public string FileUrl { get; set; }
        public long FileSize { get; set; }

    }

    /// <summary>
    /// Wraps an agent profile with the status fields of the call.
    /// </summary>
    public class SecureAuthenticationPayload
    {
        public AgentProfileDto ResponseData { get; set; }
        public bool IsSuccess { get; set; }
        public string ResponseMessage { get; set; }
        public int StatusCode { get; set; }
    }

    /// <summary>
    /// Wraps authorization data with the status fields of the call. This data lacks the
    /// SystemRingDto and IsSuccess members that the manager reads.
    /// </summary>
    public class AuthorizationDataPayload
    {
        public AuthorizationDataDto ResponseData { get; set; }
        public bool IsSuccess { get; set; }
        public string ResponseMessage { get; set; }
        public int StatusCode { get; set; }
    }

}
