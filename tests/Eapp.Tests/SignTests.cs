using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Pririvia.Eapp;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The signing jobs: the sale's time stamp from the time server.
	/// </summary>
	public class SignTests
	{
		private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

		[Fact]
		public void SaleTimeComesFromTheTimeServerAndFallsBackToLocalTime()
		{
			DateTime local = new DateTime(2001, 2, 3, 4, 5, 6);
			// No time server answers: the local time stands.
			Assert.Equal(local, EappUtilities.TimeServerCheck("Sale Signed", local));

			Process ntp = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Stubs, "Ntp/bin/Debug/Ntp.exe") + "\" 123") { UseShellExecute = false });
			try
			{
				Thread.Sleep(1500);
				DateTime stamped = EappUtilities.TimeServerCheck("Sale Signed", local);
				Assert.True(Math.Abs((stamped - DateTime.Now).TotalSeconds) < 5, "time server gave " + stamped);
			}
			finally
			{
				ntp.Kill();
			}
		}
	}
}
