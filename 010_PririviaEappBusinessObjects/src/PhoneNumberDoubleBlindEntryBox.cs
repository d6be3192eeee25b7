/*
 * Masked phone-number box that, when the user leaves it holding a new non-empty value, hides the
 * value and asks for it to be retyped in a small modal dialog. Two flags carry the state:
 * HasValueChanged is set by any text change, and IsDoubleblindValidated is set by a matching
 * re-entry. OnLeave shows the dialog only while the value is changed and not yet confirmed. The
 * dialog is placed below a panel and checkbox found on the hosting form, or beside the box when
 * these can't be found.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Pririvia.Eapp.BusinessObjects
{
    public class PhoneNumberDoubleBlindEntryBox : FormFillerControls.FormFillerMaskedTextBox
    {
        /// <summary>
        /// Set only after the dialog confirms a match. It is cleared by text changes, by emptying
        /// the box, and on focus while the value counts as changed.
        /// </summary>
        public bool IsDoubleblindValidated { get; set; } = false;
        /// <summary>
        /// Starts true so the first non-empty value always has to be confirmed.
        /// </summary>
        public bool HasValueChanged { get; set; } = true;

        private class PhoneNumberDoubleBlindEntryForm : System.Windows.Forms.Form
        {
            #region DESIGNER CODE
            private System.Windows.Forms.Button btnOK;
            private System.Windows.Forms.Label lblPrompt;
            private System.Windows.Forms.MaskedTextBox txtEntry;

            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.Container components = null;

            #endregion

            /// <summary>
            /// The outer box's text when the dialog opened; the re-entry must equal it exactly.
            /// </summary>
            private string _compareText;
            public bool ReturnValue = false; // Has the value been previously verified?

            // Constructors

            public PhoneNumberDoubleBlindEntryForm(string compareText)
            {
                // Required for Windows Form Designer support
                InitializeComponent();

                this.StartPosition = FormStartPosition.CenterParent;

                CenterToParent();

                this._compareText = compareText;
                // Focus moves to the entry box once the form is shown, so the user can type
                // straight away.
                this.Shown += delegate { this.txtEntry.Focus(); };
            }

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.txtEntry = new System.Windows.Forms.MaskedTextBox();
                this.btnOK = new System.Windows.Forms.Button();
                this.lblPrompt = new System.Windows.Forms.Label();
                this.SuspendLayout();
                // txtEntry
                this.txtEntry.AllowDrop = true;
                this.txtEntry.Mask = "(###) ###-####";
                this.txtEntry.MaxLength = 10;
                this.txtEntry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right)));
                this.txtEntry.Location = new System.Drawing.Point(7, 22);
                this.txtEntry.Size = new System.Drawing.Size(115, 20);
                this.txtEntry.Name = "txtEntry";
                this.txtEntry.TabIndex = 0;
                this.txtEntry.Text = "";
                this.txtEntry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtEntry_KeyDown);
                this.txtEntry.ShortcutsEnabled = false;                
                // btnOK
                this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                this.btnOK.Location = new System.Drawing.Point(125, 22);
                this.btnOK.Name = "btnOK";
                this.btnOK.Size = new System.Drawing.Size(35, 20);
                this.btnOK.TabIndex = 1;
                this.btnOK.Text = "OK";
                this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
                // lblPrompt
                this.lblPrompt.AutoSize = true;
                this.lblPrompt.Location = new System.Drawing.Point(7, 4);
                this.lblPrompt.Name = "lblPrompt";
                this.lblPrompt.Size = new System.Drawing.Size(139, 16);
                this.lblPrompt.TabIndex = 2;
                this.lblPrompt.Text = "Please re-enter the masked cell#";
                // EappDoubleBlindEntryForm
                this.AcceptButton = this.btnOK;
                this.AutoScaleBaseSize = new System.Drawing.Size(4, 13);
                this.ClientSize = new System.Drawing.Size(169, 49);
                this.Controls.Add(this.lblPrompt);
                this.Controls.Add(this.btnOK);
                this.Controls.Add(this.txtEntry);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "EappDoubleBlindEntryForm";
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                this.ResumeLayout(false);
            }

            private void btnOK_Click(object sender, System.EventArgs e)
            {
                // This is an exact comparison of both Text values, so both masks must format the
                // number the same way for a match.
                if (this._compareText == this.txtEntry.Text)
                {
                    this.ReturnValue = true;
                    this.Close();
                }
                else
                {
                    // The dialog stays open after a mismatch. Closing it any other way leaves
                    // ReturnValue false.
                    MessageBox.Show("Values do not match.");
                }
            }

            private void txtEntry_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
            {
                // Any Ctrl chord shows this warning. The clipboard shortcuts themselves are
                // already off through ShortcutsEnabled = false.
                if (e.Control)
                {
                    MessageBox.Show("Copy/Paste is disabled. Please type cell#.");
                }
            }
        }

        protected override void OnLeave(System.EventArgs e)
        {
            // Emptying the box drops any earlier confirmation, so the next non-empty value must be
            // retyped.
            if (!(this.Text.Length > 0))
            {
                this.IsDoubleblindValidated = false;
                this.HasValueChanged = true;
            }
            if (this.Text.Length > 0 && !this.IsDoubleblindValidated && this.HasValueChanged)
            {
                // The outer value is masked while the dialog is open, so it can't be read off the
                // screen and copied by eye.
                this.PasswordChar = '*';
                this.BackGroundColor = Color.Yellow;

                PhoneNumberDoubleBlindEntryForm doubleEntryForm = new PhoneNumberDoubleBlindEntryForm(this.Text);
                doubleEntryForm.StartPosition = FormStartPosition.Manual;

                Point doubleBlindDialogPosition = this.GetDoubleBlindDialogPosition();
                
                // (0,0) signals that no position was found. The dialog then sits at this box's
                // Top, 2 pixels past its right edge.
                if (doubleBlindDialogPosition.X == 0 || doubleBlindDialogPosition.Y == 0)
                {
                    doubleEntryForm.Top = this.Top;
                    doubleEntryForm.Left = this.Left + this.Width + 2;
                }
                else
                {
                    doubleEntryForm.Location = doubleBlindDialogPosition;
                }
                // Modal: OnLeave waits here until the dialog closes.
                doubleEntryForm.ShowDialog();
                this.PasswordChar = '\0';

                // Only a confirmed match runs base.OnLeave. After a mismatch the Leave event is
                // not raised, and the flags keep the value unconfirmed for the next attempt.
                if (doubleEntryForm.ReturnValue == true)
                {
                    base.OnLeave(e);
                    this.IsDoubleblindValidated = true;
                    this.HasValueChanged = false;
                }
            }
            else
            {
                base.OnLeave(e);
            }
            // Every path ends on this background, which undoes the yellow.
            this.BackGroundColor = Color.PaleTurquoise;
        }

        /// <summary>
        /// Example: a form at (100, 50), a panel at (10, 200) with height 40, and a checkbox at X
        /// 15 give (155, 310).
        /// </summary>
        private Point GetDoubleBlindDialogPosition()
        {
            try
            {
                // Walk up the control tree to find the hosting form
                var frm = this.Parent.Parent.Parent as System.Windows.Forms.Form;
                    
                if (frm == null) 
                    frm = this.Parent.Parent.Parent.Parent.Parent.Parent as System.Windows.Forms.Form;
                if (frm != null && frm.Location != null)
                {
                    var startPoint = new Point(frm.Location.X, frm.Location.Y);
                    // If Find returns no match, indexing [0] throws, and the catch turns that into
                    // (0,0).
                    var panel = frm.Controls.Find("pnlModeOption", true)[0] as System.Windows.Forms.Panel;
                    var checkInPerson = frm.Controls.Find("chkInPerson", true)[0] as System.Windows.Forms.CheckBox;
                    if (checkInPerson != null && panel != null)
                    {
                        var panelLocation = panel.Location;
                        var panelOnScreen = new Point(panelLocation.X + startPoint.X, panelLocation.Y + startPoint.Y);
                        return new Point(panelOnScreen.X + checkInPerson.Location.X + 30, panelOnScreen.Y + panel.Height + 20);
                    }
                }
                return new Point(); // Cannot find location
            }
            catch (Exception)
            {
                // A missing parent in the chain and a missing control both end here as (0,0).
                return new Point();
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            if (this.HasValueChanged == true) // Revalidate when a previously re-entered value changes
            {
                this.IsDoubleblindValidated = false;
            }
            
            base.OnGotFocus(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Any edit, including typing into an empty box, makes the next leave ask for re-entry.
            this.HasValueChanged = true;
            this.IsDoubleblindValidated = false;
            
            base.OnTextChanged(e);
        }
    }
}
