using Pririvia.Eapp.BusinessObjects.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.Eapp.BusinessObjects
{
    public class SummaryOutlinesOfCoverageControl : UserControl
    {
        private IContainer components = null;
        public PictureBox pixOutlineOfCoverage;

        public SummaryOutlinesOfCoverageControl(string Image)
        {
            this.InitializeComponent();
            Point point = new Point(0, 0);
            if (Image.StartsWith("A71"))
                point = new Point(23, 8);
            else
            {
                if (Image == "CNM_10" || Image == "CNM_20" || (Image == "CNM_30" || Image == "CNPCA_10") || (Image == "CNPCA_20" || Image == "CNPCA_30" || (Image == "C10_10" || Image == "C10_20")) || (Image == "C10_DetRider1" || Image == "C10_DetRider2" || (Image == "C10_DetRider3" || Image == "C10_DetRider4") || (Image == "C10_DetRider5" || Image == "C10_DetRider6" || (Image == "C10_DetRider7" || Image == "C10_DetRider8"))) || (Image == "C10_DetRider9" || Image == "C10_DetRider10" || (Image == "C21_10Units" || Image == "C21_25Units") || Image == "C21_50Units"))
                    point = new Point(23, 8);
            }
            switch (Image)
            {
                case "A71_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Single;
                    break;
                case "A71_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Double;
                    break;
                case "A71_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Triple;
                    break;
                case "A71_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Quadruple;
                    break;
                case "A71_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71_5;
                    break;
                case "A71_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71_6;
                    break;
                case "A71_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71_7;
                    break;
                case "A71_8":
                    this.pixOutlineOfCoverage.Image = Resources.A71_8;
                    break;
                case "A71CA_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Single;
                    break;
                case "A71CA_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Double;
                    break;
                case "A71CA_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Triple;
                    break;
                case "A71CA_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Quadruple;
                    break;
                case "A71CA_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_5;
                    break;
                case "A71CA_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_6;
                    break;
                case "A71CA_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_7;
                    break;
                case "A71_Family_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_Single;
                    break;
                case "A71_Family_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_Double;
                    break;
                case "A71_Family_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_Triple;
                    break;
                case "A71_Family_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_Quadruple;
                    break;
                case "A71_Family_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_5;
                    break;
                case "A71_Family_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_6;
                    break;
                case "A71_Family_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_7;
                    break;
                case "A71_Family_8":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Family_8;
                    break;
                case "A71_Senior_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_Single;
                    break;
                case "A71_Senior_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_Double;
                    break;
                case "A71_Senior_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_Triple;
                    break;
                case "A71_Senior_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_Quadruple;
                    break;
                case "A71_Senior_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_5;
                    break;
                case "A71_Senior_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71_Senior_6;
                    break;
                case "A71CA_Family_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_Single;
                    break;
                case "A71CA_Family_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_Double;
                    break;
                case "A71CA_Family_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_Triple;
                    break;
                case "A71CA_Family_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_Quadruple;
                    break;
                case "A71CA_Family_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_5;
                    break;
                case "A71CA_Family_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_6;
                    break;
                case "A71CA_Family_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71CA_Family_7;
                    break;
                case "A71VT_Family_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_Single;
                    break;
                case "A71VT_Family_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_Double;
                    break;
                case "A71VT_Family_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_Triple;
                    break;
                case "A71VT_Family_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_Quadruple;
                    break;
                case "A71VT_Family_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_5;
                    break;
                case "A71VT_Family_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_6;
                    break;
                case "A71VT_Family_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71VT_Family_7;
                    break;
                case "A71NY_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Single;
                    break;
                case "A71NY_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Double;
                    break;
                case "A71NY_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Triple;
                    break;
                case "A71NY_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Quadruple;
                    break;
                case "A71NY_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_5;
                    break;
                case "A71NY_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_6;
                    break;
                case "A71NY_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_7;
                    break;
                case "A71NY_8":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_8;
                    break;
                case "A71NY_Family_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_Single;
                    break;
                case "A71NY_Family_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_Double;
                    break;
                case "A71NY_Family_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_Triple;
                    break;
                case "A71NY_Family_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_Quadruple;
                    break;
                case "A71NY_Family_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_5;
                    break;
                case "A71NY_Family_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_6;
                    break;
                case "A71NY_Family_7":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_7;
                    break;
                case "A71NY_Family_8":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Family_8;
                    break;
                case "A71NY_Senior_Single":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_Single;
                    break;
                case "A71NY_Senior_Double":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_Double;
                    break;
                case "A71NY_Senior_Triple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_Triple;
                    break;
                case "A71NY_Senior_Quadruple":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_Quadruple;
                    break;
                case "A71NY_Senior_5":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_5;
                    break;
                case "A71NY_Senior_6":
                    this.pixOutlineOfCoverage.Image = Resources.A71NY_Senior_6;
                    break;
                case "C10_10":
                    this.pixOutlineOfCoverage.Image = Resources.C10_10;
                    break;
                case "C10_20":
                    this.pixOutlineOfCoverage.Image = Resources.C10_20;
                    break;
                case "C10_DetRider1":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider1;
                    break;
                case "C10_DetRider2":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider2;
                    break;
                case "C10_DetRider3":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider3;
                    break;
                case "C10_DetRider4":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider4;
                    break;
                case "C10_DetRider5":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider5;
                    break;
                case "C10_DetRider6":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider6;
                    break;
                case "C10_DetRider7":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider7;
                    break;
                case "C10_DetRider8":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider8;
                    break;
                case "C10_DetRider9":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider9;
                    break;
                case "C10_DetRider10":
                    this.pixOutlineOfCoverage.Image = Resources.C10_DetRider10;
                    break;
                case "CNM_10":
                    this.pixOutlineOfCoverage.Image = Resources.CNM_10;
                    break;
                case "CNM_20":
                    this.pixOutlineOfCoverage.Image = Resources.CNM_20;
                    break;
                case "CNM_30":
                    this.pixOutlineOfCoverage.Image = Resources.CNM_30;
                    break;
                case "CNPCA_10":
                    this.pixOutlineOfCoverage.Image = Resources.CNPCA_10;
                    break;
                case "CNPCA_20":
                    this.pixOutlineOfCoverage.Image = Resources.CNPCA_20;
                    break;
                case "CNPCA_30":
                    this.pixOutlineOfCoverage.Image = Resources.CNPCA_30;
                    break;
                case "C21_10Units":
                    this.pixOutlineOfCoverage.Image = Resources.C21_10Units;
                    break;
                case "C21_25Units":
                    this.pixOutlineOfCoverage.Image = Resources.C21_25Units;
                    break;
                case "C21_50Units":
                    this.pixOutlineOfCoverage.Image = Resources.C21_50Units;
                    break;
            }
            this.pixOutlineOfCoverage.Location = point;
            if (this.pixOutlineOfCoverage.Image != null)
            {
                this.pixOutlineOfCoverage.Size = this.pixOutlineOfCoverage.Image.Size;
                this.Size = this.pixOutlineOfCoverage.Size;
            }
            this.pixOutlineOfCoverage.Left = this.Left;
            this.pixOutlineOfCoverage.Top = this.Top;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pixOutlineOfCoverage = new PictureBox();
            ((ISupportInitialize)this.pixOutlineOfCoverage).BeginInit();
            this.SuspendLayout();
            this.pixOutlineOfCoverage.Location = new Point(23, 8);
            this.pixOutlineOfCoverage.MinimumSize = new Size(10, 10);
            this.pixOutlineOfCoverage.Name = "pixOutlineOfCoverage";
            this.pixOutlineOfCoverage.Size = new Size(706, 387);
            this.pixOutlineOfCoverage.TabIndex = 25;
            this.pixOutlineOfCoverage.TabStop = false;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.pixOutlineOfCoverage);
            this.Name = "SummaryOutlinesOfCoverageControl";
            this.Size = new Size(752, 399);
            ((ISupportInitialize)this.pixOutlineOfCoverage).EndInit();
            this.ResumeLayout(false);
        }
    }
}
