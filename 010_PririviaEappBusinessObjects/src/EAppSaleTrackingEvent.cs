using System;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// One entry of a sale's tracking log: what happened, where and when.
	/// </summary>
	[Serializable]
	public class EAppSaleTrackingEvent
	{
		public enum EAppSaleTrackingEventEnum
		{
			Signed
		}

		public EAppSaleTrackingEventEnum Event { get; set; }
		public string Source { get; set; }
		public DateTime TimeStamp { get; set; }

		public static EAppSaleTrackingEvent CreateTrackingEvent(EAppSaleTrackingEventEnum trackingEvent, string source)
		{
			return new EAppSaleTrackingEvent { Event = trackingEvent, Source = source, TimeStamp = DateTime.Now };
		}

		public override string ToString()
		{
			return TimeStamp.ToString("yyyy-MM-dd HH:mm:ss") + " " + Event + " " + Source;
		}
	}
}
