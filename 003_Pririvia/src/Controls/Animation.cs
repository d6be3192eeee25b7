using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.Controls
{
	/// <summary>
	/// Base of the busy forms: a picture and a message beside it. Each subclass sets the picture
	/// from its own resources and places both.
	/// </summary>
	public class Animation : Form
	{
		protected PictureBox pictureBox1;
		protected Label lblMessage;

		public Animation()
		{
			this.pictureBox1 = new PictureBox();
			this.lblMessage = new Label();
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.Location = new Point(8, 8);
			this.pictureBox1.Size = new Size(64, 64);
			this.lblMessage.Location = new Point(80, 8);
			this.lblMessage.Size = new Size(280, 64);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
		}

		/// <summary>
		/// The text shown beside the picture.
		/// </summary>
		public string Message
		{
			get { return lblMessage.Text; }
			set { lblMessage.Text = value; lblMessage.Refresh(); }
		}
	}
}
