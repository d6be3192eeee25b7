namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Which end of a concatenation panel's value goes into TabIndex 0.
	/// </summary>
	public enum FillDirections
	{
		LeftToRight,
		RightToLeft
	}
}
