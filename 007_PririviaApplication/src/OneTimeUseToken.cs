/*
 * Subclass of EappSecurityToken that passes its description and id straight to the base.
 */
using Pririvia.Framework.Security;

namespace Pririvia.Application
{
	public class OneTimeUseToken : EappSecurityToken
	{
		public OneTimeUseToken(string description, int id) : base(description, id)
		{
		}
	}
}
