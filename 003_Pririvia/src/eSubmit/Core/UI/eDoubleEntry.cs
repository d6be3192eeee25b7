/*
 * Implements a composite text box that makes the user type a value twice before it is reported to
 * the data layer. Entering the first box saves the old text and width, and leaving it with new
 * text masks that box and starts a background thread. That thread grows the control so a panel
 * with a prompt and the second box shows. Leaving the second box compares both entries: on a
 * mismatch it restores the old text, and on a match it raises the bound-value changing
 * notification, which can be cancelled. Either way a second thread shrinks the control back to the
 * first box alone.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// Text box that asks for the value to be entered twice.
    /// </summary>
    public class eDoubleEntry : eControl
    {
        #region [Declarations]

        System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.TextBox txtSecondEntry;
        private System.Windows.Forms.TextBox txtFirstEntry;

        #endregion

        /// <summary>
        /// The designer size (211x56) includes the hidden panel with the prompt and second box;
        /// setting the height to 13 afterwards leaves only the first entry showing until an
        /// expansion runs.
        /// </summary>
        public eDoubleEntry()
        {
            InitializeComponent();
            this.Height = 13;
        }

        #region Publics [BoundValue]

        public override object BoundValue
        {
            get
            {
                return txtSecondEntry.Text;
            }
            set
            {
                // The cast throws InvalidCastException for a non-string value. The setter only
                // raises the changing notification, and the text boxes are filled by
                // SetBoundValue.
                if (_OldText != (string)value)
                {
                    // InitializeComponent sets DataContext.Keys to an empty array, so nothing is
                    // raised until keys are assigned.
                    if (this.DataContext.Keys.Length > 0)
                    {
                        DataChangingEventArgs _args = new DataChangingEventArgs(base.DataContext, _OldText, value);
                        OnBoundValueChanging(_args);
                    }
                }
            }
        }
        #endregion

        #region Set model values

        /// <summary>
        /// Both boxes get the same text, a null or non-string becomes "", so leaving the first box
        /// unedited finds them equal and neither expands nor reports a change.
        /// </summary>
        public override void SetBoundValue(object newValue)
        {
            string text = newValue as string;
            if (text == null)
                text = "";
            this.txtSecondEntry.Text = text;
            this.txtFirstEntry.Text = text;
        }
        #endregion

        #region Events [txtSecondEntry_Enter][txtFirstEntry_Enter]
       
        /// <summary>
        /// Yellow marks the box being edited, PowderBlue the normal state and (255,153,153) an
        /// error.
        /// </summary>
        private void TxtSecondEntryEnter(object sender, System.EventArgs e)
        {
            this.txtSecondEntry.BackColor = System.Drawing.Color.FromArgb(255, 255, 153);
            this.txtSecondEntry.SelectAll();
        }

        private void TxtFirstEntryEnter(object sender, System.EventArgs e)
        {
            // These are the baseline for a later cancel, mismatch or collapse: _OldText is what
            // gets restored and _OldWidth is the width CollapseControl returns to.
            _OldWidth = this.Width;
            _OldText = Convert.ToString(this.txtFirstEntry.Text);
            HasError = false;
            this.txtFirstEntry.BackColor = System.Drawing.Color.FromArgb(255, 255, 153);
            this.txtFirstEntry.SelectAll();
            // Raises the composite control's own Enter, so listeners on this control see focus
            // arriving through the inner box.
            this.OnEnter(new EventArgs());
        }

        public override void SetErrorCondition()
        {
            base.SetErrorCondition();
            this.txtFirstEntry.BackColor = System.Drawing.Color.FromArgb(255, 153, 153);
        }
        #endregion

        #region DrawControl

        /// <summary>
        /// Paints the confirmed (second) entry in italics onto a scaled surface. It only does so
        /// when DrawText and IsUsedInInherited are set and the first entry has text.
        /// </summary>
        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            if (this.DrawText == true)
            {
                if (!string.IsNullOrEmpty(txtFirstEntry.Text) && IsUsedInInherited)
                {
                    StringFormat f = new StringFormat();
                    f.LineAlignment = StringAlignment.Near;
                    f.FormatFlags = StringFormatFlags.FitBlackBox;
                    switch (this.txtFirstEntry.TextAlign)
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
                    System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Brushes.Black);
                    pen.Width = 1;
                    // Font size scales with XScale only, so a 8.25pt font at XScale 2 is drawn at
                    // 16.5pt.
                    Font font = new Font(this.txtFirstEntry.Font.FontFamily, this.txtFirstEntry.Font.Size * XScale, System.Drawing.FontStyle.Italic);

                    // The top is shifted up 3 units before scaling. Each coordinate goes through
                    // Convert.ToInt16, which rounds and throws OverflowException beyond 32767.
                    System.Drawing.RectangleF rect = new System.Drawing.RectangleF(System.Convert.ToInt16((this.Bounds.Left + LeftOffSet) * XScale), System.Convert.ToInt16((this.Bounds.Top + TopOffSet - 3) * YScale), Convert.ToInt16(this.Bounds.Width * XScale), Convert.ToInt16(this.Bounds.Height * YScale));
                    g.DrawString(txtSecondEntry.Text, font, System.Drawing.Brushes.Black, rect, f);
                    font.Dispose();
                }
            }
        }
        #endregion

        #region Vars [_OldText][_Step][_OldWidth]

        private string _OldText = "";
        /// <summary>
        /// Pixels added or removed per animation frame; frames are 20 ms apart.
        /// </summary>
        private int _Step = 5;
        private int _OldWidth;
        #endregion

        #region ControlsSize [SetSize][ExpandControl][CollapseControl]

        private delegate void SetSizeDelegate(int width, int height);
        private void SetSize(int width, int height)
        {
            this.Size = new System.Drawing.Size(width, height);

            this.Refresh();
        }
        /// <summary>
        /// SetSize runs on the UI thread through Invoke, because the resize loops run on background
        /// threads. Returns false when the control is disposed or its handle is unusable, which
        /// ends the animation loop early.
        /// </summary>
        private bool InvokeSetSize(int width, int height)
        {
            try
            {
                this.Invoke(new SetSizeDelegate(SetSize), new object[2] { width, height });
                return true;
            }
            catch (ObjectDisposedException) { return false; }
            catch (InvalidOperationException) { return false; }
        }
        /// <summary>
        /// Runs on a background thread, growing the height in steps from the current height to 52
        /// and widening toward the prompt label's width. Starting at 13 with _Step 5, the heights
        /// are 13, 18, …, 48, and the final call sets exactly 52.
        /// </summary>
        private void ExpandControl()
        {
            int height = this.Height;
            int width = this.Width;

            for (int y = this.Height; y <= 52; y += _Step)
            {
                height = y;
                width = this.Width;
                if (width < lblInfo.Width)
                {
                    // This simplifies to lblInfo.Width - (52 - y); with a 138-wide label the width
                    // goes 99 at y=13, 104 at y=18, up to 134 at y=48.
                    width = this.Width + (lblInfo.Width - this.Width) - (52 - y);
                }
                if (!InvokeSetSize(width, height)) return;
                System.Threading.Thread.Sleep(20);
            }
            height = 52;
            // The final width is at least the label width, so the prompt is not clipped.
            width = Math.Max(lblInfo.Width, this.Width);
            InvokeSetSize(width, height);
        }

        /// <summary>
        /// Shrinks in steps back to the first box's height, never going narrower than _OldWidth.
        /// From 52 with step 5 and a 13-high box, the heights are 52, 47, …, 17, and the final call
        /// sets 13 and _OldWidth exactly.
        /// </summary>
        private void CollapseControl()
        {
            int height = this.Height;
            int width = this.Width;
            for (int y = this.Height; y >= txtFirstEntry.Height; y -= _Step)
            {
                height = y;
                width = Math.Max(this._OldWidth, width - _Step);
                if (!InvokeSetSize(width, height)) return;
                System.Threading.Thread.Sleep(20);
            }
            height = txtFirstEntry.Height;
            width = _OldWidth;
            InvokeSetSize(width, height);
        }
        #endregion

        #region Events [txtFirstEntry_Leave][txtSecondEntry_Leave]

        /// <summary>
        /// A non-empty value that differs from the second box starts confirmation: it masks the
        /// first box, makes the second tabbable, clears it and focuses it, and starts the
        /// expansion. An empty value is reported at once without confirmation.
        /// </summary>
        private void TxtFirstEntryLeave(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFirstEntry.Text))
            {
                if (txtSecondEntry.Text != txtFirstEntry.Text)
                {
                    // expand control
                    System.Threading.Thread _expand = new System.Threading.Thread(new System.Threading.ThreadStart(this.ExpandControl));
                    _expand.IsBackground = true;
                    this.txtFirstEntry.PasswordChar = '*';
                    this.txtSecondEntry.TabStop = true;
                    this.txtSecondEntry.Text = "";
                    this.txtSecondEntry.Focus();
                    // The thread is started after focus moves, so the resize loop does not run
                    // against the old focus state.
                    _expand.Start();
                }
            }
            if (string.IsNullOrEmpty(txtFirstEntry.Text))
            {
                // empty value, we must sync secondentry to firstentry
                DataChangingEventArgs _args = new DataChangingEventArgs(base.DataContext, _OldText, txtFirstEntry.Text);
                OnBoundValueChanging(_args);
                // A cancelled change puts the text saved on Enter back into both boxes.
                if (_args.Cancel)
                {
                    txtSecondEntry.Text = _OldText;
                    this.txtFirstEntry.Text = _OldText;
                }
            }
            if (HasError)
                this.txtFirstEntry.BackColor = System.Drawing.Color.FromArgb(255, 153, 153);
            else
                this.txtFirstEntry.BackColor = System.Drawing.Color.PowderBlue;
        }

        // compare the text entered, if matched, send it to the parent.
        private void TxtSecondEntryLeave(object sender, System.EventArgs e)
        {
            // Leaving the second box always ends confirmation: the control collapses, masking is
            // removed and the second box leaves the tab order again, whether or not the values
            // matched.
            if (this.txtSecondEntry.Text != txtFirstEntry.Text)
            {
                System.Windows.Forms.MessageBox.Show("Values do not match.  Please reenter.");
                // On a mismatch nothing is reported, and both boxes go back to the value saved
                // when the first box was entered.
                this.txtSecondEntry.Text = _OldText;
                this.txtFirstEntry.Text = _OldText;
            }
            else
            {
                // Only a matching pair reaches the data layer, with the text saved on Enter as the
                // old value.
                DataChangingEventArgs _args = new DataChangingEventArgs(base.DataContext, _OldText, txtSecondEntry.Text);
                OnBoundValueChanging(_args);
                if (_args.Cancel)
                {
                    txtSecondEntry.Text = _OldText;
                    this.txtFirstEntry.Text = _OldText;
                }
                if (HasError)
                    this.txtSecondEntry.BackColor = System.Drawing.Color.FromArgb(255, 153, 153);
                else
                    this.txtSecondEntry.BackColor = System.Drawing.Color.PowderBlue;
            }
            System.Threading.Thread _collapse = new System.Threading.Thread(new System.Threading.ThreadStart(this.CollapseControl));
            _collapse.IsBackground = true;
            _collapse.Start();
            this.txtFirstEntry.PasswordChar = '\0';
            this.txtSecondEntry.TabStop = false;
        }
        #endregion

        #region [Code generated fields]

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The panel sits below the first box at y=12 with four-side anchoring, so it stretches as
        /// ExpandControl grows the control. The second box starts with TabStop false so tabbing
        /// skips it until confirmation begins.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFirstEntry = new System.Windows.Forms.TextBox();
            this.txtSecondEntry = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtFirstEntry
            // 
            this.txtFirstEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.txtFirstEntry.BackColor = System.Drawing.Color.PowderBlue;
            this.txtFirstEntry.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFirstEntry.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFirstEntry.Location = new System.Drawing.Point(0, 0);
            this.txtFirstEntry.Name = "txtFirstEntry";
            this.txtFirstEntry.Size = new System.Drawing.Size(211, 13);
            this.txtFirstEntry.TabIndex = 0;
            this.txtFirstEntry.Enter += new System.EventHandler(this.TxtFirstEntryEnter);
            this.txtFirstEntry.Leave += new System.EventHandler(this.TxtFirstEntryLeave);
            // 
            // txtSecondEntry
            // 
            this.txtSecondEntry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSecondEntry.BackColor = System.Drawing.Color.PowderBlue;
            this.txtSecondEntry.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSecondEntry.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSecondEntry.Location = new System.Drawing.Point(0, 27);
            this.txtSecondEntry.Name = "txtSecondEntry";
            this.txtSecondEntry.Size = new System.Drawing.Size(209, 13);
            this.txtSecondEntry.TabIndex = 0;
            this.txtSecondEntry.TabStop = false;
            this.txtSecondEntry.Enter += new System.EventHandler(this.TxtSecondEntryEnter);
            this.txtSecondEntry.Leave += new System.EventHandler(this.TxtSecondEntryLeave);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInfo.Location = new System.Drawing.Point(3, 6);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(138, 17);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "Please, reenter the value.";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.txtSecondEntry);
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Location = new System.Drawing.Point(1, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(209, 42);
            this.panel1.TabIndex = 3;
            // 
            // eDoubleEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkGray;
            this.Controls.Add(this.txtFirstEntry);
            this.Controls.Add(this.panel1);
            DataContext.Keys = new string[0];
            this.Name = "eDoubleEntry";
            this.Size = new System.Drawing.Size(211, 56);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion
    }
}
