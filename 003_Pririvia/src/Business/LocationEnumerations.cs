/*
 * Status and route choices for a location, each defaulting to Unknown (zero).
 */
namespace Pririvia.Business
{
	public enum LocationStatusEnumeration
	{
		Unknown = 0,
		Active,
		Inactive
	}

	public enum LocationRouteInfoEnumeration
	{
		Unknown = 0,
		Local,
		Remote
	}
}
