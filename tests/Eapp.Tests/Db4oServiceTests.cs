/*
 * Checks that data written through the db4o-backed services survives closing and reopening the
 * file. Each test writes with one object, disconnects, then reads back through a manager opened on
 * the same path with ServiceTypeEnumeration.Db4o. Disconnect always comes before the second
 * Connect, so the reader opens a file the writer has released. xUnit builds a fresh instance per
 * test, so each test gets its own temp folder, and Dispose deletes that folder with everything in
 * it.
 */
using System;
using System.IO;
using Pririvia.Business;
using Pririvia.Data.Managers;
using Pririvia.Data.Services;
using Pririvia.Framework.Security;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// Settings, users and agent users kept in a db4o file through the framework's db4o services.
	/// </summary>
	public class Db4oServiceTests : IDisposable
	{
		/// <summary>
		/// A new GUID per instance keeps the folders of separate tests apart; the "N" format drops
		/// the hyphens.
		/// </summary>
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-db4o-" + Guid.NewGuid().ToString("N"));

		public Db4oServiceTests()
		{
			Directory.CreateDirectory(_Dir);
		}

		public void Dispose()
		{
			Directory.Delete(_Dir, true);
		}

		[Fact]
		public void SettingWrittenIsReadBackAfterReopening()
		{
			string file = Path.Combine(_Dir, "settings.db");
			SettingManager manager = new SettingManager(ServiceTypeEnumeration.Db4o, file);
			Assert.True(manager.Connect());
			manager.SetValue("Eapp", "Data", "Path", "c:/data");
			// The same section, group and key is written twice, and the read after reopening
			// expects only the later "d:/data".
			manager.SetValue("Eapp", "Data", "Path", "d:/data");
			manager.SetValue("Eapp", "Data", "Other", "x");
			manager.Disconnect();

			SettingManager reopened = new SettingManager(ServiceTypeEnumeration.Db4o, file);
			Assert.True(reopened.Connect());
			Assert.Equal("d:/data", reopened.GetValue("Eapp", "Data", "Path", ""));
			// A key that was never written must yield the default passed in, here "none".
			Assert.Equal("none", reopened.GetValue("Eapp", "Data", "Missing", "none"));
			reopened.Disconnect();
		}

		[Fact]
		public void UserSavedIsFoundByNameAndPasswordThroughUserManager()
		{
			string file = Path.Combine(_Dir, "users.db");
			Db4oUserService service = new Db4oUserService(file);
			Assert.True(service.Connect());
			User user = new User(7, "agent", "secret");
			user.KeyRing.Rings.Add(new SecurityRing());
			service.SetUser(user);
			service.SetUser(new User(8, "other", "secret"));
			service.Disconnect();

			UserManager manager = new UserManager(ServiceTypeEnumeration.Db4o, file);
			Assert.True(manager.Connect());
			User found = manager.GetUser("agent", "secret");
			// The name and password together select the user. "agent" with "secret" gives Id 7
			// with its one added security ring, and the same name with another password gives
			// null.
			Assert.Equal(7, found.Id);
			Assert.Single(found.KeyRing.Rings);
			Assert.Null(manager.GetUser("agent", "wrong"));
			manager.Disconnect();
		}

		[Fact]
		public void AgentUserSavedIsFoundWithItsAgentsThroughAgentManager()
		{
			string file = Path.Combine(_Dir, "agents.db");
			Db4oAgentService service = new Db4oAgentService(file);
			Assert.True(service.Connect());
			AgentUser user = new AgentUser(new User(3, "agent", "secret"));
			PririviaAgent agent = new PririviaAgent();
			agent.Number = "A1001";
			agent.LicenseCollection.Add(new License("TX", "LIFE", new DateTime(2001, 1, 1), DateTime.MaxValue));
			user.AgentCollection.Add(agent);
			service.SetUser(user);
			service.Disconnect();

			AgentManager manager = new AgentManager(ServiceTypeEnumeration.Db4o, file);
			Assert.True(manager.Connect());
			AgentUser found = manager.GetAgentUser("agent", "secret");
			Assert.Equal("A1001", ((PririviaAgent)found.AgentCollection[0]).Number);
			Assert.Equal("TX", ((License)((PririviaAgent)found.AgentCollection[0]).LicenseCollection[0]).State);
			Assert.Null(manager.GetAgentUser("agent", "wrong"));
			// Hierarchy from 0 is expected to hold exactly one entry, matching the single agent
			// user saved above.
			Assert.Single(manager.GetAgentUserHierarchy(0));
			manager.Disconnect();
		}
	}
}
