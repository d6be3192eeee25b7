/*
 * A TopMost dialog built on DialogBox asks for an unlock reason and a Yes/No answer to "Are you
 * with the Applicant?". It keeps btn1 disabled until both are given. Typing in the reason box and
 * clicking either radio button call validatingRadio. That method enables btn1 only when the
 * trimmed reason has at least minLength characters and one radio button is checked. Leaving the
 * reason box with shorter text runs txtReason_Validating, which disables btn1 again and blocks the
 * focus change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for UnlockInfo.
	/// </summary>
	public class UnlockInfo : DialogBox
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblAreYouWithTheApplicant;
		public System.Windows.Forms.RadioButton rbYes;
		public System.Windows.Forms.RadioButton rbNo;
		public System.Windows.Forms.TextBox txtReason;
		bool validateOnYes = false;
		/// <summary>
		/// Minimum length of the trimmed reason, used by both checks.
		/// </summary>
		int minLength = 10;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// buttonSelection is cast straight to DialogBoxButtonsEnum, so pass one of its values.
        /// </summary>
        public UnlockInfo(int buttonSelection, string dialogBody)
            : base(buttonSelection, dialogBody)
        {
            // InitializeComponent runs after this call. Its settings for btn1, btn2 and
            // txtdialogBoxInput (disabled, moved, hidden) therefore override any that this call
            // makes.
            dialogButtonInitalize((DialogBoxButtonsEnum)buttonSelection, dialogBody);
            InitializeComponent();
		}

		private void txtReason_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string message = string.Empty;
			// The text is trimmed, so spaces don't count. For example, "  short  " trims to 5
			// characters, which is below 10 and fails.
			if(this.txtReason.Text.Trim().Length < minLength)
			{
				this.btn1.Enabled = false;
				this.txtReason.SelectAll();
                message = "Please enter at least " + minLength.ToString() + " characters for your unlock reason.";
                System.Windows.Forms.MessageBox.Show(message, "FYI");
                // Cancelling the Validating event keeps focus in txtReason until the text is long
                // enough.
                e.Cancel = true;
			}
		}

		public void validatingRadio()
		{
            // Both conditions are needed. With 12 characters and no radio button checked, btn1
            // stays disabled.
            if (this.txtReason.Text.Trim().Length >= minLength
                 && ( rbYes.Checked || rbNo.Checked )
               )
                this.btn1.Enabled = true;
            else
                this.btn1.Enabled = false;
		}

		private void rbNo_Click(object sender, System.EventArgs e)
		{
			validatingRadio();		
		}

		private void rbYes_Click(object sender, System.EventArgs e)
		{
			validatingRadio();
		}


		private void txtReason_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.validatingRadio();	
		}

		private void btn1_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container, if one was created, before the base class
            // disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.rbYes = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblAreYouWithTheApplicant = new System.Windows.Forms.Label();
            this.rbNo = new System.Windows.Forms.RadioButton();
            this.txtReason = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtdialogBoxInput
            // 
            this.txtdialogBoxInput.Enabled = false;
            this.txtdialogBoxInput.Location = new System.Drawing.Point(12, 37);
            this.txtdialogBoxInput.PromptChar = ' ';
            this.txtdialogBoxInput.Size = new System.Drawing.Size(283, 20);
            this.txtdialogBoxInput.Visible = false;
            // 
            // lblBody
            // 
            this.lblBody.Size = new System.Drawing.Size(290, 19);
            // 
            // btn1
            // 
            this.btn1.Enabled = false;
            this.btn1.Location = new System.Drawing.Point(84, 161);
            this.btn1.TabIndex = 3;
            this.btn1.Click += new System.EventHandler(this.btn1_Click);
            // 
            // btn2
            // 
            this.btn2.Location = new System.Drawing.Point(161, 161);
            this.btn2.TabIndex = 4;
            // 
            // rbYes
            // 
            this.rbYes.AutoSize = true;
            this.rbYes.Location = new System.Drawing.Point(169, 9);
            this.rbYes.Name = "rbYes";
            this.rbYes.Size = new System.Drawing.Size(43, 17);
            this.rbYes.TabIndex = 1;
            this.rbYes.TabStop = true;
            this.rbYes.Text = "Yes";
            this.rbYes.UseVisualStyleBackColor = true;
            this.rbYes.Click += new System.EventHandler(this.rbYes_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.Controls.Add(this.lblAreYouWithTheApplicant);
            this.panel1.Controls.Add(this.rbNo);
            this.panel1.Controls.Add(this.rbYes);
            this.panel1.Location = new System.Drawing.Point(23, 122);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(259, 32);
            this.panel1.TabIndex = 5;
            // 
            // lblAreYouWithTheApplicant
            // 
            this.lblAreYouWithTheApplicant.AutoSize = true;
            this.lblAreYouWithTheApplicant.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAreYouWithTheApplicant.Location = new System.Drawing.Point(3, 10);
            this.lblAreYouWithTheApplicant.Name = "lblAreYouWithTheApplicant";
            this.lblAreYouWithTheApplicant.Size = new System.Drawing.Size(163, 13);
            this.lblAreYouWithTheApplicant.TabIndex = 6;
            this.lblAreYouWithTheApplicant.Text = "Are you with the Applicant?";
            // 
            // rbNo
            // 
            this.rbNo.AutoSize = true;
            this.rbNo.Location = new System.Drawing.Point(218, 9);
            this.rbNo.Name = "rbNo";
            this.rbNo.Size = new System.Drawing.Size(39, 17);
            this.rbNo.TabIndex = 2;
            this.rbNo.TabStop = true;
            this.rbNo.Text = "No";
            this.rbNo.UseVisualStyleBackColor = true;
            this.rbNo.Click += new System.EventHandler(this.rbNo_Click);
            // 
            // txtReason
            // 
            this.txtReason.Location = new System.Drawing.Point(12, 37);
            this.txtReason.Multiline = true;
            this.txtReason.Name = "txtReason";
            this.txtReason.Size = new System.Drawing.Size(290, 79);
            this.txtReason.TabIndex = 0;
            this.txtReason.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtReason_KeyDown);
            this.txtReason.Validating += new System.ComponentModel.CancelEventHandler(this.txtReason_Validating);
            // 
            // UnlockInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(307, 189);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtReason);
            this.Name = "UnlockInfo";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.btn1, 0);
            this.Controls.SetChildIndex(this.btn2, 0);
            this.Controls.SetChildIndex(this.txtReason, 0);
            this.Controls.SetChildIndex(this.txtdialogBoxInput, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblBody, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

	}
}
