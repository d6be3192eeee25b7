using System;
using System.IO;
using System.Windows.Forms;
using Pririvia.Controls;
using Pririvia.Framework.Logging;
using Pririvia.Utilities;

namespace Pririvia.Eapp
{
	/// <summary>
	/// The program's start: the root controller on options.xml, then the main window.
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
			System.Windows.Forms.Application.Run(new MainForm(Controller));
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
