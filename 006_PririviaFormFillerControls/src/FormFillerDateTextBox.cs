using System;
using System.Globalization;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Date field: a typed date that parses is rewritten in DateFormat when the field is left.
	/// </summary>
	public class FormFillerDateTextBox : FormFillerTextBox
	{
		protected virtual string DateFormat { get { return "MM/dd/yyyy"; } }

		protected override void OnLeave(EventArgs e)
		{
			DateTime d;
			if (DateTime.TryParse(Text, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out d))
				Text = d.ToString(DateFormat, CultureInfo.InvariantCulture);
			base.OnLeave(e);
		}
	}
}
