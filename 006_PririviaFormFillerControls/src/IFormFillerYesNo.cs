/*
 * Checkable control contract: checked state, group value, and a change event.
 */
using System;

namespace Pririvia.FormFillerControls
{
	public interface IFormFillerYesNo
	{
		bool Checked
		{
			get;set;
		}

		string GroupValue
		{
			get;set;
		}

		event EventHandler CheckedChanged;
	}

}
