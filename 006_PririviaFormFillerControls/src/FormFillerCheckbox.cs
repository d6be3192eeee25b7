/*
 * A FormFillerShape-based check box whose shape starts as X and which is marked for printing by
 * default. It keeps a three-state CheckState, starting at Indeterminate, and an AutoCheck flag as
 * plain stored values. It paints a one-pixel black border over whatever the base shape draws.
 */
using Pririvia;

namespace Pririvia.FormFillerControls
{
    public class FormFillerCheckBox : FormFillerShape, IFormFillerBase, IFormFillerYesNo
    {
        private bool _AutoCheck = true; 
        private System.Windows.Forms.CheckState _CheckState = System.Windows.Forms.CheckState.Indeterminate;

        public FormFillerCheckBox()
        {
            Shape = FormFillerShape.Shapes.X;
            IncludeOnPrint = true;
        }

        [System.ComponentModel.DefaultValue(typeof(bool), "true")]
        public bool IncludeOnPrint { get; set; }

        /// <summary>
        /// The override only forwards to the base property; it carries the DefaultValue that
        /// matches the X set in the constructor.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Shapes), "X")] 
        public override Shapes Shape
        {
            get { return base.Shape; }
            set { base.Shape = value; }
        }

        public System.Windows.Forms.CheckState CheckState
        {
            get
            {
                return _CheckState;
            }
            set
            {
                _CheckState = value;
            }
        }

        public bool AutoCheck
        {
            get
            {
                return _AutoCheck;
            }
            set
            {
                _AutoCheck = value;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            using (System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Black, 1.0f))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges inside the control,
                // since a one-pixel line drawn at Width or Height would fall just outside it.
                e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
            }
         }
    }
}
