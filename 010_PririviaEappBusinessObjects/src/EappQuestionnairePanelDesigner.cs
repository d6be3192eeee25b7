/*
 * Adds two design-time verbs to an EappQuestionnairePanel: Expand widens and lengthens the panel
 * to fit its PanelControl, and Close restores the geometry saved beforehand. Each expand first
 * records the positions and sizes of the panel, PanelControl, YesControl and NoControl in the
 * fields, then sets _HasSnapshot. Close acts only once that flag is set.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Pririvia.Eapp.BusinessObjects
{
    public class EappQuestionnairePanelDesigner : ParentControlDesigner
    {
        private int _OriginalPanelControlHeight;
        private int _OriginalPanelControlTop;
        private int _OriginalPanelControlLeft;
        private int _OriginalHeight;
        private int _OriginalWidth;
        private int _OriginalLeft;
        private int _OriginalYesControlLeft;
        private int _OriginalNoControlLeft;
        private bool _HasSnapshot;

        /// <summary>
        /// Built on the first Verbs read and cached, so later reads return the same collection.
        /// </summary>
        private DesignerVerbCollection dvc;

        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (dvc == null)
                {
                    DesignerVerb dv1 = new DesignerVerb("Close Panel", new EventHandler(ClosePanel));
                    DesignerVerb dv2 = new DesignerVerb("Expand Panel", new EventHandler(ExpandPanel));

                    dvc = new DesignerVerbCollection();
                    dvc.Add(dv1);
                    dvc.Add(dv2);
                }

                return dvc;
            }
        }

        public void ClosePanel(object sender, EventArgs e)
        {
            EappQuestionnairePanel p = this.Control as EappQuestionnairePanel;

            // Before any expand the saved fields are still zero, so without the flag Close would
            // shrink the panel to nothing.
            if (_HasSnapshot && p != null && p.YesControl != null && p.NoControl != null )
            {
                p.Left = _OriginalLeft;
                p.Width = _OriginalWidth;
                p.Height = _OriginalHeight;
                p.PanelControl.Top = _OriginalPanelControlTop;
                p.PanelControl.Left = _OriginalPanelControlLeft;
                p.PanelControl.Height = _OriginalPanelControlHeight;
                p.YesControl.Left = _OriginalYesControlLeft;
                p.NoControl.Left = _OriginalNoControlLeft;
                p.Invalidate();
                p.Parent.Invalidate(true);
            }
        }

        public void ExpandPanel(object sender, EventArgs e)
        {
            EappQuestionnairePanel p = this.Control as EappQuestionnairePanel;
            int left = 0;

            if (p != null && p.YesControl != null && p.NoControl != null)
            {
                _OriginalLeft = p.Left;
                _OriginalWidth = p.Width;
                _OriginalHeight = p.Height;
                _OriginalPanelControlTop = p.PanelControl.Top;
                _OriginalPanelControlLeft = p.PanelControl.Left;
                _OriginalPanelControlHeight = p.PanelControl.Height;
                _OriginalYesControlLeft = p.YesControl.Left;
                _OriginalNoControlLeft = p.NoControl.Left;
                _HasSnapshot = true;
            }

            if (p != null && p.YesControl != null && p.NoControl != null )
            {
                left = 0;
                p.Width = p.PanelControl.Width + 10;
                // Height grows by the PanelControl's height plus a 3-pixel gap.
                p.Height = _OriginalHeight + p.PanelControl.Height + 3;
                // Keeps the right edge fixed. For example, left 200, width 100 and PanelControl
                // width 250 give 200+100-250-10 = 40, and the new width of 260 still ends at 300.
                // The result is clamped at zero.
                left = _OriginalLeft + _OriginalWidth - p.PanelControl.Width - 10;
                if (left < 0 )
                {
                    left = 0;
                }
                p.Left = left;
                // Child Left is relative to the panel, so adding the shift keeps the control's
                // position on screen. With the numbers above and an original Left of 20, the
                // result is 200-40+20 = 180, and 40+180 equals the old 200+20.
                p.YesControl.Left = _OriginalLeft - left + _OriginalYesControlLeft;
                p.NoControl.Left = _OriginalLeft - left + _OriginalNoControlLeft;
                p.Invalidate(true);
            }
        }

    }
}
