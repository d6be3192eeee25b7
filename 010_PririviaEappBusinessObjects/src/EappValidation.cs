using System;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// One thing wrong on a form page: the message, the control it is about and the tab page that
	/// holds it, so the page can be shown and the control focused.
	/// </summary>
	public class EappValidation
	{
		public string Message;
		public Control Control;
		public TabPage TabPage;

		public EappValidation(string message, Control control, TabPage tabPage)
		{
			Message = message;
			Control = control;
			TabPage = tabPage;
		}

		public override string ToString()
		{
			return Message;
		}
	}
}
