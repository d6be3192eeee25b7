/*
 * A control built on Animation whose designer setup loads an image from this class's embedded
 * resources into the pictureBox1 it inherits and places that image and lblMessage in an
 * 81-pixel-high client area. Dispose frees the designer container before the base cleanup runs.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.Controls;

namespace PRIRIVIA.Controls
{
	public class Connect : Animation
	{
		private System.ComponentModel.IContainer components = null;
		
		public Connect()
		{
			InitializeComponent();
		}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (Connect));
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image) (resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(33, -5);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(306, 47);
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(3, 41);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(358, 29);
			// 
			// Connect
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(367, 81);
			this.Name = "Connect";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
