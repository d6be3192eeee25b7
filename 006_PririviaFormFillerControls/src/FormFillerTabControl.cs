/*
 * Hosts a right-aligned, owner-drawn TabControl whose pages lay out form fields over the pages of
 * a multi-page image, and turns the filled-in pages into TIFF bytes. The control is sized from
 * PaperSize. GetImage loads the image frame for a page index. DrawAll copies each frame into a new
 * bitmap and has DrawControls paint the fields onto it at the image-to-paper scale. GetTiff,
 * RemoveThirdPage and RemoveLastTwoPages pass those bitmaps to ImageUtilities.BuildTiff through a
 * temporary file and return its bytes. ImageFile must be set before any image work, since GetImage
 * reads both it and the full path stored with it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using Pririvia.Eapp.Utilities;
using static Pririvia.Eapp.Utilities.FileManagement;
using Pririvia.Utilities;

namespace Pririvia.FormFillerControls
{
	public class FormFillerTabControl : UserControl
	{
        string _ImageFile;

		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageFile
		{
			get {return _ImageFile; }
			set 
			{ 
				// A null value is ignored. The full path is kept for loading at run time, while
				// ImageFile exposes only the file name, so "forms2\app.tif" keeps that path and
				// shows "app.tif".
				if (value != null)
				{
					_FullImagePath = value;
					_ImageFile = Path.GetFileName(value);
				}
			}
		}
		
		System.Drawing.Printing.PaperKind _PaperSize;

		public System.Drawing.Printing.PaperKind PaperSize
		{
			get { return _PaperSize; }
			set 
			{ 
				_PaperSize = value; 
				// Changing the paper kind resizes the control at once through SetSize.
				SetSize(_PaperSize);
			}
		}
		private int _CustomPaperSizeHeight;

		public int CustomPaperSizeWidth
		{
			get { return _CustomPaperSizeWidth; }
			set { _CustomPaperSizeWidth = value; }
		}

		public int CustomPaperSizeHeight
		{
			get { return _CustomPaperSizeHeight; }
			set { _CustomPaperSizeHeight = value; }
		}

		private int _CustomPaperSizeWidth;

        string _FullImagePath;



		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject );

        /// <summary>
        /// Created in InitializeComponent, so the constructor may only touch it after that call.
        /// </summary>
        public TabControl BaseTabControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormFillerTabControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Owner-draw mode makes the TabControl raise DrawItem, which OnDrawItem handles once
			// OnLoad subscribes it.
			BaseTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.SetStyle(ControlStyles.DoubleBuffer,true); 
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true); 
			this.SetStyle(ControlStyles.UserPaint,true); 
            // Here _PaperSize still holds its default, PaperKind.Custom, and both custom
            // dimensions are 0, so the control becomes 50 by 0 until PaperSize is assigned.
            SetSize(PaperSize);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BaseTabControl = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// BaseTabControl
			// 
			this.BaseTabControl.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.BaseTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
			this.BaseTabControl.Location = new System.Drawing.Point(0, 0);
			this.BaseTabControl.Multiline = true;
			this.BaseTabControl.Name = "BaseTabControl";
			this.BaseTabControl.SelectedIndex = 0;
			this.BaseTabControl.Size = new System.Drawing.Size(712, 584);
			this.BaseTabControl.TabIndex = 0;
            this.BaseTabControl.SelectedIndexChanged += new System.EventHandler(this.BaseTabControl_SelectedIndexChanged);
			// 
			// FormFillerTabControl
			// 
            this.Controls.Add(this.BaseTabControl);
			this.Name = "FormFillerTabControl";
			this.Size = new System.Drawing.Size(712, 584);
			this.Load += new System.EventHandler(this.FormFillerTabControl_Load);
            this.ResumeLayout(false);
		}
		#endregion
		protected override void OnLoad(EventArgs e)
		{
			BaseTabControl.DrawItem += new DrawItemEventHandler(OnDrawItem);
			base.OnLoad (e);
        }

		private void OnDrawItem(object sender,  DrawItemEventArgs e)
		{
            Rectangle tabrect;

            Pen blackpen = new Pen(Color.Black,2);
            SolidBrush brush = new SolidBrush(SystemColors.WindowText);
            StringFormat stringFormat = new StringFormat();

			// Every tab is repainted on each DrawItem event, whichever item raised it. The
			// selected tab gets a yellow background and bold text, and the others use the page
			// font. All text is written vertically and centred in the tab rectangle.
			for(int cnt=0; cnt<=this.BaseTabControl.TabPages.Count -1 ; cnt++)
			{
				tabrect = this.BaseTabControl.GetTabRect(cnt);
				Graphics g = e.Graphics;

				SolidBrush yellow = new SolidBrush(Color.Yellow);
				Font printF = new Font(BaseTabControl.TabPages[cnt].Font.FontFamily,BaseTabControl.TabPages[cnt].Font.Size,FontStyle.Bold);
                stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
				if(BaseTabControl.SelectedIndex  == cnt)
				{
					g.FillRectangle(yellow,tabrect);
					g.Save();
					g.DrawString(BaseTabControl.TabPages[cnt].Text,printF,brush,tabrect,stringFormat);
				}
				else
				{
                    g.DrawString(BaseTabControl.TabPages[cnt].Text, BaseTabControl.TabPages[cnt].Font, brush, tabrect, stringFormat);
				}
				yellow.Dispose();
				printF.Dispose();
			}
			
			blackpen.Dispose();
			brush.Dispose();
			stringFormat.Dispose();
				
		}
		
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

		private void FormFillerTabControl_Load(object sender, System.EventArgs e)
		{
		}

		#region Generate Tiff

        public SortedList DrawAll()
		{
			/********************
			 * Uses bitmaps, so the actual paper size is used to scale;
			 * the graphics are drawn on a copy of each page image
			 ***************/
			SortedList images = new SortedList();
			int iCount = 0;
			Size Paper = GetPaperSize(PaperSize);
			Bitmap loadedImg = null;
			// Keys start at 1 and count every page, so a page without an image leaves a gap; for
			// example, images on pages 1 and 3 only give keys 1 and 3.
			foreach(TabPage tp in this.BaseTabControl.TabPages)
			{        
				// ugly hack to get around problem of control being copied not being
				//		scrolled at 0,0
				iCount++;
				tp.AutoScrollPosition = new Point(0,0);

				Image imgToDrawOn = GetImage(this.BaseTabControl.TabPages.IndexOf(tp));
				if(imgToDrawOn != null )
				{
					// Scale from form units to image pixels: an image 2550 pixels wide on Letter
					// paper, 850 wide, gives x = 3.
					float x = ((float)imgToDrawOn.Width / (float)Paper.Width);
					float y = ((float)imgToDrawOn.Height / (float)Paper.Height);
	
					// work on bitmap instead of link to preserve graphic - otherwise it changes the link to what is drawn
					loadedImg = new Bitmap(imgToDrawOn,imgToDrawOn.Size);
					// draw on bitmap
					Graphics g = Graphics.FromImage(loadedImg);
					// The bitmap is listed before drawing, and the list holds that same object, so
					// the fields drawn next appear in the listed page.
					images.Add(iCount,loadedImg);
					DrawControls(g,tp,tp.Left,tp.Top,x,y); 
					// Set after drawing, this only changes the recorded resolution, not the pixels
					// already drawn.
					loadedImg.SetResolution(300.0F,300.0F);
					IntPtr hbitmap = loadedImg.GetHbitmap();
					DeleteObject(hbitmap);  // frees the GDI bitmap handle, otherwise it makes a long string of gdi errors
				}
			}
	        return images;
		}

		#region DrawControls Multiple Panels on Multiple Tabs
		/// <summary>
		/// Paints every field in one container recursively. Child containers are visited first,
		/// with their offsets added. Then each IFormFillerBase marked IsUsedInInherited draws
		/// itself with the accumulated offsets and scale.
		/// </summary>
		public void DrawControls(Graphics g, Control tp, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{				
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Far;
			
			using (new Pen(Brushes.Black, 1))
			{
				foreach(Control c in tp.Controls)				
				{		
					if(c.Controls.Count > 0){
						// Because c comes from tp.Controls, c.Parent is tp itself. These tests
						// therefore ask whether tp is a section panel and how deep inside a
						// FormFillerPanel it sits, and the offset adds one position per level up
						// to that panel.
						if (c.Parent is FormFillerSectionPanel) {
							// condition checking if panel in side panel (3 levels in total)
							if (c.Parent.Parent is FormFillerPanel) {
								DrawControls(g,c,c.Left + c.Parent.Left + c.Parent.Parent.Left, c.Top + c.Parent.Top + c.Parent.Parent.Top,XScale,YScale);
							}
	                        else if(c.Parent.Parent.Parent is FormFillerPanel)
								DrawControls(g,c,c.Left + c.Parent.Left + c.Parent.Parent.Left + c.Parent.Parent.Parent.Left, c.Top + c.Parent.Top + c.Parent.Parent.Top + c.Parent.Parent.Parent.Top,XScale,YScale);
							else
								DrawControls(g,c,c.Left + c.Parent.Left, c.Top + c.Parent.Top,XScale,YScale);
							}
						else
							DrawControls(g,c,c.Left,c.Top,XScale,YScale);
					}
					
					if(c is IFormFillerBase)
					{
						IFormFillerBase cr = ((IFormFillerBase)c);
						if(cr.IsUsedInInherited)
						{
							// When tp is a FormFillerPanel, fields get the position of tp's own
							// container added. Check boxes get it only when that container is also
							// a FormFillerPanel.
							if(c.Parent is FormFillerPanel)
							{
								if(!(c is FormFillerCheckBox))
									cr.DrawControl (g, LeftOffSet + c.Parent.Parent.Left, TopOffSet + c.Parent.Parent.Top, XScale, YScale); 										
								else if(c.Parent.Parent is FormFillerPanel)
									cr.DrawControl (g, LeftOffSet + c.Parent.Parent.Left, TopOffSet + c.Parent.Parent.Top, XScale, YScale);
								else
									cr.DrawControl (g, LeftOffSet, TopOffSet, XScale, YScale);
							}
							else
							
							{
								if(!(cr is FormFillerCheckBox))
									cr.DrawControl (g, LeftOffSet, TopOffSet, XScale, YScale); 										
								else
								{
	                                // Outside a FormFillerPanel, a check box is printed only when
	                                // IncludeOnPrint is true.
	                                FormFillerCheckBox ffcb;
	                                ffcb = cr as FormFillerCheckBox;
	                                if(ffcb != null)
	                                {
	                                    if (ffcb.IncludeOnPrint == true)
	                                    {
	                                        cr.DrawControl(g, LeftOffSet, TopOffSet, XScale, YScale);
	                                    }
	                                }
								}
							}
						}
					}
					sf.Dispose();
				}
			}
		}
		#endregion

		#endregion

        private void BaseTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

		private void SetSize(System.Drawing.Printing.PaperKind p)
		{		
			Size s = this.GetPaperSize(p);
			// using Width even though it will cause a hscroll pop up, it centers the control a little better
			// it will have to be modified in the future depending on what is wanted
			this.Size = new Size(s.Width + 50,s.Height);
			// The inner TabControl takes the full control size, including the extra 50.
			this.BaseTabControl.Size = new Size(this.Width,this.Height);
		}

		public Size GetPaperSize(System.Drawing.Printing.PaperKind pk)
		{
			// Legal gives 850 by 1400, Letter 850 by 1100, Custom uses the two custom properties,
			// and every other kind gives 0 by 0.
			Size s = new Size(0,0);
			if(pk == System.Drawing.Printing.PaperKind.Legal)
			{
				s.Width = 850;
				s.Height = 1400;
			}
			if(pk == System.Drawing.Printing.PaperKind.Letter)
			{
				s.Width = 850;
				s.Height = 1100;
			}
			if(pk == System.Drawing.Printing.PaperKind.Custom)
			{
				s.Width = CustomPaperSizeWidth;
				s.Height = CustomPaperSizeHeight;
			}
			return s;        
		}
        /// <summary>
        /// Returns the constructed Tiff from the form.
        /// </summary>
        /// <returns>Byte array of Tiff file</returns>
        public byte[] GetTiff()
		{
            ImageUtilities iu = new ImageUtilities();
			//Pass in sorted list from DrawAll, pass in outStream path to be where the scratch pad stream should go.
            SortedList sl = DrawAll();
			// A GUID in the name keeps separate calls from sharing one temp file.
			string temp = Path.GetTempPath() + "temptiff_" + Guid.NewGuid().ToString() + ".tif" ;
			FileStream outStream = new FileStream(temp, System.IO.FileMode.Create);
            iu.BuildTiff(outStream,sl,200);
			// Closing before reopening flushes the written TIFF and frees the file for reading and
			// then wiping.
			outStream.Close();
			outStream = File.OpenRead(temp);
			byte[] imageStremByte = new byte[outStream.Length];
			// The whole file is read into a buffer sized from its length.
			outStream.Read(imageStremByte,0,imageStremByte.Length);
			outStream.Close();
			// Bitmaps are released and the temp file wiped only after the bytes are in memory.
			DisposeBitmaps(sl);
			if(File.Exists(temp))
				WipeIndex.Wipe(new FileInfo(temp), TempFileTypes.tifApp);
			return imageStremByte;
		}

        protected void SetImage()
		{				
			foreach(TabPage tp in this.BaseTabControl.TabPages)
			{
				Image i = GetImage(this.BaseTabControl.TabPages.IndexOf(tp));
				if(i != null)
				{
					// The background is a thumbnail resized to the paper size, a separate image,
					// so the loaded frame can be disposed right after.
					Size Paper = GetPaperSize(this.PaperSize);
					// GetThumbnailImage requires an abort delegate, and ThumbnailAbort always returns
					// false.
					tp.BackgroundImage = i.GetThumbnailImage(Paper.Width, Paper.Height, new Image.GetThumbnailImageAbort(ThumbnailAbort), IntPtr.Zero);
					i.Dispose();
				}
			}
		}
        /// <summary>
		/// Removes image from background
		/// </summary>
		protected virtual void RemoveImage()
		{
			foreach(TabPage tp in this.BaseTabControl.TabPages)
			{
                // Each tab is selected and shown in turn before its background is cleared. The
                // first tab is selected at the end, which needs at least one page.
                BaseTabControl.SelectedTab = tp;
                BaseTabControl.Show();
                tp.BackgroundImage = null;
			}
			BaseTabControl.SelectedTab = BaseTabControl.TabPages[0];
			BaseTabControl.Show();
		}
       
        
		public byte[] RemoveThirdPage()
		{
            ImageUtilities iu = new ImageUtilities();
            SortedList sl = DrawAll();
			// Removes position 2, the third entry in key order, not key 3; fewer than three imaged
			// pages make RemoveAt throw ArgumentOutOfRangeException.
			sl.RemoveAt(2);
			string temp = Path.GetTempPath() + "temptiff_" + Guid.NewGuid().ToString() + ".tif" ;
			FileStream outStream = new FileStream(temp, System.IO.FileMode.Create);
            iu.BuildTiff(outStream, sl, 200);
			outStream.Close();
			outStream = File.OpenRead(temp);
			byte[] imageStremByte = new byte[outStream.Length];
			outStream.Read(imageStremByte,0,imageStremByte.Length);
			outStream.Close();
			DisposeBitmaps(sl);
			if(File.Exists(temp))
				WipeIndex.Wipe(new FileInfo(temp), TempFileTypes.tifApp);
			return imageStremByte;
		}

		public byte[] RemoveLastTwoPages()
		{
            ImageUtilities iu = new ImageUtilities();
            SortedList sl = DrawAll();
			// Position 3 goes before 2 so that position 2 still names the original third entry;
			// the reverse order would remove the third and fifth. At least four entries are
			// needed, and these are the last two only when there are exactly four.
			sl.RemoveAt(3);
			sl.RemoveAt(2);
			string temp = Path.GetTempPath() + "temptiff_" + Guid.NewGuid().ToString() + ".tif" ;
			FileStream outStream = new FileStream(temp, System.IO.FileMode.Create);
            iu.BuildTiff(outStream, sl, 200);
			outStream.Close();
			outStream = File.OpenRead(temp);
			byte[] imageStremByte = new byte[outStream.Length];
			outStream.Read(imageStremByte,0,imageStremByte.Length);
			outStream.Close();
			DisposeBitmaps(sl);
			if(File.Exists(temp))
				WipeIndex.Wipe(new FileInfo(temp), TempFileTypes.tifApp);
			return imageStremByte;
		}
		#region dispose bitmaps GDI usage
		public void DisposeBitmaps(SortedList bitmaps)
		{
			// GetHbitmap makes a fresh GDI bitmap from each image, which is deleted at once; the
			// forced collection and wait then run pending finalizers.
			foreach(Bitmap bmp in bitmaps.Values)
			{					
				IntPtr hbitmap = bmp.GetHbitmap();
				DeleteObject(hbitmap);
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		#endregion
		/// <summary>
		/// Retreive image from specific page
		/// </summary>
		/// <param name="Frame">Page of the image file</param>
		/// <returns>The image with the page selected, or null</returns>
		public Image GetImage(int Frame)
		{
			Image i = null;
			string imagePath = "";
			//if this is not set in the properties window
			if(ImageFile != string.Empty && ImageFile != null)
			{
				//When in Design Mode
				if(this.DesignMode)				
				{
					    //Get Path from registry
						string filePath = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Eapp","FormPath", "");

						// With no forms folder in the registry, the designer asks for one and
						// stores it under the same key for later calls.
						if(filePath == "" || filePath == null) 
						{
							FolderBrowserDialog fbd = new FolderBrowserDialog();
							fbd.Description = "Please select forms path";
							fbd.ShowNewFolderButton = false;
							fbd.ShowDialog();
							filePath = fbd.SelectedPath;
							Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Eapp","FormPath",filePath);
						}
						  
						imagePath = Path.Combine(filePath,ImageFile);
						if(File.Exists(imagePath))
						{
							i = Image.FromFile(imagePath);
							// Frame is a zero-based page number; DrawAll and SetImage pass the
							// tab's index, so tab n shows image page n.
							i.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page,Frame);
						}
				}
				else
				{
					// Bypass reading image from forms 
					if(_FullImagePath.Equals(_ImageFile))
						imagePath = Path.Combine("Forms",ImageFile);
					else
						imagePath = _FullImagePath;
					
					if(File.Exists(imagePath))
					{
						i = Image.FromFile(imagePath);
						try
						{
							i.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page,Frame);
						}
						catch(Exception)
						{
							return null;
						}
					}
					
				}
			}
			return i;
		}

		
		// dummy function
		private bool ThumbnailAbort()
		{
			return false;
		}
	}
}
