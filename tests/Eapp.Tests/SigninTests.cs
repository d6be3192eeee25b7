/*
 * Runs sign-in tests against a local cloud API process that CloudApiFixture starts once per test
 * class. The fixture writes a one-file release folder and launches the server under mono with the
 * port, a users file, that folder and the version. It then rewrites options.xml to the chosen port
 * and calls Program.Start, and Dispose undoes all of it. SigninTests calls the cloud manager
 * directly and through Program.SignIn. xUnit builds a new SigninTests for each test while sharing
 * the fixture, so each test starts with no signed-in user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using EAppUpdaterCloud;
using EAppUpdaterCloud.Models;
using Pririvia.Business;
using Pririvia.Eapp;
using Pririvia.Framework.Security;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// Starts the cloud API stand-in on a free port over a release folder of one file, version
	/// 9.0.0.0, and points the CLOUDAPI row of the options.xml beside the tests at it.
	/// </summary>
	public class CloudApiFixture : IDisposable
	{
		public const string Version = "9.0.0.0";
		/// <summary>
		/// A fresh temp folder for each fixture, so runs never see each other's release files.
		/// </summary>
		public readonly string Release = Path.Combine(Path.GetTempPath(), "eapp-release-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The random name lets the release test and Dispose find exactly the file that a sign-in
		/// copies into the base directory.
		/// </summary>
		public readonly string ReleaseFile = "signin-" + Guid.NewGuid().ToString("N") + ".txt";
		private readonly string _Options = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "options.xml");
		private readonly string _OptionsText;
		private readonly Process _Server;
		/// <summary>
		/// Picked before the server starts; FreePort releases the port again, so the server can
		/// bind it next.
		/// </summary>
		public readonly int Port = SyncTests.FreePort();

		public CloudApiFixture()
		{
			Directory.CreateDirectory(Release);
			File.WriteAllText(Path.Combine(Release, ReleaseFile), "release " + Version);
			string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/CloudApi"));
			// The relative path climbs four levels from the test output folder to the stubs
			// folder; quoting keeps paths with spaces as single arguments.
			_Server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(stub, "bin", "Debug", "CloudApi.exe") + "\" " + Port + " \"" + Path.Combine(stub, "users.json") + "\" \"" + Release + "\" " + Version) { UseShellExecute = false });
			// Read before PointAt rewrites the file, so Dispose and every later PointAt call work
			// from the original text.
			_OptionsText = File.ReadAllText(_Options);
			PointAt(Port);
			// Called only after options.xml already names the new port.
			Program.Start();
			// Waits for the server to accept connections: up to 100 tries 200 ms apart, about 20
			// seconds, returning at the first connect that succeeds.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", Port).Close();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(200);
				}
			}
		}

		/// <summary>
		/// The CLOUDAPI row names 127.0.0.1 on the port.
		/// </summary>
		public void PointAt(int port)
		{
			// Replaces text in the original file, not the current one, so pointing at a port and
			// back again leaves a single address; a port with no listener makes the cloud
			// unreachable.
			File.WriteAllText(_Options, _OptionsText.Replace("http://127.0.0.1:8090", "http://127.0.0.1:" + port));
		}

		public void Dispose()
		{
			// The server is stopped first, so nothing it holds is still open when its files are
			// deleted.
			_Server.Kill();
			_Server.WaitForExit();
			File.WriteAllText(_Options, _OptionsText);
			// Removes what sign-ins left in the base directory: the downloaded release file and
			// eapp.db.
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReleaseFile));
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eapp.db"));
			Directory.Delete(Release, true);
		}
	}

	/// <summary>
	/// The cloud sign-in (part 005) and the program's sign-in against the cloud API stand-in.
	/// </summary>
	public class SigninTests : IClassFixture<CloudApiFixture>
	{
		private readonly CloudApiFixture _Cloud;

		public SigninTests(CloudApiFixture cloud)
		{
			_Cloud = cloud;
			// Program.Controller is static and shared by every test, so a user left by an earlier
			// test is cleared here.
			Program.Controller.User = null;
		}

		private static AppUpdaterResponse Login(string userName, string password)
		{
			// Passes the fixture's version, the same one the server offers, so the download data
			// reports the client up to date.
			return new EAppUpdaterCloudManager().GetEappUpdaterData(Pririvia.CompanyEnumeration.Pririvia, Pririvia.EnvironmentEnumeration.Development, CloudApiFixture.Version, userName, password);
		}

		[Fact]
		public void CloudSignInIsMappedToAnEappUserWithAgentsLicencesAndRings()
		{
			AppUpdaterResponse response = Login("AGENT1", "secret1");

			Assert.True(response.SecureAuthenticationSuccess);
			Assert.Equal("5", response.SGAPercent);
			Assert.True(response.AppUpdaterDownloadData.IsVersionUpToDate);
			AgentUser user = response.EappUser.AgentUser;
			Assert.Equal("AGENT1", user.Name);
			Assert.Equal("Pat Agent", user.FullName);
			Assert.Equal(new[] { 1, 4, 40, 90 }, user.KeyRing.Rings.Cast<SecurityRing>().Select(r => r.Id));
			PririviaAgent agent = (PririviaAgent)Assert.Single(user.AgentCollection);
			Assert.Equal("A1001", agent.Number);
			Assert.Equal("GA", agent.ActiveSituation.ContractType);
			Assert.Equal(2, agent.LicenseCollection.Count);
			License health = (License)agent.LicenseCollection[1];
			Assert.Equal("OK", health.State);
			Assert.Equal(new DateTime(2020, 1, 1), health.StartDate);
			Assert.Equal(DateTime.MaxValue, health.EndDate);
		}

		[Fact]
		public void WrongPasswordEmptyFieldOrNoLoginRingIsRefused()
		{
			AppUpdaterResponse response = Login("AGENT1", "wrong");
			Assert.False(response.SecureAuthenticationSuccess);
			Assert.Contains("Secure authentication failed", response.ErrorMessage);

			string message;
			// Failures come back through the out message, and Controller.User stays null, which is
			// checked at the end.
			Assert.False(Program.SignIn("AGENT1", "wrong", out message));
			Assert.Contains("Secure authentication failed", message);
			Assert.False(Program.SignIn("AGENT1", "", out message));
			Assert.Equal("Enter your user name and password.", message);
			Assert.False(Program.SignIn("NOLOGIN", "secret3", out message));
			Assert.Equal("NOLOGIN may not sign in to the eApp.", message);
			Assert.Null(Program.Controller.User);
		}

		[Fact]
		public void SignInFetchesTheNewerReleaseAndTellsOfTheExpiringPassword()
		{
			string message;
			Assert.True(Program.SignIn("AGENT2", "secret2", out message));

			Assert.Equal("Your password expires in 5 days.", message);
			Assert.Equal("AGENT2", Program.Controller.User.Name);
			Assert.True(Program.Controller.CheckSecurity(Pririvia.Application.MasterRing.LOGIN));
			// A successful sign-in copied the release file from the server's release folder into
			// the base directory.
			Assert.Equal("release " + CloudApiFixture.Version, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _Cloud.ReleaseFile)));
		}

		[Fact]
		public void WithoutTheCloudOnlyAUserSignedInBeforeGetsIn()
		{
			string message;
			Assert.True(Program.SignIn("AGENT1", "secret1", out message));
			// A just-freed port has no listener, so the cloud can't be reached; only the earlier
			// online sign-in lets the same password in.
			_Cloud.PointAt(SyncTests.FreePort());
			try
			{
				Program.Controller.User = null;
				Assert.True(Program.SignIn("AGENT1", "secret1", out message));
				Assert.Equal("AGENT1", Program.Controller.User.Name);
				Assert.False(Program.SignIn("AGENT1", "wrong", out message));
				Assert.Contains("can't be reached", message);
			}
			finally
			{
				// Restores the fixture's port so later tests reach the running server.
				_Cloud.PointAt(_Cloud.Port);
			}
		}
	}
}
