/*
 * Tests the framework's settings, logging, security, environment data, scheduling and command line
 * parsing as the program uses them. xUnit creates one instance per test, so each test gets a fresh
 * temporary folder from the constructor, and Dispose deletes it. Settings files and the log are
 * written to that folder. The environment test reads the files shipped to the output folder
 * instead.
 */
using System;
using System.IO;
using Pririvia.Business;
using Pririvia.Configuration;
using Pririvia.Data.Managers;
using Pririvia.Data.Services;
using Pririvia.Framework.Logging;
using Pririvia.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The framework's jobs of part 003 as the program joins them: settings, log, security,
	/// environment data, schedule and command line.
	/// </summary>
	public class CoreTests : IDisposable
	{
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-core-" + Guid.NewGuid().ToString("N"));

		public CoreTests()
		{
			Directory.CreateDirectory(_Dir);
		}

		public void Dispose()
		{
			Directory.Delete(_Dir, true);
		}

		[Fact]
		public void SettingWrittenThroughRootControllerIsReadBackAfterRestart()
		{
			string options = Path.Combine(_Dir, "options.xml");
			TopController controller = new TopController(options);
			controller.UpdateSetting("Sale", "Data", "File", "sales.db");
			// The setting reaches options.xml at once, with no separate save call.
			Assert.Contains("sales.db", File.ReadAllText(options));

			TopController restarted = new TopController(options);
			// A new controller over the same file reads the value back. A key that was never
			// written gives the default passed in.
			Assert.Equal("sales.db", restarted.RequestSetting("Sale", "Data", "File", "none"));
			Assert.Equal("none", restarted.RequestSetting("Sale", "Data", "Other", "none"));
		}

		[Fact]
		public void InternalGroupIsKeptApartFromTheOptionsFile()
		{
			string options = Path.Combine(_Dir, "options.xml");
			TopController controller = new TopController(options);
			controller.UpdateSetting("Internal", "PDF", "DBFile", "plans.db");
			Assert.Equal("plans.db", controller.RequestSetting("Internal", "PDF", "DBFile", ""));
			// Only an internal setting was written, so options.xml may not exist at all. The guard
			// treats a missing file as empty.
			Assert.DoesNotContain("plans.db", File.Exists(options) ? File.ReadAllText(options) : "");
		}

		[Fact]
		public void OldLayoutOptionsFileIsConvertedAndReadAtOnce()
		{
			string options = Path.Combine(_Dir, "options.xml");
			// The old layout nests Group, Section and Key elements around a Data element.
			// Constructing the service converts the file to the version 2.0 layout and keeps the
			// original beside it as old_options.xml.
			File.WriteAllText(options, "<Settings><Group name='System'><Section name='Logging'><Key name='MinPriority'><Data>WARN</Data></Key></Section></Group></Settings>");
			XmlSettingService service = new XmlSettingService(options);
			Assert.Equal("WARN", service.GetSetting("System", "Logging", "MinPriority", "INFO"));
			Assert.Contains("version=\"2.0\"", File.ReadAllText(options));
			Assert.True(File.Exists(Path.Combine(_Dir, "old_options.xml")));
		}

		[Fact]
		public void IniSettingsThroughSettingManager()
		{
			string ini = Path.Combine(_Dir, "settings.ini");
			SettingManager manager = new SettingManager(ServiceTypeEnumeration.Ini, ini);
			Assert.True(manager.Connect());
			manager.SetValue("Eapp", "Data", "Path", "c:/data");
			// The second value replaces the first under the same key.
			manager.SetValue("Eapp", "Data", "Path", "d:/data");
			manager.Disconnect();

			SettingManager reread = new SettingManager(ServiceTypeEnumeration.Ini, ini);
			Assert.True(reread.Connect());
			Assert.Equal("d:/data", reread.GetValue("Eapp", "Data", "Path", ""));
			Assert.Equal("x", reread.GetValue("Eapp", "Data", "Missing", "x"));
		}

		[Fact]
		public void RelativeLogFileRotatesIntoNumberedGenerationsAndPrunesOld()
		{
			string current = System.Environment.CurrentDirectory;
			// The log name is relative, so the files go to the current folder. The current
			// directory belongs to the whole process, which is why it is restored in finally.
			System.Environment.CurrentDirectory = _Dir;
			try
			{
				Logger logger = new Logger("test.log", PriorityEnumeration.DEBUG);
				logger.MaxLogGenerations = 3;
				// A very small generation size, so the twelve long lines roll the log over several
				// times.
				logger.GenerationFileSize = 100 / 1048576d;
				for (int i = 0; i < 12; i++)
				{
					logger.LogIt("line " + i + " of a message long enough to pass the generation size", PriorityEnumeration.INFO);
				}
				string[] files = Directory.GetFiles(_Dir, "test.log*");
				Assert.Empty(Directory.GetFiles(_Dir, "test.log.error*"));
				Assert.True(File.Exists(Path.Combine(_Dir, "test.log.0")));
				Assert.True(File.Exists(Path.Combine(_Dir, "test.log.1")));
				Assert.False(File.Exists(Path.Combine(_Dir, "test.log.3")));
				// With three generations kept, the four files are the current log and three
				// numbered ones. Older generations, such as test.log.3, are pruned.
				Assert.Equal(4, files.Length);
			}
			finally
			{
				System.Environment.CurrentDirectory = current;
			}
		}

		[Fact]
		public void SecurityCheckThroughRootControllerUsesTheUsersRings()
		{
			TopController controller = new TopController(Path.Combine(_Dir, "options.xml"));
			// No user is set yet, so even LOGIN is refused.
			Assert.False(controller.CheckSecurity(Pririvia.Application.MasterRing.LOGIN));

			User user = new User(1, "agent", "secret");
			// The EAPP_USERS ring grants LOGIN but not ALLOW_PAYMENTCARD, as the asserts below
			// show.
			user.KeyRing.Rings.Add(Pririvia.Application.SystemRings.EAPP_USERS);
			controller.User = user;
			Assert.True(controller.CheckSecurity(Pririvia.Application.MasterRing.LOGIN));
			Assert.Same(user, controller.GetUser());
			Assert.False(controller.CheckSecurity(Pririvia.Application.MasterRing.ALLOW_PAYMENTCARD));
		}

		[Fact]
		public void EnvironmentAndCompanyDataLoadFromTheShippedFiles()
		{
			// These values come from the environment and company data files shipped to the test
			// output folder.
			Assert.Equal(Pririvia.EnvironmentEnumeration.Development, Pririvia.Framework.Environment.EnvironmentEnumeration);
			Assert.Equal("127.0.0.1", Pririvia.Framework.Environment.AppUpdaterHost);
			Assert.Equal(Pririvia.CompanyEnumeration.Pririvia, Pririvia.Framework.Environment.CompanyEnumeration);
			Assert.Equal("", Pririvia.Framework.Environment.CompanyCode);
			Assert.Equal("http", Pririvia.Framework.Environment.WebserviceProtocol);

			string file = Path.Combine(_Dir, "CompanyData.dll");
			CompanyData data = new CompanyData();
			data.CompanyCode = "X";
			Assert.True(CompanyDataHelper.SaveCompanyData(file, data, true));
			Assert.Equal("X", CompanyDataHelper.LoadCompanyData(file).CompanyCode);
		}

		[Fact]
		public void ScheduleGivesTheNextTimeAndRefusesABadOne()
		{
			Schedule schedule = new Schedule("30 2 * * *", new DateTime(2026, 1, 1, 3, 0, 0));
			// The schedule means minute 30 of hour 2 on any day. Starting from 3:00, 2:30 has
			// already passed that day, so the next time is 2:30 the following day.
			Assert.Equal(new DateTime(2026, 1, 2, 2, 30, 0), schedule.NextTime);
			// Minute 61 is out of range, and three fields are too few for the five the format
			// needs. Steps, ranges and a weekday are all accepted.
			Assert.False(Schedule.IsValidSchedule("61 * * * *"));
			Assert.False(Schedule.IsValidSchedule("* * *"));
			Assert.True(Schedule.IsValidSchedule("*/15 1-5 * * 1"));
		}

		[Fact]
		public void CommandLineParserTakesLongShortAndData()
		{
			CommandLineParser parser = new CommandLineParser();
			parser.AddAvailableArgument(new Argument("verbose", "verbose", "v"));
			parser.AddAvailableArgument(new Argument("file", "file", "f", true));
			parser.AddAvailableArgument(new Argument("quiet", "quiet", "q"));
			// Long names take two dashes and short ones take one. The file argument, built with
			// true as its fourth argument, takes sales.db as its data, and quiet, which is not
			// given, is absent.
			parser.Parse(new string[] { "--verbose", "-f", "sales.db" });
			Assert.True(parser.ArgumentCollection.ContainsKey("verbose"));
			Assert.Equal("sales.db", parser.ArgumentCollection["file"].Data);
			Assert.False(parser.ArgumentCollection.ContainsKey("quiet"));
		}

		[Fact]
		public void BusyFormsLoadTheirPictures()
		{
			// Each reads its picture from its own resources, which throws when they are missing.
			new Pririvia.Controls.Gear().Dispose();
			new PRIRIVIA.Controls.Connect().Dispose();
		}
	}
}
