/*
 * A fixed tool window with a number box (0 to 999) and OK; OK stores the number and closes, and
 * GetValue reads it afterwards.
 */
using System;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Small modal picker for a weight in pounds. GetValue gives 0 unless OK was pressed.
	/// </summary>
	public class FormFillerWeightForm : Form
	{
		private NumericUpDown nudWeight = new NumericUpDown();
		private Button btnOK = new Button();
		private int _value = 0;

		public FormFillerWeightForm()
		{
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			// The caller sets Location before showing it.
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(130, 28);
			nudWeight.SetBounds(4, 4, 70, 20);
			nudWeight.Maximum = 999;
			btnOK.SetBounds(80, 3, 45, 22);
			btnOK.Text = "OK";
			btnOK.Click += new EventHandler(btnOK_Click);
			// Enter in the number box presses OK.
			AcceptButton = btnOK;
			Controls.Add(nudWeight);
			Controls.Add(btnOK);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			_value = (int)nudWeight.Value;
			Close();
		}

		public int GetValue()
		{
			return _value;
		}
	}
}
