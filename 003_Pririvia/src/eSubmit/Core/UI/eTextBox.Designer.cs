using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    public class eTextBox : eControl
    {
        private IContainer components;
        void InitializeComponent()
        {
            this.txtBox = new System.Windows.Forms.TextBox();
            this.cboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtBox
            // 
            this.txtBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBox.BackColor = System.Drawing.Color.PowderBlue;
            this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBox.Location = new System.Drawing.Point(0, 0);
            this.txtBox.Name = "txtBox";
            this.txtBox.Size = new System.Drawing.Size(200, 13);
            this.txtBox.TabIndex = 0;
            this.txtBox.TextChanged += new EventHandler(this.TxtBoxTextChanged);
            this.txtBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleTxtBox_KeyDown);
            this.txtBox.Leave += new System.EventHandler(this.txtBox_Leave);
            this.txtBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtBox_MouseDown);
            this.txtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandleTxtBox_KeyPress);
            this.txtBox.Enter += new System.EventHandler(this.TxtBoxEnter);
            this.txtBox.Validating += new System.ComponentModel.CancelEventHandler(this.txtBox_Validating);
            this.txtBox.MouseEnter += new System.EventHandler(this.txtBox_MouseEnter);
            // 
            // cboBox
            // 
            this.cboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBox.FormattingEnabled = true;
            this.cboBox.Location = new System.Drawing.Point(-2, -2);
            this.cboBox.Name = "cboBox";
            this.cboBox.Size = new System.Drawing.Size(0, 21);
            this.cboBox.TabIndex = 1;
            this.cboBox.TabStop = false;
            this.cboBox.SelectedValueChanged += new System.EventHandler(this.cboBox_SelectedValueChanged);
            this.cboBox.DropDownClosed += new System.EventHandler(this.cboBox_DropDownClosed);
            // 
            // eTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtBox);
            this.Controls.Add(this.cboBox);
            this.DataContext.Keys = new string[0];
            this.Name = "eTextBox";
            this.Size = new System.Drawing.Size(200, 13);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Control Instanciation
        private TextBox txtBox;
        private Label _HelpTextLabel;
        private ComboBox cboBox;
        private bool _MultiLine;
        protected KeyEventArgs _LastKeyEventArg;
        private int _LastPosition;
        private bool _LimitToWidth;
        private bool _AutoTabToNextField;
        private bool _NegateMatch;
        private object _Value;
        private bool _CanAddValue;
        #endregion

        [DefaultValue(false)]
        public bool CanAddValue
        {
            get { return _CanAddValue; }
            set { this._CanAddValue = value; }
        }

        [DefaultValue(false)]
        public bool Sorted
        {
            get { return cboBox.Sorted; }
            set { cboBox.Sorted = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DefaultValue(typeof(eDataContext))]
        public eDataContext MatchValuesContext
        {
            get { return _MatchValuesContext; }
            set { _MatchValuesContext = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return txtBox.ReadOnly; }
            set
            {
                txtBox.ReadOnly = value;
                if (txtBox.ReadOnly) txtBox.Cursor = System.Windows.Forms.Cursors.Arrow;
                else txtBox.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        [DefaultValue(false)]
        public bool NegateMatch
        {
            get { return _NegateMatch; }
            set { _NegateMatch = value; }
        }

        [DefaultValue(new string[] { })]
        public string[] MatchValues
        {
            get { return _MatchValues; }
            set
            {
                if (value == null)
                {
                    _MatchValues = new string[0];
                }
                else
                {
                    _MatchValues = value;
                }
                cboBox.Items.Clear();
                cboBox.Items.AddRange(_MatchValues);
                UpdateDropDownWidth();
            }
        }

        [DefaultValue(false)]
        public bool AutoTabToNextField
        {
            get { return _AutoTabToNextField; }
            set { _AutoTabToNextField = value; }
        }

        [DefaultValue(false)]
        public bool LimitToWidth
        {
            get { return _LimitToWidth; }
            set { _LimitToWidth = value; }
        }

        [DefaultValue(false)]
        public bool MultiLine
        {
            get { return _MultiLine; }
            set
            {
                _MultiLine = value; txtBox.Multiline = value;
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
            set
            {
                _HelpText = value;
                _HelpTextLabel.Text = value;
                if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(txtBox.Text) && !txtBox.Controls.Contains(_HelpTextLabel))
                    txtBox.Controls.Add(_HelpTextLabel);
            }
        }

        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get { return txtBox.TextAlign; }
            set { txtBox.TextAlign = value; }
        }

        [DefaultValue("")]
        public override object BoundValue
        {
            get { return txtBox.Text; }
            set
            {
                if (_OldText != (string)value)
                {
                    DataChangingEventArgs e = new DataChangingEventArgs(this.DataContext, _OldText, value);
                    this.OnBoundValueChanging(e);
                    if (e.Cancel) txtBox.Text = _OldText;
                    else _OldText = (string)value;

                }
            }
        }
        private string _OldText = "";

        private string _HelpText = "";
        private int _MaxTextLength = -1;

        private string[] _MatchValues = new string[0];
        private eDataContext _MatchValuesContext = new eDataContext();

        public eTextBox()
        {
            InitializeComponent();
            _HelpTextLabel = new Label();
            _HelpTextLabel.Text = _HelpText;
            _HelpTextLabel.Location = txtBox.Location;
            _HelpTextLabel.Size = txtBox.Size;
            _HelpTextLabel.Click += new EventHandler(HelpTextLabelClick);
            _HelpTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
          | System.Windows.Forms.AnchorStyles.Left)
          | System.Windows.Forms.AnchorStyles.Right)));
            _HelpTextLabel.ForeColor = Color.Gray;



        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (_MatchValues.Length > 0 && !_NegateMatch && !this._CanAddValue)
            {
                this.txtBox.Cursor = Cursors.Hand;
                this.txtBox.ReadOnly = true;
            }
            else
            {
                this.txtBox.Cursor = Cursors.Default;
            }
        }

        private void UpdateDropDownWidth()
        {
            Graphics graphics = cboBox.CreateGraphics();
            float maxWidth = 0;

            foreach (object matchValue in cboBox.Items)
            {
                maxWidth = Math.Max(maxWidth, graphics.MeasureString(matchValue.ToString(), cboBox.Font).Width);
            }

            maxWidth += 30;
            int newWidth = (int)decimal.Round((decimal)maxWidth, 0);

            if (newWidth > Screen.GetWorkingArea(this).Width) newWidth = Screen.GetWorkingArea(this).Width;

            //if our control is larger than the text, set the drop down width
            //to the width of the control
            if (newWidth > this.Width) cboBox.DropDownWidth = newWidth;
            else cboBox.DropDownWidth = this.Width;

            graphics.Dispose();
        }

        public override void SetData(eDataContext context, object newValue)
        {
            if (context == null)
            {
                if (newValue is eDataNode)
                {
                    eDataNode node = (eDataNode)newValue;

                    //If we need to update match values,  do so
                    if (this.MatchValuesContext.Keys.Length > 0)
                    {
                        eDataNode matchNode = node.Get(this.MatchValuesContext);
                        if (matchNode != null)
                        {
                            string[] matches = matchNode.Data as string[];
                            this.SetMatchValues(matches);
                        }
                        else
                        {
                            this.SetMatchValues(new string[0]);
                        }
                    }

                    eDataNode rNode = node.Get(this.DataContext);
                    if (rNode != null)
                    {
                        this.SetBoundValue(rNode.Data);
                        this.Enabled = !rNode.IsLocked;
                    }
                    else
                    {
                        this.SetBoundValue(new eDataNode());
                    }
                }
            }
            else if (DataContext.Equals(context))
            {
                SetBoundValue(newValue);
            }
            else if (MatchValuesContext.Equals(context))
            {
                if (newValue is string[])
                {
                    SetMatchValues((string[])newValue);
                }
            }
            else if (context.IsParentOf(DataContext))
            {
                if (newValue is eDataNode)
                {
                    eDataContext relativeContext = context.Key - DataContext;
                    eDataNode value = ((eDataNode)newValue).Get(relativeContext);
                    if (value != null)
                    {
                        SetBoundValue(value.Data);
                        this.Enabled = !value.IsLocked;
                    }
                    else SetBoundValue(null);
                }
                else SetBoundValue(newValue);
            }



        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!_MultiLine) this.Height = 13;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (this.Enabled)
            {
                if (string.IsNullOrEmpty(txtBox.Text) && !string.IsNullOrEmpty(_HelpTextLabel.Text))
                    _HelpTextLabel.Visible = true;
                txtBox.BackColor = BackgroundColor;
            }
            else
            {
                _HelpTextLabel.Visible = false;
                txtBox.BackColor = DisabledColor;
            }
        }


        public virtual void SetMatchValues(string[] newValue)
        {
            this.MatchValues = newValue;
        }

        public override void SetBoundValue(object newValue)
        {
            string newString = newValue as string;

            if (newString != null && _MatchValues.Length > 0)
            {
                _Value = newValue;
                bool foundMatch = false;
                string foundMatchValue = "";

                foreach (string matchValue in _MatchValues)
                {
                    if (newString == matchValue)
                    {
                        foundMatch = true;
                        foundMatchValue = matchValue;
                    }
                }

                //If we are supposed to look for that value NOT being there,
                //then reverse the logic and show the actual value
                if (_NegateMatch && !string.IsNullOrEmpty(newString))
                {
                    foundMatch = !foundMatch;
                    if (foundMatch) foundMatchValue = newString;
                    else foundMatchValue = "";
                }

                newString = foundMatchValue;
            }

            if (newString == null) newString = "";
            this.txtBox.Text = newString;
        }

        private void TxtBoxEnter(object sender, EventArgs e)
        {
            if (!this.txtBox.ReadOnly || (!_NegateMatch && _MatchValues.Length > 0))
            {
                _OldText = this.txtBox.Text;
                base.HasError = false;
                this.SetBackColor(Color.FromArgb(255, 255, 153));
                ((TextBox)sender).SelectAll();
            }
            OnEnter(new EventArgs());
        }

        protected void SetBackColor(Color backColor)
        {
            if (this.Enabled)
            {
                if (HasError)
                {
                    this.txtBox.BackColor = Color.FromArgb(255, 153, 153);
                }
                else
                {
                    this.txtBox.BackColor = backColor;
                }
            }
            else
            {
                this.txtBox.BackColor = this.DisabledColor;
            }

        }

        public override void SetErrorCondition()
        {
            base.SetErrorCondition();
            this.txtBox.BackColor = Color.FromArgb(255, 153, 153);
        }

        private void HelpTextLabelClick(object sender, EventArgs e)
        {
            txtBox.Controls.Remove(_HelpTextLabel);
            txtBox.Focus();
        }


        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            if (this.DrawText && !string.IsNullOrEmpty(txtBox.Text) && this.IsUsedInInherited)
            {
                System.Drawing.StringFormat Format = new StringFormat();

                Format.LineAlignment = StringAlignment.Near;
                Format.FormatFlags = System.Drawing.StringFormatFlags.FitBlackBox;

                switch (this.txtBox.TextAlign)
                {
                    case HorizontalAlignment.Center:
                        Format.Alignment = StringAlignment.Center;
                        break;
                    case HorizontalAlignment.Left:
                        Format.Alignment = StringAlignment.Near;
                        break;
                    case HorizontalAlignment.Right:
                        Format.Alignment = StringAlignment.Far;
                        break;
                    default:
                        Format.Alignment = StringAlignment.Near;
                        break;
                }


                System.Drawing.Font Usedfont = new Font(txtBox.Font.FontFamily, txtBox.Font.Size * XScale, System.Drawing.FontStyle.Italic);
                System.Drawing.RectangleF DrawingBounds = new RectangleF(System.Convert.ToInt16((this.Bounds.Left + LeftOffSet) * XScale), System.Convert.ToInt16((this.Bounds.Top + TopOffSet) * YScale), System.Convert.ToInt16(this.Bounds.Width * XScale), System.Convert.ToInt16(this.Bounds.Height * YScale));

                g.DrawString(this.txtBox.Text, Usedfont, System.Drawing.Brushes.Black, DrawingBounds, Format);
                Usedfont.Dispose();
            }
        }

        #region Area for checking if width is exceeded

        private void txtBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string newText = this.txtBox.Text;

            if (this.LimitToWidth && this.IsTextTooLong(newText))
            {
                MessageBox.Show("Text is too long for this field.  All text must be visible", "Warning");
                e.Cancel = true;
                newText = this._OldText;
            }

            this.BoundValue = newText;
            this.SetBackColor(this.BackgroundColor);
        }

        private bool IsTextTooLong(string textString)
        {
            Size TextMeasurment;
            bool bTooLong = false;

            if (!txtBox.Multiline)
            {
                TextMeasurment = TextRenderer.MeasureText(textString, this.txtBox.Font);
                if (TextMeasurment.Width > this.txtBox.Width) bTooLong = true;
            }
            else
            {
                string CurrentLine = textString;
                string NextLine = "";
                TextMeasurment = TextRenderer.MeasureText(CurrentLine.Replace('\r', '\0').Replace('\n', '\0'), this.txtBox.Font);

                if (TextMeasurment.Width != 0 && TextMeasurment.Height != 0)
                {
                    int MaxLines = (int)Math.Floor((double)(txtBox.ClientSize.Height / TextMeasurment.Height));
                    int LinesUsed = 1;
                    for (int i = 0; i < CurrentLine.Length; i++)
                    {
                        switch (CurrentLine[i])
                        {
                            case '\n':
                                {
                                    NextLine = "";
                                    break;
                                }
                            case '\r':
                                {
                                    NextLine = "";
                                    LinesUsed++;
                                    break;
                                }
                            default:
                                {
                                    NextLine = NextLine + CurrentLine[i].ToString();
                                    TextMeasurment = TextRenderer.MeasureText(NextLine, this.txtBox.Font);
                                    if (TextMeasurment.Width > this.txtBox.Width)
                                    {
                                        int LastSpace = -1;
                                        LastSpace = NextLine.LastIndexOf(" ");
                                        if (LastSpace == -1)
                                        {
                                            // no spaces
                                            NextLine = CurrentLine[i].ToString();
                                        }
                                        else
                                        {
                                            // ends with a space
                                            if (NextLine.Length > (LastSpace + 1))
                                            {
                                                NextLine = NextLine.Substring(LastSpace + 1);
                                            }
                                            else
                                            {
                                                NextLine = "";
                                            }
                                        }
                                        LinesUsed++;
                                    }
                                    break;
                                }
                        }
                    }
                    if (LinesUsed > MaxLines)
                    {
                        bTooLong = true;
                    }
                }
            }

            return bTooLong;
        }
        #endregion


        /// <summary>
        /// Remembers the caret position and the last key pressed in the text box
        /// </summary>
        /// <param name="sender">Sending Object</param>
        /// <param name="e">Key Event Arguments</param>
        protected void HandleTxtBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            _LastPosition = txtBox.SelectionStart;
            _LastKeyEventArg = e;
        }

        /// <summary>
        /// If there are match values, then we will not allow the user to directly enter text
        /// See if the text is valid.
        /// If the _LastKeyEventArg is null, then I know the numbers are being sent from the barcode scanner
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Key Press Arguments</param>
        protected void HandleTxtBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this._MatchValues.Length > 0 && !_NegateMatch && !this._CanAddValue)
            {
                cboBox.DroppedDown = true;
                cboBox.Focus();
            }
            else if (this.LimitToWidth)
            {
                if (this._LastKeyEventArg == null)
                {
                    if (IsTextTooLong(this.Text + e.KeyChar.ToString()))
                    {
                        this.txtBox.SelectionStart = this.txtBox.Text.Length;
                        e.Handled = true;
                    }
                }
                else if (this._LastKeyEventArg.KeyCode != Keys.Back && this._LastKeyEventArg.KeyCode != Keys.Delete &&
                    this._LastKeyEventArg.KeyCode != Keys.Down && this._LastKeyEventArg.KeyCode != Keys.Up &&
                    this._LastKeyEventArg.KeyCode != Keys.Left && this._LastKeyEventArg.KeyCode != Keys.Right &&
                    !(this._LastKeyEventArg.KeyCode == Keys.C && this._LastKeyEventArg.Control) &&
                    !(this._LastKeyEventArg.KeyCode == Keys.X && this._LastKeyEventArg.Control) &&
                    !(this._LastKeyEventArg.KeyCode == Keys.V && this._LastKeyEventArg.Control))
                {
                    if (IsTextTooLong(this.txtBox.Text + e.KeyChar.ToString()))
                    {
                        this.txtBox.SelectionStart = _LastPosition;
                        e.Handled = true;
                    }

                }
            }
            else if (_LastKeyEventArg != null &&
                _LastKeyEventArg.KeyCode != Keys.Back &&
                _LastKeyEventArg.KeyCode != Keys.Delete &&
                _LastKeyEventArg.KeyCode != Keys.Down &&
                _LastKeyEventArg.KeyCode != Keys.Up &&
                _LastKeyEventArg.KeyCode != Keys.Left &&
                _LastKeyEventArg.KeyCode != Keys.Right &&
                !(_LastKeyEventArg.KeyCode == Keys.C && _LastKeyEventArg.Control) &&
                !(_LastKeyEventArg.KeyCode == Keys.X && _LastKeyEventArg.Control) &&
                !(_LastKeyEventArg.KeyCode == Keys.V && _LastKeyEventArg.Control) &&
                (txtBox.Text + e.KeyChar.ToString()).Length > this._MaxTextLength && this._MaxTextLength > 0)
            {
                txtBox.SelectionStart = txtBox.Text.Length;
                e.Handled = true;
            }

            base.OnKeyPress(e);
        }

        private void TxtBoxTextChanged(object sender, EventArgs e)
        {
            if (txtBox.Text.Length > 0) txtBox.Controls.Remove(_HelpTextLabel);
            if (_MaxTextLength >= 0 && _AutoTabToNextField && this.txtBox.Text.Length >= this._MaxTextLength)
            {
                Control nextControl = this.Parent.GetNextControl(this, true);
                if (nextControl != null) nextControl.Focus();
            }
        }

        private void cboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            this.txtBox.Text = this.cboBox.Text;
        }

        private void txtBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (_MatchValues.Length > 0 && !_NegateMatch)
            {
                cboBox.DroppedDown = true;
                cboBox.Focus();
            }
        }

        private void cboBox_DropDownClosed(object sender, EventArgs e)
        {
            txtBox.Focus();
        }

        private void txtBox_MouseEnter(object sender, EventArgs e)
        {
            if (this._MatchValues.Length > 0 && !_NegateMatch)
            {
                txtBox.Cursor = Cursors.Hand;
            }
            else
            {
                txtBox.Cursor = Cursors.Default;
            }
        }

        private void txtBox_Leave(object sender, EventArgs e)
        {
            BoundValue = txtBox.Text;
        }
    }
}
