/*
 * A form control that shows a centred label and, while checked, a square, circle or X over it, and
 * maps its checked state to a bound value: MatchValue when checked, empty otherwise. Incoming data
 * reaches Checked through SetBoundValue. A click flips Checked, offers the new value to listeners
 * through ChangeBoundValue, and flips it back when one cancels. OnPaint draws the control on
 * screen and DrawControl draws it on a scaled page image, both through DrawShape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// A mark bound to a path: it is checked while the bound value equals MatchValue, and a click
    /// toggles it, setting the value to MatchValue or "". A refused change is put back.
    /// </summary>
    public class eShape : eControl
    {
        public enum Shapes
        {
            Square,
            Circle,
            X,
        };

        private Shapes _Shape = Shapes.Circle;
        private string _Label;
        private bool _Checked;
        private string _MatchValue = "";

        public event EventHandler CheckedChanged;
        /// <summary>
        /// Raised after a click has toggled the mark.
        /// </summary>
        public event EventHandler InteractiveChange;

        public eShape()
        {
            // A transparent BackColor lets the parent show behind the label and mark, and
            // UserPaint has OnPaint draw the whole control.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
        }

        [DefaultValue(Shapes.Circle)]
        public virtual Shapes Shape
        {
            get { return _Shape; }
            set { _Shape = value; Invalidate(); }
        }

        [DefaultValue("")]
        public string Label
        {
            get { return _Label; }
            set { _Label = value; Invalidate(); }
        }

        /// <summary>
        /// The value this mark stands for.
        /// </summary>
        [DefaultValue("")]
        public string MatchValue
        {
            get { return _MatchValue; }
            set { _MatchValue = value; }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // Only a real change repaints and raises CheckedChanged, so setting the same state
                // twice is silent.
                if (_Checked != value)
                {
                    _Checked = value;
                    Invalidate();
                    if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue("")]
        public override object BoundValue
        {
            get { return _Checked ? _MatchValue : ""; }
            // Setting this only offers the value to listeners and leaves Checked as it is; state
            // comes in through SetBoundValue.
            set { ChangeBoundValue(value); }
        }

        /// <summary>
        /// Raises the change when the control is bound; false when a listener refused it.
        /// </summary>
        private bool ChangeBoundValue(object value)
        {
            // An unbound control has no listeners to ask, so every change counts as accepted.
            if (DataContext.Count == 0) return true;
            DataChangingEventArgs args = new DataChangingEventArgs(DataContext, _Checked ? _MatchValue : "", value);
            OnBoundValueChanging(args);
            return !args.Cancel;
        }

        public override void SetBoundValue(object newValue)
        {
            // An empty MatchValue never matches, so such a mark stays unchecked; with MatchValue
            // "Y", "Y" checks it while null, "" or "N" clears it.
            Checked = newValue != null && _MatchValue != "" && newValue.ToString() == _MatchValue;
        }

        protected override void OnClick(EventArgs e)
        {
            // Checked flips first, so the value offered belongs to the new state; a cancel flips
            // it back, which raises CheckedChanged a second time.
            Checked = !Checked;
            if (!ChangeBoundValue(Checked ? _MatchValue : ""))
                Checked = !Checked;
            base.OnClick(e);
            // Raised after every click, whether the change was kept or put back.
            if (InteractiveChange != null) InteractiveChange(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(ForeColor))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(Label, Font, brush, new RectangleF(0, 0, Width, Height), format);
            }
            if (_Checked)
                DrawShape(e.Graphics, new RectangleF(1, 1, Width - 3, Height - 3), 1f);
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws the mark, when checked, at its place on the page image.
        /// </summary>
        public override void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            // Only the mark goes on the page image; the label text is not drawn here.
            if (DrawText && _Checked && IsUsedInInherited)
            {
                // Offsets are added before scaling: Left 10, LeftOffSet 5 and XScale 2 give x =
                // 30.
                RectangleF rect = new RectangleF((Left + LeftOffSet) * XScale, (Top + TopOffSet) * YScale, Width * XScale, Height * YScale);
                DrawShape(g, rect, 2f * XScale);
            }
        }

        private void DrawShape(Graphics g, RectangleF r, float width)
        {
            using (Pen pen = new Pen(Color.Black, width))
            {
                // Any shape other than Circle or Square, which leaves X, is drawn as two diagonals
                // across the box.
                if (Shape == Shapes.Circle)
                    g.DrawEllipse(pen, r);
                else if (Shape == Shapes.Square)
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                else
                {
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                    g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
                }
            }
        }
    }
}
