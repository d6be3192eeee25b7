/*
 * Hosts modules in one MDI window. LoadModule hooks each module under the root controller, loads
 * it, keys it by name in _Modules, merges its menu and tool bar into the window's, and subscribes
 * to its messages. Module_Message relays each message to every other loaded module. Closing the
 * window unloads every module.
 */
using System.Windows.Forms;
using Pririvia.Modules;
using Pririvia.Utilities;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The MDI main window: it loads the modules, merges their menus and tool bars into its own and
	/// passes each module's messages to the others.
	/// </summary>
	public class MainForm : Form
	{
		private readonly TopController _Controller;
		private readonly ModuleList _Modules = new ModuleList();
		private readonly MenuStrip _Menu = new MenuStrip();
		private readonly ToolStrip _Toolbar = new ToolStrip();

		public MainForm(TopController controller)
		{
			_Controller = controller;
			this.Text = "eApp";
			this.IsMdiContainer = true;
			this.Size = new System.Drawing.Size(1024, 768);
			this.Controls.Add(_Toolbar);
			this.Controls.Add(_Menu);
			LoadModule(new EappModule());
		}

		public ModuleList Modules
		{
			get { return _Modules; }
		}

		private void LoadModule(ModuleBase module)
		{
			// Hooked up and given its container before Load, so Load can already use both.
			_Controller.HookUpHandler(module);
			module.MdiContainer = this;
			module.Load();
			_Modules.Add(module.Name, module);
			ToolStripManager.Merge(module.GetMenu(), _Menu);
			ToolStripManager.Merge(module.GetToolbar(), _Toolbar);
			module.Message += new ModuleMessageHandler(Module_Message);
		}

		private void Module_Message(object sender, ModuleMessageArgs e)
		{
			foreach (ModuleBase module in _Modules.AllValues)
			{
				// The sender is skipped, so a module never processes its own message.
				if (module != sender)
				{
					module.ProcessMessage(e);
				}
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			foreach (ModuleBase module in _Modules.AllValues)
			{
				module.Unload();
			}
			base.OnFormClosed(e);
		}
	}
}
