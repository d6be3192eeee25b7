using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
    /// <summary>
    /// The dialog shows a body text, one or two buttons and up to six labelled masked inputs.
    /// Callers read the public input boxes after it closes.
    /// </summary>
    public class DialogBoxMulti : Form
    {
        #region Private Declarations
        private Button btn1;
        private IContainer components = null;

        /// <summary>
        /// ButtonControl that you can check in your logic after the form is closed.
        /// </summary>
        private Button btn2;
        public MaskedTextBox txtdialogBoxInput1;
        /// <summary>
        /// TextBoxControl that you can grab the data after the form is closed.
        /// </summary>
        public TextBox lblBody;
        private Label txtLabelInput1;
        private Label txtLabelInput2;
        public MaskedTextBox txtdialogBoxInput2;
        private Label txtLabelInput3;
        public MaskedTextBox txtdialogBoxInput3;
        private Label txtLabelInput4;
        public MaskedTextBox txtdialogBoxInput4;
        private Label txtLabelInput5;
        public MaskedTextBox txtdialogBoxInput5;
        private Label txtLabelInput6;
        public MaskedTextBox txtdialogBoxInput6;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first, because the next two calls set properties on
        /// controls it creates.
        /// </summary>
        public DialogBoxMulti(int buttonSelection, String dialogBody, String firstOption, String secondOption, String thirdOption, String fourthOption, String fifthOption, String sixthOption)
        {
            InitializeComponent();
            dialogButtonInitalize(buttonSelection, dialogBody);
            setUpOptions(firstOption, secondOption, thirdOption, fourthOption, fifthOption, sixthOption);
        }

        public void setUpOptions(String firstOption, String secondOption, String thirdOption, String fourthOption, String fifthOption, String sixthOption)
        {
            // Rows start hidden in InitializeComponent, and an empty option keeps its row hidden.
            // A null option is not equal to String.Empty, so it shows the row with a blank label.
            if (firstOption != String.Empty)
            {
                this.txtdialogBoxInput1.Visible = true;
               
                this.txtLabelInput1.Visible = true;
               
                this.txtLabelInput1.Text = firstOption;
            }
            if (secondOption != String.Empty)
            {
                this.txtdialogBoxInput2.Visible = true;
               
                this.txtLabelInput2.Visible = true;
               
                this.txtLabelInput2.Text = secondOption;
            }
            if (thirdOption != String.Empty)
            {
                this.txtdialogBoxInput3.Visible = true;
                
                this.txtLabelInput3.Visible = true;

                this.txtLabelInput3.Text = thirdOption;
            }
            if (fourthOption != String.Empty)
            {
                this.txtdialogBoxInput4.Visible = true;

                this.txtLabelInput4.Visible = true;

                this.txtLabelInput4.Text = fourthOption;
            }
            if (fifthOption != String.Empty)
            {
                this.txtdialogBoxInput5.Visible = true;

                this.txtLabelInput5.Visible = true;

                this.txtLabelInput5.Text = fifthOption;
            }
            if (sixthOption != String.Empty)
            {
                this.txtdialogBoxInput6.Visible = true;

                this.txtLabelInput6.Visible = true;

                this.txtLabelInput6.Text = sixthOption;
            }
        }

        public void dialogButtonInitalize(int buttonSelection, String dialogBody)
        {
            // Unlisted values, such as 7, skip every case. Both buttons then keep their designer
            // state: visible, with no caption.
            switch (buttonSelection)
            {
                // btn1 closes with DialogResult.Yes and btn2 with DialogResult.No, unless the case
                // gives a No, Cancel or second-button OK the result its caption names.
                case 1:
                    btn1.Text = "Yes";
                    btn1.Visible = true;
                    btn2.Text = "";
                    btn2.Visible = false;
                    break;
                case 2:
                    btn1.Text = "No";
                    btn1.DialogResult = DialogResult.No;
                    btn1.Visible = true;
                    btn2.Text = "";
                    btn2.Visible = false;
                    break;
                case 3:
                    btn1.Text = "Yes";
                    btn1.Visible = true;
                    btn2.Text = "No";
                    btn2.Visible = true;
                    break;
                case 4:
                    btn1.Text = "OK";
                    btn1.Visible = true;
                    btn2.Text = "";
                    btn2.Visible = false;
                    break;
                case 5:
                    btn1.Text = "Yes";
                    btn1.Visible = true;
                    btn2.Text = "OK";
                    btn2.DialogResult = DialogResult.OK;
                    btn2.Visible = true;
                    break;
                case 6:
                    btn1.Text = "No";
                    btn1.DialogResult = DialogResult.No;
                    btn1.Visible = true;
                    btn2.Text = "OK";
                    btn2.DialogResult = DialogResult.OK;
                    btn2.Visible = true;
                    break;
                case 8:
                    btn1.Text = "Cancel";
                    btn1.DialogResult = DialogResult.Cancel;
                    btn1.Visible = true;
                    btn2.Text = "";
                    btn2.Visible = false;
                    break;
                case 9:
                    btn1.Text = "Yes";
                    btn1.Visible = true;
                    btn2.Text = "Cancel";
                    btn2.DialogResult = DialogResult.Cancel;
                    btn2.Visible = true;
                    break;
                case 10:
                    btn1.Text = "No";
                    btn1.DialogResult = DialogResult.No;
                    btn1.Visible = true;
                    btn2.Text = "Cancel";
                    btn2.DialogResult = DialogResult.Cancel;
                    btn2.Visible = true;
                    break;
            }
            // The body text is set for every selection, including unlisted ones.
            lblBody.Text = dialogBody;
        }

      
        #endregion

        #region Methods
        private void txtdialogBoxInput_Enter(object sender, EventArgs e)
        {
        }

        private void DialogBox_Shown(object sender, EventArgs e)
        {
        }
        #endregion

        #region Generic
        protected override void Dispose(bool disposing)
        {
            // The components container holds only non-control components. The child controls are
            // disposed by base.Dispose through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter triggers btn1 and Escape triggers btn2. ControlBox is off, so the
        /// dialog is closed through these buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn1 = new System.Windows.Forms.Button();
            this.btn2 = new System.Windows.Forms.Button();
            this.txtdialogBoxInput1 = new System.Windows.Forms.MaskedTextBox();
            this.lblBody = new System.Windows.Forms.TextBox();
            this.txtLabelInput1 = new System.Windows.Forms.Label();
            this.txtLabelInput2 = new System.Windows.Forms.Label();
            this.txtdialogBoxInput2 = new System.Windows.Forms.MaskedTextBox();
            this.txtLabelInput3 = new System.Windows.Forms.Label();
            this.txtdialogBoxInput3 = new System.Windows.Forms.MaskedTextBox();
            this.txtLabelInput4 = new System.Windows.Forms.Label();
            this.txtdialogBoxInput4 = new System.Windows.Forms.MaskedTextBox();
            this.txtLabelInput5 = new System.Windows.Forms.Label();
            this.txtdialogBoxInput5 = new System.Windows.Forms.MaskedTextBox();
            this.txtLabelInput6 = new System.Windows.Forms.Label();
            this.txtdialogBoxInput6 = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            // 
            // btn1
            // 
            this.btn1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn1.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btn1.Location = new System.Drawing.Point(84, 246);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(75, 23);
            this.btn1.TabIndex = 11;
            this.btn1.UseVisualStyleBackColor = true;
            // 
            // btn2
            // 
            this.btn2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn2.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btn2.Location = new System.Drawing.Point(161, 246);
            this.btn2.Name = "btn2";
            this.btn2.Size = new System.Drawing.Size(75, 23);
            this.btn2.TabIndex = 12;
            this.btn2.UseVisualStyleBackColor = true;
            // 
            // txtdialogBoxInput1
            // 
            this.txtdialogBoxInput1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput1.Location = new System.Drawing.Point(118, 94);
            this.txtdialogBoxInput1.Name = "txtdialogBoxInput1";
            this.txtdialogBoxInput1.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput1.TabIndex = 0;
            this.txtdialogBoxInput1.Visible = false;
            this.txtdialogBoxInput1.Enter += new System.EventHandler(this.txtdialogBoxInput_Enter);
            // 
            // lblBody
            // 
            this.lblBody.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBody.BackColor = System.Drawing.SystemColors.Control;
            this.lblBody.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblBody.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBody.Location = new System.Drawing.Point(12, 12);
            this.lblBody.Multiline = true;
            this.lblBody.Name = "lblBody";
            this.lblBody.Size = new System.Drawing.Size(294, 78);
            this.lblBody.TabIndex = 3;
            this.lblBody.TabStop = false;
            this.lblBody.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtLabelInput1
            // 
            this.txtLabelInput1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput1.AutoSize = true;
            this.txtLabelInput1.Location = new System.Drawing.Point(19, 100);
            this.txtLabelInput1.Name = "txtLabelInput1";
            this.txtLabelInput1.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput1.TabIndex = 4;
            this.txtLabelInput1.Visible = false;
            // 
            // txtLabelInput2
            // 
            this.txtLabelInput2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput2.AutoSize = true;
            this.txtLabelInput2.Location = new System.Drawing.Point(19, 123);
            this.txtLabelInput2.Name = "txtLabelInput2";
            this.txtLabelInput2.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput2.TabIndex = 6;
            this.txtLabelInput2.Visible = false;
            // 
            // txtdialogBoxInput2
            // 
            this.txtdialogBoxInput2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput2.Location = new System.Drawing.Point(118, 117);
            this.txtdialogBoxInput2.Name = "txtdialogBoxInput2";
            this.txtdialogBoxInput2.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput2.TabIndex = 1;
            this.txtdialogBoxInput2.Visible = false;
            // 
            // txtLabelInput3
            // 
            this.txtLabelInput3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput3.AutoSize = true;
            this.txtLabelInput3.Location = new System.Drawing.Point(19, 146);
            this.txtLabelInput3.Name = "txtLabelInput3";
            this.txtLabelInput3.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput3.TabIndex = 8;
            this.txtLabelInput3.Visible = false;
            // 
            // txtdialogBoxInput3
            // 
            this.txtdialogBoxInput3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput3.Location = new System.Drawing.Point(118, 140);
            this.txtdialogBoxInput3.Name = "txtdialogBoxInput3";
            this.txtdialogBoxInput3.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput3.TabIndex = 2;
            this.txtdialogBoxInput3.Visible = false;
            // 
            // txtLabelInput4
            // 
            this.txtLabelInput4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput4.AutoSize = true;
            this.txtLabelInput4.Location = new System.Drawing.Point(19, 169);
            this.txtLabelInput4.Name = "txtLabelInput4";
            this.txtLabelInput4.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput4.TabIndex = 10;
            this.txtLabelInput4.Visible = false;
            // 
            // txtdialogBoxInput4
            // 
            this.txtdialogBoxInput4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput4.Location = new System.Drawing.Point(118, 163);
            this.txtdialogBoxInput4.Name = "txtdialogBoxInput4";
            this.txtdialogBoxInput4.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput4.TabIndex = 3;
            this.txtdialogBoxInput4.Visible = false;
            // 
            // txtLabelInput5
            // 
            this.txtLabelInput5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput5.AutoSize = true;
            this.txtLabelInput5.Location = new System.Drawing.Point(19, 194);
            this.txtLabelInput5.Name = "txtLabelInput5";
            this.txtLabelInput5.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput5.TabIndex = 12;
            this.txtLabelInput5.Visible = false;
            // 
            // txtdialogBoxInput5
            // 
            this.txtdialogBoxInput5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput5.Location = new System.Drawing.Point(118, 188);
            this.txtdialogBoxInput5.Name = "txtdialogBoxInput5";
            this.txtdialogBoxInput5.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput5.TabIndex = 4;
            this.txtdialogBoxInput5.Visible = false;
            // 
            // txtLabelInput6
            // 
            this.txtLabelInput6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtLabelInput6.AutoSize = true;
            this.txtLabelInput6.Location = new System.Drawing.Point(19, 218);
            this.txtLabelInput6.Name = "txtLabelInput6";
            this.txtLabelInput6.Size = new System.Drawing.Size(0, 13);
            this.txtLabelInput6.TabIndex = 14;
            this.txtLabelInput6.Visible = false;
            // 
            // txtdialogBoxInput6
            // 
            this.txtdialogBoxInput6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtdialogBoxInput6.Location = new System.Drawing.Point(118, 212);
            this.txtdialogBoxInput6.Name = "txtdialogBoxInput6";
            this.txtdialogBoxInput6.Size = new System.Drawing.Size(186, 20);
            this.txtdialogBoxInput6.TabIndex = 10;
            this.txtdialogBoxInput6.Visible = false;
            // 
            // DialogBoxMulti
            // 
            this.AcceptButton = this.btn1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn2;
            this.ClientSize = new System.Drawing.Size(311, 276);
            this.ControlBox = false;
            this.Controls.Add(this.txtLabelInput6);
            this.Controls.Add(this.txtdialogBoxInput6);
            this.Controls.Add(this.txtLabelInput5);
            this.Controls.Add(this.txtdialogBoxInput5);
            this.Controls.Add(this.txtLabelInput4);
            this.Controls.Add(this.txtdialogBoxInput4);
            this.Controls.Add(this.txtLabelInput3);
            this.Controls.Add(this.txtdialogBoxInput3);
            this.Controls.Add(this.txtLabelInput2);
            this.Controls.Add(this.txtdialogBoxInput2);
            this.Controls.Add(this.txtLabelInput1);
            this.Controls.Add(this.lblBody);
            this.Controls.Add(this.txtdialogBoxInput1);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.btn1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(327, 292);
            this.Name = "DialogBoxMulti";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.DialogBox_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
