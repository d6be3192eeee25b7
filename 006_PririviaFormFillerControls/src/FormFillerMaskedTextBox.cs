using System;
using System.ComponentModel;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Form text box with an input mask in MaskedTextBox notation, e.g. "(###) ###-####": what is
	/// typed is laid into the mask as it comes, so Text carries the mask's literals like a
	/// MaskedTextBox's. Characters the mask refuses are dropped.
	/// </summary>
	public class FormFillerMaskedTextBox : FormFillerTextBox
	{
		private bool _Masking = false;

		[DefaultValue("")]
		public string Mask { get; set; } = "";

		protected override void OnTextChanged(EventArgs e)
		{
			if (!_Masking && !string.IsNullOrEmpty(Mask) && Text.Length > 0)
			{
				MaskedTextProvider p = new MaskedTextProvider(Mask);
				int at = 0, hint;
				MaskedTextResultHint result;
				foreach (char c in Text)
				{
					if (p.InsertAt(c, at, out hint, out result))
						at = hint + 1;
				}
				_Masking = true;
				Text = p.ToString(false, true, 0, p.LastAssignedPosition + 1);
				SelectionStart = Text.Length;
				_Masking = false;
			}
			base.OnTextChanged(e);
		}
	}
}
