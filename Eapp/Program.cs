using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using EAppUpdaterCloud;
using EAppUpdaterCloud.Models;
using PRIRIVIA.Controls;
using Pririvia.Controls;
using Pririvia.Eapp.BusinessObjects;
using Pririvia.Framework.Logging;
using Pririvia.Utilities;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The program's start: the root controller on options.xml, the sign-in, then the main window.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// The root of the object tree: every object's log, setting and security requests end here.
		/// </summary>
		public static TopController Controller;

		/// <summary>
		/// Shows the root controller's log messages from the start on (View > Log).
		/// </summary>
		public static LogTextBox LogBox;

		[STAThread]
		public static void Main()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			Start();
			while (true)
			{
				DialogBoxMulti dialog = new DialogBoxMulti(9, "Sign in to the eApp?", "User name", "Password", "", "", "", "");
				dialog.txtdialogBoxInput2.PasswordChar = '*';
				if (dialog.ShowDialog() != DialogResult.Yes)
				{
					return;
				}
				string message;
				bool signedIn = SignIn(dialog.txtdialogBoxInput1.Text, dialog.txtdialogBoxInput2.Text, out message);
				if (message != null)
				{
					MessageBox.Show(message, "Sign in");
				}
				if (signedIn)
				{
					break;
				}
			}
			System.Windows.Forms.Application.Run(new MainForm(Controller));
		}

		/// <summary>
		/// Signs the user in through the cloud, saving him for offline use and fetching a newer
		/// release next to the program; when the cloud can't be reached, with the user saved at an
		/// earlier sign-in. True when the user, made the root controller's, may log in; message
		/// then holds the password-expiry notice if any, else why the sign-in was refused.
		/// </summary>
		public static bool SignIn(string userName, string password, out string message)
		{
			message = null;
			if (userName == "" || password == "")
			{
				message = "Enter your user name and password.";
				return false;
			}
			Connect busy = new Connect();
			busy.Message = "Signing in to the eApp cloud...";
			busy.Show();
			System.Windows.Forms.Application.DoEvents();
			EappDb4o db = new EappDb4o(SalesFile);
			db.Connect();
			EappUser user;
			try
			{
				string version = FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location).FileVersion;
				AppUpdaterResponse response = new EAppUpdaterCloudManager().GetEappUpdaterData(Pririvia.Framework.Environment.CompanyEnumeration, Pririvia.Framework.Environment.EnvironmentEnumeration, version, userName, password);
				if (response == null)
				{
					Controller.Log("The cloud can't be reached: signing in offline.", PriorityEnumeration.WARN);
					user = db.GetUser(userName, password);
					if (user == null)
					{
						message = "The eApp cloud can't be reached, and " + userName + " has not signed in here before with this password.";
						return false;
					}
				}
				else if (!response.SecureAuthenticationSuccess || response.EappUser == null)
				{
					message = response.ErrorMessage ?? "The eApp cloud does not know this user with this password.";
					return false;
				}
				else
				{
					user = response.EappUser;
					db.UserDelete(userName);
					db.UserSave(user);
					DownloadDataDto download = response.AppUpdaterDownloadData;
					if (download != null && !download.IsVersionUpToDate && download.PresignedUrlWithCredentials != null)
					{
						busy.Message = "Downloading release " + download.S3Version + "...";
						System.Windows.Forms.Application.DoEvents();
						DownloadFileInfo[] files = download.PresignedUrlWithCredentials.Select(f => new DownloadFileInfo { FileName = f.FileName, FileUrl = f.FileUrl, FileSize = f.FileSize }).ToArray();
						PresignedFilesDownloader downloader = new PresignedFilesDownloader();
						downloader.DownloaderEvent += delegate(object sender, DownloaderEventArgs e) { Telvalia.AppUpdaterCore.Logger.Info(e.Message); };
						Task.Run(() => downloader.DownloadPresignedFiles(files, download.BucketName, download.S3DownloadPrefix, AppDomain.CurrentDomain.BaseDirectory)).Wait();
					}
					if (response.ShowPasswordExpireMessage)
					{
						message = "Your password expires in " + response.DaysToExpire + " days.";
					}
				}
			}
			finally
			{
				db.Disconnect();
				busy.Close();
			}
			Controller.User = user.AgentUser;
			if (!Controller.CheckSecurity(Pririvia.Application.MasterRing.LOGIN))
			{
				Controller.User = null;
				message = userName + " may not sign in to the eApp.";
				return false;
			}
			Controller.Log(userName + " signed in.", PriorityEnumeration.INFO);
			return true;
		}

		/// <summary>
		/// The file of the sales and of the users saved for offline sign-in, named by the settings
		/// (beside the program unless the path is rooted).
		/// </summary>
		public static string SalesFile
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Controller.RequestSetting("System", "Data", "SalesFile", "eapp.db")); }
		}

		/// <summary>
		/// Creates the root controller on the options.xml beside the program and its log view.
		/// </summary>
		public static void Start()
		{
			Controller = new TopController(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "options.xml"));
			LogBox = new LogTextBox();
			LogBox.MinimumErrorPriority = PriorityEnumeration.ERROR;
			Controller.logged += new Pririvia.Framework.LogEvent(LogBox.Handle_Logged);
			Controller.Log("Eapp started in " + AppDomain.CurrentDomain.BaseDirectory, PriorityEnumeration.INFO);
		}
	}
}
