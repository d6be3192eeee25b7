/*
 * Hosts the ApplicationForm view with a status line and a File menu, and joins it to an eFormModel
 * and a FormRules container through eFormController. Two rules, for Insured.Name and Plan.Face,
 * are registered by path before the controller is built. The controller's RuleFailure event writes
 * the refused path and message to the status line. The plan list is pushed into the view's Plans
 * path at start and again after each open, and the menu drives opening, saving, a whole-form check
 * and a preview of the drawn first page.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.Controller;

namespace Pririvia.Examples.eSubmitForm
{
    /// <summary>
    /// Joins the form view, an eFormModel and the caller's rules with eFormController, and offers
    /// File > Open, Save, Check and Draw pages.
    /// </summary>
    public class MainWindow : Form
    {
        public readonly ApplicationForm View = new ApplicationForm();
        public readonly eFormModel Model = new eFormModel("Application");
        public readonly FormRules Rules = new FormRules();
        public readonly eFormController Controller;
        private readonly Label _Status = new Label { Dock = DockStyle.Bottom, Height = 20 };

        public MainWindow()
        {
            Text = "e-Submit form";
            Size = new Size(920, 800);
            Rules.Add(new eRule(new eDataContext("Insured.Name"), NameRule));
            Rules.Add(new eRule(new eDataContext("Plan.Face"), FaceRule));
            Controller = new eFormController(View, Model, Rules);
            Controller.RuleFailure += delegate(RuleEventArgs args) { _Status.Text = args.Context.Key + ": " + args.Message; };
            ShowPlans();

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, delegate { Open(); });
            file.DropDownItems.Add("&Save...", null, delegate { Save(); });
            // Check runs the rules through ApplyRules and then reports the result by the
            // controller's IsValid.
            file.DropDownItems.Add("&Check", null, delegate { Controller.ApplyRules(); _Status.Text = Controller.IsValid ? "The form is complete." : "The fields in red need a value."; });
            file.DropDownItems.Add("&Draw pages", null, delegate { DrawPages(); });
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            menu.Items.Add(file);
            View.Dock = DockStyle.Fill;
            Controls.Add(View);
            Controls.Add(_Status);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>
        /// A name has no digits, and the whole-form check wants one.
        /// </summary>
        private static void NameRule(RuleEventArgs args)
        {
            string name = args.NewValue as string;
            // An inline change is refused only when it holds a digit, so "J0hn" fails there. An
            // empty name passes inline and is refused only by the whole-form check.
            if (args.IsInline && name != null && name.IndexOfAny("0123456789".ToCharArray()) >= 0)
                Refuse(args, "A name has no digits.");
            else if (!args.IsInline && string.IsNullOrEmpty(name))
                Refuse(args, "The insured's name is required.");
        }

        /// <summary>
        /// The face amount is a whole number up to 1,000,000.
        /// </summary>
        private static void FaceRule(RuleEventArgs args)
        {
            string face = args.NewValue as string;
            long amount;
            // An empty value passes. Otherwise it must parse as a long from 1 to 1,000,000:
            // "250000" passes, while "0", "-5", "1000001" and "12.5" (which TryParse rejects) are
            // refused.
            if (!string.IsNullOrEmpty(face) && !(long.TryParse(face, out amount) && amount > 0 && amount <= 1000000))
                Refuse(args, "The face amount is a whole number up to 1,000,000.");
        }

        /// <summary>
        /// Cancel is what FormRules.Run reads after a rule to decide that the value was refused and
        /// to raise RuleFailure, which carries this message.
        /// </summary>
        private static void Refuse(RuleEventArgs args, string message)
        {
            args.Cancel = true;
            args.Message = message;
        }

        /// <summary>
        /// The plans offered come from the caller, not from the form's data.
        /// </summary>
        private void ShowPlans()
        {
            SortedList plans = new SortedList();
            plans["LIFE"] = new ArrayList { "Term Life 10" };
            View.SetData(new eDataContext("Plans"), plans);
        }

        private void Open()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Form data (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The plan list is set again after the data is loaded, so the view holds this
                    // window's plans alongside the opened data.
                    Controller.OpenData(dialog.FileName);
                    ShowPlans();
                }
            }
        }

        private void Save()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Form data (*.xml)|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Controller.SaveData(dialog.FileName);
            }
        }

        /// <summary>
        /// Shows the values drawn onto the page image.
        /// </summary>
        private void DrawPages()
        {
            SortedList pages = View.DrawAll();
            Form preview = new Form { Text = "Page 1 drawn", Size = new Size(650, 820) };
            // Only the entry under key 1 of the drawn pages is shown, cast to an Image.
            preview.Controls.Add(new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, Image = (Image)pages[1] });
            preview.Show(this);
        }
    }
}
