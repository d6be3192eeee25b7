/*
 * Raised by NTPNetworkTime. GetServer throws it for a name with no addresses, which GetNTPTime
 * catches and logs. GetNTPTime throws it once every server has failed.
 */
using System;
using System.Runtime.Serialization;

namespace Pririvia.Eapp.BusinessObjects
{
	public class NoTimeServerFoundException : ApplicationException
	{
		public NoTimeServerFoundException()
		{}

		public NoTimeServerFoundException(string message):base(message)
		{}

		public NoTimeServerFoundException(string message, System.Exception inner):base(message, inner)
		{}

		protected NoTimeServerFoundException ( SerializationInfo info, StreamingContext context)
		{}
	}
}
