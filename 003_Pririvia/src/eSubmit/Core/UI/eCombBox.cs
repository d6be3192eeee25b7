using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
	/// <summary>
	/// Splits a short code into Length single-character boxes. The boxes are created in code, and
	/// focus moves between them from the key and text handlers.
	/// </summary>
	public class eCombBox : eControl
	{
		private string _OldText = "";
		private int _Length = 1;
		private string[] _MatchValues = new string[0];
		private bool _NegateMatch = false;
		private object _Value;
		private eDataContext _MatchValuesContext = new eDataContext();
		private KeyEventArgs _LastKeyEventArg = null;
		private bool _IsWorking = false;

		private List<TextBox> _Boxes = new List<TextBox>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox txtBox;

		#region constructors/destructors
		public eCombBox()
		{
			InitializeComponent();
			Length = _Length;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region properties

		private int _BoxSize = 20;


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue(typeof(eDataContext))]
		/// <summary>
		/// This is the context of the value of MatchValues when MatchValues is bound to the store.
		/// </summary>
		public eDataContext MatchValuesContext
		{
			get { return _MatchValuesContext; }
			set { _MatchValuesContext = value; }
		}

		[DefaultValue(false)]
		/// <summary>
		/// Determines if this control can be edited or not.
		/// </summary>
		public bool ReadOnly
		{
			get { return txtBox.ReadOnly; }
			set
			{
				txtBox.ReadOnly = value;
				foreach (TextBox box in _Boxes)
				{
					box.ReadOnly = value;
				}
				if (txtBox.ReadOnly)
				{
					txtBox.Cursor = System.Windows.Forms.Cursors.Arrow;
				}
				else
				{
					txtBox.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		[DefaultValue(false)]
		/// <summary>
		/// When true, negates the result of the MatchValues property at the binding level (not at the UI level).
		/// The UI will allow value changes if the value is in the MatchValues property. With this property
		/// set to true, those values will be displayed (in the UI) as blank until the user changes the value.
		/// For example: The value "Y" is in the MatchValues property, when NegateMatch is true and the value is "Y"
		/// it will be blank in the UI until the user inputs a value. And if the set value is "B", then that value will
		/// be display because it is not in the MatchValues property.  However when saving to the database, if the user
		/// does not change the value, the value will save as the same value it was when loaded into the UI,
		/// in this case "Y" or "B".
		/// </summary>
		public bool NegateMatch
		{
			get { return _NegateMatch; }
			set
			{
				_NegateMatch = value;
			}
		}

		[DefaultValue(new string[] { })]
		/// <summary>
		/// This property represents a list of values that are check against when the data is set to the control.
		/// If the data comes from new to the control, it checks against thism if not correct value is repleace
		/// whith a blank.
		/// </summary>
		public string[] MatchValues
		{
			get { return _MatchValues; }
			set
			{
				_MatchValues = value;
			}
		}

		[DefaultValue(1)]
		public int Length
		{
			get { return _Length; }
			set
			{
				_Length = value;
				// Setting Length removes every child control and box and rebuilds the boxes empty,
				// so any text already shown is discarded.
				this.Controls.Clear();
				_Boxes.Clear();
				for (int ctl = 0; ctl < _Length; ctl++)
				{
					AddBox();
				}
			}
		}

		[DefaultValue("")]
		public override object BoundValue
		{
			get
			{
				return GetText();
			}
			set
			{
				// A change event is raised only when the text differs from the value captured when
				// a box was entered. If a handler cancels it, the boxes are reset to that captured
				// text.
				if (_OldText != (string)value)
				{
					DataChangingEventArgs ea = new DataChangingEventArgs(DataContext, _OldText, value);
					OnBoundValueChanging(ea);

					if (ea.Cancel)
					{
						SetText(_OldText);
					}
				}
			}
		}
		protected void AddBox()
		{
			TextBox box = new TextBox();
			box.Size = new Size(_BoxSize, 20);
			box.BorderStyle = BorderStyle.None;
			// A box holds one character, so each keystroke fills it and TextChanged moves focus
			// on.
			box.MaxLength = 1;
			box.ReadOnly = txtBox.ReadOnly;
			box.TextAlign = HorizontalAlignment.Center;
			box.TextChanged += new EventHandler(TxtBoxTextChanged);
			box.Enter += new EventHandler(TxtBoxEnter);
			box.KeyDown += new KeyEventHandler(HandleTxtBox_KeyDown);
			box.KeyPress += new KeyPressEventHandler(HandleTxtBox_KeyPress);
			box.Click += new EventHandler(HandleTxtBox_Click);
			box.KeyUp += new KeyEventHandler(HandleTxtBox_KeyUp);
			// The boxes are kept out of the tab order. Focus moves through GetNextControl in the
			// handlers instead.
			box.TabStop = false;
			box.BackColor = Color.PowderBlue;
			this.Controls.Add(box);
			_Boxes.Add(box);
			SetBoxPositions();
		}

		protected void HandleTxtBox_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.TextBox box = sender as System.Windows.Forms.TextBox;
			box.SelectAll();

		}

		[DefaultValue(20)]
		public int BoxSize
		{
			get { return _BoxSize; }
			set
			{
				_BoxSize = value;
				SetBoxPositions();
			}
		}

		protected void SetBoxPositions()
		{
			// Leftover width is spread evenly between the boxes. Math.Max keeps the divisor at 1
			// when Length is 1. For example, Width 51, BoxSize 20 and Length 2 give (51 - 40) / 1
			// = 11, so the boxes sit at Left 0 and 31. A width smaller than the boxes' total gives
			// negative spacing, and the boxes overlap.
			int Spacing = (int)Math.Round((double)(Width - (_BoxSize * _Length)) / (Math.Max(_Length - 1,1)));
			int Left = 0;
			foreach (TextBox box in _Boxes)
			{
				box.Width = _BoxSize;
				box.Left = Left;
				Left += _BoxSize + Spacing;
			}
		}

		#endregion

		#region methods


		/// <summary>
		/// Incoming data is routed by its context. A null context means a node tree, in which this
		/// control's own path is looked up. An equal context sets the value directly. The
		/// MatchValues context replaces the allowed values. A parent context passes a subtree.
		/// </summary>
		public override void SetData(eDataContext context, object newValue)
		{
			if (context == null)
			{
                eDataNode node = newValue as eDataNode;
                if (node != null)
                {
                    eDataNode dataNode = node.Get(DataContext);
                    if (dataNode != null)
                    {
                        SetBoundValue(dataNode.Data);
                        // Locked data disables the control. Enabled is changed only when a node is
                        // found.
                        this.Enabled = !dataNode.IsLocked;
                    }
                    else
                    {
                        SetBoundValue(null);
                    }
                }
			}
			else if (DataContext.Equals(context))
			{
				SetBoundValue(newValue);
			}
			else if (MatchValuesContext.Equals(context))
			{
				string[] matchValues = newValue as string[];
				if (matchValues != null)
				{
					SetMatchValues(matchValues);
				}
			}
			else if (context.IsParentOf(DataContext))
			{
				eDataNode valueToSet = newValue as eDataNode;
				if (valueToSet != null)
				{
					// This strips the parent path from this control's path. For example, parent
					// "A.B" and DataContext "A.B.C.D" give ".C.D", which ParseKeys trims to "C.D".
					eDataContext relativeContext = context.Key - DataContext;

					eDataNode tempNewValue = valueToSet.Get(relativeContext);

					if (tempNewValue != null)
					{
						SetBoundValue(tempNewValue.Data);
						this.Enabled = !tempNewValue.IsLocked;
					}
					else
					{
						SetBoundValue(null);
					}
				}
				else
				{
					// Values under a parent context that are not nodes are applied as this
					// control's value.
					SetBoundValue(newValue);
				}
			}
		}

		#endregion

		#region event handlers

		protected void HandleTxtBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
			{
				// Right moves to the next control and Left to the previous one. GetNextControl is
				// asked of the parent so that focus can leave past the first or last box.
				bool forward = e.KeyCode == Keys.Right;
				e.Handled = true;

				TextBox box = sender as TextBox;
	
				Control NextControl = this.Parent.GetNextControl(box, forward);

				if (NextControl != null)
				{
					NextControl.Focus();
				}
			}

		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Forwards focus to the first box, which assumes Length has produced at least one box.
			_Boxes[0].Focus();
		}

		protected void HandleTxtBox_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPress carries no key code, so the last KeyDown is kept for the Backspace check.
			_LastKeyEventArg = e;
		}

		protected void HandleTxtBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (_LastKeyEventArg.KeyCode == Keys.Back)
			{
				e.Handled = true;

				TextBox box = sender as TextBox;

				if (_LastKeyEventArg.KeyCode == Keys.Back)
				{
					// _IsWorking stops TxtBoxTextChanged from moving focus a second time while the
					// box is cleared.
					_IsWorking = true;
					box.Text = "";
					_IsWorking = false;
				}
				Control NextControl = this.Parent.GetNextControl(box, false);
				if (NextControl != null)
				{
					NextControl.Focus();
				}
			}
			base.OnKeyPress(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			SetBoxPositions();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			SetBackColor(BackgroundColor);
		}

		/// <summary>
		/// Sets the MatchValues of the current control.
		/// </summary>
		public virtual void SetMatchValues(string[] newValue)
		{
			MatchValues = newValue;
		}

		/// <summary>
		/// Sets the BoundValue of the current control.
		/// </summary>
		/// <param name="newValue"></param>
		public override void SetBoundValue(object newValue)
		{
			// Values that are not strings become null here and are displayed blank.
			string value = newValue as string;
			// With MatchValues set, only a listed value is displayed and anything else shows
			// blank. With NegateMatch and a non-empty value, this flips. For example, with
			// MatchValues {"Y"}, "Y" shows normally and is blank when negated, while "B" is blank
			// normally and shows when negated.
			if (_MatchValues.Length > 0)
			{
				bool match = false;
				string matchValue = "";
				foreach (string mv in _MatchValues)
				{
					if (value == mv)
					{
						match = true;
						matchValue = mv;
					}
				}

				if (_NegateMatch && !String.IsNullOrEmpty(value))
				{
					match = !match;
					if (match)
					{
						matchValue = value;
					}
					else
					{
						matchValue = "";
					}
				}

				value = matchValue;
			}

			if (value == null)
			{
				value = "";
			}

			SetText(value);
			// The text shown, padded or filtered, becomes the change baseline on entering a box,
			// so leaving without an edit raises no change.
			_Value = GetText();
		}
		private void SetText(string newText)
		{
			_IsWorking = true;

			// The text is padded with spaces to the box count, and characters past the last box
			// are dropped. With 3 boxes, "AB" gives "A","B"," " and "ABCD" gives "A","B","C".
			// _IsWorking suppresses the focus moves.
			string data = newText.PadRight(_Boxes.Count);
			for (int ctl = 0; ctl < data.Length; ctl++)
			{
				if (ctl < _Boxes.Count)
				{
					_Boxes[ctl].Text = data.Substring(ctl, 1);
				}
			}
			_IsWorking = false;
		}

		/// <summary>
		/// Boxes are joined as they are, so padding spaces come back in the text.
		/// </summary>
		private string GetText()
		{
			string text = "";

			foreach (TextBox box in _Boxes)
			{
				text += box.Text;
			}
			return text;
		}


		private void TxtBoxEnter(object sender, EventArgs e)
		{
			// Entering a box records the baseline for the change check in BoundValue and clears
			// the error state.
			if (!txtBox.ReadOnly || (!_NegateMatch && _MatchValues.Length > 0))
			{
				_OldText = _Value as string;
				HasError = false;
				SetBackColor(Color.FromArgb(255, 255, 153));
				((TextBox)sender).SelectAll();
			}
			OnEnter(new EventArgs());
		}
		protected override void OnLeave(EventArgs e)
		{
			// Leaving pushes the joined text through BoundValue, which raises the change event
			// only if it differs from the baseline.
			BoundValue = GetText();
			SetBackColor(BackgroundColor);
			base.OnLeave(e);
		}

		protected void SetBackColor(Color backColor)
		{
			// A disabled control takes DisabledColor, and an error takes the red shade. Either
			// overrides backColor.
			if (Enabled)
			{
				if (HasError)
				{
					foreach (TextBox box in _Boxes)
					{
						box.BackColor = Color.FromArgb(255, 153, 153);
					}
				}
				else
				{
					foreach (TextBox box in _Boxes)
					{
						box.BackColor = backColor;
					}
				}
			}
			else
			{
				foreach (TextBox box in _Boxes)
				{
					box.BackColor = DisabledColor;
				}
			}
		}

		public override void SetErrorCondition()
		{
			base.SetErrorCondition();
			SetBackColor(Color.FromArgb(255, 153, 153));
		}

		public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{
			//draw text
			if (DrawText && !String.IsNullOrEmpty(GetText()) && IsUsedInInherited)
			{
				StringFormat nFormat = new StringFormat();
				nFormat.LineAlignment = StringAlignment.Near;
				nFormat.FormatFlags = StringFormatFlags.FitBlackBox;
				nFormat.Alignment = StringAlignment.Center;

				Font nFont = new Font(txtBox.Font.FontFamily, txtBox.Font.Size * XScale, FontStyle.Italic);
				// Bounds are scaled and rounded to Int16, and values beyond its range throw.
				RectangleF recF = new RectangleF(Convert.ToInt16((Bounds.Left + LeftOffSet) * XScale), Convert.ToInt16((this.Bounds.Top + TopOffSet) * YScale),
					 Convert.ToInt16(this.Bounds.Width * XScale), Convert.ToInt16(this.Bounds.Height * YScale));

				g.DrawString(GetText(), nFont, Brushes.Black, recF, nFormat);

				nFont.Dispose();
			}
		}

		private void TxtBoxTextChanged(object sender, EventArgs e)
		{
			if (!_IsWorking)
			{
				TextBox box = sender as TextBox;

				// A filled box moves focus forward and a cleared box moves it back. This happens
				// only for user edits, because programmatic updates set _IsWorking.
				bool forward = !String.IsNullOrEmpty(box.Text);
				Control NextControl = this.Parent.GetNextControl(box, forward);
				if (NextControl != null)
				{
					NextControl.Focus();
				}
			}
		}

        #endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.txtBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtBox
			// 
			this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtBox.Location = new System.Drawing.Point(0, 0);
			this.txtBox.MaxLength = 1;
			this.txtBox.Name = "txtBox";
			this.txtBox.Size = new System.Drawing.Size(20, 13);
			this.txtBox.TabIndex = 0;
			// 
			// eCombBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.txtBox);
			this.DataContext.Keys = new string[0];
			this.Name = "eCombBox";
			this.Size = new System.Drawing.Size(51, 20);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
