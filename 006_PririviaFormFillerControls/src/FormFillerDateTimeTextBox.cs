namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Date and time field, in the format the signature capture stamps.
	/// </summary>
	public class FormFillerDateTimeTextBox : FormFillerDateTextBox
	{
		protected override string DateFormat { get { return "MM/dd/yyyy HH:mm:ss"; } }
	}
}
