using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// A red message laid on the form next to the fields in error. Controls clear it when they are
	/// entered; the form document removes it from its containers when validation is cleared.
	/// </summary>
	public class FormFillerErrorProvider : Label
	{
		public FormFillerErrorProvider()
		{
			ForeColor = Color.Red;
			AutoSize = true;
		}

		public void Clear()
		{
			Text = "";
			Visible = false;
		}
	}
}
