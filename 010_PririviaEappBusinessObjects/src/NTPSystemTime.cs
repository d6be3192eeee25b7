/*
 * Sets the Windows local clock from a DateTime by copying its fields into the Win32 SYSTEMTIME
 * layout and calling SetLocalTime. A failure is logged as a warning and is not thrown.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Pririvia.Framework.Logging;
using Pririvia.Framework;

namespace Pririvia.Eapp.BusinessObjects
{
	public class NTPSystemTime
	{
		[DllImport("kernel32.dll")]
		private static extern bool SetLocalTime(ref SYSTEMTIME time);

		/// <summary>
		/// The field order and 16-bit sizes follow the Win32 SYSTEMTIME structure, which is
		/// marshalled by reference to SetLocalTime.
		/// </summary>
		struct SYSTEMTIME
		{
			public short year;
			public short month;
			public short dayOfWeek;
			public short day;
			public short hour;
			public short minute;
			public short second;
			public short milliseconds;
		}

		public static void SetTime(DateTime dt)
		{
			SYSTEMTIME st;
			DateTimeToSystemTime(dt, out st);

			SetLocalTime(ref st);

			// Failure is judged from the last Win32 error code; the bool returned by SetLocalTime
			// is not read.
			int lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
		
			if (lastError != 0)
			{
				PririviaBase log = new PririviaBase();
				string message = string.Format("Failed to set local time, error code {0}.", lastError);
				log.Log(message, PriorityEnumeration.Warning);
			}
		}

		private static void DateTimeToSystemTime(DateTime dt, out SYSTEMTIME st)
		{
			st.year = (short)dt.Year;
			st.month = (short)dt.Month;
			// DayOfWeek counts from Sunday as 0, as SYSTEMTIME does.
			st.dayOfWeek = (short)dt.DayOfWeek;
			st.day = (short)dt.Day;
			st.hour = (short)dt.Hour;
			st.minute = (short)dt.Minute;
			st.second = (short)dt.Second;
			st.milliseconds = (short)dt.Millisecond;
		}
	}
}
