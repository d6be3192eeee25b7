using System;
using System.Windows.Forms;
using Pririvia.Modules;
using Pririvia.Eapp.Utilities;
using Pririvia.Controls;
using Telvalia.AppUpdaterCore;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The eApp's menu: each item runs one job of the program's parts and shows its result.
	/// </summary>
	public partial class EappModule : ModuleBase
	{
		private MenuStrip _Menu;
		private ToolStrip _Toolbar;

		public EappModule()
		{
			Name = "Eapp";
		}

		public override void Load()
		{
			_Menu = new MenuStrip();
			_Toolbar = new ToolStrip();
			ToolStripMenuItem view = new ToolStripMenuItem("&View");
			view.DropDownItems.Add("&Log", null, new EventHandler(ShowLog));
			_Menu.Items.Add(view);
			ToolStripMenuItem sale = SaleMenu(), form = FormMenu();
			AddSignMenus(sale, form);
			_Menu.Items.Add(sale);
			_Menu.Items.Add(form);
			ToolStripMenuItem tools = new ToolStripMenuItem("&Tools");
			tools.DropDownItems.Add("Purge temporary files", null, new EventHandler(PurgeTemporaryFiles));
			tools.DropDownItems.Add("&Synchronize", null, new EventHandler(Synchronize));
			_Menu.Items.Add(tools);
		}

		public override void Unload()
		{
		}

		public override MenuStrip GetMenu()
		{
			return _Menu;
		}

		public override ToolStrip GetToolbar()
		{
			return _Toolbar;
		}

		public override void ProcessMessage(ModuleMessageArgs e)
		{
		}

		/// <summary>
		/// View > Log: a child window showing the root controller's log as it comes.
		/// </summary>
		private void ShowLog(object sender, EventArgs e)
		{
			Form form = new Form();
			form.Text = "Log";
			form.MdiParent = MdiContainer;
			Program.LogBox.Dock = DockStyle.Fill;
			form.Controls.Add(Program.LogBox);
			form.Size = new System.Drawing.Size(640, 320);
			form.FormClosing += delegate { form.Controls.Remove(Program.LogBox); };
			form.Show();
		}

		/// <summary>
		/// Tools > Purge temporary files: wipes the temporary files past their retention.
		/// </summary>
		private void PurgeTemporaryFiles(object sender, EventArgs e)
		{
			PurgeTempFiles.PurgeAllTempFiles();
			MessageBox.Show("Temporary files purged.", "Purge temporary files");
		}
	
		/// <summary>
		/// Tools > Synchronize: brings the program's file libraries in step with the updater
		/// service of the environment, showing each file's activity meanwhile.
		/// </summary>
		private void Synchronize(object sender, EventArgs e)
		{
			Gear busy = new Gear();
			busy.Show();
			string result;
			try
			{
				AppUpdaterHelper.Init(Pririvia.Framework.Environment.AppUpdaterHost + ":" + Pririvia.Framework.Environment.AppUpdaterPort, Program.Controller.User.Name);
				Manifest manifest = AppUpdaterHelper.GetManifest("Eapp");
				FileSync sync = new FileSync();
				sync.FileActivityChanged += delegate(int index, int max, FileActivityTypes type, ClientFileProperties file, string extra)
				{
					busy.Message = FileActivityStrings.GenerateFileActivityString(file, type, extra);
					System.Windows.Forms.Application.DoEvents();
				};
				int synchronized = 0;
				foreach (FileLibrary library in manifest.FileLibraryList)
				{
					if (sync.Sync(manifest, library, false, true, false))
					{
						synchronized++;
					}
				}
				result = "Synchronized " + synchronized + " of " + manifest.FileLibraryList.Count + " file libraries.";
			}
			catch (System.ServiceModel.FaultException ex)
			{
				result = ex.Code.Name == "AppUpdaterMaintenanceException"
					? "The update service is under maintenance: " + ex.Message
					: "Synchronization failed: " + ex.Message;
			}
			catch (Exception ex)
			{
				result = "Synchronization failed: " + ex.Message;
			}
			finally
			{
				AppUpdaterHelper.CloseWCFClient();
				busy.Close();
			}
			Log(result, Pririvia.Framework.Logging.PriorityEnumeration.INFO);
			MessageBox.Show(result, "Synchronize");
		}
	}
}
