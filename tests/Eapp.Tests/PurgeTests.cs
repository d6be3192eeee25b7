using System;
using System.IO;
using Pririvia.Eapp.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The purge's controllers read options.xml from the current directory, so these tests move it.
	/// </summary>
	[CollectionDefinition("Purge", DisableParallelization = true)]
	public class PurgeCollection
	{
	}

	/// <summary>
	/// Part 009's temp-file purge and secure wipe, in folders under a fresh test folder that the
	/// settings point at (never the machine's temp folder itself).
	/// </summary>
	[Collection("Purge")]
	public class PurgeTests : IDisposable
	{
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-purge-" + Guid.NewGuid().ToString("N"));
		private readonly string _OldDirectory = Directory.GetCurrentDirectory();

		public PurgeTests()
		{
			Directory.CreateDirectory(Path.Combine(_Dir, "backup"));
			File.WriteAllText(Path.Combine(_Dir, "options.xml"), "<Settings version='2.0'><Group name=''><Section name='data'><Setting name='backuppath' value='" + Path.Combine(_Dir, "backup") + "' /></Section></Group></Settings>");
			Directory.SetCurrentDirectory(_Dir);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(_OldDirectory);
			Directory.Delete(_Dir, true);
		}

		private string MakeFile(string name, int daysOld)
		{
			string file = Path.Combine(_Dir, name);
			File.WriteAllText(file, new string('A', 1000));
			// Mono takes the creation time from the older of the change and write times.
			File.SetCreationTime(file, DateTime.Now.AddDays(-daysOld));
			File.SetLastWriteTime(file, DateTime.Now.AddDays(-daysOld));
			return file;
		}

		[Fact]
		public void BackupsPastTheirRetentionInTheSettingsBackupPathAreWipedAndNewerKept()
		{
			string old = MakeFile(Path.Combine("backup", "old.bkp"), 20);
			string recent = MakeFile(Path.Combine("backup", "recent.bkp"), 10);
			string outside = MakeFile("elsewhere.bkp", 20);

			PurgeTempFiles.PurgeFilesBKP();

			Assert.False(File.Exists(old));
			Assert.True(File.Exists(recent));
			Assert.True(File.Exists(outside));
		}

		[Fact]
		public void ZeroDayFamilyWipesAFileJustWrittenOverwritingItsBytesFirst()
		{
			string file = MakeFile("image.tif", 0);
			byte[] seen = null;
			int pass = 0;
			WipeIndex wipe = new WipeIndex();
			wipe.PassInfoEvent += delegate(PassInfoEventArgs e) { pass = e.CurrentPass; };
			// From the second pass on, the first pass's writes have reached the file.
			wipe.SectorInfoEvent += delegate(SectorInfoEventArgs e)
			{
				if (pass == 2 && seen == null)
				{
					using (FileStream read = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						seen = new byte[1000];
						read.Read(seen, 0, seen.Length);
					}
				}
			};

			wipe.ProcessFileWipe(new FileInfo(file), FileManagement.TempFileTypes.tifApp, 3, FileManagement.TempFileRetentionCheck.validate);

			Assert.False(File.Exists(file));
			Assert.NotNull(seen);
			Assert.NotEqual(new string('A', 1000), new string(Array.ConvertAll(seen, b => (char)b)));
		}

		[Fact]
		public void FolderWipeDisposesOfEveryFileAndTheFolders()
		{
			string folder = Path.Combine(_Dir, "tab");
			Directory.CreateDirectory(Path.Combine(folder, "child"));
			File.WriteAllText(Path.Combine(folder, "page.sal"), "sale");
			File.WriteAllText(Path.Combine(folder, "child", "notes.txt"), "notes");

			WipeIndex.Wipe(new DirectoryInfo(folder));

			Assert.False(Directory.Exists(folder));
		}
	}
}
