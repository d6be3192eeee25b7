using System;
using System.Windows.Forms;
using Pririvia.Modules;
using Pririvia.Eapp.Utilities;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The eApp's menu: each item runs one job of the program's parts and shows its result.
	/// </summary>
	public class EappModule : ModuleBase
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
			ToolStripMenuItem tools = new ToolStripMenuItem("&Tools");
			tools.DropDownItems.Add("Purge temporary files", null, new EventHandler(PurgeTemporaryFiles));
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
	}
}
