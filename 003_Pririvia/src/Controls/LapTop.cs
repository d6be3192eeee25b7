/*
 * Configures an Animation subclass. The picture box image comes from this class's resources,
 * placed at (11, 18) and sized 43 by 34.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

#endregion

namespace Pririvia.Controls
{
	public class LapTop : Animation
	{
		private System.ComponentModel.IContainer components;

		public LapTop()
		{
			InitializeComponent();
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(LapTop));
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			pictureBox1.Location = new System.Drawing.Point(11, 18);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size(43, 34);
			// 
			// lblMessage
			// 
			lblMessage.Name = "lblMessage";
			// 
			// LapTop
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(367, 81);
			this.Name = "LapTop";
			this.ResumeLayout(false);

		}
	}
}
