using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Text box that takes digits only; control characters (Backspace, Tab) pass through.
	/// </summary>
	public class FormFillerIntegerTextBox : FormFillerTextBox
	{
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}
}
