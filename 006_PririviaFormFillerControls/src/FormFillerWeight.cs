/*
 * An integer box that cannot be typed into and gets its value from a dialog, opened by a small
 * button inside the box or automatically each time the box is entered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
    public class FormFillerWeight : FormFillerIntegerTextBox
    {
        private FormFillerWeightForm _form;

        /// <summary>
        /// The button is anchored right, top and bottom so it follows resizes, and is left out of
        /// the tab order so tabbing lands on the box.
        /// </summary>
        public FormFillerWeight()
        {
            ReadOnly = true;
            Button btnMenu = new Button();
            btnMenu.Text = "...";
            Controls.Add(btnMenu);
            btnMenu.BackColor = Color.LightGray;
            btnMenu.Visible = true;
            btnMenu.TabStop = false;
            btnMenu.BringToFront();
            btnMenu.Font = new Font("Marlett", 10);
            btnMenu.Text = "u";
            btnMenu.Width = 18;

            btnMenu.Top = Top;
            btnMenu.Left = Width - btnMenu.Width - 4;
            btnMenu.Height = Height - 4;
            btnMenu.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            btnMenu.Click += new EventHandler(btnForm_Click);
        }

        private void btnForm_Click(object sender, EventArgs e)
        {
            // The dialog opens just below the box in screen coordinates.
            Point loc = this.PointToScreen(new Point(0, this.Height));
            _form = new FormFillerWeightForm();
            _form.Top = loc.Y;
            _form.Left = loc.X;
            _form.ShowDialog();
            // Only a positive result is written, so zero or a negative value leaves the current
            // text unchanged.
            if (_form.GetValue() > 0)
                Text = _form.GetValue().ToString();

            _form.Close();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            btnForm_Click(this, new EventArgs());
        }

        /// <summary>
        /// Closes any dialog left from the last time the button was clicked.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (_form != null) _form.Close();
        }
    }
}
