using System;
using System.Collections.Generic;

namespace EAppUpdaterCloud.Models
{
    /// <summary>
    /// Base of the DTOs that travel under a root element of their own.
    /// </summary>
    public abstract class DTOObjectBase
    {
        public virtual string RootElementName
        {
            get { return GetType().Name; }
        }
    }

    /// <summary>
    /// The signed-in user as the cloud knows him.
    /// </summary>
    public class UserDto : DTOObjectBase
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string TaxId { get; set; }
    }

    /// <summary>
    /// A built-in ring the user holds, by its id.
    /// </summary>
    public class SystemRingDto
    {
        public int RingId { get; set; }
    }

    /// <summary>
    /// A user-defined ring: its id and its serialized SecurityRing.
    /// </summary>
    public class SecurityRingDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Xml { get; set; }
    }

    /// <summary>
    /// The contract situation of an agent.
    /// </summary>
    public class SituationDTO
    {
        public string Code { get; set; }
        public string ContractType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// One licence of an agent; empty dates mean open-ended.
    /// </summary>
    public class LicenseDto
    {
        public string Type { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string State { get; set; }
    }

    /// <summary>
    /// The answer of the cloud's agentlogin.
    /// </summary>
    public class EAppLoginResponse
    {
        public string ErrorMessage { get; set; }
        public ErrorMessageDto ErrorMessageData { get; set; }
        public SecureAuthenticateData SecureAuthenticateData { get; set; }
        public AuthorizationData AuthorizationData { get; set; }
        public DownloadDataDto AppUpdaterDownloadData { get; set; }
        public string[] LogEntries { get; set; }
    }
}

namespace Welmezo.S3AppUpdater.DTO
{
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// The StringValue given to an enum member, or its name when it has none.
        /// </summary>
        public static string GetStringValue(Enum value)
        {
            System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
            StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : value.ToString();
        }
    }
}

namespace Welmezo.S3AppUpdater.DTO.Enums
{
    using Welmezo.S3AppUpdater.DTO;

    /// <summary>
    /// The cloud environments the updater signs in to.
    /// </summary>
    public enum S3Environments
    {
        [StringValue("AwsDev")] AwsDev,
        [StringValue("Master")] Master,
        [StringValue("Test")] Test,
        [StringValue("Production")] PlatinumProd
    }
}
