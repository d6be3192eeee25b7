/*
 * Implements a check box paired with a text box, where checking means a value is present and the
 * text box holds it. In list mode the value comes from a hidden combo box filled from MatchValues,
 * and in NegateMatch mode the user types any value not in that list. SetBoundValue maps an
 * incoming value onto the check state and text, while leaving the text box raises the changing
 * notification and, unless it is cancelled, CheckedChanged. Mouse clicks and key presses in the
 * text box send the user to the combo in list mode, and closing the combo returns focus to the
 * text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// Check box with a value picked from a list or entered as free text.
    /// </summary>
    public class eOtherBox : eControl, ILogicalControl
    {
        #region Publics [CheckedChanged][MatchValues][NegateMatch][BoundValue][BackColor][Checked]

        public event EventHandler CheckedChanged;

        /// <summary>
        /// The setter replaces the combo's items with the new list, and a null array throws from
        /// Items.AddRange.
        /// </summary>
        private string[] _MatchValues = new string[0];

        /// <summary>
        /// Only allowed values.
        /// </summary>
        [DefaultValue(new string[0] {})]
        public string[] MatchValues
        {
            get { return _MatchValues; }
            set
            {
                _MatchValues = value;
                cboBox.Items.Clear();
                cboBox.Items.AddRange(value);
            }
        }

        /// <summary>
        /// When true, a non-empty value counts as checked only if it is not one of MatchValues, and
        /// the combo is not opened.
        /// </summary>
        private bool _NegateMatch = false;
        /// <summary>
        /// Any match besides _MatchValues will work.
        /// </summary>
        [DefaultValue(false)]
        public bool NegateMatch
        {
            get
            {
                return _NegateMatch;
            }
            set
            {
                _NegateMatch = value;
            }
        }

        /// <summary>
        /// Set only through SetBoundValue; the setter below only raises the changing notification,
        /// and only when DataContext has keys.
        /// </summary>
        private object _Value;
        [DefaultValue(null)]
        public override object BoundValue
        {
            get
            {
                return _Value;
            }
            set
            {
                object oldValue = _Value;
                object newValue = value;
                if (this.DataContext.Keys.Length > 0)
                {
                    DataChangingEventArgs e = new DataChangingEventArgs(base.DataContext, oldValue, newValue);
                    OnBoundValueChanging(e);
                }
            }
        }
        /// <summary>
        /// The DefaultValue matches the Transparent colour set in InitializeComponent, so the
        /// designer does not persist it.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Read-only view of the inner check box; the check state changes through SetBoundValue or
        /// user interaction.
        /// </summary>
        [DefaultValue(false)]
        public bool Checked
        {
            get
            {
                return chkBox.Checked;
            }
        }
        #endregion

        #region [Component Designer generated code]

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cboBox;
        private System.Windows.Forms.TextBox txtBox;
        private eCheckBox chkBox;
        #endregion

        /// <summary>
        /// The combo's width is set to 0 so only its drop-down list is seen, 150 pixels wide. The
        /// text box stays hidden until a value is checked.
        /// </summary>
        public eOtherBox()
        {
            InitializeComponent();
            this.cboBox.Width = 0;
            this.cboBox.DropDownWidth = 150;
            this.txtBox.Visible = false;
        }

        #region OnXXXXX, raise events

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (this.CheckedChanged != null)
            {
                this.CheckedChanged(this, e);
            }
        }
        #endregion

        #region Set model values

        /// <summary>
        /// Sets the check state from whether the value's string matches one of MatchValues,
        /// comparing as text. With MatchValues {"A","B"}, "A" gives checked with text "A". With
        /// NegateMatch, "C" gives checked with text "C" and "A" gives unchecked with empty text.
        /// Null clears everything and unchecks.
        /// </summary>
        public override void SetBoundValue(object newValue)
        {
            if (newValue != null)
            {
                _Value = newValue;
                // for text. comparing hash code does not work.
                bool found = false;
                string textValue = "";
                // There is no early break, so with duplicate entries the last match sets the text,
                // which equals the value anyway.
                foreach (string matchValue in this._MatchValues)
                {
                    if (_Value.ToString() == matchValue)
                    {
                        found = true;
                        textValue = matchValue;
                    }
                }
                if (this._NegateMatch)
                {
                    // An empty value skips the inversion and keeps the plain match result.
                    if (!string.IsNullOrEmpty(newValue.ToString()))
                    {
                        found = !found;
                        if (found)
                            textValue = newValue.ToString();
                        else
                            textValue = "";
                    }
                }
                this.txtBox.Text = textValue;
                this.chkBox.Checked = found;
                if (found == false)
                {
                    this.txtBox.Visible = false;
                }
                else
                {
                    this.txtBox.Visible = true;
                }
            }
            else
            {
                this.txtBox.Text = "";
                this.txtBox.Visible = false;
                this.chkBox.Checked = false;

                this._Value = null;
            }
        }
        #endregion

        #region Events [txtBox_Enter]

        /// <summary>
        /// Clears the error flag and marks the box yellow for editing, then raises this control's
        /// Enter for outside listeners.
        /// </summary>
        private void TxtBoxEnter(object sender, System.EventArgs e)
        {
            HasError = false;
            this.txtBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 153);
            this.OnEnter(new EventArgs());
        }
        #endregion

        #region Lock [Lock][UnLock]

        /// <summary>
        /// After base locking or unlocking, the inner check box is set to the composite's Enabled
        /// state, so it cannot be toggled while the control is disabled.
        /// </summary>
        public override void Lock(eDataContext context)
        {
            base.Lock(context);
            this.chkBox.Enabled = this.Enabled;
        }
        public override void Unlock(eDataContext context)
        {
            base.Unlock(context);
            this.chkBox.Enabled = this.Enabled;
        }
        /// <summary>
        /// Both inner parts switch between DisabledColor and BackgroundColor together with the
        /// composite's Enabled state.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (this.Enabled == false)
            {
                this.txtBox.BackColor = DisabledColor;
                this.chkBox.BackColor = DisabledColor;
            }
            else
            {
                this.txtBox.BackColor = BackgroundColor;
                this.chkBox.BackColor = BackgroundColor;
            }
        }
        #endregion

        #region Events [txtBox_Leave][chkBox_CheckedChanged][cboBox_SelectedValueChanged][txtBox_MouseDown][txtBox_KeyPress][cboBox_DropDownClosed]

        /// <summary>
        /// Reports txtBox text as the new value against the last value set by SetBoundValue.
        /// CheckedChanged is raised only if no handler cancelled.
        /// </summary>
        private void TxtBoxLeave(object sender, System.EventArgs e)
        {
            DataChangingEventArgs _args;
            _args = new DataChangingEventArgs(DataContext, this._Value, txtBox.Text);

            OnBoundValueChanging(_args);

            if (!_args.Cancel)
            {
                // OnCheckedChanged argument is useless.
                OnCheckedChanged(new EventArgs());
            }
            if (HasError)
                this.txtBox.BackColor = System.Drawing.Color.FromArgb(255, 153, 153);
            else
                this.txtBox.BackColor = System.Drawing.Color.PowderBlue;
        }

        /// <summary>
        /// Handles chkBox's InteractiveChange. Checking shows the text box and starts value entry:
        /// in list mode a single match value is filled in directly, otherwise the drop-down opens
        /// (an empty list opens an empty one). With NegateMatch the user types freely. Unchecking
        /// clears the text.
        /// </summary>
        private void ChkBoxInteractiveChange(object sender, System.EventArgs e)
        {
            if (chkBox.Checked)
            {
                this.txtBox.Visible = true;
                if (_NegateMatch == false)
                {
                    if (_MatchValues.Length == 1)
                    {
                        // there is just one value to match, so set
                        // the checkbox
                        this.cboBox.SelectedIndex = 0;
                        // The combo selection handler also copies the text, and this assignment
                        // keeps txtBox filled even if that handler does not fire.
                        this.txtBox.Text = this.cboBox.Text;

                        // this must inn-front as cboBox's event will
                        // redirect the control.
                        this.txtBox.Focus();
                    }
                    else
                    {
                        this.cboBox.DroppedDown = true;
                        this.cboBox.Focus();
                    }
                }
                else
                {
                    // user will manually enter text.
                    this.txtBox.Focus();
                }
            }
            else
            {
                this.txtBox.Text = "";
                // Focus goes to the text box before it is hidden, so when focus moves off it its
                // Leave handler reports the cleared value.
                this.txtBox.Focus();
                txtBox.Visible = false;
            }
        }

        /// <summary>
        /// Keeps the visible text box in step with the hidden combo's current selection.
        /// </summary>
        private void CboBoxSelectedValueChanged(object sender, System.EventArgs e)
        {
            this.txtBox.Text = this.cboBox.Text;
        }

        /// <summary>
        /// In list mode the text box cannot be edited directly: a click, like a key press below,
        /// opens the list instead.
        /// </summary>
        private void TxtBoxMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_NegateMatch == false)
            {
                this.cboBox.DroppedDown = true;
                this.cboBox.Focus();
            }
        }

        private void TxtBoxKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (_NegateMatch == false)
            {
                // open the combobox
                this.cboBox.DroppedDown = true;
                this.cboBox.Focus();
            }
        }

        /// <summary>
        /// Returns focus to the text box, so leaving it later runs TxtBoxLeave and reports the
        /// chosen value.
        /// </summary>
        private void CboBoxDropDownClosed(object sender, System.EventArgs e)
        {
            this.txtBox.Focus();
        }
        #endregion

        #region DrawControl

        /// <summary>
        /// Draws the check box, then the value in italics at txtBox's position inside this control,
        /// all scaled. It does nothing when DrawText or IsUsedInInherited is unset or the text is
        /// empty.
        /// </summary>
        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            int left = this.Bounds.Left + LeftOffSet;
            int top = this.Bounds.Top + TopOffSet;

            if (this.DrawText == true)
            {
                if (!string.IsNullOrEmpty(txtBox.Text) && IsUsedInInherited)
                {
                    this.chkBox.DrawControl(g, left, top, XScale, YScale);

                    StringFormat f = new StringFormat();
                    f.LineAlignment = StringAlignment.Near;
                    f.FormatFlags = StringFormatFlags.FitBlackBox;
                    switch (this.txtBox.TextAlign)
                    {
                        case System.Windows.Forms.HorizontalAlignment.Center:
                            f.Alignment = StringAlignment.Center;
                            break;
                        case System.Windows.Forms.HorizontalAlignment.Left:
                            f.Alignment = StringAlignment.Near;
                            break;
                        case System.Windows.Forms.HorizontalAlignment.Right:
                            f.Alignment = StringAlignment.Far;
                            break;
                        default:
                            f.Alignment = StringAlignment.Near;
                            break;
                    }
                    Font font = new Font(this.txtBox.Font.FontFamily, this.txtBox.Font.Size * XScale, System.Drawing.FontStyle.Italic);

                    // The rectangle adds txtBox's offset inside the control to the control's
                    // offset position before scaling, and each value passes through
                    // Convert.ToInt16.
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(System.Convert.ToInt16((left + txtBox.Bounds.Left) * XScale), System.Convert.ToInt16((top + txtBox.Bounds.Top) * YScale), Convert.ToInt16(txtBox.Bounds.Width * XScale), Convert.ToInt16(txtBox.Bounds.Height * YScale));
                    g.DrawString(txtBox.Text, font, System.Drawing.Brushes.Black, rect, f);
                    font.Dispose();
                }
            }
        }
        #endregion

        #region Code generated fields

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo sits at (15,-5) under the text box and is not a tab stop, so it is reached
        /// only through the handlers that open it.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkBox = new Pririvia.eSubmit.Core.UI.eCheckBox();
            this.txtBox = new System.Windows.Forms.TextBox();
            this.cboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // chkBox
            // 
            this.chkBox.AutoCheck = true;
            this.chkBox.BoundValue = "";
            this.chkBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chkBox.Label = null;
            this.chkBox.Location = new System.Drawing.Point(0, 1);
            this.chkBox.MatchValue = "";
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new System.Drawing.Size(13, 13);
            this.chkBox.TabIndex = 0;
            this.chkBox.InteractiveChange += new System.EventHandler(this.ChkBoxInteractiveChange);
            // 
            // txtBox
            // 
            this.txtBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBox.Location = new System.Drawing.Point(17, 0);
            this.txtBox.Name = "txtBox";
            this.txtBox.Size = new System.Drawing.Size(102, 14);
            this.txtBox.TabIndex = 1;
            this.txtBox.Enter += new System.EventHandler(this.TxtBoxEnter);
            this.txtBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TxtBoxMouseDown);
            this.txtBox.Leave += new System.EventHandler(this.TxtBoxLeave);
            this.txtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtBoxKeyPress);
            // 
            // cboBox
            // 
            this.cboBox.FormattingEnabled = true;
            this.cboBox.Location = new System.Drawing.Point(15, -5);
            this.cboBox.Name = "cboBox";
            this.cboBox.Size = new System.Drawing.Size(10, 21);
            this.cboBox.TabIndex = 2;
            this.cboBox.TabStop = false;
            this.cboBox.DropDownClosed += new System.EventHandler(this.CboBoxDropDownClosed);
            this.cboBox.SelectedValueChanged += new System.EventHandler(this.CboBoxSelectedValueChanged);
            // 
            // eOtherBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtBox);
            this.Controls.Add(this.chkBox);
            this.Controls.Add(this.cboBox);
            this.Name = "eOtherBox";
            this.Size = new System.Drawing.Size(119, 14);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region ILogicalControl
        /// <summary>
        /// The ILogicalControl members pass straight through to Control.Visible and
        /// Control.Enabled, so OnEnabledChanged colouring applies when logic disables the control.
        /// </summary>
        bool ILogicalControl.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }
        bool ILogicalControl.Enabled
        {
            get
            {
                return this.Enabled;
            }
            set
            {
                this.Enabled = value;
            }
        }
        #endregion
    }
}
