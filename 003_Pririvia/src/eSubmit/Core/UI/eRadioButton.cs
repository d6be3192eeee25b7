/*
 * Paints an eShape-derived control as a radio button: a black circle around the centred label,
 * filled with a smaller disc when Checked. Each paint also sets the control's Region to an
 * ellipse, so the area outside the circle is cut from the control. Shape is hidden from the
 * property browser.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.eSubmit.Core.UI
{
	public class eRadioButton : eShape
	{
		private System.ComponentModel.IContainer components = null;

		public eRadioButton()
		{
			InitializeComponent();
			BorderStyle = BorderStyle.None;
		}

		[Browsable(false)]
		public override eShape.Shapes Shape
		{
			get{ return base.Shape;}
			set{ base.Shape = value;}
		}

		[EditorBrowsable]
		override protected void OnPaint(PaintEventArgs e)
		{
			Pen pen = new Pen(Color.Black,1);
			SolidBrush brush = new SolidBrush(Color.Black);
			RectangleF rect = new RectangleF(1,1,Width,Height);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center; 
			format.LineAlignment = StringAlignment.Center; 
			e.Graphics.DrawString(this.Label, this.Font, brush, rect, format);
			e.Graphics.DrawEllipse(pen, 1, 1, Width-2, Height-2);
			if( this.Checked )
			{
				// The disc sits two pixels inside the outline. A 13 by 13 control gets an outline
				// at 1,1 sized 11 by 11 and a disc at 3,3 sized 7 by 7.
				e.Graphics.FillEllipse(brush, 3, 3, Width-6, Height-6);
			}
			pen.Dispose();
			brush.Dispose();
			format.Dispose();
			// The region is rebuilt on every paint from the current Width and Height, so a resize
			// takes effect on the next paint.
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddEllipse(0,0,Width,Height);
			Region = new Region(path);
		}
		
		/// <summary> 
		/// Limpar os recursos que estão sendo usados.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Código gerado pelo Windows Form Designer

		/// <summary> 
		/// Método necessário para suporte ao Designer - não modifique 
		/// o conteúdo deste método com o editor de códigos.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// eRadioButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DataContext.Keys = new string[0];
			this.Name = "eRadioButton";
			this.Size = new System.Drawing.Size(13, 13);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
