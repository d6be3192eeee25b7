/*
 * Shows a typed electronic signature as rendered text beside a small sign button, and redraws that
 * signature onto a graphics surface for PDF output. Clicking the button opens a
 * FormFillerSignatureCapture dialog and title-cases the returned name. It then checks the name
 * against FirstName and LastName, raises SignatureChanged, and draws the image with the dialog's
 * timestamp. Cached signature text arrives through OnSignatureCacheChanged and lets the dialog
 * offer a one-click apply instead of typing. GenerateBitmapImage draws both the on-screen picture
 * and the scaled PDF copy, so the font size and timestamp settings affect both.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;


namespace Pririvia.FormFillerControls
{
    public class FormFillerSignature : FormFillerPanel
    {
        public System.Windows.Forms.Button btnSign;
        public System.Windows.Forms.PictureBox pctSignature;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Color _backGroundColor = Color.White;
        private Color _disabledColor = Color.White;
        private Color _buttonBackGroundColor = Color.PaleTurquoise;
        private SignerType _signerType = SignerType.None;
        private string _signatureText = string.Empty;
        private string _signatureTimestamp = string.Empty;
        /// <summary>
        /// Text the capture dialog offers through its apply button; OnSignatureCacheChanged fills
        /// it and choosing to re-sign empties it.
        /// </summary>
        private string _signatureCache = string.Empty;
        private string _formObjectID = string.Empty;
        private string _fullName = string.Empty;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private bool _changeSigTimeStamp = false;
        private DateTime _signed;

        private bool _showSignatureTimeStamp = true;
        /// <summary>
        /// Point size of the signature text before scaling; the setter keeps it at 36 or below.
        /// </summary>
        private int _signatureFontSize = 18;
        /// <summary>
        /// SetSignatureImage places the picture box this many pixels right of the button's right
        /// edge and SignatureOffsetY pixels above the button's top.
        /// </summary>
        private int _signatureOffsetX = 2;
        private int _signatureOffsetY = 6;

        #region Events
        public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);

        public event SignatureChangedEventHandler SignatureChanged;
        /// <summary>
        /// Drops the event entirely while the signer type is None, so a control with no signer
        /// assigned never notifies listeners.
        /// </summary>
        protected virtual void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            if (_signerType == SignerType.None)
                return;

            if (SignatureChanged != null)
            {
                SignatureChanged(this, e);
            }
        }
        /// <summary>
        /// Copies incoming text into the cache only when this control's FormObjectID is in
        /// e.ParentChildFormIDs and the signer types match. For example, an Owner signature reaches
        /// only Owner controls of listed forms. The next sign click then shows the dialog's apply
        /// button.
        /// </summary>
        public virtual void OnSignatureCacheChanged(object sender, SignatureChangedEventArgs e)
        {
            if (e.ParentChildFormIDs.Contains(FormObjectID))
            {
                if (e.Signer == _signerType)
                {
                    _signatureCache = e.SignatureText;
                }
            }
        }
        #endregion

        #region Properties
        [DefaultValue(typeof(Color), "LightGray")]
        public override Color DisabledColor
        {
            get { return _disabledColor; }
            set { _disabledColor = value; }
        }

        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            // Whatever value is assigned, the control's own background stays Transparent.
            set { base.BackColor = Color.Transparent; }
        }

        [Browsable(true), DefaultValue(typeof(Color), "Transparent")]
        public override Color BackGroundColor
        {
            // Red while HasError is set; SetErrorCondition relies on this to colour the button.
            get
            {
                if (HasError)
                {
                    return Color.Red;
                }
                else
                {
                    return this._backGroundColor;
                }
            }
            set
            {
                // The assigned value is not stored; the field becomes Transparent and is pushed to
                // BackColor.
                this._backGroundColor = Color.Transparent;
                this.BackColor = BackGroundColor;
            }
        }

        [Browsable(true), DefaultValue(typeof(Color), "PaleTurquoise")]
        public Color ButtonBackGroundColor
        {
            // Red while HasError is set, otherwise the stored colour; RemoveErrorCondition reads
            // this after clearing HasError to restore the normal colour.
            get
            {
                if (HasError)
                {
                    return Color.Red;
                }
                else
                {
                    return this._buttonBackGroundColor;
                }
            }
            set
            {
                this._buttonBackGroundColor = value;
                btnSign.BackColor = _buttonBackGroundColor;
            }
        }

        public string SignatureText
        {
            get { return _signatureText; }
            // Assigning the text redraws the picture at once, drawing the timestamp too when
            // ShowSignatureTimeStamp is on.
            set { _signatureText = value; SetSignatureImage(); }
        }

        public string SignatureTimeStamp
        {
            get { return _signatureTimestamp; }
            set { _signatureTimestamp = value; }
        }

        public bool SetSigTime
        {
            get { return _changeSigTimeStamp; }
            set { _changeSigTimeStamp = value; }
        }

        public bool ShowSignatureTimeStamp
        {
            get { return _showSignatureTimeStamp; }
            set { _showSignatureTimeStamp = value; }
        }

        public int SignatureFontSize
        {
            get { return _signatureFontSize; }
            // Values above 36 are ignored and the previous size is kept; there is no lower bound.
            set { if (value <= 36) _signatureFontSize = value; }
        }

        public int SignatureOffsetX
        {
            get { return _signatureOffsetX; }
            set { _signatureOffsetX = value; }
        }

        public int SignatureOffsetY
        {
            get { return _signatureOffsetY; }
            set { _signatureOffsetY = value; }
        }

        public SignerType Signer
        {
            get { return _signerType; }
            set { _signerType = value; }
        }

        public string SignatureCache
        {
            get { return _signatureCache; }
            set { _signatureCache = value; }
        }

        public string FormObjectID
        {
            get { return _formObjectID; }
            set { _formObjectID = value; }
        }

        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }
        #endregion

        public FormFillerSignature()
        {
            InitializeComponent();
            DrawText = true;
            // Starting disabled makes OnEnabledChanged paint the button in DisabledColor until the
            // host enables it.
            Enabled = false;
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSign = new System.Windows.Forms.Button();
            this.pctSignature = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // btnSign
            // 
            this.btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSign.BackColor = System.Drawing.Color.PaleTurquoise;
            this.btnSign.Location = new System.Drawing.Point(0, 6);
            this.btnSign.Name = "btnSign";
            this.btnSign.Size = new System.Drawing.Size(20, 20);
            this.btnSign.TabIndex = 0;
            this.btnSign.Text = "X";
            this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
            // 
            // pctSignature
            // 
            this.pctSignature.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pctSignature.Location = new System.Drawing.Point(36, 12);
            this.pctSignature.Name = "pctSignature";
            this.pctSignature.Size = new System.Drawing.Size(258, 18);
            this.pctSignature.TabIndex = 4;
            this.pctSignature.TabStop = false;
            // 
            // FormFillerSignature
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pctSignature);
            this.Controls.Add(this.btnSign);
            this.Name = "FormFillerSignature";
            this.Size = new System.Drawing.Size(296, 30);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Empties the text, timestamp and picture but keeps the cache, so a cleared control can
        /// still offer the apply button. Afterwards IsValid returns false and DrawControl draws
        /// nothing.
        /// </summary>
        public override void Clear()
        {
            _signatureText = string.Empty;
            _signatureTimestamp = string.Empty;
            pctSignature.Image = null;
        }

        #region Override methods
        /// <summary>
        /// Keeps a fixed proportion: the width is at least 275 and the height is (width - 50) / 5,
        /// and Top moves so the bottom edge stays put. For example, width 300, height 30 and top
        /// 100 give height 50 and top 80, with the bottom still at 130. A width of 200 is widened
        /// to 275, giving height 45.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            int minWidth = 275;
            int width = this.Width > minWidth ? this.Width : minWidth;
            int height = (width - 50) / 5;
            int top = this.Top - ((height) - this.Height);
            this.SetBounds(this.Left, top, width, height);
            // Sits the 20-pixel button 10 pixels above the bottom, e.g. top 20 for height 50; the
            // picture box starts 2 pixels below the button's top.
            this.btnSign.Top = this.Height - this.btnSign.Height - 10;
            this.pctSignature.SetBounds(20, this.btnSign.Top + 2, width - 10, height);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                btnSign.BackColor = ButtonBackGroundColor;
            }
            else
            {
                btnSign.BackColor = DisabledColor;
            }
        }

        /// <summary>
        /// Outside the designer, focusing the control highlights the button, clears any error mark
        /// and raises the control above overlapping siblings.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            if (!DesignMode)
            {
                btnSign.BackColor = HighLightColor;
                RemoveErrorCondition();
                BringToFront();
            }
        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Undoes the highlight applied in OnEnter.
            btnSign.BackColor = ButtonBackGroundColor;
            _signed = Convert.ToDateTime(System.DateTime.Now, new CultureInfo("en-US", false).DateTimeFormat);
        }
        #endregion

        /// <summary>
        /// Builds a clip region from every horizontal run of pixels that differ from the given
        /// colour. Each run becomes a one-pixel-high rectangle: if row 3 differs at x 5 to 9 and
        /// matches at x 10, the rectangle is X 5, Y 3, width 5. A run still open at a row's end is
        /// closed at the image width, and an image with no differing pixel yields an empty region.
        /// </summary>
        protected Region GetRegion(Bitmap image, Color color)
        {
            Region region = new Region();
            region.MakeEmpty();

            Rectangle rect = new Rectangle(0, 0, 0, 0);
            // FromArgb with three components sets alpha to 255, so a pixel with any other alpha
            // never matches the key colour.
            Color check = Color.FromArgb(color.R, color.G, color.B);
            bool newRegion = false;

            for (int i = 0; i < image.Height; i++)
            {
                for (int j = 0; j < image.Width; j++)
                {
                    if (!newRegion)
                    {
                        if (image.GetPixel(j, i) != check)
                        {
                            newRegion = true;
                            rect.X = j;
                            rect.Y = i;
                            rect.Height = 1;
                        }
                    }
                    else
                    {
                        if (image.GetPixel(j, i) == check)
                        {
                            newRegion = false;
                            rect.Width = j - rect.X;
                            region.Union(rect);
                        }
                    }
                }
                if (newRegion)
                {
                    newRegion = false;
                    rect.Width = image.Width - rect.X;
                    region.Union(rect);
                }
            }

            return region;
        }

        /// <summary>
        /// Renders at the picture box's current size, in black, at scale 1.
        /// </summary>
        public Image GenerateBitmapImage()
        {
            int w = this.pctSignature.Width;
            int h = this.pctSignature.Height;
            return GenerateBitmapImage(w, h);
        }

        public Image GenerateBitmapImage(Color color)
        {
            int w = this.pctSignature.Width;
            int h = this.pctSignature.Height;
            return GenerateBitmapImage(w, h, color, 1.0f);
        }

        public Image GenerateBitmapImage(int width, int height)
        {
            return GenerateBitmapImage(width, height, Color.Black, 1.0f);
        }
        public Image GenerateBitmapImage(int width, int height, float scale)
        {
            return GenerateBitmapImage(width, height, Color.Black, scale);
        }
        /// <summary>
        /// Returns a new bitmap that the caller owns, left blank when the text is empty. Otherwise
        /// the text is drawn at the top-left in the BERNARD font at SignatureFontSize * scale. If
        /// enabled, the timestamp follows in Arial at 8 * scale, just right of the measured text
        /// width and 6 pixels down; that 6-pixel offset is not scaled.
        /// </summary>
        public Image GenerateBitmapImage(int width, int height, Color color, float scale)
        {
            Bitmap i = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(i);
            using (SolidBrush sb = new SolidBrush(color))
            {
                if (_signatureText.Length > 0)
                {
                    float textWidth;
                    using (Font f = new Font("BERNARD", _signatureFontSize * scale, FontStyle.Regular))
                    {
                        textWidth = g.MeasureString(_signatureText, f).Width;
                        g.DrawString(_signatureText, f, sb, 0, 0);
                    }
                    if (_showSignatureTimeStamp)
                    {
                        using (Font f2 = new Font("Arial", 8 * scale))
                        {
                            // With no stored timestamp the current time is drawn instead, and it
                            // is not written back to SignatureTimeStamp.
                            if (string.IsNullOrEmpty(SignatureTimeStamp))
                            {
                                string sDate = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                                g.DrawString(sDate, f2, sb, textWidth, 6);
                            }
                            else
                            {
                                g.DrawString(_signatureTimestamp, f2, sb, textWidth, 6);
                            }
                        }
                    }
                }
            }

            return i;
        }

        #region Events

        /// <summary>
        /// Runs one signing attempt. If a signature exists, the user must answer Yes to re-sign,
        /// which also drops the cache so the dialog offers typing rather than applying. Answering
        /// No ends the click with nothing changed.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            bool showSignatureBox = true;

            // A Payor control is sent behind its siblings before the dialog opens.
            if (_signerType == SignerType.Payor)
                SendToBack();

            if (_signatureText.Length > 0)
            {
                if (MessageBox.Show("Do you wish to re-sign?", "Re-Sign", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _signatureCache = string.Empty;
                    ClearSignatureImage();
                }
                else
                {
                    showSignatureBox = false;
                }
            }

            if (showSignatureBox)
            {
                // The dialog is placed at the control's bottom-left corner in screen coordinates,
                // then pulled back inside that screen's working area by SetNearestLocation.
                Point p = this.PointToScreen(new Point(0, this.Height));
                Screen s = Screen.FromPoint(p);

                FormFillerSignatureCapture ffsc = new FormFillerSignatureCapture();
                if (_signatureCache.Length > 0)
                {
                    ffsc.ShowAuthorizeButton = true;
                    ffsc.SignatureCache = _signatureCache;
                }
                ffsc.Signer = _signerType;
                ffsc.SetNearestLocation(p, s);

                TestSignature(ffsc);
            }
        }

        /// <summary>
        /// Shows the dialog modally and takes its text lowercased then title-cased, so "jOHN SMITH"
        /// becomes "John Smith". An empty result leaves _signatureText empty and skips the event
        /// and the redraw. The first and last space-separated words are compared case-insensitively
        /// with FirstName and LastName. This check runs only for a typed signature (the dialog's
        /// cache is empty) and only when either name is set.
        /// </summary>
        private void TestSignature(FormFillerSignatureCapture ffsc)
        {
            ffsc.ShowDialog();

            _signatureText = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(ffsc.SignatureText.ToLower());

            if (this._signatureText.Length > 0)
            {
                string[] names = this._signatureText.Split(new char[] { ' ' });
                if (names.Length > 0)
                {
                    string sigFirstName = names[0].ToLower();
                    string sigLastName = names[names.Length - 1].ToLower();

                    if (FirstName != string.Empty || LastName != string.Empty)
                    {
                        if (ffsc.SignatureCache == string.Empty)
                        {
                            if (sigFirstName != FirstName.ToLower() || sigLastName != LastName.ToLower())
                            {
                                if (MessageBox.Show("Signature does not match application. Do you want to proceed?", "Signature does not match", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                {
                                    // Declining the mismatch prompt reopens the same dialog and
                                    // re-runs the whole check recursively; returning here keeps
                                    // this call from raising the event a second time.
                                    TestSignature(ffsc);
                                    return;
                                }
                            }
                        }
                    }

                    // The event goes out with an empty ParentChildFormIDs list, before the
                    // timestamp is updated.
                    SignatureChangedEventArgs s = new SignatureChangedEventArgs();
                    s.Signer = _signerType;
                    s.SignatureText = _signatureText;
                    s.FormObjectID = _formObjectID;
                    s.ParentChildFormIDs = new ArrayList();
                    OnSignatureChanged(this, s);

                    // The timestamp must be set before SetSignatureImage, which draws it next to
                    // the name.
                    this.SignatureTimeStamp = ffsc.SignatureTime;
                    SetSignatureImage();
                }
            }
        }

        /// <summary>
        /// Draws the current text into the picture box, clips the box to the drawn pixels using
        /// GetRegion against white, and moves it beside the button. With the defaults, the left
        /// edge is 20 + 2 = 22 and the top is 6 pixels above the button's top.
        /// </summary>
        protected virtual void SetSignatureImage()
        {
            Image i = GenerateBitmapImage();
            pctSignature.Image = i;

            // The region is read from a copy, which can be disposed at once while the box keeps
            // the original image.
            using (Bitmap b = new Bitmap(i))
            {
                pctSignature.Region = GetRegion(b, Color.White);
                pctSignature.SetBounds(btnSign.Right + _signatureOffsetX, btnSign.Top - _signatureOffsetY, pctSignature.Bounds.Width, pctSignature.Bounds.Height);
            }
        }

        protected virtual void ClearSignatureImage()
        {
            // A transparent brush leaves the new image blank; the text field is not cleared here
            // because TestSignature overwrites it next.
            pctSignature.Image = GenerateBitmapImage(Color.Transparent);
            SignatureTimeStamp = "";
        }
        #endregion

        #region Error Functions

        /// <summary>
        /// HasError must be set first, since BackGroundColor returns red only while it is true.
        /// </summary>
        public override void SetErrorCondition()
        {
            HasError = true;
            btnSign.BackColor = BackGroundColor;
        }
        public override void RemoveErrorCondition()
        {
            if (ErrorProvider != null)
            {
                ErrorProvider.Clear();
            }
            HasError = false;
            btnSign.BackColor = ButtonBackGroundColor;
        }
        #endregion

        #region PDF Drawing Functions
        /// <summary>
        /// Regenerates the signature at the scaled size rather than stretching the screen image,
        /// scaling the font by XScale and making white transparent. For example, XScale 2 and a
        /// 258-pixel-wide box give a 516-pixel bitmap with 36-point text. Convert.ToInt16 throws
        /// OverflowException for values above 32767.
        /// </summary>
        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            if (DrawText)
            {
                if (pctSignature.Image != null)
                {
                    Rectangle rect = new Rectangle(Convert.ToInt16((LeftOffSet + this.Left + pctSignature.Left) * XScale),
                        Convert.ToInt16((TopOffSet + this.Top + pctSignature.Top) * YScale),
                        Convert.ToInt16(pctSignature.Width * XScale),
                        Convert.ToInt16(pctSignature.Height * YScale));

                    using (Bitmap b = (Bitmap)this.GenerateBitmapImage(Convert.ToInt16(pctSignature.Width * XScale), Convert.ToInt16(pctSignature.Height * YScale), XScale))
                    {
                        b.MakeTransparent(Color.White);

                        g.DrawImage(b, rect, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// True once any signature text is held, whether it was typed or applied from the cache.
        /// </summary>
        public bool IsValid()
        {
            return this._signatureText.Length > 0;
        }


        /// <summary>
        /// Identifies the signing party: None suppresses SignatureChanged, Payor is sent to the
        /// back on click, and Insured is labelled "Proposed Insured" in the dialog.
        /// </summary>
        public enum SignerType
        {
            None,
            Agent,
            Applicant,
            Insured,
            Owner,
            Owner2,
            Payor,
            Spouse,
            Child,
            PolicyOwner
        }
    }
}
