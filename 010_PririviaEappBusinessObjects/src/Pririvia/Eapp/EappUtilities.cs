using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Newtonsoft.Json;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Framework;
using Pririvia.Framework.Logging;
using Pririvia.Misc.EventLogger;

namespace Pririvia.Eapp
{
	/// <summary>
	/// Helpers the sale and the sign-in share: country of a state, network time, the event log,
	/// the user's SID and the cloud's bearer token.
	/// </summary>
	public static class EappUtilities
	{
		private static readonly string[] CanadianProvinces = { "AB", "BC", "MB", "NB", "NL", "NS", "NT", "NU", "ON", "PE", "QC", "SK", "YT" };

		/// <summary>
		/// "CA" for a Canadian province or territory code, else "US".
		/// </summary>
		public static string GetCountryCode(string state)
		{
			return Array.IndexOf(CanadianProvinces, (state ?? string.Empty).ToUpperInvariant()) >= 0 ? "CA" : "US";
		}

		/// <summary>
		/// The time of the environment's time server; the given local time when none answers.
		/// </summary>
		public static DateTime TimeServerCheck(string eventName, DateTime localTime)
		{
			if (!string.IsNullOrEmpty(Pririvia.Framework.Environment.NTPHost))
				NTPNetworkTime.srvs = new string[] { Pririvia.Framework.Environment.NTPHost };
			try
			{
				return new NTPNetworkTime().GetNTPTime().TransmitTimestamp;
			}
			catch (NoTimeServerFoundException ex)
			{
				new PririviaBase().Log(eventName + ": " + ex.Message + " The local time is used.", PriorityEnumeration.Warning);
				return localTime;
			}
		}

		public static Dictionary<string, int> GetEventList()
		{
			return new EventLogger().GetEventList();
		}

		public static void RecordEvent(string userId, string eventId, string message, string method, string parameterList)
		{
			new EventLogger().RecordEvent(userId, GetSID(), Directory.GetCurrentDirectory(), eventId, message,
				Process.GetCurrentProcess().MainModule.ModuleName, method, parameterList);
		}

		/// <summary>
		/// The security id of the user running the program; under Mono on Unix, which has none,
		/// the account name.
		/// </summary>
		public static string GetSID()
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			return System.Environment.OSVersion.Platform == PlatformID.Unix ? identity.Name : identity.User.Value;
		}

		/// <summary>
		/// An HS256 JSON web token for the user, signed with the key, and a new tracking id that
		/// goes with it.
		/// </summary>
		public static string GenerateJWTToken(string key, string userName, ref string trackingId)
		{
			trackingId = Guid.NewGuid().ToString();
			long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			string header = Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { alg = "HS256", typ = "JWT" })));
			string payload = Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
				new { username = userName, trackingId = trackingId, iat = now, exp = now + 3600 })));
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
			{
				string signature = Base64Url(hmac.ComputeHash(Encoding.ASCII.GetBytes(header + "." + payload)));
				return header + "." + payload + "." + signature;
			}
		}

		private static string Base64Url(byte[] data)
		{
			return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}
}
