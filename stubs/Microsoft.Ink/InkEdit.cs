// Stand-in for the Tablet PC SDK's Microsoft.Ink (a device SDK, not served): the ink editor as a
// plain text box, with the enums and event args the form-filler text box names.
using System;
using System.Windows.Forms;

namespace Microsoft.Ink
{
	public enum InkInsertMode
	{
		InsertAsText,
		InsertAsInk
	}

	public enum InkMode
	{
		Disabled,
		Ink,
		InkAndGesture
	}

	/// <summary>
	/// Typed text stands for recognized ink; the ink modes are kept but change nothing.
	/// </summary>
	public class InkEdit : TextBox
	{
		public InkInsertMode InkInsertMode { get; set; }
		public InkMode InkMode { get; set; }
	}

	public class InkEditRecognitionEventArgs : EventArgs
	{
	}
}
