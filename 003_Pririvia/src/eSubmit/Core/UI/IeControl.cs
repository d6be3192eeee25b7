using System;
using System.Drawing;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// A control bound to a path of the form's data: pages and group boxes pass data, locks and
    /// errors down to it, listen to its changes and draw it onto the page image.
    /// </summary>
    public interface IeControl
    {
        event DataChangingEventHandler BoundValueChanging;
        void SetData(eDataContext context, object newValue);
        void Lock(eDataContext context);
        void Unlock(eDataContext context);
        void SetErrorCondition(eDataContext context);
        void DrawControl(Graphics g, int leftOffSet, int topOffSet, float xScale, float yScale);
    }

    /// <summary>
    /// A control whose checked state switches other controls (ePlanControl.ActivationControl).
    /// </summary>
    public interface ILogicalControl
    {
        event EventHandler CheckedChanged;
        bool Checked { get; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
    }
}
