/*
 * A segment text box inside a FormFillerConcantenationPanel that keeps what is typed across the
 * panel's boxes flowing as one string. On each text change in a box with a non-zero FilterLength
 * it asks the panel for the joined value and redistributes it through SetValue, guarded by the
 * panel's Working flag. It then restores the caret or moves focus to the neighbouring box.
 * OnKeyDown records the key so OnTextChanged can tell Backspace and Delete edits apart, and
 * OnKeyUp moves between boxes on arrow keys and when a box becomes empty; both cast Parent to the
 * panel type.
 */
using System;
using Pririvia;



namespace Pririvia.FormFillerControls
{
    public class FormFillerConcantenationTextBox : FormFillerTextBox
    {
        /// <summary>
        /// Characters this box holds in the joined value; 0 means no fixed width, which turns off
        /// the re-flow and key navigation below.
        /// </summary>
        private int _FilterLength = 0;
        /// <summary>
        /// Written in OnKeyDown before the text changes, so OnTextChanged can see which key caused
        /// the edit.
        /// </summary>
        public System.Windows.Forms.Keys LastKeyCode;

        public FormFillerConcantenationTextBox()
            : base()
        {
            AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            WriteToAutoCompleteList = false;
            
        }

        public int FilterLength
        {
            get
            {
                return _FilterLength;
            }
            set
            {
                _FilterLength = value;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Design mode skips the Parent cast and the re-flow entirely.
            if (!DesignMode)
            {
                FormFillerConcantenationTextBox f;
                FormFillerConcantenationPanel p = (FormFillerConcantenationPanel)this.Parent;
                if (FilterLength != 0)
                {
                    // While Working is set the change comes from the panel's own redistribution,
                    // so only the base handler runs instead of starting another re-flow for every
                    // box SetValue writes.
                    if (!p.Working)
                    {
                        p.Working = true;

                        // Caret captured before the re-flow, because rewriting Text moves it.
                        int pos = this.SelectionStart;
                        base.OnTextChanged(e);
                        // Example LeftToRight, boxes of 3 and 3 holding "ABC" and "DEF": typing X
                        // at the start of the first makes "XABC", GetValue gives "XABCDEF", and
                        // SetValue writes "XAB" and "CDE", dropping the F.
                        string concatenatedValue = p.GetValue();
                        if (p.FillDirection == FillDirections.LeftToRight)
                        {
                            p.SetValue(concatenatedValue);
                            if (pos >= 0)
                            {
                                // Caret inside the box stays where it was. At or past the end of a
                                // full box, focus moves to the next box: caret 0 when exactly at
                                // the boundary, or 1 when the typed character has already flowed
                                // into it.
                                if (pos < FilterLength)
                                {
                                    this.SelectionStart = pos;

                                }
                                else
                                {
                                    // This relies on TabIndexes running 0 to Count-1; the last box
                                    // keeps focus and the caret goes to its end.
                                    if (this.TabIndex < this.Parent.Controls.Count - 1)
                                    {
                                        f = (FormFillerConcantenationTextBox)p.GetNextControl(this, true);
                                        f.Select();
                                        if (pos == FilterLength)
                                        {
                                            f.SelectionStart = 0;
                                            f.SelectionLength = 0;
                                        }
                                        else
                                        {
                                            f.SelectionStart = 1;
                                            f.SelectionLength = 0;
                                        }
                                    }
                                    else
                                    {
                                        this.SelectionStart = Text.Length;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Text before redistribution; its length shows whether the edit
                            // overflowed this box.
                            string priorValue = Text;
                            p.SetValue(concatenatedValue);
                            if (pos >= 0)
                            {
                                if (LastKeyCode == System.Windows.Forms.Keys.Back)
                                {
                                    // In RightToLeft, Backspace that leaves the box full means a
                                    // character was pulled in at its left, shifting the text right
                                    // by one, so the caret moves one right to stay after the same
                                    // character.
                                    if (Text.Length == FilterLength)
                                    {
                                        this.SelectionStart = pos + 1;
                                        this.SelectionLength = 0;
                                    }
                                    else
                                    {
                                        this.SelectionStart = pos;
                                        this.SelectionLength = 0;
                                    }
                                }
                                else
                                {
                                    // Typing overflowed the box: its leftmost character flowed out
                                    // to the next box, so the caret moves back one. Example:
                                    // "ABC", type X at 1, "AXBC" becomes "XBC" and the caret lands
                                    // after X.
                                    if (priorValue.Length > FilterLength)
                                    {
                                        this.SelectionStart = pos - 1;
                                        this.SelectionLength = 0;
                                    }
                                    else
                                    {
                                        // Delete in a box that is full again means a character
                                        // came in at its left, so the caret moves one right.
                                        if ((LastKeyCode == System.Windows.Forms.Keys.Delete) && (Text.Length == FilterLength))
                                        {
                                            this.SelectionStart = pos + 1;
                                            this.SelectionLength = 0;
                                        }
                                        else
                                        {
                                            this.SelectionStart = pos;
                                            this.SelectionLength = 0;
                                        }
                                    }
                                }
                            }
                        }
                        p.Working = false;
                    }
                    else
                    {
                        base.OnTextChanged(e);
                    }
                }
                else
                {
                    base.OnTextChanged(e);
                }
            }
            else
            {
                base.OnTextChanged(e);
            }
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Recorded before the base handler so the TextChanged that this key causes sees it.
            LastKeyCode = e.KeyCode;
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Only fixed-width boxes navigate; FilterLength 0 boxes act as plain text boxes here.
            if (FilterLength != 0)
            {
                FormFillerConcantenationPanel p = (FormFillerConcantenationPanel)Parent;
                FormFillerConcantenationTextBox nextControl;
                if (p.FillDirection == FillDirections.LeftToRight)
                {
                    // Backspace at the start of any box other than TabIndex 0 moves back in tab
                    // order, caret at the end of that box.
                    if (e.KeyCode == System.Windows.Forms.Keys.Back)
                    {
                        if ((this.SelectionStart == 0) && (this.TabIndex != 0))
                        {
                            nextControl = (FormFillerConcantenationTextBox)p.GetNextControl(this, false);
                            nextControl.Select();
                            nextControl.SelectionStart = nextControl.Text.Length;
                        }
                    }
                }
                
                if (p.FillDirection == FillDirections.RightToLeft)
                {
                    // RightToLeft mirror: Delete at the end of a box moves back in tab order, to
                    // the box holding later characters, caret at its start.
                    if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                    {
                        if ((this.SelectionStart == Text.Length) && (this.TabIndex != 0))
                        {
                            nextControl = (FormFillerConcantenationTextBox)p.GetNextControl(this, false);
                            nextControl.Select();
                            nextControl.SelectionStart = 0;
                            nextControl.SelectionLength = 0;
                        }
                    }
                }

                if (e.KeyCode == System.Windows.Forms.Keys.Left)
                {
                    if (this.SelectionStart == 0)
                    {
                        // Left at the start goes to the box holding the preceding characters:
                        // backward in tab order for LeftToRight, forward for RightToLeft. Right
                        // below is the mirror.
                        nextControl = (FormFillerConcantenationTextBox)p.GetNextControl(this, p.FillDirection != FillDirections.LeftToRight);
                        // GetNextControl gives null at either end of the tab order, leaving focus
                        // where it is.
                        if (nextControl != null)
                        {
                            nextControl.Select();
                            nextControl.SelectionStart = nextControl.Text.Length;
                        }
                    }
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                    if (this.SelectionStart == Text.Length)
                    {
                        nextControl = (FormFillerConcantenationTextBox)p.GetNextControl(this, p.FillDirection == FillDirections.LeftToRight);
                        if (nextControl != null)
                        {
                            nextControl.Select();
                            nextControl.SelectionStart = 0;
                            nextControl.SelectionLength = 0;
                        }
                    }
                }
                if (p.FillDirection == FillDirections.RightToLeft)
                {
                    // An empty box sends focus, searching from the highest TabIndex down, to the
                    // first box with text, caret after its first character.
                    if (Text.Length == 0)
                    {
                        for (int i = p.Controls.Count - 1; i >= 0; i--)
                        {
                            nextControl = (FormFillerConcantenationTextBox)p.GetControlByTabIndex(i);
                            if (nextControl != null)
                            {
                                if (nextControl.Text.Length > 0)
                                {
                                    nextControl.Focus();
                                    nextControl.SelectionStart = 1;
                                    nextControl.SelectionLength = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (p.FillDirection == FillDirections.LeftToRight)
                {
                    // Searches from the last box back for one with text: a partly filled box gets
                    // the caret at its end and ends the loop, while for a full box the control
                    // after it is focused if found and the search goes on.
                    if (Text.Length == 0)
                    {
                        for (int i = p.Controls.Count - 1; i >= 0; i--)
                        {
                            nextControl = (FormFillerConcantenationTextBox)p.GetControlByTabIndex(i);
                            if (nextControl != null)
                            {
                                if (nextControl.Text.Length > 0)
                                {
                                    if (nextControl.Text.Length == nextControl.FilterLength)
                                    {
                                        FormFillerConcantenationTextBox f = (FormFillerConcantenationTextBox)nextControl.GetNextControl(nextControl, true);
                                        if (f != null)
                                        {
                                            f.Focus();
                                        }
                                    }
                                    else
                                    {
                                        nextControl.Focus();
                                        nextControl.SelectionStart = nextControl.Text.Length;
                                        nextControl.SelectionLength = 0;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
