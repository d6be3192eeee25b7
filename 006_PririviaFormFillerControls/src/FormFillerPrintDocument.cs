using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using Pririvia.Utilities;

namespace Pririvia.FormFillerControls
{
  /// <summary>
  /// Summary description for FormFillerPrintDocument.
  /// </summary>
  public class FormFillerPrintDocument:PrintDocument
  {
    private PaperKind _PaperKind;
    private int _TotalPages = 0;
    private int _CurrentPage = 1;
    private SortedList _ImageList;
        

    #region Construct...
    /// <summary>
    /// This is an inherited print document printing framework class for a Form Filler forms.
    /// Form filler will pass in the approriate data that we need to print using this class for 
    /// all printable objects
    /// </summary>
    public FormFillerPrintDocument(SortedList ImageList, PaperKind paperkind)
    {
      this._PaperKind = paperkind;
      this._ImageList = ImageList;
      this._TotalPages = ImageList.Count;
      this.OriginAtMargins = false;
      this.OriginAtMargins = false;
      SetPaperSize();
    }
    
    /// <summary>
    /// Private method to retrieve the paper size from the list of available paper sizes
    /// </summary>
    private void SetPaperSize() 
    {
      // Takes the first printer paper size of the requested kind. If the printer offers none, the
      // default paper size is kept.
      for(int i=0; i < this.PrinterSettings.PaperSizes.Count; i++) 
      {
        if (this.PrinterSettings.PaperSizes[i].Kind == this._PaperKind )
        {
          this.DefaultPageSettings.PaperSize = this.PrinterSettings.PaperSizes[i];
          break;  // exit the loop
        }
      }
    }
    #endregion

    #region Override...
    protected override void OnEndPrint(PrintEventArgs e)
    {
      base.OnEndPrint(e);
      // Resets the page counter so the same document can be printed again, for example after a
      // preview.
      _CurrentPage = 1;
    }

    protected override void OnPrintPage(PrintPageEventArgs ev)
    {
      // Sets up an image object to be printed.
      Bitmap scrnimage;
      // This graphics dimension variable defines the points to start drawing from.
      RectangleF graph;

      float xOffset;
      float yOffset;
      float TotalPrintablePageWidth;
      float TotalPrintablePageHeight;


      base.OnPrintPage(ev);

      // With an empty list the page event still runs once but draws nothing.
      if (this._TotalPages == 0) 
      {
        ev.HasMorePages = false;
      } 
      else 
      {
        ev.HasMorePages = true;

        // Loading the stream directly into the graphics object.        
        IList il = _ImageList.GetValueList();

        // Page N prints the value at index N-1 in key order.
        scrnimage = (Bitmap)il[this._CurrentPage-1];
        
        RectangleF sourceDims = new Rectangle(0, 0, scrnimage.Width, scrnimage.Height);

        xOffset = 0;
        yOffset = 0;
        TotalPrintablePageWidth = 0;
        TotalPrintablePageHeight = 0;

        
        IntPtr g = ev.Graphics.GetHdc();
        // The Graphics object cannot be drawn on while its HDC is held, so ReleaseHdc must come
        // before DrawImage.
        API.GetHardMargins(g.ToInt32(), ref xOffset, ref yOffset, ref TotalPrintablePageWidth, ref TotalPrintablePageHeight);
        
        ev.Graphics.ReleaseHdc();

        
        // The size is the page extent minus the offset, e.g. width 2550 and xOffset 75 give 2475.
        // The image is stretched to fill it, so its aspect ratio is not kept.
        graph = new Rectangle(0, 0, (Int32)TotalPrintablePageWidth - (Int32)xOffset, (Int32)TotalPrintablePageHeight - (Int32)yOffset);
        
                
        // The source rectangle is the whole bitmap in pixels.
        ev.Graphics.DrawImage(scrnimage, graph, sourceDims, GraphicsUnit.Pixel);
            
        _CurrentPage++;

        // call OnEndPrint
        if (_CurrentPage > _TotalPages)
        {
          ev.HasMorePages = false;
        }
        else
        {
          ev.HasMorePages = true;
        }
      }
    }
    #endregion
  }
} //namespace Pririvia.FormFillerControls
