namespace Pririvia.Modules
{
	#region Namespace Inherited References
	using Pririvia.Framework;
	using Pririvia.Framework.Security;
	using System;
	using System.Windows.Forms;
	#endregion

	/// <summary>
	/// The base class that all modules inherit from.
	/// </summary>
	public abstract class ModuleBase : PririviaBase
	{
		#region Delegates and Events
		public event ModuleMessageHandler Message;
		#endregion

		#region Start here do not edit
		private string _Name = "";
		private SecurityRing _KeyRing = new SecurityRing();
		private Form _MdiContainer;
		#endregion

		#region Properties
		public SecurityRing KeyRing
		{
			get { return _KeyRing; }
			set { _KeyRing = value; }
		}
		public Form MdiContainer
		{
			get { return _MdiContainer; }
			set { _MdiContainer = value; }
		}
		public String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		#endregion

		/// <summary>
		/// This method is called when the module is requested. The module
		/// shall initialize all settings and components.
		/// </summary>
		public abstract void Load();

		/// <summary>
		/// This method is called when the module is closed. The module
		/// should delete its memory.
		/// </summary>
		public abstract void Unload();

		/// <summary>
		/// This method requests the menu stip for a module.
		/// </summary>
		/// <returns>Returns the <see cref="MenuStrip"/> for the module.</returns>
		public abstract MenuStrip GetMenu();

		/// <summary>
		/// This method requests the tool strip for a module.
		/// </summary>
		/// <returns>Returns the <see cref="ToolStrip"/> for the module.</returns>
		public abstract ToolStrip GetToolbar();

		/// <summary>
		/// This method passes in a message from another module.
		/// </summary>
		/// <param name="e">The <see cref="ModuleMessageArgs"/> containing
		/// the message object.</param>
		public abstract void ProcessMessage(ModuleMessageArgs e);

		/// <summary>
		/// This method raises the Message event for outgoing module messages.
		/// </summary>
		/// <param name="e">The <see cref="ModuleMessageArgs"/> containing
		/// the message object.</param>
		protected void OnMessage(ModuleMessageArgs e)
		{
			if (Message != null)
			{
				Message(this, e);
			}
		}
	}
}
