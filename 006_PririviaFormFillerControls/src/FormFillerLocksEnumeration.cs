using System;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Lock kinds a control can hold at once; the control is enabled only while none is set.
	/// FormFillerLockNone and FormFillerLockEnabled are the names 010 uses for None and Control.
	/// </summary>
	[Flags]
	public enum FormFillerLocksEnumeration
	{
		None = 0,
		FormFillerLockNone = None,
		/// <summary>Set by Enabled = false, cleared by Enabled = true.</summary>
		Control = 1,
		FormFillerLockEnabled = Control,
		Lock = 2,
		Indefinite = 4,
		Hide = 8
	}
}
