/*
 * A FormFillerIntegerTextBox with autocomplete turned off that claims Tab and Shift as input, so
 * pressing them reaches the box instead of moving focus.
 */
using Pririvia.Controls;
using System.Windows.Forms;


namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Summary description for TabTextBox.
	/// </summary>
	public class TabTextBox : FormFillerIntegerTextBox
	{

		public TabTextBox()
		{
			this.AutoCompleteSource = AutoCompleteSource.None;
			this.AutoCompleteMode = AutoCompleteMode.None;
		}

		protected override bool IsInputChar(char charCode) 
		{
			
			if(charCode == (char)9 || charCode == (char)16) // Tab is hex value 09, shift is hex value 0010
			
			{		
				return true;
			}
			else
			{
				return base.IsInputChar(charCode);
			}
		}

		protected override bool IsInputKey(Keys keyData) 
		{
			
			// Only the bare keys match: Shift+Tab arrives as Tab combined with Shift, fails this
			// test and goes to the base class.
			if(keyData == Keys.Tab || keyData == Keys.ShiftKey)
			
			{		
				return true;
			}
			else
			{
				return base.IsInputKey(keyData);
			}
		}
	}
}
