using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.Controller;
using Pririvia.Framework;

namespace Pririvia.eSubmit.Core.UI
{
    /// <summary>
    /// Wrapper used to show the checkboxwhen drawn to an image.
    /// The image created is much bigger (200 times) than what
    /// you would want to see normally on a form.
    /// So this composite veil was thrown over eCheckBox so we
    /// could make the image & wrapper look right, and the
    /// underlying control only need concentrate on when to check/uncheck.
    /// </summary>
    public class eBigCheckBox : UserControl, IeControl, ILogicalControl
    {
        private System.ComponentModel.IContainer components = null;
        private eCheckBox chkBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The inner box starts Indeterminate with no keys, and the wrapper is transparent so only
        /// the box shows over the page.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkBox = new eCheckBox();
            this.SuspendLayout();
            // 
            // chkBox
            // 
            this.chkBox.AutoCheck = true;
            this.chkBox.BoundValue = "";
            this.chkBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chkBox.DataContext.Keys = new string[0];
            this.chkBox.Label = null;
            this.chkBox.Location = new System.Drawing.Point(3, 3);
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new System.Drawing.Size(13, 13);
            this.chkBox.TabIndex = 0;
            // 
            // eBigCheckBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.chkBox);
            this.Name = "eBigClick";
            this.Size = new System.Drawing.Size(63, 19);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public eBigCheckBox()
        {
            InitializeComponent();
            // The inner box's changes are this control's CheckedChanged (ePlanControl listens).
            chkBox.CheckedChanged += delegate(object sender, EventArgs e) { if (CheckedChanged != null) CheckedChanged(this, e); };
        }
        /// <summary>
        /// passthru - see eCheckBox.MatchValue
        /// </summary>
        [DefaultValue("")]
        public string MatchValue
        {
            // MatchValue is stored only on the inner box, so the wrapper keeps no copy that could
            // drift.
            get{return chkBox.MatchValue;}
            set{chkBox.MatchValue = value;}
        }
        /// <summary>
        /// This control handled OnClick so we could make sure it
        /// passed down it's main dude, eCheckBox so that normal
        /// clicking on the checkbox box still functioned!
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // Clicks on the wrapper's empty area are passed on to the inner box, so the whole
            // wrapper toggles it.
            base.OnClick(e);
            chkBox.ClickIt(e);
        }
        /// <summary>
        /// passthru so that we keep our hands off BoundVlaue directly
        /// </summary>
        public void SetBoundValue(object newValue)
        {
            chkBox.SetBoundValue(newValue);
        }
        /// <summary>
        /// This control handled OnResize so we could make sure it
        /// centered vertically to text - but not to the form's left
        /// or top sides. The real guy had to stay rigt were he was
        /// when drawn to any old image!
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only Top is changed, so the box keeps its Left. Example: Height 19 and box height 13
            // give Top 3.
            chkBox.Top = (Height - chkBox.Height) / 2;
        }
        /// <summary>
        /// passthru
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(typeof(eDataContext))]
        public eDataContext DataContext
        {
            get{return chkBox.DataContext;}
            set{chkBox.DataContext = value;}
        }
        /// <summary>
        /// passthru
        /// </summary>
        [DefaultValue(true)]
        public bool DrawText
        { get { return chkBox.DrawText; } set { chkBox.DrawText = value; } }
        /// <summary>
        /// passthru
        /// </summary>
        [DefaultValue(true)]
        public bool IsUsedInInherited
        {
            get { return chkBox.IsUsedInInherited; }
            set { chkBox.IsUsedInInherited = value; }
        }

        /// <summary>
        /// This is hidden from the property grid because the error state is set at run time.
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        public bool HasError
        {
            get { return chkBox.HasError; }
            set { chkBox.HasError = value; }
        }


        /// <summary>
        /// passthru
        /// </summary>
        public event eSubmit.Core.Business.DataChangingEventHandler BoundValueChanging
        {
            // Subscribers attach straight to the inner box, so the sender they see is the
            // eCheckBox, not this wrapper.
            add { chkBox.BoundValueChanging += value; }
            remove { chkBox.BoundValueChanging -= value; }
        }

        /// <summary>
        /// passthru
        /// </summary>
        public void DrawControl(Graphics g, int leftOffSet, int topOffSet, float xScale, float yScale)
        {
            // The wrapper's own Left and Top are added so the inner box draws at its place on the
            // page and not at the wrapper's origin.
            chkBox.DrawControl(g, leftOffSet + Left, topOffSet + Top, xScale, yScale);
        }

        /// <summary>
        /// passthru
        /// </summary>
        public void SetData(Pririvia.eSubmit.Core.Business.eDataContext context, object newValue)
        {
            chkBox.SetData(context, newValue);
        }

        #region IeControl Members

        public void SetErrorCondition(eDataContext context)
        {
            chkBox.SetErrorCondition(context);
        }

        #endregion

        public void Lock(eDataContext context)
        {
            chkBox.Lock(context);
        }

        /// <summary>
        /// passthru
        /// </summary>
        public void Unlock(eDataContext context)
        {
            chkBox.Unlock(context);
        }

        /// <summary>
        /// Event offered to anyone interested in the checked state
        /// of the big checkbox.
        /// </summary>
        public event EventHandler CheckedChanged;

        /// <summary>
        /// let everyone touch Checked on BigCheckBox
        /// who needs eCheckBox anyway?
        /// </summary>
        public bool Checked
        {
            get { return chkBox.Checked; }
            set { chkBox.Checked = value; } 
        }

        #region ILogicalControl Members

        /// <summary>
        /// This maps straight to Control.Visible, so the rule engine hides the wrapper and the
        /// inner box with it.
        /// </summary>
        bool ILogicalControl.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        /// <summary>
        /// This maps straight to Control.Enabled, which also governs the child checkbox.
        /// </summary>
        bool ILogicalControl.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        #endregion
    }
}
