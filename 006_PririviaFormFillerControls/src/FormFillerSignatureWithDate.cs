using System;
using System.ComponentModel;
using System.Globalization;

namespace Pririvia.FormFillerControls
{
    /// <summary>
    /// Signature control that, once signed, writes the signature date into linked boxes elsewhere
    /// under the parent, found by control name. It empties them when the signature is cleared or
    /// re-signed.
    /// </summary>
    public class FormFillerSignatureWithDate : FormFillerSignature
    {
        #region Private Members

        private System.ComponentModel.IContainer components = null;
        private string _dateBoxName;
        private string _dateBoxNameDay;
        private string _dateBoxNameMonth;
        private string _dateBoxNameYear;
        private string _dateBoxNameMonthYear;

        #endregion

        #region Constructor(s)

        public FormFillerSignatureWithDate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds itself to the container so it is disposed together with it.
        /// </summary>
        public FormFillerSignatureWithDate(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }
        #endregion
        #region Overrides
        public override void Clear()
        {
            base.Clear();
            ClearDateBox();
        }

        protected override void SetSignatureImage()
        {
            // Date boxes are filled only after the base has drawn, and only for non-empty text.
            // TestSignature has set SignatureTimeStamp by then. Setting SignatureText reaches here
            // too.
            base.SetSignatureImage();
            if (!string.IsNullOrEmpty(base.SignatureText))
            {
                SetDateBox();
            }
        }

        protected override void ClearSignatureImage()
        {
            // Runs when re-signing is confirmed, before the dialog opens, so the linked dates are
            // empty while the signer types.
            base.ClearSignatureImage();
            ClearDateBox();
        }
        #endregion
        #region Protecteds
        protected virtual void ClearDateBox()
        {
            // Each configured name must match a control somewhere under Parent, because Find
            // searches all descendants and its first result is taken unchecked. A control of
            // another type is skipped by the as cast. Parent must be set here.
            string dateBoxName = this.DateBoxName;
            if (dateBoxName != null)
            {
                FormFillerDateTextBox ffdtb = this.Parent.Controls.Find(dateBoxName, true)[0] as FormFillerDateTextBox;
                if (ffdtb != null)
                    ffdtb.Text = String.Empty;
            }

            string dateBoxNameDay = this.DateBoxNameDay;
            if (dateBoxNameDay != null)
            {
                FormFillerTextBox ffdtbd = this.Parent.Controls.Find(dateBoxNameDay, true)[0] as FormFillerTextBox;
                if (ffdtbd != null)
                    ffdtbd.Text = String.Empty;
            }

            string dateBoxNameMonth = this.DateBoxNameMonth;
            if (dateBoxNameMonth != null)
            {
                FormFillerTextBox ffdtbm = this.Parent.Controls.Find(dateBoxNameMonth, true)[0] as FormFillerTextBox;
                if (ffdtbm != null)
                    ffdtbm.Text = String.Empty;
            }

            string dateBoxNameYear = this.DateBoxNameYear;
            if (dateBoxNameYear != null)
            {
                FormFillerTextBox ffdtby = this.Parent.Controls.Find(dateBoxNameYear, true)[0] as FormFillerTextBox;
                if (ffdtby != null)
                    ffdtby.Text = String.Empty;
            }

            string dateBoxNameMonthYear = this.DateBoxNameMonthYear;
            if (dateBoxNameMonthYear != null)
            {
                FormFillerTextBox ffdtbmy = this.Parent.Controls.Find(dateBoxNameMonthYear, true)[0] as FormFillerTextBox;
                if (ffdtbmy != null)
                    ffdtbmy.Text = String.Empty;
            }
        }

        /// <summary>
        /// Writes parts of SignatureTimeStamp parsed in the invariant culture, the one the capture
        /// dialog writes it in. When parsing fails, that box keeps its old text. A null name skips
        /// its box.
        /// </summary>
        protected virtual void SetDateBox()
        {
            string dateBoxName = _dateBoxName;
            string dateBoxNameDay = _dateBoxNameDay;
            string dateBoxNameMonth = _dateBoxNameMonth;
            string dateBoxNameYear = _dateBoxNameYear;
            string dateBoxNameMonthYear = _dateBoxNameMonthYear;

            if (this.Parent != null)
            {
                if (dateBoxName != null)
                {
                    FormFillerDateTextBox ffdtb = this.Parent.Controls.Find(dateBoxName, true)[0] as FormFillerDateTextBox;
                    if (ffdtb != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParse(base.SignatureTimeStamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            // Short date in the current culture's format.
                            ffdtb.Text = dt.Date.ToShortDateString(); 
                        }

                    }
                }

                if (dateBoxNameDay != null)
                {
                    FormFillerTextBox ffdtbd = this.Parent.Controls.Find(dateBoxNameDay, true)[0] as FormFillerTextBox;

                    if (ffdtbd != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParse(base.SignatureTimeStamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            // Day, month and year are written without leading zeros, so day 5 is
                            // "5". The month-year box gets the month, a slash and the year.
                            ffdtbd.Text = dt.Date.Day.ToString();
                        }
                    }
                }

                if (dateBoxNameMonth != null)
                {
                    FormFillerTextBox ffdtbm = this.Parent.Controls.Find(dateBoxNameMonth, true)[0] as FormFillerTextBox;
                    if (ffdtbm != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParse(base.SignatureTimeStamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            ffdtbm.Text = dt.Date.Month.ToString();
                        }
                    }
                }

                if (dateBoxNameYear != null)
                {
                    FormFillerTextBox ffdtby = this.Parent.Controls.Find(dateBoxNameYear, true)[0] as FormFillerTextBox;
                    if (ffdtby != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParse(base.SignatureTimeStamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            ffdtby.Text = dt.Date.Year.ToString();
                        }
                    }
                }

                if (dateBoxNameMonthYear != null)
                {
                    FormFillerTextBox ffdtbmy = this.Parent.Controls.Find(dateBoxNameMonthYear, true)[0] as FormFillerTextBox;
                    if (ffdtbmy != null)
                    {
                        DateTime dt;
                        if (DateTime.TryParse(base.SignatureTimeStamp.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                        {
                            ffdtbmy.Text = dt.Date.Month.ToString() + "/" + dt.Date.Year.ToString();
                        }
                    }
                }
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Name of the linked FormFillerDateTextBox; null leaves it out.
        /// </summary>
        [Browsable(true), DefaultValue("")]
        public string DateBoxName
        {
            get { return _dateBoxName; }
            set { _dateBoxName = value; }
        }

        /// <summary>
        /// Names of the linked FormFillerTextBox controls for day, month, year and month/year; null
        /// leaves each out.
        /// </summary>
        [Browsable(true), DefaultValue("")]
        public string DateBoxNameDay
        {
            get { return _dateBoxNameDay; }
            set { _dateBoxNameDay = value; }
        }

        [Browsable(true), DefaultValue("")]
        public string DateBoxNameMonth
        {
            get { return _dateBoxNameMonth; }
            set { _dateBoxNameMonth = value; }
        }

        [Browsable(true), DefaultValue("")]
        public string DateBoxNameYear
        {
            get { return _dateBoxNameYear; }
            set { _dateBoxNameYear = value; }
        }

        [Browsable(true), DefaultValue("")]
        public string DateBoxNameMonthYear
        {
            get { return _dateBoxNameMonthYear; }
            set { _dateBoxNameMonthYear = value; }
        }
        #endregion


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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
