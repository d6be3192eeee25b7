/*
 * Builds four fixed security rings once, at type load, from tokens in MasterRing, and lists them
 * in Rings. Each ring gets a hard-coded Id, IsUserDefined set to false, a name and its tokens
 * before being appended.
 */
using Pririvia.Framework.Security;
using System.Collections;

namespace Pririvia.Application
{
	/// <summary>
	/// The built-in security rings of the system.
	/// </summary>
	public class SystemRings
	{
		public static SecurityRing EAPP_USERS = new SecurityRing();
		public static SecurityRing EAPP_TRANSMITTAL = new SecurityRing();
		public static SecurityRing EAPP_PAYMENTCARD = new SecurityRing();
		public static SecurityRing EAPP_RAE = new SecurityRing();
		
		/// <summary>
		/// Filled in the order users, transmittal, payment card, RAE; ArrayList stores object, so
		/// readers must cast items to SecurityRing.
		/// </summary>
		public static ArrayList Rings = new ArrayList();

		/// <summary>
		/// Field initializers run before this body, so the four ring instances already exist here.
		/// </summary>
		static SystemRings()
		{
			EAPP_USERS.Id = 1;
			EAPP_USERS.IsUserDefined = false;
			EAPP_USERS.Name = "Eapp users";
			EAPP_USERS.Tokens.Add(MasterRing.LOGIN);
			// This is Pririvia.MasterRing, not the Pririvia.Application MasterRing used above.
			EAPP_USERS.Tokens.Add(Pririvia.MasterRing.GET_USER);

			Rings.Add(EAPP_USERS);

			EAPP_TRANSMITTAL.Id = 4;
			EAPP_TRANSMITTAL.IsUserDefined = false;
			EAPP_TRANSMITTAL.Name = "Eapp Transmittal";
			EAPP_TRANSMITTAL.Tokens.Add(MasterRing.ALLOW_TRANSMITTAL);

			Rings.Add(EAPP_TRANSMITTAL);

			EAPP_PAYMENTCARD.Id = 40;
			EAPP_PAYMENTCARD.IsUserDefined = false;
			EAPP_PAYMENTCARD.Name = "Eapp Payment Card";
			EAPP_PAYMENTCARD.Tokens.Add(MasterRing.ALLOW_PAYMENTCARD);

			Rings.Add(EAPP_PAYMENTCARD);

			EAPP_RAE.Id = 90;
			EAPP_RAE.IsUserDefined = false;
			EAPP_RAE.Name = "Eapp RAE";
			EAPP_RAE.Tokens.Add(MasterRing.ALLOW_RAE);

			Rings.Add(EAPP_RAE);
		}
	}
}
