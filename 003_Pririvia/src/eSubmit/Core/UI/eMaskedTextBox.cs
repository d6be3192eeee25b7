/*
 * A masked-entry field that wraps a MaskedTextBox inside an eControl, passes mask, alignment and
 * format settings on to it, and keeps typed text within either a character count or the box's
 * visible area. Typing runs KeyDown, which records the caret and key, then KeyPress, which may
 * reject the character, then TextChanged, which may move focus onward. Entering the box saves a
 * snapshot of the text. Leaving it runs Validating, which pushes the text through BoundValue, and
 * BoundValue raises a changing event measured against that snapshot. DrawControl separately paints
 * the text onto a given Graphics at scaled offsets.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
	public class eMaskedTextBox : eControl
	{
		#region Member Data

		private IContainer components;
		private Label _InitialTextBox;
		/// <summary>
		/// Set on each KeyDown and read by KeyPress so that editing and navigation keys and
		/// Ctrl+C/X/V skip the length checks; it is null until the first key goes down.
		/// </summary>
		protected KeyEventArgs _LastKeyEventArg;
		/// <summary>
		/// Caret position at the last KeyDown; a rejected keypress puts the caret back here.
		/// </summary>
		private int _LastPosition;
		private bool _LimitToWidth;
		
		private string _Mask = "";
		/// <summary>
		/// Text as it stood when the box was entered; BoundValue compares against it, and a
		/// cancelled change or failed width check goes back to it.
		/// </summary>
		private string _OldText = "";
		private string _HelpText = "";
		/// <summary>
		/// -1 means no limit. KeyPress enforces the value only when it is above 0, while auto-tab
		/// acts whenever it is 0 or more, so 0 auto-tabs on every text change.
		/// </summary>
		private int _MaxTextLength = -1;
		private bool _AutoTabToNextField;
		private MaskFormat _TextMaskFormat = MaskFormat.IncludeLiterals;
		private MaskedTextBox txtBox;

		#endregion

		#region Public Properties

		[DefaultValue(false)]
		public bool AutoTabToNextField
		{
			get { return this._AutoTabToNextField; }
			set { this._AutoTabToNextField = value; }
		}

		[DefaultValue(false)]
		public bool LimitToWidth
		{
			get { return _LimitToWidth; }
			set { _LimitToWidth = value; }
		}

		[DefaultValue("")]
		public MaskFormat TextMaskFormat
		{
			get { return _TextMaskFormat; }
			set
			{
				this._TextMaskFormat = value;
				// Passed to the inner box so that txtBox.Text, which BoundValue returns, includes
				// or leaves out mask literals as chosen.
				this.txtBox.TextMaskFormat = value;
			}
		}

		[DefaultValue(-1)]
		public int MaxTextLength
		{
			get { return _MaxTextLength; }
			set { _MaxTextLength = value; }
		}

		[DefaultValue("")]
		public string HelpText
		{
			get { return _HelpText; }
			set { _HelpText = value; }
		}

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return this.txtBox.TextAlign; }
			set { this.txtBox.TextAlign = value; }
		}

		[DefaultValue("")]
		public String Mask
		{
			get { return this._Mask; }
			set
			{
				this._Mask = value;
				this.txtBox.Mask = value;
			}
		}

		public override object BoundValue
		{
			get { return this.txtBox.Text; }
			// The setter never writes the value into the box. It only announces a change, and only
			// when the value differs from the entry snapshot and the data context has keys; if a
			// handler cancels, the box reverts to the snapshot.
			set
			{
				if (_OldText != (String)value && this.DataContext.Keys.Length > 0)
				{
					DataChangingEventArgs arg = new DataChangingEventArgs(this.DataContext, _OldText, value);
					OnBoundValueChanging(arg);
					if (arg.Cancel)
						this.txtBox.Text = _OldText;
				}
			}
		}
		#endregion

		#region Startup/Shutdown

		public eMaskedTextBox()
		{
			this.InitializeComponent();
			// A gray placeholder label laid over the inner box with the same bounds; clicking it
			// takes it out of the box's controls and focuses the box.
			this._InitialTextBox = new Label();
			this._InitialTextBox.Text = _HelpText;
			this._InitialTextBox.Location = txtBox.Location;
			this._InitialTextBox.Size = txtBox.Size;
			this._InitialTextBox.Click += new EventHandler(this._InitialTextBox_Click);
			this._InitialTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
			this._InitialTextBox.ForeColor = Color.Gray;
		}

		#endregion

		#region OnResize, OnEnabledChanged, SetBoundValue

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Height is pinned to 13 after every resize, which matches the inner box's designed
			// height.
			this.Height = 13;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (this.Enabled)
			{
				// On re-enable, the placeholder comes back only when the box is empty and the
				// label has text.
				if (String.IsNullOrEmpty(this.txtBox.Text) && !String.IsNullOrEmpty(this._InitialTextBox.Text))
					this._InitialTextBox.Visible = true;

				this.txtBox.BackColor = BackgroundColor;
			}
			else
			{
				this._InitialTextBox.Visible = false;
				this.txtBox.BackColor = DisabledColor;
			}
		}

		public override void SetBoundValue(Object newValue)
		{
			// Non-string values, null among them, become empty text.
			String newString = newValue as String;
			if (newString == null)
				newString = "";
			this.txtBox.Text = newString;
		}

		#endregion

		#region TextBox Enter, Leave, and SetBackColor

		private void TxtBoxEnter(object sender, EventArgs e)
		{
			// Snapshot taken on entry, then any error flag is cleared so that SetBackColor applies
			// the pale-yellow focus color instead of red.
			this._OldText = txtBox.Text;
			this.HasError = false;
			SetBackColor(Color.FromArgb(255, 255, 153));
			this.txtBox.SelectAll();
			OnEnter(new System.EventArgs());
		}

		private void TxtBoxLeave(object sender, EventArgs e)
		{
			SetBackColor(BackgroundColor);
		}

		/// <summary>
		/// While enabled, the error red takes priority over the requested color; when disabled,
		/// DisabledColor is always used.
		/// </summary>
		protected void SetBackColor(Color backColor)
		{
			if (this.Enabled)
			{
				if (this.HasError)
					this.txtBox.BackColor = Color.FromArgb(255, 153, 153);
				else
					this.txtBox.BackColor = backColor;
			}
			else
				this.txtBox.BackColor = DisabledColor;
		}

		#endregion

		#region SetErrorCondition

		public override void SetErrorCondition()
		{
			base.SetErrorCondition();
			this.txtBox.BackColor = Color.FromArgb(255, 153, 153);
		}

		#endregion

		#region Paint

		private void _InitialTextBox_Click(Object sender, EventArgs e)
		{
			this.txtBox.Controls.Remove(this._InitialTextBox);
			this.txtBox.Focus();
		}

		public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{
			// Paints only when DrawText and IsUsedInInherited are both true and there is text to
			// show.
			if (DrawText && !String.IsNullOrEmpty(txtBox.Text) && IsUsedInInherited)
			{
				StringFormat strFormat = new StringFormat();
				strFormat.LineAlignment = StringAlignment.Near;
				strFormat.FormatFlags = StringFormatFlags.FitBlackBox;

				switch (this.txtBox.TextAlign)
				{
					case HorizontalAlignment.Center:
						strFormat.Alignment = StringAlignment.Center;
						break;
					case HorizontalAlignment.Left:
						strFormat.Alignment = StringAlignment.Near;
						break;
					case HorizontalAlignment.Right:
						strFormat.Alignment = StringAlignment.Far;
						break;
					default:
						strFormat.Alignment = StringAlignment.Near;
						break;
				}

				// Font size is scaled by XScale alone; for example, 8.25pt at XScale 2 becomes
				// 16.5pt italic whatever YScale is.
				Font font = new Font(this.txtBox.Font.FontFamily, this.txtBox.Font.Size * XScale, FontStyle.Italic);
				// Bounds are shifted by the offsets and then scaled, so Left 10, LeftOffSet 5 and
				// XScale 2 give x = 30; Convert.ToInt16 rounds and throws OverflowException beyond
				// ±32767.
				RectangleF rect = new RectangleF(Convert.ToInt16((this.Bounds.Left + LeftOffSet) * XScale),
					Convert.ToInt16((this.Bounds.Top + TopOffSet) * YScale),
					Convert.ToInt16(this.Bounds.Width * XScale),
					Convert.ToInt16(this.Bounds.Height * YScale));

				g.DrawString(this.txtBox.Text, font, Brushes.Black, rect, strFormat);
				font.Dispose();
			}
		}

		private void txtBox_Validating(object sender, CancelEventArgs e)
		{
			String newString = this.txtBox.Text;

			// When the text is too wide, a warning is shown, the focus change is cancelled and the
			// snapshot is passed on instead; because the snapshot equals _OldText, BoundValue then
			// raises no event.
			if (LimitToWidth)
			{
				if (IsTextTooLong(newString))
				{
					MessageBox.Show("Text is too long for this field.  All text must be visible", "Warning");
					e.Cancel = true;
					newString = _OldText;
				}
			}
			this.BoundValue = newString;
		}

		/// <summary>
		/// A single line is compared by measured width against the box width. Multiline text is run
		/// through a word-wrap simulation, counting lines until they exceed what the client height
		/// can hold.
		/// </summary>
		private bool IsTextTooLong(String textString)
		{
			Size textMeasure;
			bool isTooLong = false;

			if (!txtBox.Multiline)
			{
				textMeasure = TextRenderer.MeasureText(textString, txtBox.Font);

				if (textMeasure.Width > txtBox.Width)
					isTooLong = true;
			}
			else
			{
				String tempString = textString;
				String buildString = "";
				int lineCount = 1;
				// CR and LF are replaced so that a single line's height is measured; if the width
				// or height comes out zero, the text counts as fitting.
				textMeasure = TextRenderer.MeasureText(tempString.Replace('\r', '\0').Replace('\n', '\0'), txtBox.Font);

				if (textMeasure.Width != 0 && textMeasure.Height != 0)
				{
					// Integer division already floors; for example, a client height of 40 and a
					// line height of 13 allow 3 lines.
					int allowableLines = (int)Math.Floor((Double)(txtBox.ClientSize.Height / textMeasure.Height));

					for (int i = 0; i < tempString.Length; i++)
					{
						switch (tempString[i])
						{
							// LF only resets the current line while CR also counts a new one, so a
							// CRLF pair counts as one break.
							case '\n':
							{
								buildString = "";
								continue;
							}
							case '\r':
							{
								buildString = "";
								lineCount++;
								continue;
							}
							default:
							{
								buildString += tempString[i];
								textMeasure = TextRenderer.MeasureText(buildString, txtBox.Font);

								// On overflow, the word after the last space carries over to the
								// new line, or just this character when there is no space.
								if (textMeasure.Width > txtBox.Width)
								{
									int lastSpace = -1;
									lastSpace = buildString.LastIndexOf(" ");

									if (lastSpace == -1)
										buildString = tempString[i].ToString();
									else
									{
										if (buildString.Length > lastSpace + 1)
											buildString = buildString.Substring(lastSpace + 1);
										else
											buildString = "";
									}
									lineCount++;
								}
								continue;
							}
						}
					}
					if (lineCount > allowableLines)
						isTooLong = true;
				}
			}
			return isTooLong;
		}

		#endregion

		#region TxtBox Key Press Handlers

		protected void HandleTxtBox_KeyDown(object sender, KeyEventArgs e)
		{
			_LastPosition = txtBox.SelectionStart;
			_LastKeyEventArg = e;
		}

		/// <summary>
		/// The candidate is the current text with the character appended at the end, not at the
		/// caret. A rejection returns the caret to the recorded position, or to the end of the text
		/// if no KeyDown was seen.
		/// </summary>
		protected void HandleTxtBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (LimitToWidth)
			{
				if (_LastKeyEventArg == null)
				{
					if (IsTextTooLong(txtBox.Text + e.KeyChar.ToString()))
					{
						txtBox.SelectionStart = txtBox.Text.Length;
						e.Handled = true;
					}
				}
				else
				{
					if (_LastKeyEventArg.KeyCode != Keys.Back &&
						_LastKeyEventArg.KeyCode != Keys.Delete &&
						_LastKeyEventArg.KeyCode != Keys.Down &&
						_LastKeyEventArg.KeyCode != Keys.Up &&
						_LastKeyEventArg.KeyCode != Keys.Left &&
						_LastKeyEventArg.KeyCode != Keys.Right &&
						!(_LastKeyEventArg.KeyCode == Keys.C && _LastKeyEventArg.Control) &&
						!(_LastKeyEventArg.KeyCode == Keys.X && _LastKeyEventArg.Control) &&
						!(_LastKeyEventArg.KeyCode == Keys.V && _LastKeyEventArg.Control))
					{
						if (IsTextTooLong(txtBox.Text + e.KeyChar.ToString()))
						{
							txtBox.SelectionStart = _LastPosition;
							e.Handled = true;
						}
					}
				}
			}
			else
			{
				// Without a width limit, the character count applies instead; with MaxTextLength 5
				// and five characters present, a sixth is rejected.
				if (_LastKeyEventArg == null || (_LastKeyEventArg.KeyCode != Keys.Back &&
					_LastKeyEventArg.KeyCode != Keys.Delete &&
					_LastKeyEventArg.KeyCode != Keys.Down &&
					_LastKeyEventArg.KeyCode != Keys.Up &&
					_LastKeyEventArg.KeyCode != Keys.Left &&
					_LastKeyEventArg.KeyCode != Keys.Right &&
					!(_LastKeyEventArg.KeyCode == Keys.C && _LastKeyEventArg.Control) &&
					!(_LastKeyEventArg.KeyCode == Keys.X && _LastKeyEventArg.Control) &&
					!(_LastKeyEventArg.KeyCode == Keys.V && _LastKeyEventArg.Control)))
				{
					String newString = txtBox.Text + e.KeyChar.ToString();
					if (newString.Length > _MaxTextLength && _MaxTextLength > 0)
					{
						txtBox.SelectionStart = _LastPosition;
						e.Handled = true;
					}
				}
			}
			// Raised after Handled is settled, so this control's KeyPress listeners see whether
			// the character was rejected.
			base.OnKeyPress(e);
		}

		#endregion

		private void TxtBoxTextChanged(object sender, EventArgs e)
		{
			// Once the length reaches the limit, focus moves forward to the next control in the
			// parent's tab order.
			if (_MaxTextLength >= 0 && _AutoTabToNextField)
			{
				if (txtBox.Text.Length >= _MaxTextLength)
				{
					Control ctrl = Parent.GetNextControl(this, true);
					if (ctrl != null)
						ctrl.Focus();
				}
			}
		}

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
			this.txtBox = new System.Windows.Forms.MaskedTextBox();
			this.SuspendLayout();
			// 
			// txtBox
			// 
			this.txtBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.txtBox.BackColor = System.Drawing.Color.PowderBlue;
			this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtBox.Location = new System.Drawing.Point(0, 0);
			this.txtBox.Margin = new System.Windows.Forms.Padding(0);
			this.txtBox.Name = "txtBox";
			this.txtBox.Size = new System.Drawing.Size(200, 13);
			this.txtBox.TabIndex = 0;
			this.txtBox.Validating += new System.ComponentModel.CancelEventHandler(this.txtBox_Validating);
			this.txtBox.Enter += new System.EventHandler(this.TxtBoxEnter);
			this.txtBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleTxtBox_KeyDown);
			this.txtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleTxtBox_KeyPress);
			this.txtBox.TextChanged += new System.EventHandler(this.TxtBoxTextChanged);
			this.txtBox.Leave += new System.EventHandler(this.TxtBoxLeave);
			// 
			// eMaskedTextBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtBox);
			this.DataContext.Keys = new string[0];
			this.Name = "eTextBox";
			this.Size = new System.Drawing.Size(200, 13);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
