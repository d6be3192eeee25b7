using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BitMiracle.LibTiff.Classic;

namespace Pririvia.Utilities
{
	/// <summary>
	/// Builds the multi-page TIFF of a filled form and binds the signature store into it.
	/// </summary>
	public class ImageUtilities
	{
		/// <summary>
		/// Writes the bitmaps of pages, in key order, as the pages of one black-and-white CCITT G4
		/// TIFF at the given dots per inch. Each page keeps its physical size: a 2550 x 3300 page
		/// at 300 dpi becomes 1700 x 2200 at 200 dpi.
		/// </summary>
		public void BuildTiff(Stream outStream, SortedList pages, int resolution)
		{
			using (Tiff tif = Tiff.ClientOpen("form", "w", outStream, new TiffStream()))
			{
				int pageNumber = 0;
				foreach (Bitmap page in pages.Values)
				{
					WritePage(tif, page, resolution, pageNumber++, pages.Count);
				}
			}
		}

		private static void WritePage(Tiff tif, Bitmap page, int resolution, int pageNumber, int pageCount)
		{
			int w = (int)Math.Round(page.Width * resolution / page.HorizontalResolution);
			int h = (int)Math.Round(page.Height * resolution / page.VerticalResolution);
			using (Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(Color.White);
					g.DrawImage(page, 0, 0, w, h);
				}
				tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
				tif.SetField(TiffTag.IMAGEWIDTH, w);
				tif.SetField(TiffTag.IMAGELENGTH, h);
				tif.SetField(TiffTag.BITSPERSAMPLE, 1);
				tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
				tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
				tif.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
				tif.SetField(TiffTag.ROWSPERSTRIP, h);
				tif.SetField(TiffTag.XRESOLUTION, (float)resolution);
				tif.SetField(TiffTag.YRESOLUTION, (float)resolution);
				tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
				tif.SetField(TiffTag.PAGENUMBER, pageNumber, pageCount);

				BitmapData d = b.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] row = new byte[d.Stride];
				byte[] bits = new byte[(w + 7) / 8];
				for (int y = 0; y < h; y++)
				{
					Marshal.Copy(new IntPtr(d.Scan0.ToInt64() + (long)y * d.Stride), row, 0, d.Stride);
					Array.Clear(bits, 0, bits.Length);
					// A pixel darker than mid-gray is black.
					for (int x = 0; x < w; x++)
					{
						if (row[x * 3] + row[x * 3 + 1] + row[x * 3 + 2] < 384)
							bits[x >> 3] |= (byte)(0x80 >> (x & 7));
					}
					tif.WriteScanline(bits, y);
				}
				b.UnlockBits(d);
				tif.WriteDirectory();
			}
		}

		/// <summary>
		/// Puts the signature store, as XML, in the image description of the TIFF's first page.
		/// Returns false, leaving image as it was, when image is not a TIFF or cannot be rewritten.
		/// </summary>
		public static bool BindSignaturesToTiff(ref byte[] image, SignatureStore store)
		{
			try
			{
				StringWriter xml = new StringWriter();
				new XmlSerializer(typeof(SignatureStore)).Serialize(xml, store);
				MemoryStream ms = new MemoryStream();
				ms.Write(image, 0, image.Length);
				ms.Position = 0;
				using (Tiff tif = Tiff.ClientOpen("form", "r+", ms, new TiffStream()))
				{
					if (tif == null || !tif.SetDirectory(0))
						return false;
					tif.SetField(TiffTag.IMAGEDESCRIPTION, xml.ToString());
					if (!tif.RewriteDirectory())
						return false;
				}
				image = ms.ToArray();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
