/*
 * Panel that stays hidden at run time and shows questionnaire contents with a Close button pinned
 * near its bottom-right corner; clicking Close or moving focus out collapses the parent, which
 * must be an EappQuestionnairePanel or the cast throws.
 */
using System;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A panel that contains the Questionnaire contents
	/// </summary>
	public class EappQuestionnaireDisplay : System.Windows.Forms.Panel
	{
		private LinkLabel ll = new LinkLabel();
		private Button _Button = new Button();

		public EappQuestionnaireDisplay()
		{
			if (!this.DesignMode)
			{
				this.Visible = false;
			}

			_Button.Text = "Close";
			_Button.TabIndex = 10000;
			_Button.Width = 50;
			_Button.Height = 23;
			// Button sits 30 pixels above the bottom and 60 from the right edge; OnResize repeats
			// this.
			_Button.Top = this.Height - 30;
			_Button.Left = this.Width - 60;
			_Button.Click += new EventHandler(_Button_Click);
			this.Controls.Add(_Button);
		}

		private void _Button_Click(object sender, EventArgs e)
		{
			((EappQuestionnairePanel)this.Parent).Collapse();
			// Sends Tab after collapsing so focus moves on to the next control.
			SendKeys.Send("{TAB}");
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			_Button.Top = this.Height - 30;
			_Button.Left = this.Width - 60;
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave (e);

			//Close it when we leave it.
			((EappQuestionnairePanel)this.Parent).Collapse();
			
		}
	}
}
