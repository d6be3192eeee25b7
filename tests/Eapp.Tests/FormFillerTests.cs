/*
 * Puts form-filler controls on a real, shown 1000 x 800 window and drives them with keyboard
 * messages, clicks and value calls, then checks their text, values, images and TIFF bytes. Add
 * sizes a control and gives it a parent, Show creates the handles, and Type and Press deliver keys
 * straight to a control's message handling. Sign answers the modal dialogs of a signature button
 * by using a timer. FilledForm builds a blank two-page Letter TIFF with a tab control over it, and
 * the drawing, printing and TIFF tests count its dark pixels with DarkPixels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using Pririvia.FormFillerControls;
using Pririvia.Utilities;
using Xunit;

namespace Eapp.Tests
{
	/// <summary>
	/// The form-filler controls of part 006 in a shown window: typing rules, group values,
	/// signatures, and the page images and TIFF of a filled form.
	/// </summary>
	public class FormFillerTests : IDisposable
	{
		private readonly Form _Form = new Form();
		/// <summary>
		/// The GUID suffix gives each test instance a folder of its own, which Dispose deletes.
		/// </summary>
		private readonly string _Dir = Path.Combine(Path.GetTempPath(), "eapp-ff-" + Guid.NewGuid().ToString("N"));

		public FormFillerTests()
		{
			Directory.CreateDirectory(_Dir);
			_Form.Size = new Size(1000, 800);
		}

		public void Dispose()
		{
			_Form.Dispose();
			Directory.Delete(_Dir, true);
		}

		private T Add<T>(Control parent, T c, int left, int top, int width, int height) where T : Control
		{
			c.SetBounds(left, top, width, height);
			parent.Controls.Add(c);
			return c;
		}

		private void Show()
		{
			_Form.Show();
			// Pending messages are pumped so that handles, layout and focus are in place before
			// the test acts.
			Application.DoEvents();
		}

		/// <summary>
		/// Types into c as the keyboard would: key down, character, key up for each one (Xvfb has no
		/// window manager to make the form active for SendKeys).
		/// </summary>
		private void Type(Control c, string text)
		{
			c.Focus();
			// The key code comes from the upper-case character, because Keys.A to Keys.Z and
			// Keys.D0 to Keys.D9 share the codes of 'A' to 'Z' and '0' to '9'. For example, 'x'
			// becomes Keys.X while the character message still carries the lower-case 'x'.
			foreach (char ch in text)
				Press(c, ch == ' ' ? Keys.Space : (Keys)char.ToUpper(ch), ch);
		}

		internal static void Press(Control c, Keys key, char ch)
		{
			// 0x100, 0x102 and 0x101 are WM_KEYDOWN, WM_CHAR and WM_KEYUP. Passing them to
			// WindowTarget runs the control's own message handling directly, with no message queue
			// or active window involved.
			Message m = Message.Create(c.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
			c.WindowTarget.OnMessage(ref m);
			m = Message.Create(c.Handle, 0x102, (IntPtr)ch, IntPtr.Zero);
			c.WindowTarget.OnMessage(ref m);
			m = Message.Create(c.Handle, 0x101, (IntPtr)(int)key, IntPtr.Zero);
			c.WindowTarget.OnMessage(ref m);
			// Work the control posted while handling the keys runs here, before the caller checks.
			Application.DoEvents();
		}

		[Fact]
		public void TextBoxTypesUpperCaseAndRefusesWhatPassesItsWidth()
		{
			FormFillerTextBox box = Add(_Form, new FormFillerTextBox(), 10, 10, 60, 20);
			Show();
			// The lower-case keys end up upper case in the box.
			Type(box, "abc");
			Assert.Equal("ABC", box.Text);

			// Sixteen wide characters cannot fit into 60 pixels. The box refuses the overflow, so
			// its text stays shorter than the 19 characters typed in total and measures no wider
			// than the box.
			Type(box, "wwwwwwwwwwwwwwww");
			Assert.StartsWith("ABC", box.Text);
			Assert.True(box.Text.Length < 19);
			Assert.True(TextRenderer.MeasureText(box.Text, box.Font).Width <= box.Width);
		}

		[Fact]
		public void TinFieldLeftEmptyGetsItsValueBackMasked()
		{
			// Given earlier text, this box empties on focus. When it is left without input, it
			// gets that text back behind a '*' PasswordChar.
			FormFillerTextBox tin = Add(_Form, new FormFillerTextBox { Name = "TxtItinNumber" }, 10, 10, 200, 20);
			FormFillerTextBox other = Add(_Form, new FormFillerTextBox(), 10, 40, 200, 20);
			tin.Text = "912345678";
			Show();

			tin.Focus();
			Application.DoEvents();
			Assert.Equal("", tin.Text);
			other.Focus();
			Application.DoEvents();
			Assert.Equal("912345678", tin.Text);
			Assert.Equal('*', tin.PasswordChar);
		}

		[Fact]
		public void ComboBoxClearDropsTheSelection()
		{
			FormFillerComboBox combo = Add(_Form, new FormFillerComboBox(), 10, 10, 200, 20);
			combo.Items.AddRange(new object[] { "SINGLE", "MARRIED" });
			Show();
			combo.SelectedIndex = 1;

			// Clear sets the selection back to -1, and the value read afterwards is empty.
			combo.Clear();
			Assert.Equal(-1, combo.SelectedIndex);
			Assert.Equal("", combo.GetValue());
		}

		[Fact]
		public void MaskedBoxLaysTypedDigitsIntoItsMask()
		{
			FormFillerMaskedTextBox phone = Add(_Form, new FormFillerMaskedTextBox { Mask = "(###) ###-####" }, 10, 10, 200, 20);
			Show();
			// The x is dropped, and the ten digits fill the mask's # places in order.
			Type(phone, "555x1234567");
			Assert.Equal("(555) 123-4567", phone.GetValue());
		}

		/// <summary>
		/// The bound auto-complete test below shows that FullName is the text offered for a bound
		/// object.
		/// </summary>
		private class EappPerson
		{
			public string FullName { get; set; }
		}

		[Fact]
		public void TextBoxOffersEarlierEntriesAndBoundPeopleAsAutoComplete()
		{
			// One list is shared by two boxes, so what one box records the other offers.
			ArrayList history = new ArrayList();
			FormFillerTextBox first = Add(_Form, new FormFillerTextBox(), 10, 10, 200, 20);
			FormFillerTextBox second = Add(_Form, new FormFillerTextBox(), 10, 40, 200, 20);
			FormFillerTextBox bound = Add(_Form, new FormFillerTextBox(), 10, 70, 200, 20);
			first.AutoCompleteList = history;
			second.AutoCompleteList = history;
			bound.BoundPropertyName = "Text";
			// A bound box offers entries taken from the objects in its BoundAutoCompleteList.
			bound.BoundAutoCompleteList.Add(new EappPerson { FullName = "JOHN SMITH" });
			Show();

			Type(first, "main st");
			// Leaving the first box records its upper-cased text in the shared history, and the
			// second box offers that text when it gets focus.
			second.Focus();
			Application.DoEvents();
			Assert.Contains("MAIN ST", history.Cast<string>());
			Assert.Contains("MAIN ST", second.AutoCompleteCustomSource.Cast<string>());

			bound.Focus();
			Application.DoEvents();
			Assert.Contains("JOHN SMITH", bound.AutoCompleteCustomSource.Cast<string>());
		}

		[Fact]
		public void PanelKeepsOneYesNoBoxCheckedAndReportsItsGroupValue()
		{
			FormFillerPanel panel = Add(_Form, new FormFillerPanel(), 10, 10, 200, 40);
			FormFillerCheckBox yes = Add(panel, new FormFillerCheckBox { GroupValue = "Y" }, 0, 0, 20, 20);
			FormFillerCheckBox no = Add(panel, new FormFillerCheckBox { GroupValue = "N" }, 40, 0, 20, 20);
			Show();

			// Checking No after Yes unchecks Yes, and the panel reports the GroupValue of the box
			// that is checked.
			yes.Checked = true;
			no.Checked = true;
			Assert.False(yes.Checked);
			Assert.Equal("N", panel.GetValue());

			// SetValue checks the box whose GroupValue matches and unchecks the other.
			panel.SetValue("Y");
			Assert.True(yes.Checked);
			Assert.False(no.Checked);
		}

		private FormFillerConcantenationPanel Concatenation(FillDirections direction, params int[] lengths)
		{
			// The boxes are 100 pixels wide and 110 apart, and each takes at most its FilterLength
			// characters. TabIndex gives their order, which is how Boxes reads them back.
			FormFillerConcantenationPanel panel = Add(_Form, new FormFillerConcantenationPanel(), 10, 10, 400, 30);
			for (int i = 0; i < lengths.Length; i++)
			{
				FormFillerConcantenationTextBox box = Add(panel, new FormFillerConcantenationTextBox(), i * 110, 0, 100, 20);
				box.FilterLength = lengths[i];
				box.TabIndex = i;
			}
			panel.FillDirection = direction;
			Show();
			return panel;
		}

		private string[] Boxes(Control panel)
		{
			// Returns the texts of the direct children, sorted by TabIndex and not by their order
			// in Controls.
			return panel.Controls.Cast<Control>().OrderBy(c => c.TabIndex).Select(c => c.Text).ToArray();
		}

		/// <summary>
		/// Left to right fills the boxes from the front in tab order: ABC, DEF, G. Right to left
		/// fills the first box from the end: EFG, then BCD, leaving A.
		/// </summary>
		[Theory]
		[InlineData(FillDirections.LeftToRight, "ABC|DEF|G")]
		[InlineData(FillDirections.RightToLeft, "EFG|BCD|A")]
		public void ConcatenationSpreadsAndReadsBack(FillDirections direction, string boxes)
		{
			FormFillerConcantenationPanel panel = Concatenation(direction, 3, 3, 3);
			panel.SetValue("ABCDEFG");
			Assert.Equal(boxes.Split('|'), Boxes(panel));
			Assert.Equal("ABCDEFG", panel.GetValue());

			// The group calls spread the text and read it back the same way that SetValue and
			// GetValue do.
			panel.SetGroupValue("ABCDEFG");
			Assert.Equal(boxes.Split('|'), Boxes(panel));
			Assert.Equal("ABCDEFG", panel.GetGroupValue());
		}

		[Fact]
		public void ConcatenationRightToLeftFreeBoxTakesWhatIsLeft()
		{
			FormFillerConcantenationPanel panel = Concatenation(FillDirections.RightToLeft, 3, 0);
			// Right to left, the box of length 3 takes the last three characters, CDE, and the box
			// of length 0 takes what is left, AB.
			panel.SetValue("ABCDE");
			Assert.Equal(new[] { "CDE", "AB" }, Boxes(panel));
		}

		[Fact]
		public void SplitTextRoundTripsThroughItsSplitCharacters()
		{
			FormFillerSplitTextPanel panel = Add(_Form, new FormFillerSplitTextPanel(), 10, 10, 300, 30);
			for (int i = 0; i < 3; i++)
				Add(panel, new FormFillerTextBox(), i * 60, 0, 50, 20).TabIndex = i;
			panel.SplitCharacters = "-/";
			Show();

			// The split characters separate the parts in turn: 12, '-', 34, '/', 5. GetValue puts
			// them back between the boxes.
			panel.SetValue("12-34/5");
			Assert.Equal(new[] { "12", "34", "5" }, Boxes(panel));
			Assert.Equal("12-34/5", panel.GetValue());
		}

		[Fact]
		public void SplitTextBreakOnEnterMovesToTheNextLine()
		{
			FormFillerSplitTextPanel panel = Add(_Form, new FormFillerSplitTextPanel(), 10, 10, 300, 30);
			FormFillerTextBox first = Add(panel, new FormFillerTextBox(), 0, 0, 100, 20);
			FormFillerTextBox second = Add(panel, new FormFillerTextBox(), 110, 0, 100, 20);
			first.TabIndex = 0;
			second.TabIndex = 1;
			// With BreakOnEnter set, Enter in a box moves focus to the next box.
			panel.BreakOnEnter = true;
			Show();

			Type(first, "one");
			Press(first, Keys.Return, '\r');
			Assert.True(second.Focused);
			Type(second, "two");
			Assert.Equal("ONE", first.Text);
			Assert.Equal("TWO", second.Text);
			// GetValue joins the lines and ends each one, the last included, with
			// Environment.NewLine.
			Assert.Equal("ONE" + Environment.NewLine + "TWO" + Environment.NewLine, panel.GetValue());
		}

		/// <summary>
		/// Clicks the sign button and answers the dialogs it opens: Yes to "re-sign?", and the name
		/// typed into the capture dialog.
		/// </summary>
		private void Sign(FormFillerSignature sig, string name)
		{
			// A WinForms timer ticks on the UI thread. The dialogs opened by the click are modal
			// and pump messages, so the ticks run while PerformClick is still waiting.
			Timer t = new Timer { Interval = 100 };
			t.Tick += (s, e) =>
			{
				// The dialog to answer is the last visible open form other than the test window.
				Form active = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != _Form && f.Visible);
				FormFillerSignatureCapture capture = active as FormFillerSignatureCapture;
				if (capture != null)
				{
					capture.Controls["txtSignature"].Text = name;
					((Button)capture.Controls["btnSign"]).PerformClick();
				}
				else if (active != null)
				{
					// Any other dialog is the re-sign question, so its Yes button is clicked.
					active.Controls.OfType<Button>().First(b => b.Text.Contains("Yes")).PerformClick();
				}
			};
			t.Start();
			sig.btnSign.PerformClick();
			// PerformClick returns only after the dialogs have closed, so the timer can be stopped
			// here.
			t.Stop();
		}

		[Fact]
		public void SignatureIsTitleCasedValidAndReSigned()
		{
			FormFillerSignature sig = Add(_Form, new FormFillerSignature(), 10, 10, 300, 50);
			sig.Enabled = true;
			Show();
			// An unsigned control is not valid.
			Assert.False(sig.IsValid());

			Sign(sig, "JOHN SMITH");
			// The text typed into the capture dialog comes back title-cased.
			Assert.Equal("John Smith", sig.SignatureText);
			Assert.True(sig.IsValid());
			Assert.NotNull(sig.pctSignature.Image);

			// Signing a control that is already signed goes through the Yes prompt before the
			// capture dialog.
			Sign(sig, "jane doe");
			Assert.Equal("Jane Doe", sig.SignatureText);

			// Signed where the day comes first, the date box still gets the day of the signature.
			FormFillerSignatureWithDate dated = Add(_Form, new FormFillerSignatureWithDate { DateBoxNameDay = "day" }, 10, 70, 300, 50);
			FormFillerTextBox day = Add(_Form, new FormFillerTextBox { Name = "day" }, 320, 70, 40, 20);
			dated.Enabled = true;
			CultureInfo culture = CultureInfo.CurrentCulture;
			// en-GB writes dates with the day first. The culture is restored in finally so that
			// later tests do not run under it.
			CultureInfo.CurrentCulture = new CultureInfo("en-GB");
			try { Sign(dated, "jane doe"); }
			finally { CultureInfo.CurrentCulture = culture; }
			// The box named by DateBoxNameDay gets the day of the month of the signature.
			Assert.Equal(DateTime.Now.Day.ToString(), day.Text);
		}

		/// <summary>
		/// A tab control over a two-page blank form image, Letter paper at 200 dpi, with a text box
		/// on each page.
		/// </summary>
		private FormFillerTabControl FilledForm()
		{
			string image = Path.Combine(_Dir, "form.tif");
			SortedList blank = new SortedList();
			for (int i = 1; i <= 2; i++)
			{
				// At 200 dpi, 1700 x 2200 pixels is 8.5 x 11 inches, one Letter page.
				Bitmap page = new Bitmap(1700, 2200);
				page.SetResolution(200, 200);
				using (Graphics g = Graphics.FromImage(page))
					g.Clear(Color.White);
				blank.Add(i, page);
			}
			// BuildTiff writes both pages into one multi-page TIFF at 200 dpi.
			using (FileStream fs = new FileStream(image, FileMode.Create))
				new ImageUtilities().BuildTiff(fs, blank, 200);

			FormFillerTabControl tabs = Add(_Form, new FormFillerTabControl(), 0, 0, 900, 700);
			tabs.PaperSize = System.Drawing.Printing.PaperKind.Letter;
			// The tab control draws its pages over this TIFF, one page per tab.
			tabs.ImageFile = image;
			for (int i = 0; i < 2; i++)
			{
				TabPage tp = new TabPage("Page " + (i + 1));
				tabs.BaseTabControl.TabPages.Add(tp);
				// Each page gets the same text so every drawn page can be checked the same way.
				Add(tp, new FormFillerTextBox(), 100, 100, 300, 30).Text = "JOHN SMITH";
			}
			Show();
			return tabs;
		}

		internal static int DarkPixels(Bitmap b, Rectangle r)
		{
			// Counts the pixels darker than half brightness in the rectangle, leaving out the
			// right and bottom edges. It is internal so that other test classes can share it.
			int n = 0;
			for (int y = r.Top; y < r.Bottom; y++)
				for (int x = r.Left; x < r.Right; x++)
					if (b.GetPixel(x, y).GetBrightness() < 0.5f) n++;
			return n;
		}

		[Fact]
		public void DrawAllPutsFieldValuesOntoEachPage()
		{
			FormFillerTabControl tabs = FilledForm();
			SortedList pages = tabs.DrawAll();
			// DrawAll returns one bitmap per tab page.
			Assert.Equal(2, pages.Count);
			foreach (Bitmap page in pages.Values)
			{
				// The box at (100,100) in paper units is at (200,200) on a 200 dpi page.
				Assert.True(DarkPixels(page, new Rectangle(200, 190, 600, 70)) > 100);
				// The area below the box, from y 400, stays blank.
				Assert.Equal(0, DarkPixels(page, new Rectangle(200, 400, 600, 70)));
			}
			// This releases the page bitmaps that DrawAll created.
			tabs.DisposeBitmaps(pages);
		}

		/// <summary>
		/// Prints to preview on the stand-in printer (stubs/printer, started here): the page
		/// margins come through gdi32's GetDeviceCaps, answered by stubs/gdi32.
		/// </summary>
		[Fact]
		public void PrintDocumentPrintsEveryPageWithItsFields()
		{
			// The script lies four folders above the test binaries and is run with bash. The test
			// waits for it to finish before printing.
			string start = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "printer", "start.sh");
			using (System.Diagnostics.Process p = System.Diagnostics.Process.Start("bash", "\"" + start + "\""))
				p.WaitForExit();
			FormFillerTabControl tabs = FilledForm();
			FormFillerPrintDocument doc = new FormFillerPrintDocument(tabs.DrawAll(), System.Drawing.Printing.PaperKind.Letter);
			// The preview controller keeps each printed page as an image instead of sending it to
			// a device.
			System.Drawing.Printing.PreviewPrintController preview = new System.Drawing.Printing.PreviewPrintController();
			doc.PrintController = preview;
			doc.Print();

			System.Drawing.Printing.PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
			Assert.Equal(2, pages.Length);
			Bitmap printed = new Bitmap(pages[0].Image);
			// The field at (100,100) of 850 x 1100 paper units, on the printed page.
			int x = printed.Width * 100 / 850, y = printed.Height * 100 / 1100;
			// The field is 300 x 30 paper units. The rectangle scales 300 and 35 units to the
			// printed page and starts 5 pixels higher; on an 850-pixel-wide page, x would be 100.
			// More than 20 dark pixels shows the text was printed.
			Assert.True(DarkPixels(printed, new Rectangle(x, y - 5, printed.Width * 300 / 850, printed.Height * 35 / 1100)) > 20);
		}

		[Fact]
		public void GetTiffGivesOnePagePerTabAndCarriesBoundSignatures()
		{
			FormFillerTabControl tabs = FilledForm();
			// GetTiff draws every tab into a TIFF, and the empty check below shows it leaves no
			// temptiff_*.tif files behind.
			byte[] tiff = tabs.GetTiff();
			using (Image img = Image.FromStream(new MemoryStream(tiff)))
				Assert.Equal(2, img.GetFrameCount(FrameDimension.Page));
			Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "temptiff_*.tif"));

			SignatureStore store = new SignatureStore();
			store.SignatureInformationCollection.Add(new SignatureInformation { ControlName = "sigInsured", Data = "John Smith" });
			// BindSignaturesToTiff rewrites the bytes through ref and returns true when it
			// succeeds.
			Assert.True(ImageUtilities.BindSignaturesToTiff(ref tiff, store));
			using (Tiff t = Tiff.ClientOpen("signed", "r", new MemoryStream(tiff), new TiffStream()))
			{
				// The page count is unchanged, and the first directory's image description now
				// holds the signature's control name.
				Assert.Equal(2, t.NumberOfDirectories());
				Assert.Contains("sigInsured", t.GetField(TiffTag.IMAGEDESCRIPTION)[0].ToString());
			}

			// Three bytes are not a TIFF, so binding fails and returns false.
			byte[] notTiff = { 1, 2, 3 };
			Assert.False(ImageUtilities.BindSignaturesToTiff(ref notTiff, store));
		}
	}
}
