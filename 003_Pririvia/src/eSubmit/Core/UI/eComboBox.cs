/*
 * Shows a bound value in a read-only text box that sits over a zero-width ComboBox whose items are
 * the MatchValues list. Clicking or typing in the text box drops that list down, and picking an
 * item copies its text into the text box. SetData routes incoming values by eDataContext either to
 * SetBoundValue or to SetMatchValues, and SetBoundValue displays a value only when it is found in
 * MatchValues (or, with NegateMatch, only when it is not). Leaving the control raises
 * OnBoundValueChanging with the stored value and the displayed text. DrawControl paints that text
 * onto a supplied Graphics at scaled coordinates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.UI;
using Pririvia.eSubmit.Core.Controller;
using System.ComponentModel;
using System.Linq;
using System.Drawing;

namespace Pririvia.eSubmit.Core.UI
{
    public class eComboBox : eControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Kept at zero width, so only its drop-down list is ever seen, and txtBox shows the chosen
        /// text.
        /// </summary>
        private System.Windows.Forms.ComboBox cboBox;
        private System.Windows.Forms.TextBox txtBox;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboBox = new System.Windows.Forms.ComboBox();
            this.txtBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // cboBox
            // 
            this.cboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBox.DropDownWidth = 40;
            this.cboBox.FormattingEnabled = true;
            this.cboBox.Location = new System.Drawing.Point(0, 0);
            this.cboBox.Margin = new System.Windows.Forms.Padding(0);
            this.cboBox.Name = "cboBox";
            this.cboBox.Size = new System.Drawing.Size(0, 21);
            this.cboBox.TabIndex = 2;
            this.cboBox.TabStop = false;
            this.cboBox.DropDownClosed += new System.EventHandler(this.CboBoxDropDownClosed);
            this.cboBox.SelectedValueChanged += new System.EventHandler(this.CboBoxSelectedValueChanged);
            // 
            // txtBox
            // 
            this.txtBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBox.BackColor = System.Drawing.Color.PowderBlue;
            this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtBox.Location = new System.Drawing.Point(0, 0);
            this.txtBox.Margin = new System.Windows.Forms.Padding(0);
            this.txtBox.Name = "txtBox";
            this.txtBox.Size = new System.Drawing.Size(92, 13);
            this.txtBox.TabIndex = 1;
            this.txtBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TxtBoxMouseDown);
            this.txtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtBoxKeyPress);
            // 
            // eComboBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtBox);
            this.Controls.Add(this.cboBox);
            this.DataContext.Keys = new string[0];
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "eComboBox";
            this.Size = new System.Drawing.Size(92, 13);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Variable Declarations
        /// <summary>
        /// The value last passed to SetBoundValue; it becomes "" rather than null when null is
        /// passed in.
        /// </summary>
        private object _Value;
        private string[] _MatchValues = new string[0];
        private eDataContext _MatchValuesContext = new eDataContext();
        /// <summary>
        /// When true, SetBoundValue shows only values that are not in MatchValues, and the
        /// drop-down list is never opened.
        /// </summary>
        private Boolean _NegateMatch = false;
        private Boolean _Sorted = false;
        #endregion

        #region Construction and Destructors
        public eComboBox()
        {
            InitializeComponent();

            // Copies the field default onto the inner ComboBox so the two stay in step before the
            // Sorted property is ever set.
            this.cboBox.Sorted = this._Sorted;
            this.txtBox.ReadOnly = true;

            // Zero width hides the combo's edit area, while its drop-down width is set separately
            // by UpdateDropDownWidth.
            cboBox.Width = 0;

        }
        #endregion

        #region Control Defaults

        [DefaultValue(false)]
        public Boolean Sorted
        {
            get
            {
                return _Sorted;
            }
            set
            {
                _Sorted = value;
                cboBox.Sorted = value;
            }
        }

        [DefaultValue(false)]
        public Boolean NegateMatch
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

        [DefaultValue(new string[] {})]
        public string[] MatchValues
        {
            get
            {
                return _MatchValues;
            }
            set
            {
                // Replacing the list repopulates the combo items and resizes the drop-down, but
                // the text box keeps its current text until the next SetBoundValue.
                _MatchValues = value;
                cboBox.Items.Clear();
                // AddRange throws ArgumentNullException for a null array, so MatchValues must be
                // given at least an empty array.
                cboBox.Items.AddRange(value);
                UpdateDropDownWidth();
            }
        }

        [DefaultValue(typeof(eDataContext)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public eDataContext MatchValuesContext
        {
            get
            {
                return _MatchValuesContext;
            }
            set
            {
                this._MatchValuesContext = value;
            }
        }

        /// <summary>
        /// The setter never stores the value. It only raises OnBoundValueChanging when the control
        /// is bound, and _Value changes only through SetBoundValue.
        /// </summary>
        [DefaultValue(null)]
        public override object BoundValue
        {
            get
            {
                return this._Value;
            }
            set
            {
                object oldValue = _Value;
                object newValue = value;
                // A DataContext with no keys means the control is unbound, so no change event is
                // raised.
                if (DataContext.Keys.Length > 0)
                {
                    DataChangingEventArgs e = new DataChangingEventArgs(this.DataContext, oldValue, newValue);
                    OnBoundValueChanging(e);
                }
            }
        }
        #endregion

        #region Events
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The text box colour follows the enabled state, because txtBox has its own BackColor
            // separate from the control.
            if (Enabled)
            {
                txtBox.BackColor = BackgroundColor;
            }
            else
            {
                txtBox.BackColor = DisabledColor;
            }
        }
        #endregion

        #region Overrides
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

        #endregion

        /// <summary>
        /// Sizes the drop-down to the widest item plus 30 pixels, limited to the screen working
        /// area and never narrower than the control. For example, with a widest item measuring
        /// 70.4, the result is 100.4, rounded to 100; on a 92-wide control the list is 100 wide,
        /// whereas a widest item of 40 gives 70 and the list stays 92.
        /// </summary>
        private void UpdateDropDownWidth()
        {
            Graphics g = cboBox.CreateGraphics();
            float maxWidth = 0;
            foreach (object item in cboBox.Items)
            {
                maxWidth = Math.Max(maxWidth, g.MeasureString(item.ToString(), cboBox.Font).Width);
            }
            maxWidth += 30;
            {
                int newWidth;
                // Decimal.Round uses banker's rounding, so 100.5 becomes 100 and 101.5 becomes
                // 102.
                newWidth = (int)Decimal.Round((Decimal)maxWidth, 0);
                if (newWidth > Screen.GetWorkingArea(this).Width)
                {
                    newWidth = Screen.GetWorkingArea(this).Width;
                }
                if (newWidth > this.Width)
                {
                    cboBox.DropDownWidth = newWidth;
                }
                else
                {
                    cboBox.DropDownWidth = this.Width;
                }
                // The Graphics from CreateGraphics has to be disposed by the caller, which is done
                // here once measuring is finished.
                g.Dispose();
            }
        }

        /* Summary : This methods changes the MatchValues of the combobox
         * ArgsIn : The new set of values to add
         * ArgsOut : 
         */

        public virtual void SetMatchValues(String[] newValue)
        {
            MatchValues = newValue;
        }

        /// <summary>
        /// Accepts any object and handles the data as necessary by sorting.
        /// if string is sent in assume it is a match value, if it is dataNode item
        /// assume it is the bound value.
        /// </summary>
        public override void SetData(eDataContext context, object newValue)
        {
            // With no context, newValue is taken as a root node and this control's own DataContext
            // is looked up in it. A value that is not an eDataNode is ignored.
            if (context == null)
            {
                eDataNode node = newValue as eDataNode;
                if (node != null)
                {
                    eDataNode tmpNode = node.Get(DataContext);
                    if (tmpNode != null)
                    {
                        SetBoundValue(tmpNode.Data);
                        // The control is disabled while the node is locked. When no node is found,
                        // the value is cleared but Enabled is left as it was.
                        Enabled = !tmpNode.IsLocked;
                    }
                    else
                    {
                        SetBoundValue(null);
                    }
                }
            }
            else
            {
                // The checks run in order: own context, then the match-list context, then any
                // parent context. A context that matches none of these is ignored.
                if (DataContext.Equals(context))
                {
                    SetBoundValue(newValue);
                }
                else
                {
                    if (MatchValuesContext.Equals(context))
                    {
                        String[] matchValues = newValue as String[];
                        if (matchValues != null)
                        {
                            SetMatchValues(matchValues);
                        }
                    }
                    else if (context.IsParentOf(DataContext))
                    {
                        eDataNode node = newValue as eDataNode;
                        if (node != null)
                        {
                            // Subtracting DataContext from the parent context's key gives the path
                            // to look up beneath the supplied parent node.
                            eDataContext relativeContext = context.Key - DataContext;
                            eDataNode tmpNode = node.Get(relativeContext);
                            if (tmpNode != null)
                            {
                                SetBoundValue(tmpNode.Data);
                                Enabled = !tmpNode.IsLocked;
                            }
                            else
                            {
                                SetBoundValue(null);
                            }
                        }
                        else
                        {
                            // A parent context with a value that is not a node is treated as the
                            // bound value itself.
                            SetBoundValue(newValue);
                        }
                    }
                }
            }
        }

        /* Summary : this function sets the control to an error state
         * ArgsIn : 
         * ArgsOut : 
         */

        public override void SetErrorCondition()
        {
            base.SetErrorCondition();
            // The pink error colour matches the one OnLeave applies when HasError is still set.
            txtBox.BackColor = Color.FromArgb(255, 153, 153);
        }

        #region Base Class overrides
        /// <summary>
        /// For example, with MatchValues {"Y","N"}: "Y" shows "Y" and "X" shows "". With
        /// NegateMatch set, "X" shows "X" and "Y" shows "". The comparison uses ordinal string
        /// equality on ToString, so it is case-sensitive.
        /// </summary>
        public override void SetBoundValue(object newValue)
        {
            if (newValue != null)
            {
                _Value = newValue;
                bool isMatchValue = false;
                String matchValue = "";
                /* Verify if the given _params matches anything in the match list
                 * If it does not then initialize the combo box with null
                */
                foreach (String val in _MatchValues)
                {
                    if (_Value.ToString() == val)
                    {
                        isMatchValue = true;
                        matchValue = val;
                    }
                }
                // An empty value is never flipped, so with NegateMatch set an empty value shows ""
                // unless "" is itself in the list.
                if (_NegateMatch && !String.IsNullOrEmpty(newValue.ToString()))                    
                {
                    isMatchValue = !isMatchValue;
                    if (isMatchValue)
                    {
                        matchValue = newValue.ToString();
                    }
                    else
                    {
                        matchValue = "";
                    }                    
                }
                /* If there is a match in the list of match strings add that value other wise
                 * Initialize with empty string
                */
                txtBox.Text = matchValue;
            }
            else
            {
                // A null value clears the display and stores "", so _Value is never null after
                // this method.
                txtBox.Text = "";
                _Value = "";
            }
        }
        #endregion

        #region Events
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Entering clears any error state and shows the yellow editing colour.
            HasError = false;
            txtBox.BackColor = Color.FromArgb(255, 255, 153);
        }

        protected override void OnLeave(EventArgs e)
        {
            // The event is raised on every leave, even when the text has not changed, with the
            // stored value as old and the displayed text as new.
            DataChangingEventArgs xe = new DataChangingEventArgs(this.DataContext, _Value, txtBox.Text);
            OnBoundValueChanging(xe);
            if (xe.Cancel)
            {
                // On cancel, the text reverts to _Value; if _Value is not a string, the cast gives
                // null and the text box shows empty.
                txtBox.Text = _Value as string;
            }
            if (HasError)
            {
                txtBox.BackColor = Color.FromArgb(255, 153, 153);
            }
            else
            {
                txtBox.BackColor = Color.PowderBlue;
            }
            base.OnLeave(e);
        }

        private void CboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            // Picking an item changes only the displayed text. The new value is offered to
            // listeners later, in OnLeave.
            txtBox.Text = cboBox.Text;
        }

        

        private void TxtBoxMouseDown(object sender, MouseEventArgs e)
        {
            // With NegateMatch set, the list never opens, so the read-only text box cannot be
            // changed through this control.
            if (!NegateMatch)
            {
                cboBox.DroppedDown = true;
                cboBox.Focus();
            }
        }

        private void TxtBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!NegateMatch)
            {
                cboBox.DroppedDown = true;
                cboBox.Focus();
            }
        }
        #endregion


        private void CboBoxDropDownClosed(object sender, EventArgs e)
        {
            // Returns focus from the hidden combo to the text box once the list closes.
            txtBox.Focus();
        }


        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            int Left = this.Bounds.Left + LeftOffSet;
            int Top = this.Bounds.Top + TopOffSet;

            // Text is drawn only when DrawText and IsUsedInInherited are both true and there is
            // text to show.
            if (DrawText == true && !String.IsNullOrEmpty(txtBox.Text) && IsUsedInInherited == true)
            {
                StringFormat Format = new System.Drawing.StringFormat();
                Format.LineAlignment = System.Drawing.StringAlignment.Near;
                Format.FormatFlags = System.Drawing.StringFormatFlags.FitBlackBox;

                switch (txtBox.TextAlign)
                {
                    case HorizontalAlignment.Center:
                        Format.Alignment = System.Drawing.StringAlignment.Center;
                        break;
                    case HorizontalAlignment.Left:
                        Format.Alignment = System.Drawing.StringAlignment.Near;
                        break;
                    case HorizontalAlignment.Right:
                        Format.Alignment = System.Drawing.StringAlignment.Far;
                        break;
                    default:
                        Format.Alignment = System.Drawing.StringAlignment.Near;
                        break;
                }

                // The font is scaled by XScale only and always drawn italic, whatever style txtBox
                // uses.
                Font textFont = new Font(txtBox.Font.FontFamily, txtBox.Font.Size * XScale, FontStyle.Italic);

                // Each edge is offset and scaled, then rounded by Convert.ToInt16. For example,
                // Left 10 at XScale 2 gives x 20. A scaled value beyond 32767 throws
                // OverflowException.
                RectangleF destRect = new RectangleF(Convert.ToInt16((Left + this.txtBox.Bounds.Left) * XScale), Convert.ToInt16((Top + this.txtBox.Bounds.Top) * YScale), Convert.ToInt16((this.txtBox.Bounds.Width) * XScale), Convert.ToInt16((this.txtBox.Bounds.Height) * YScale));
                g.DrawString(txtBox.Text, textFont, System.Drawing.Brushes.Black, destRect, Format);

                textFont.Dispose();
            }
        }
    }
}
