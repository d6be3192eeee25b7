using System;
using System.Xml.Linq;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A sale's tracking log as one event of the event log's XML form.
	/// </summary>
	public class EAppSaleEventLog
	{
		public string UserId { get; set; }
		public string SID { get; set; }
		public string ExecPath { get; set; }
		public string Program { get; set; }
		public string Method { get; set; }
		public string Message { get; set; }

		public override string ToString()
		{
			return new XElement("Event",
				new XElement("UserId", UserId),
				new XElement("SID", SID),
				new XElement("ExecPath", ExecPath),
				new XElement("Message", new XCData(Message ?? string.Empty)),
				new XElement("Program", Program),
				new XElement("Method", Method)).ToString();
		}
	}
}
