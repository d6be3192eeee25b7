using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
    /// <summary>
    /// Modal dialog for typing or applying a signature. The caller reads SignatureText and
    /// SignatureTime after it closes; both are empty if the first showing closes without signing.
    /// </summary>
    public class FormFillerSignatureCapture : System.Windows.Forms.Form
    {
        private bool _showAuthorizeButton = false;
        private System.Windows.Forms.TextBox txtSignature;
        private System.Windows.Forms.Button btnSign;
        private System.Windows.Forms.Label lblDesc;
        private Label lblSigner;
        private System.Windows.Forms.Button btnAuthorize;
        private System.Windows.Forms.Label lblAuthorize;
        private FormFillerSignature.SignerType _signer = FormFillerSignature.SignerType.Applicant;
        private string _signatureCache = string.Empty;
        private string _signatureText = string.Empty;
        private string _signatureTime = string.Empty;

        private System.ComponentModel.IContainer components = null;

        public FormFillerSignatureCapture()
        {
            InitializeComponent();
        }

        public FormFillerSignature.SignerType Signer
        {
            set { _signer = value; }
            get { return _signer; }
        }

        public string SignatureCache
        {
            set { _signatureCache = value; }
            get { return _signatureCache; }
        }

        //
        // Saved Values
        //

        public string SignatureText
        {
            set { _signatureText = value; }
            get { return _signatureText; }
        }

        public string SignatureTime
        {
            set { _signatureTime = value; }
            get { return _signatureTime; }
        }

        public bool ShowAuthorizeButton
        {
            set { _showAuthorizeButton = value; }
            get { return _showAuthorizeButton; }
        }

        private void btnSign_Click(object sender, System.EventArgs e)
        {
            this._signatureText = this.txtSignature.Text;
            // Written in the invariant culture, whatever the user's, as SetDateBox parses it back.
            this._signatureTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            this.Close();
        }

        private void btnAuthorize_Click(object sender, EventArgs e)
        {
            // Applies the cached text verbatim. The caller skips its name check for this case.
            this._signatureText = this.SignatureCache;
            this._signatureTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            this.Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Apply mode needs both a cache and a signer other than None. It hides the text box
            // and shows the apply button and its wording.
            if (this._showAuthorizeButton && this._signer != FormFillerSignature.SignerType.None)
            {
                this.btnAuthorize.Enabled = true;
                this.btnAuthorize.Visible = true;

                this.txtSignature.Enabled = false;
                this.txtSignature.Visible = false;
                this.btnSign.Enabled = false;
                this.btnSign.Visible = false;
                this.lblSigner.Visible = false;

                lblAuthorize.Visible = true;

                this.Text = "Signature Application";
            }
            else
            {
                this.btnAuthorize.Enabled = false;
                this.btnAuthorize.Visible = false;

                this.txtSignature.Enabled = true;
                this.txtSignature.Visible = true;
                this.btnSign.Enabled = true;
                this.btnSign.Visible = true;
                this.lblSigner.Visible = true;

                lblAuthorize.Visible = false;

                this.Text = "Signature Capture";
            }

            // Only Insured gets the "Proposed" prefix; None is shown as Applicant.
            if (this._signer == FormFillerSignature.SignerType.Insured)
            {
                this.Text = this.Text + " - Proposed " + this._signer.ToString();
                this.lblSigner.Text = "Proposed " + this._signer.ToString() + ":";
                this.lblSigner.TextAlign = ContentAlignment.TopLeft;
            }
            else if (this._signer == FormFillerSignature.SignerType.None)
            {
                this.Text = this.Text + " - Applicant";
                this.lblSigner.Text = "Applicant:";
            }
            else
            {
                this.Text = this.Text + " - " + this._signer.ToString();
                this.lblSigner.Text = this._signer.ToString() + ":";
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Escape || keyData == Keys.Return)
            {
                return true;
            }
            else
                return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Return does what the visible button would do, and takes the cache whenever the apply
        /// button is shown. Escape closes without touching SignatureText or SignatureTime, so a
        /// reopened dialog returns its previous values.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                    if (this._showAuthorizeButton && this._signer != FormFillerSignature.SignerType.None)
                    {
                        this._signatureText = this.SignatureCache;
                    }
                    else
                    {
                        this._signatureText = txtSignature.Text;
                    }
                    _signatureTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                    this.Close();
                    break;

                case Keys.Escape:
                    this.Close();
                    break;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Places the dialog at sigPoint, shifting it left or up just enough that its right or
        /// bottom edge meets the working area's edge. A working area right of 1920, width 395 and X
        /// 1700 give X 1525. The left and top edges are not checked.
        /// </summary>
        public void SetNearestLocation(Point sigPoint, Screen s)
        {
            int xLocation = 0;
            int yLocation = 0;

            if (sigPoint.X + this.Width < s.WorkingArea.Right)
            {
                xLocation = sigPoint.X;
            }
            else
            {
                xLocation = sigPoint.X - ((sigPoint.X + this.Width) - s.WorkingArea.Right);
            }
            if (sigPoint.Y + this.Height < s.WorkingArea.Bottom)
            {
                yLocation = sigPoint.Y;
            }
            else
            {
                yLocation = sigPoint.Y - ((sigPoint.Y + this.Height) - s.WorkingArea.Bottom);
            }

            this.Location = new Point(xLocation, yLocation);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSignature = new System.Windows.Forms.TextBox();
            this.btnSign = new System.Windows.Forms.Button();
            this.lblDesc = new System.Windows.Forms.Label();
            this.lblSigner = new System.Windows.Forms.Label();
            this.btnAuthorize = new System.Windows.Forms.Button();
            this.lblAuthorize = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtSignature
            // 
            this.txtSignature.BackColor = System.Drawing.Color.PaleTurquoise;
            this.txtSignature.Location = new System.Drawing.Point(133, 56);
            this.txtSignature.MaxLength = 50;
            this.txtSignature.Name = "txtSignature";
            this.txtSignature.Size = new System.Drawing.Size(165, 20);
            this.txtSignature.TabIndex = 0;
            // 
            // btnSign
            // 
            this.btnSign.Location = new System.Drawing.Point(304, 54);
            this.btnSign.Name = "btnSign";
            this.btnSign.Size = new System.Drawing.Size(53, 23);
            this.btnSign.TabIndex = 1;
            this.btnSign.Text = "Sign";
            this.btnSign.UseVisualStyleBackColor = true;
            this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
            // 
            // lblDesc
            // 
            this.lblDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDesc.Location = new System.Drawing.Point(20, 18);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(360, 26);
            this.lblDesc.TabIndex = 2;
            this.lblDesc.Text = "I have reviewed this document. By typing in my name on the line below I agree tha" +
    "t it constitutes my electronic signature and is legally binding.";
            // 
            // lblSigner
            // 
            this.lblSigner.Location = new System.Drawing.Point(20, 59);
            this.lblSigner.Name = "lblSigner";
            this.lblSigner.Size = new System.Drawing.Size(103, 13);
            this.lblSigner.TabIndex = 3;
            this.lblSigner.Text = "Proposed Insured:";
            this.lblSigner.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnAuthorize
            // 
            this.btnAuthorize.Location = new System.Drawing.Point(151, 54);
            this.btnAuthorize.Name = "btnAuthorize";
            this.btnAuthorize.Size = new System.Drawing.Size(97, 23);
            this.btnAuthorize.TabIndex = 4;
            this.btnAuthorize.Text = "Apply Signature";
            this.btnAuthorize.UseVisualStyleBackColor = true;
            this.btnAuthorize.Visible = false;
            this.btnAuthorize.Click += new System.EventHandler(this.btnAuthorize_Click);
            // 
            // lblAuthorize
            // 
            this.lblAuthorize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuthorize.Location = new System.Drawing.Point(20, 18);
            this.lblAuthorize.Name = "lblAuthorize";
            this.lblAuthorize.Size = new System.Drawing.Size(354, 26);
            this.lblAuthorize.TabIndex = 5;
            this.lblAuthorize.Text = "I have reviewed this document. I am applying my electronic signature and a" +
    "gree it is legally binding.";
            this.lblAuthorize.Visible = false;
            // 
            // FormFillerSignatureCapture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(387, 95);
            this.Controls.Add(this.lblAuthorize);
            this.Controls.Add(this.btnAuthorize);
            this.Controls.Add(this.lblSigner);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.btnSign);
            this.Controls.Add(this.txtSignature);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(395, 129);
            this.MinimumSize = new System.Drawing.Size(395, 129);
            this.Name = "FormFillerSignatureCapture";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Signature Capture";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
