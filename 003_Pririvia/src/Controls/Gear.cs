/*
 * Sets up an Animation subclass whose designer code loads the picture box image from this class's
 * embedded resources and fixes the client area at 367 by 81.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

#endregion

namespace Pririvia.Controls
{
	public class Gear : Animation
	{
		private System.ComponentModel.IContainer components;

		public Gear()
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
			ResourceManager resources = new ResourceManager(typeof(Gear));
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			pictureBox1.Name = "pictureBox1";
			// 
			// lblMessage
			// 
			lblMessage.Name = "lblMessage";			
			// 
			// Gear
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(367, 81);
			this.Name = "Gear";
			this.Load += new System.EventHandler( this.Gear_Load );
			this.ResumeLayout(false);
		}

		private void Gear_Load(object sender, System.EventArgs e)
		{
		}

	}
}
