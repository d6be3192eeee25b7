/*
 * A tab control that passes data, lock, unlock and error calls to each of its pages and brings
 * their events up to its own level. Every page must be an eTabPage, because each loop over
 * TabPages casts its items to that type. Pages are wired when added: their BoundValueChanging is
 * re-raised from this control with the page as sender, and an ePage placed on a page fires
 * PageAdded. OnDrawItem redraws every caption vertically, with the selected tab in bold on yellow.
 * Double buffering is switched on to cut flicker during that painting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.Design;

namespace Pririvia.eSubmit.Core.UI
{
	[Designer(typeof(eTabControlDesigner))]
	public class eTabControl : TabControl
	{
		#region Member Data

		private IContainer components;

		#endregion

		#region Events

		public event DataChangingEventHandler BoundValueChanging;

		public event ControlEventHandler PageAdded;

		#endregion


		#region Startup/Shutdown

		public eTabControl()
		{
			this.InitializeComponent();
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		#endregion


		#region SetData

		public void SetData(eDataContext context, Object newValue)
		{
			foreach (eTabPage page in this.TabPages)
				page.SetData(context, newValue);
		}

		#endregion

		#region Lock, Unlock, SetErrorCondition

		public void Lock(eDataContext context)
		{
			foreach (eTabPage page in this.TabPages)
				page.Lock(context);
		}

		public void Unlock(eDataContext context)
		{
			foreach (eTabPage page in this.TabPages)
				page.Unlock(context);
		}

		public void SetErrorCondition(eDataContext context)
		{
			foreach (eTabPage page in this.TabPages)
				page.SetErrorCondition(context);
		}

		#endregion


		#region Paint

		/// <summary>
		/// Every tab is redrawn on each call, not only the one in e.Index; the font and brush made
		/// per tab are disposed at the end of each pass.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);

			Rectangle rect;
			Pen blackPen = new Pen(Color.Black, 2);
			SolidBrush windowTextBrush = new SolidBrush(SystemColors.WindowText);
			StringFormat stringFormat = new StringFormat();

			for (int i = 0; i <= this.TabPages.Count - 1; i++)
			{
				rect = this.GetTabRect(i);

				Graphics graph = e.Graphics;
				SolidBrush yellowBrush = new SolidBrush(Color.Yellow);
				Font boldFont = new Font(this.TabPages[i].Font.FontFamily, this.TabPages[i].Font.Size, FontStyle.Bold);

				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;
				// DirectionVertical draws each caption rotated so that it reads along the tab's
				// long side.
				stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;

				if (this.SelectedIndex == i)
				{
					graph.FillRectangle(yellowBrush, rect);
					graph.Save();
					graph.DrawString(this.TabPages[i].Text, boldFont, windowTextBrush, rect, stringFormat);
				}
				else
				{
					graph.DrawString(this.TabPages[i].Text, this.TabPages[i].Font, windowTextBrush, rect, stringFormat);
				}
				yellowBrush.Dispose();
				boldFont.Dispose();
			}

			blackPen.Dispose();
			windowTextBrush.Dispose();
			stringFormat.Dispose();
		}

		#endregion

		#region Event Handlers

		protected override void OnControlAdded(ControlEventArgs e)
		{
			// Controls that are not eTabPage are added without any event wiring.
			eTabPage childPage = e.Control as eTabPage;

			if (childPage != null)
			{
				childPage.BoundValueChanging += new DataChangingEventHandler(HandleBoundValueChanging);
				childPage.ControlAdded += new ControlEventHandler(this.HandlePageControlAdded);
			}
			base.OnControlAdded(e);
		}

		protected void HandlePageControlAdded(object sender, ControlEventArgs e)
		{
			// The sender is the page and e.Control is the ePage placed on it; no event fires when
			// nothing has subscribed.
			if (e.Control is ePage && PageAdded != null)
				PageAdded(sender, e);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			eTabPage childPage = e.Control as eTabPage;

			if (childPage != null)
			{
				// Removing a newly created delegate still works, because delegates compare equal
				// by target and method.
				childPage.BoundValueChanging -= new DataChangingEventHandler(HandleBoundValueChanging);
			}
			base.OnControlRemoved(e);
		}

		protected virtual void HandleBoundValueChanging(object sender, DataChangingEventArgs e)
		{
			if (BoundValueChanging != null)
			{
				BoundValueChanging(sender, e);
			}
		}

		#endregion

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "eTabControl";
		}
		#endregion
	}
}
