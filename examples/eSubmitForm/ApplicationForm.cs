/*
 * Lays out one page of an application form over the image named by ImageFile. Field gives each
 * e-control a model path through an eDataContext, a position and a width, and Caption makes a
 * transparent label to go beside it. The constructor then sets the per-control choices (match
 * values, length) and wires the life plan control to its checkbox and face box. Last, it adds
 * everything to ePage1 and calls SetImage.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.UI;

namespace Pririvia.Examples.eSubmitForm
{
    /// <summary>
    /// One page of an application over a blank placeholder image, with each e-control bound to a
    /// path of the model.
    /// </summary>
    public class ApplicationForm : eForm
    {
        /// <summary>
        /// Fields are built in their initializers, so Field and Caption must be static, because an
        /// initializer cannot call instance methods.
        /// </summary>
        public readonly eTextBox InsuredName = Field(new eTextBox(), "Insured.Name", 120, 100, 300);
        public readonly eMaskedTextBox BirthDate = Field(new eMaskedTextBox(), "Insured.BirthDate", 120, 130, 100);
        public readonly eComboBox Gender = Field(new eComboBox(), "Insured.Gender", 120, 160, 100);
        public readonly eCombBox State = Field(new eCombBox(), "Insured.State", 120, 190, 51);
        public readonly eDoubleEntry Ssn = Field(new eDoubleEntry(), "Insured.SSN", 120, 220, 150);
        public readonly eOtherBox Tobacco = Field(new eOtherBox(), "Insured.Tobacco", 120, 250, 150);
        /// <summary>
        /// Monthly and Annual share the path Payment.Mode and differ only in the MatchValue set in
        /// the constructor.
        /// </summary>
        public readonly eRadioButton Monthly = Field(new eRadioButton(), "Payment.Mode", 120, 280, 13);
        public readonly eRadioButton Annual = Field(new eRadioButton(), "Payment.Mode", 220, 280, 13);
        public readonly eGroupBox Owner = new eGroupBox();
        /// <summary>
        /// Its path is just Name. It is placed inside the Owner group box, whose context is Owner,
        /// and its location is measured within that box.
        /// </summary>
        public readonly eTextBox OwnerName = Field(new eTextBox(), "Name", 100, 25, 250);
        public readonly eBigCheckBox Life = new eBigCheckBox();
        public readonly ePlanControl LifePlan = Field(new ePlanControl(), "Plans", 40, 420, 20);
        public readonly eTextBox Face = Field(new eTextBox(), "Plan.Face", 300, 420, 120);

        public ApplicationForm()
        {
            ImageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "ApplicationForm.tif");
            Gender.MatchValues = new string[] { "Female", "Male" };
            State.Length = 2;
            Tobacco.MatchValues = new string[] { "Cigarettes", "Cigars", "Pipe" };
            Monthly.MatchValue = "Monthly";
            Annual.MatchValue = "Annual";
            Owner.DataContext = new eDataContext("Owner");
            Owner.Text = "Owner";
            Owner.SetBounds(20, 330, 420, 60);
            Owner.Controls.Add(Caption("Name", 10, 25));
            Owner.Controls.Add(OwnerName);
            Life.DataContext = new eDataContext("Plan.Life");
            Life.MatchValue = "Y";
            Life.Location = new Point(120, 417);
            LifePlan.ScreenCode = "LIFE";
            LifePlan.Visible = false; // it only shows and hides the plan's fields
            LifePlan.ActivationControl = Life;
            LifePlan.FaceControl = Face;

            // Captions follow the first seven fields' rows: caption i sits at top 100 + 30 * i, so
            // i = 0 gives 100 beside InsuredName and i = 6 gives 280 beside Monthly.
            string[] captions = { "Name", "Birth date", "Gender", "State", "SSN", "Tobacco", "Monthly" };
            for (int i = 0; i < captions.Length; i++)
                ePage1.Controls.Add(Caption(captions[i], 20, 100 + 30 * i));
            ePage1.Controls.Add(Caption("Annual", 240, 280));
            ePage1.Controls.Add(Caption("Life plan", 140, 420));
            ePage1.Controls.Add(Caption("Face", 250, 420));
            ePage1.Controls.AddRange(new Control[] { InsuredName, BirthDate, Gender, State, Ssn, Tobacco,
                Monthly, Annual, Owner, Life, LifePlan, Face });
            SetImage();
        }

        /// <summary>
        /// Sets the path, location and width and returns the same control, still typed as T, so a
        /// field initializer can build and place it in one expression.
        /// </summary>
        private static T Field<T>(T control, string path, int left, int top, int width) where T : eControl
        {
            control.DataContext = new eDataContext(path);
            control.Location = new Point(left, top);
            control.Width = width;
            return control;
        }

        private static Label Caption(string text, int left, int top)
        {
            return new Label { Text = text, Location = new Point(left, top), AutoSize = true, BackColor = Color.Transparent };
        }
    }
}
