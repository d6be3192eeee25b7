/*
 * Exposes the Win32 GDI GetDeviceCaps call together with the capability indices it accepts and a
 * few unit conversions. GetHardMargins uses those indices to find where a printer's printable area
 * sits on the physical page, returning its edges in hundredths of an inch. The fields are public,
 * static and writable, so a change to one affects every later call.
 */
using Pririvia.Framework;
using Pririvia.Utilities;
using System;
using System.Runtime.InteropServices;

namespace Pririvia.Utilities
{
	/// <summary>
	/// Summary description for API.
	/// </summary>
	public class API
	{
    public static short  DRIVERVERSION     = 0;
    public static short  TECHNOLOGY        = 2;
    public static short  HORZSIZE          = 4;
    public static short  VERTSIZE          = 6;
    public static short  HORZRES           = 8;
    public static short  VERTRES           = 10;
    public static short  BITSPIXEL         = 12;
    public static short  PLANES            = 14;
    public static short  NUMBRUSHES        = 16;
    public static short  NUMPENS           = 18;
    public static short  NUMMARKERS        = 20;
    public static short  NUMFONTS          = 22;
    public static short  NUMCOLORS         = 24;
    public static short  PDEVICESIZE       = 26;
    public static short  CURVECAPS         = 28;
    public static short  LINECAPS          = 30;
    public static short  POLYGONALCAPS     = 32;
    public static short  TEXTCAPS          = 34;
    public static short  CLIPCAPS          = 36;
    public static short  RASTERCAPS        = 38;
    public static short  ASPECTX           = 40;
    public static short  ASPECTY           = 42;
    public static short  ASPECTXY          = 44;

    // Printing related DeviceCaps. These replace the appropriate Escapes
    public static short PHYSICALWIDTH      = 110;
    public static short PHYSICALHEIGHT     = 111;
    public static short PHYSICALOFFSETX    = 112;
    public static short PHYSICALOFFSETY    = 113;
    public static short SCALINGFACTORX     = 114;
    public static short SCALINGFACTORY     = 115;

    /// <summary>
    /// The handle is marshalled as a 32-bit unsigned value and the index as a 16-bit one; the
    /// result comes back as a short.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern short GetDeviceCaps(
		    [In,MarshalAs(UnmanagedType.U4)] int hDc,	// handle to device context
		    [In,MarshalAs(UnmanagedType.U2)] short funct	// index of capability
	    );

    public static float TwipsPerInch = (float)1440.0;
    /// <summary>
    /// Static initializers run in textual order, so TwipsPerInch must stay above this line or the
    /// division would use 0 and give infinity.
    /// </summary>
    public static float InchesPerTwip = (float)1/TwipsPerInch;

    public static float PointsPerInch = (float)72.0;
    public static float InchesPerPoint = (float)1/PointsPerInch;

    public static void GetHardMargins(int hDc, ref float left, ref float top, ref float right, ref float bottom)
    {
      float offsetX = Convert.ToSingle(GetDeviceCaps(hDc, PHYSICALOFFSETX));  // the number of pixels of offset before the printable area
      float offsetY = Convert.ToSingle(GetDeviceCaps(hDc, PHYSICALOFFSETY));
      float printAreaWidthPixels = Convert.ToSingle(GetDeviceCaps(hDc, HORZRES)); // the number of pixels that can be printed
      float printAreaHeightPixels = Convert.ToSingle(GetDeviceCaps(hDc, VERTRES));
      // HORZSIZE and VERTSIZE report millimetres, so dividing by 25.4 gives inches of printable
      // area.
      float printAreaWidthInches = Convert.ToSingle(GetDeviceCaps(hDc, HORZSIZE)) / 25.4F; // the number of inches of paper count be printed on
      float printAreaHeightInches = Convert.ToSingle(GetDeviceCaps(hDc, VERTSIZE)) / 25.4F;
      float pixelsPerInchInPrintArea = printAreaWidthPixels / printAreaWidthInches; // the number of pixels per inch
      float pixelsPerInchInPrintAreaHeight = printAreaHeightPixels / printAreaHeightInches;
      // Worked case: HORZSIZE 254 mm is 10 inches, and HORZRES 6000 pixels gives 600 pixels per
      // inch; an offset of 60 pixels is 0.1 inch, so left is 10 and right is 10 + 1000 = 1010.
      left = (offsetX / pixelsPerInchInPrintArea) * 100;  //the offset converted to inches
      top = (offsetY / pixelsPerInchInPrintAreaHeight) * 100;
      bottom = top + (printAreaHeightInches * 100F);
      right = left + (printAreaWidthInches * 100F);
    }

	}

}
