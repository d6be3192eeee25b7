namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Raised when a bound text box is left with a new value; e.BoundObject is the text box.
	/// </summary>
	public delegate void BoundAutoCompleteHandler(BoundAutoCompleteArgs e);
}
