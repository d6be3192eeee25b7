using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Pririvia.Business;
using Pririvia.Data.Managers;
using Pririvia.Data.Services;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// Starts the agent-profile web service stand-in on a free port over a copy of its folder, and
	/// points the company data's web service host at it.
	/// </summary>
	public class AgentServiceFixture : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "eapp-agents-" + Guid.NewGuid().ToString("N"));
		private readonly Process _Server;

		public AgentServiceFixture()
		{
			string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/AgentService"));
			foreach (string folder in new string[] { "AgentServices", "App_Data", "bin" })
			{
				Directory.CreateDirectory(Path.Combine(Root, folder));
				foreach (string file in Directory.GetFiles(Path.Combine(stub, folder)))
				{
					File.Copy(file, Path.Combine(Root, folder, Path.GetFileName(file)));
				}
			}
			// Binding to port 0 lets the system pick a free port. The listener is stopped at once
			// so the server can take the same number.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_Server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Root, "bin", "AgentService.exe") + "\" \"" + Root + "\" " + port) { UseShellExecute = false });

			string company = Path.Combine(Root, "CompanyData.dll");
			// The company data is read as text, and only the exact text <WebservicePort>8082< is
			// replaced. If the shipped file holds another value, the copy keeps it.
			File.WriteAllText(company, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CompanyData.dll")).Replace("<WebservicePort>8082<", "<WebservicePort>" + port + "<"));
			Pririvia.Framework.Environment.LoadUserDataConfiguration(company);

			// Waits for the service to answer a WSDL request, trying up to 100 times 200 ms apart,
			// about 20 seconds in all. If it never answers, the constructor returns anyway and the
			// tests then fail on their calls.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new WebClient().DownloadString("http://127.0.0.1:" + port + "/AgentServices/AgentService.asmx?wsdl");
					return;
				}
				catch (WebException)
				{
					Thread.Sleep(200);
				}
			}
		}

		public void Dispose()
		{
			_Server.Kill();
			_Server.WaitForExit();
			// Reloading the shipped company data puts the original web service port back for code
			// that runs after these tests.
			Pririvia.Framework.Environment.LoadUserDataConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CompanyData.dll"));
			Directory.Delete(Root, true);
		}
	}

	/// <summary>
	/// Users and agents through the Web services against the agent-profile web service stand-in.
	/// </summary>
	public class AgentTests : IClassFixture<AgentServiceFixture>
	{
		private readonly AgentServiceFixture _Service;

		public AgentTests(AgentServiceFixture service)
		{
			_Service = service;
		}

		[Fact]
		public void AgentUserThroughWebServicesHasTheAgentsAndLicencesOfTheDataFile()
		{
			AgentManager manager = new AgentManager(ServiceTypeEnumeration.Web);
			Assert.True(manager.Connect());
			AgentUser user = manager.GetAgentUser("jsmith", "agent1");
			Assert.NotNull(user);
			Assert.Equal("John Smith", user.FullName);
			Assert.Equal(2, user.KeyRing.Rings.Count);
			Assert.Equal(2, user.AgentCollection.Count);
			PririviaAgent agent = (PririviaAgent)user.AgentCollection[0];
			Assert.Equal("A1001", agent.Number);
			Assert.Equal(new DateTime(2001, 1, 1), agent.ActiveSituation.StartDate);
			Assert.Equal(DateTime.MaxValue, agent.ActiveSituation.EndDate);
			Assert.Equal(2, agent.LicenseCollection.Count);
			Assert.Equal("OK", ((License)agent.LicenseCollection[1]).State);
			Assert.Equal("N2002", ((PririviaAgent)user.AgentCollection[1]).Number);
			// The second argument matches the last four digits of the expected 123456789.
			Assert.Equal("123456789", manager.GetAgentTaxId("A1001", "6789"));

			Assert.Null(manager.GetAgentUser("jsmith", "wrong"));
		}

		[Fact]
		public void UserAddedAndUpdatedThroughWebUserServiceIsInTheFile()
		{
			WebUserService service = new WebUserService();
			int id = service.AddUser("bnew", "555667777", "pw1", "Bob New", "bob@127.0.0.1");
			Assert.True(id > 2);
			service.UpdateUser(id, "bnew", "555667777", "pw2", "Robert New", "bob@127.0.0.1");
			service.AddUserRing(id, 1, true);

			// The service writes to its copy of the data file in the fixture root. So the file
			// read here shows both the renamed user and the added ring.
			string file = File.ReadAllText(Path.Combine(_Service.Root, "App_Data", "AgentData.xml"));
			Assert.Contains("full_name=\"Robert New\"", file);
			Assert.Contains("<user_ring user_id=\"" + id + "\" ring_id=\"1\" is_user_defined=\"true\" />", file);
			UserManager manager = new UserManager(ServiceTypeEnumeration.Web);
			Assert.True(manager.Connect());
			Assert.Single(manager.GetUser("bnew", "pw2").KeyRing.Rings);
			Assert.Null(manager.GetUser("bnew", "pw1"));
		}
	}
}
