using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A small modal dialog: a body text, one masked input and up to two buttons, named by
	/// DialogBoxButtonsEnum. btn1 closes with DialogResult.Yes and btn2 with DialogResult.No,
	/// whatever their captions. Subclasses add their own controls.
	/// </summary>
	public class DialogBox : Form
	{
		protected Button btn1;
		protected Button btn2;
		protected Label lblBody;
		public MaskedTextBox txtdialogBoxInput;

		public DialogBox(int buttonSelection, string dialogBody)
		{
			InitializeComponent();
			dialogButtonInitalize((DialogBoxButtonsEnum)buttonSelection, dialogBody);
		}

		/// <summary>
		/// The captions are the words of the button value's name: YesAndNo gives "Yes" and "No",
		/// OkCancel "Ok" and "Cancel"; None hides both buttons.
		/// </summary>
		public void dialogButtonInitalize(DialogBoxButtonsEnum buttons, string dialogBody)
		{
			string[] captions = buttons == DialogBoxButtonsEnum.None ? new string[0]
				: Regex.Split(buttons.ToString().Replace("And", ""), "(?<=[a-z])(?=[A-Z])");
			btn1.Visible = captions.Length > 0;
			btn1.Text = captions.Length > 0 ? captions[0] : "";
			btn2.Visible = captions.Length > 1;
			btn2.Text = captions.Length > 1 ? captions[1] : "";
			lblBody.Text = dialogBody;
		}

		private void InitializeComponent()
		{
			this.btn1 = new Button();
			this.btn2 = new Button();
			this.lblBody = new Label();
			this.txtdialogBoxInput = new MaskedTextBox();
			this.SuspendLayout();
			this.lblBody.Location = new Point(12, 12);
			this.lblBody.Name = "lblBody";
			this.lblBody.Size = new Size(290, 20);
			this.txtdialogBoxInput.Location = new Point(12, 37);
			this.txtdialogBoxInput.Name = "txtdialogBoxInput";
			this.txtdialogBoxInput.Size = new Size(283, 20);
			this.btn1.DialogResult = DialogResult.Yes;
			this.btn1.Location = new Point(84, 70);
			this.btn1.Name = "btn1";
			this.btn1.Size = new Size(75, 23);
			this.btn2.DialogResult = DialogResult.No;
			this.btn2.CausesValidation = false;
			this.btn2.Location = new Point(161, 70);
			this.btn2.Name = "btn2";
			this.btn2.Size = new Size(75, 23);
			this.AcceptButton = this.btn1;
			this.CancelButton = this.btn2;
			this.ClientSize = new Size(307, 100);
			this.ControlBox = false;
			this.Controls.Add(this.lblBody);
			this.Controls.Add(this.txtdialogBoxInput);
			this.Controls.Add(this.btn1);
			this.Controls.Add(this.btn2);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
