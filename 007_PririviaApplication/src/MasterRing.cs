using Pririvia.Framework.Security;

namespace Pririvia.Application
{	
	/// <summary>
	/// MasterRing : the ring holding every security token of the application.
	/// </summary>
	public class MasterRing : SecurityRing
	{
		/// <summary>
		/// The token to login to the eapp system
		/// </summary>
		public static ISecurityToken LOGIN				= new EappSecurityToken("Login to eApp", 10);

		/// <summary>
		/// The token to view eApps
		/// </summary>
		public static ISecurityToken ALLOW_EAPPREVIEW	= new EappSecurityToken("Review eApp Sales", 20);

		/// <summary>
		/// The token to allow viewing of AMSReports
		/// </summary>
		public static ISecurityToken ALLOW_VIEWREPORTS	= new EappSecurityToken("View AMS reports", 30);

		/// <summary>
		/// The token to allow production transmittal of applications
		/// </summary>
		public static ISecurityToken ALLOW_TRANSMITTAL	= new EappSecurityToken("Production Transmittal of Applications", 40);

		/// <summary>
		/// The token to allow Access to payment card feature
		/// </summary>
		public static ISecurityToken ALLOW_PAYMENTCARD	= new EappSecurityToken("Allows Payment Card feature", 70);

		/// <summary>
		/// The token to allow a one time restore
		/// </summary>
		public static ISecurityToken RESTORE_BACKUPS	= new OneTimeUseToken("Restore a previous backup of the eApp database.", 50);

        
		/// <summary>
		/// The token to allow bypass licensing systems
		/// </summary>
		public static ISecurityToken BYPASS_LICENSING	= new EappSecurityToken("Bypass the licensing requirements. (Never Give this token to a user)", 60);

		/// <summary>
		/// The token to allow Access to the RAE feature
		/// </summary>
        public static ISecurityToken ALLOW_RAE = new EappSecurityToken("Allow RAE feature", 90);

		/// <summary>
		/// Builds the ring that holds every application token. The static tokens exist before any
		/// instance is made, so each constructor call adds the same shared token objects.
		/// </summary>
		public MasterRing()
		{
			this.Name = "ApplicationMasterRing";

			// A token declared above but not added here is left out of this ring. Ids need not
			// follow declaration order: payment card is 70, while restore is 50.
			this.Tokens.Add(LOGIN);
			this.Tokens.Add(ALLOW_EAPPREVIEW);
			this.Tokens.Add(ALLOW_VIEWREPORTS);
			this.Tokens.Add(ALLOW_TRANSMITTAL);
			this.Tokens.Add(ALLOW_PAYMENTCARD);
            this.Tokens.Add(RESTORE_BACKUPS);
            this.Tokens.Add(BYPASS_LICENSING);
            this.Tokens.Add(ALLOW_RAE);
		}
	}
}
