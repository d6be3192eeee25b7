/*
 * A panel that splits one string across its FormFillerConcantenationTextBox children and joins it
 * back, ordering children by TabIndex. Each box takes up to its FilterLength characters; with
 * LeftToRight the box at TabIndex 0 gets the start of the string, with RightToLeft it gets the
 * end. SetValue and SetGroupValue distribute a string and GetValue and GetGroupValue rebuild it.
 * The text boxes call GetValue then SetValue on each edit to re-flow characters, using the public
 * Working flag to keep that re-flow from recursing.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using Pririvia;



namespace Pririvia.FormFillerControls
{
    public class FormFillerConcantenationPanel : FormFillerPanel
    {

        private FillDirections _FillDirection;

        public FillDirections FillDirection
        {
            get
            {
                return _FillDirection;
            }
            set
            {
                _FillDirection = value;
                // Realigns the boxes already in Controls; boxes added later keep whatever
                // alignment they have.
                foreach (Control c in this.Controls)
                {
                    if (c as FormFillerConcantenationTextBox != null)
                    {
                        if (FillDirection == FillDirections.LeftToRight)
                        {
                            ((FormFillerConcantenationTextBox)c).TextAlign = HorizontalAlignment.Left;
                        }
                        else
                        {
                            ((FormFillerConcantenationTextBox)c).TextAlign = HorizontalAlignment.Right;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by a child box while it re-flows the panel, so the TextChanged events raised as
        /// SetValue writes the other boxes do not start another re-flow.
        /// </summary>
        public bool Working = false;

        public FormFillerConcantenationPanel()
            : base()
        {
        }

        /// <summary>
        /// Example: boxes with FilterLength 3, 2 and 4 give 9; a box with FilterLength 0 adds
        /// nothing.
        /// </summary>
        public int GetMaxLength()
        {
            int res = 0;
            foreach (Control c in this.Controls)
            {
                if (c as FormFillerConcantenationTextBox != null)
                {
                    res += ((FormFillerConcantenationTextBox)c).FilterLength;
                }
            }
            return res;
        }

        /// <summary>
        /// Clears every box, then slices the string by FilterLength in TabIndex order, assigning
        /// Text directly. Example LeftToRight, boxes of 3 and 2, value "ABCDE": TabIndex 0 gets
        /// "ABC" and TabIndex 1 gets "DE"; characters past the total length are dropped.
        /// </summary>
        public override void SetGroupValue(string groupValue)
        {
            Clear();
            int pos = 0;
            FormFillerConcantenationTextBox child;
            if (FillDirection == FillDirections.LeftToRight)
            {
                pos = 0;
                // Looks up indexes 0 to Count-1, so a child whose TabIndex lies outside that range
                // is never filled.
                for (int i = 0; i <= this.Controls.Count - 1; i++)
                {
                    child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;

                    if (child != null)
                    {
                        if (groupValue != null)
                        {
                            if (groupValue.Length > pos)
                            {
                                if (groupValue.Length > 0)
                                {
                                    // Math.Min limits the last slice to what remains, so a short
                                    // value leaves later boxes empty.
                                    child.Text = groupValue.Substring(pos, Math.Min(child.FilterLength, groupValue.Length - pos));
                                    pos += ((FormFillerConcantenationTextBox)child).FilterLength;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // TabIndex 0 takes the last FilterLength characters, the next box the ones before.
                pos = groupValue.Length;
                for (int i = 0; i <= this.Controls.Count - 1; i++)
                {
                    child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;
                    if (child != null)
                    {
                        if (pos > 0)
                        {
                            if (groupValue.Length > 0)
                            {
                                // Example: value "ABCDE", boxes of 3 then 2: TabIndex 0 gets
                                // Substring(2, 3) = "CDE" and pos becomes 2, then TabIndex 1 gets
                                // Substring(0, 2) = "AB".
                                child.Text = groupValue.Substring(Math.Max(0, pos - child.FilterLength), Math.Min(pos, child.FilterLength));
                                pos -= ((FormFillerConcantenationTextBox)child).FilterLength;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Joins box texts in TabIndex order for LeftToRight and in reverse order for RightToLeft,
        /// which undoes SetGroupValue's split: "AB" + "CDE" gives back "ABCDE".
        /// </summary>
        public override string GetGroupValue()
        {
            string value = "";
            FormFillerConcantenationTextBox child;
            if (FillDirection == FillDirections.LeftToRight)
            {
                for (int i = 0; i <= this.Controls.Count - 1; i++)
                {

                    child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;
                    if (child != null)
                    {
                        value += child.Text;
                    }
                }
            }
            else
            {
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {

                    child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;
                    if (child != null)
                    {
                        value += child.Text;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Same ordering as GetGroupValue, but any IFormFillerBase child contributes through its
        /// own GetValue, not only concatenation boxes.
        /// </summary>
        public override string GetValue()
        {
            string value = "";
            IFormFillerBase child = null;
            if (FillDirection == FillDirections.LeftToRight)
            {
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    child = GetControlByTabIndex(i) as IFormFillerBase;
                    if (child != null)
                    {
                        value += child.GetValue();
                    }
                }
            }
            else
            {
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    child = GetControlByTabIndex(i) as IFormFillerBase;
                    if (child != null)
                    {
                        value += child.GetValue();
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Linear scan; if several children share a TabIndex the last one in Controls order wins,
        /// and null comes back when none matches.
        /// </summary>
        public Control GetControlByTabIndex(int TabIndex)
        {
            Control RC = null;

            foreach (Control child in this.Controls)
            {
                if (child.TabIndex == TabIndex)
                {
                    RC = child;
                }
            }
            return RC;
        }

        public override void SetValue(string Value)
        {
            // A null Value is ignored and leaves the boxes as they were; otherwise every box is
            // cleared first.
            if (Value != null)
            {
                Clear();

                FormFillerConcantenationTextBox child = null;
                int startpos = 0;
                int childlength = 0;

                if (FillDirection == FillDirections.LeftToRight)
                {
                    // Start the distribution on the left side.
                    int pos = 0;
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;
                        if (child != null)
                        {
                            if (Value.Length != 0)
                            {
                                // A box with FilterLength 0 takes all remaining characters, so
                                // boxes after it receive nothing.
                                if (child.FilterLength == 0)
                                {
                                    childlength = (Value.Length - pos) < 0 ? 0 : (Value.Length - pos);
                                    if (childlength != 0)
                                    {
                                        child.SetValue(Value.Substring(pos, childlength));
                                    }
                                    pos += childlength;
                                }
                                else
                                {
                                    childlength = (Value.Length - pos) < 0 ? 0 : (Value.Length - pos);
                                    if (childlength != 0)
                                    {
                                        child.SetValue(Value.Substring(pos, childlength < child.FilterLength ? childlength : child.FilterLength));
                                    }
                                    // pos advances by the full FilterLength even when fewer
                                    // characters remained. Example: "ABCD" over boxes of 3, 3, 3
                                    // gives "ABC", "D", and then a negative remainder clamped to 0
                                    // leaves the third box empty.
                                    pos += child.FilterLength;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // start the distribution on the right side.

                    int pos = Value.Length;
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        child = GetControlByTabIndex(i) as FormFillerConcantenationTextBox;
                        if (child != null)
                        {
                            if (Value.Length != 0)
                            {
                                // A box with FilterLength 0 takes as many of the remaining
                                // characters, counted from the right, as it can show.
                                if (child.FilterLength == 0)
                                {
                                    childlength = child.GetMaxStringLength(Value.Substring(0, pos));
                                    child.SetValue(Value.Substring(pos - childlength, childlength));
                                    pos -= childlength;
                                }
                                else
                                {
                                    // Example: value "ABCDE", pos 5, FilterLength 3: startpos 2,
                                    // slice "CDE", pos 2; for a next box of 3, startpos is 0, so
                                    // childlength is pos = 2 and the slice is "AB". Once pos
                                    // reaches 0, later boxes get nothing.
                                    startpos = ((pos - child.FilterLength) > 0) ? (pos - child.FilterLength) : 0;
                                    childlength = (startpos == 0) ? pos : child.FilterLength;
                                    if (childlength != 0)
                                    {
                                        child.SetValue(Value.Substring(startpos, childlength));
                                    }
                                    pos -= childlength;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the control to its default value.
        /// </summary>
        public void Clear()
        {
            // Only concatenation boxes are blanked; other children keep their text.
            foreach (Control child in Controls)
            {
                FormFillerConcantenationTextBox cview = child as FormFillerConcantenationTextBox;
                if (cview != null)
                {
                    cview.Text = "";
                }
            }
        }
    }
}
