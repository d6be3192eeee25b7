/*
 * Holds one location's code together with its route info and status as plain settable properties,
 * with no checks or defaults beyond the fields' initial values.
 */
namespace Pririvia.Business
{
	public class Location
	{
		private LocationRouteInfoEnumeration _RouteInfo;
		private LocationStatusEnumeration _Status;
		private string _LocationCode;

		public string LocationCode
		{
			get
			{
				return(_LocationCode);
			}
			set
			{
				_LocationCode = value;
			}
		}
		public LocationRouteInfoEnumeration RouteInfo
		{
			get
			{
				return(_RouteInfo);
			}
			set
			{
				_RouteInfo = value;
			}
		}
		public LocationStatusEnumeration Status
		{
			get
			{
				return(_Status);
			}
			set
			{
				_Status = value;
			}
		}
	}
}
