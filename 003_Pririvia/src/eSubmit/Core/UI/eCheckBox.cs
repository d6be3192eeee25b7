using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// A box marked with an X while its bound value equals MatchValue (see eShape).
    /// </summary>
    public class eCheckBox : eShape
    {
        private bool _AutoCheck = true;

        public eCheckBox()
        {
            Shape = Shapes.X;
        }

        [DefaultValue(typeof(Shapes), "X")]
        public override Shapes Shape
        {
            get { return base.Shape; }
            set { base.Shape = value; }
        }

        /// <summary>
        /// When false a click does not toggle the box.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCheck
        {
            get { return _AutoCheck; }
            set { _AutoCheck = value; }
        }

        public CheckState CheckState
        {
            get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value == CheckState.Checked; }
        }

        /// <summary>
        /// Clicks the box from outside, as a click on a wrapper around it.
        /// </summary>
        public void ClickIt(EventArgs e)
        {
            OnClick(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (_AutoCheck)
                base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen p = new Pen(Color.Black, 1f))
            {
                e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
