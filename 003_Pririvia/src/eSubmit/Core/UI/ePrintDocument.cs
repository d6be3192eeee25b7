/*
 * Prints each bitmap from a sorted list as one page, in key order, stretched to the area between
 * the printer's hard margins. The constructor picks the installed paper size that matches the
 * requested kind. OnPrintPage advances _CurrentPage. OnEndPrint resets it to 1 so the same
 * document can be printed again.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using Pririvia.Utilities;

namespace Pririvia.eSubmit.Core.UI
{
	public class ePrintDocument : PrintDocument
	{
		private PaperKind _PaperKind;
		private int _TotalPages;
	    private int _CurrentPage = 1;
		private SortedList _ImageList;

		public ePrintDocument(SortedList ImageList, PaperKind paperkind) : base()
		{
			_PaperKind	= paperkind;
			_ImageList	= ImageList;
			_TotalPages	= ImageList.Count;
			OriginAtMargins = false;
			SetPaperSize();
		}

		private void SetPaperSize()
		{
			// If no installed size has the requested kind, the default page settings stay
			// unchanged.
			for(int i = 0; i < PrinterSettings.PaperSizes.Count; i++)
			{
				if (PrinterSettings.PaperSizes[i].Kind == _PaperKind)
				{
					DefaultPageSettings.PaperSize = PrinterSettings.PaperSizes[i];
					return;
				}
			}
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint (e);
			_CurrentPage = 1;
		}

		protected override void OnPrintPage(PrintPageEventArgs ev)
		{
			base.OnPrintPage (ev);
			if (_TotalPages == 0)
			{
				// With an empty list nothing is drawn and printing stops after this call.
				ev.HasMorePages = false;
			}	
			else
			{
				ev.HasMorePages = true;
			
				IList i = _ImageList.GetValueList(); 
				// GetValueList returns the bitmaps in key order. _CurrentPage counts from 1, so
				// page 1 reads index 0.
				Bitmap im = (Bitmap) i[_CurrentPage-1];
				RectangleF orig = new Rectangle(0,0, im.Width, im.Height);

				float left		= 0.00f;
				float top		= 0.00f;
				float right		= 0.00f;
				float bottom	= 0.00f;

				// Get printer hard margins
				API.GetHardMargins(ev.Graphics.GetHdc().ToInt32(),ref left, ref top, ref right, ref bottom);
				// The device context taken for the margin query must be released before the
				// Graphics object can draw.
				ev.Graphics.ReleaseHdc(); 
				// The target size is the margin span, for example left 10 and right 800 give a
				// width of 790, drawn from the page origin.
				RectangleF dim = new Rectangle(0,0,(int) right-(int) left,(int) bottom-(int) top);

				ev.Graphics.DrawImage((Image) im, dim, orig, GraphicsUnit.Pixel);
				_CurrentPage++;
				if(_CurrentPage <= _TotalPages)		
					ev.HasMorePages = true;
				else
					ev.HasMorePages = false;
			}
		}
	}
}
