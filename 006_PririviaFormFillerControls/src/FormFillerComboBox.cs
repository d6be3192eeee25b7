/*
 * A ComboBox for form filling that colours itself by state, tracks lock and error flags, and can
 * draw its text onto another Graphics surface. Entering the control sets HighLightColor and clears
 * the error state; leaving it or an Enabled change puts back BackGroundColor or DisabledColor.
 * Enabled is derived from a set of lock flags plus ObjectIsLocked: Lock, Unlock, ObjectIsLocked
 * and the hiding Enabled setter all recompute base.Enabled and raise OnEnabledChanged so the
 * colour follows. BoundValue, GetValue and SetValue all read or write Text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
    public class FormFillerComboBox : ComboBox, IFormFillerBase
    {
        #region DECLARATIONS
        /// <summary>
        /// Colour shown while enabled and not focused; the property setter also writes it to
        /// BackColor at once.
        /// </summary>
        private Color _BackGroundColor;
        private Color _HighLightColor;
        private Color _DisabledColor;
        private bool _bLockToggle;
        private string _ToolTip = "";

        /// <summary>
        /// A ToolTip component private to this control, fed by the ToolTip property.
        /// </summary>
        private ToolTip _FormFillerToolTip = new ToolTip();
        private FormFillerErrorProvider _ErrorProvider = null;
        private bool _ElectronicDisable = false;
        private bool _ObjectIsLocked = false;
        /// <summary>
        /// Bit flags combined by Lock and Unlock; any value other than None makes IsLocked true.
        /// </summary>
        private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
        private bool _HasError = false;
        /// <summary>
        /// Its setter also drives Visible, and DrawControl draws nothing while it is false.
        /// </summary>
        private bool _IsUsedInInherited = true;
        private bool _DrawText = true;

        private string _UwId = "";
        private string _Instance = "";
        private string _BoundPropertyName = "";
        private string _DataObjectName = "";
        private string _DataPropertyName = "";
        #endregion

        /// <summary>
        /// Setting BackGroundColor here also sets BackColor, so a new control starts PaleTurquoise;
        /// these values match the DefaultValue attributes on the properties.
        /// </summary>
        public FormFillerComboBox()
            : base()
        {
            DrawText = true;
            BackGroundColor = System.Drawing.Color.PaleTurquoise;
            HighLightColor = System.Drawing.Color.Yellow;
            DisabledColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Goes through Text, so it reflects whatever is typed into the edit portion, not only
        /// values present in Items.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string BoundValue
        {
            get
            {
                return GetValue();

            }
            set
            {
                SetValue(value);
            }
        }

        [System.ComponentModel.DefaultValue((string)null)]
        public FormFillerErrorProvider ErrorProvider
        {
            get
            {
                return _ErrorProvider;
            }
            set
            {
                _ErrorProvider = value;
            }
        }

        [System.ComponentModel.Category("FormFiller"),
        System.ComponentModel.DefaultValue(false)]
        public bool ElectronicDisable
        {
            get
            {
                return _ElectronicDisable;
            }
            set
            {
                _ElectronicDisable = value;
            }
        }

        public FormFillerLocksEnumeration Locks
        {
            get
            {
                return _Locks;
            }
        }

        public string ToolTip
        {
            get
            {
                return _ToolTip;
            }
            set
            {
                _ToolTip = value;
                // A null value removes every tip registered on the private ToolTip component,
                // which this control alone uses; an empty string still goes to SetToolTip.
                if (value == null)
                {
                    _FormFillerToolTip.RemoveAll();
                }
                else
                {
                    _FormFillerToolTip.SetToolTip(this, value);
                }
            }
        }

        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "PaleTurquoise")]
        public Color BackGroundColor
        {
            get
            {
                return _BackGroundColor;
            }
            set
            {
                _BackGroundColor = value;
                // Applied immediately, even if the control currently has focus and is showing
                // HighLightColor.
                base.BackColor = _BackGroundColor;

            }
        }

        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Yellow")]
        public Color HighLightColor
        {
            get
            {
                return _HighLightColor;
            }
            set
            {
                // Only stored; it takes effect the next time OnEnter runs.
                _HighLightColor = value;
            }
        }

        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
        public Color DisabledColor
        {
            get
            {
                return _DisabledColor;
            }
            set
            {
                _DisabledColor = value;
            }
        }

        /// <summary>
        /// Returning to the control to correct it clears the error state straight away.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.BackColor = HighLightColor;
            RemoveErrorCondition();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (Enabled)
            {
                this.BackColor = BackGroundColor;
            }
            else
                this.BackColor = DisabledColor;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                this.BackColor = BackGroundColor;
            }
            else
                this.BackColor = DisabledColor;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // When the selection changes with the list closed, for example by arrow keys or code
            // setting SelectedIndex, validation runs at once with a fresh CancelEventArgs whose
            // Cancel result is not read; while the list is dropped down it is skipped.
            if (!DroppedDown) this.OnValidating(new System.ComponentModel.CancelEventArgs());
            base.OnSelectedIndexChanged(e);
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool IsUsedInInherited
        {
            get
            {
                return _IsUsedInInherited;
            }
            set
            {
                _IsUsedInInherited = value;
                this.Visible = _IsUsedInInherited;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool HasError
        {
            get
            {
                return _HasError;
            }
            set
            {
                _HasError = value;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool ObjectIsLocked
        {
            get
            {
                return _ObjectIsLocked;
            }
            set
            {
                // Recomputing from IsLocked means clearing this flag does not enable the control
                // while any Locks flag is still set.
                _ObjectIsLocked = value;
                base.Enabled = !IsLocked;
                OnEnabledChanged(new EventArgs());
            }
        }

        public void Lock(FormFillerLocksEnumeration l)
        {
            // ORs the given flags in; with two flags set, unlocking one of them leaves the control
            // disabled.
            _Locks |= l;
            base.Enabled = !IsLocked;
            OnEnabledChanged(new EventArgs());
        }

        public void Unlock(FormFillerLocksEnumeration l)
        {
            // Clears only the given bits; unlocking a flag that is not set leaves Locks unchanged
            // but still raises OnEnabledChanged.
            _Locks &= ~l;
            base.Enabled = !IsLocked;
            OnEnabledChanged(new EventArgs());
        }

        public bool IsLocked
        {
            get
            {
                // True while any lock flag or the object lock is set; Lock, Unlock and
                // ObjectIsLocked set base.Enabled to the opposite of this.
                return (_Locks != FormFillerLocksEnumeration.None || _ObjectIsLocked);
            }
        }
        /// <summary>
        /// Hides Control.Enabled: false adds the Control lock, true removes only that lock, so true
        /// leaves the control disabled while other locks remain. Code that reaches the control
        /// through a Control reference uses base.Enabled instead, since the member is hidden with
        /// new, not overridden.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (value)
                    Unlock(FormFillerLocksEnumeration.Control);
                else
                    Lock(FormFillerLocksEnumeration.Control);
                OnEnabledChanged(new EventArgs());
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool DrawText
        {
            get
            {
                return _DrawText;
            }
            set
            {
                _DrawText = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        public string UwId
        {
            get
            {
                return _UwId;
            }
            set
            {
                _UwId = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        public string Instance
        {
            get
            {
                return _Instance;
            }
            set
            {
                _Instance = value;
            }
        }

        [System.ComponentModel.Category("FormFiller"),
        System.ComponentModel.Description("Name of property on this object that you wish to bind to."),
        System.ComponentModel.DefaultValue("")]
        public string BoundPropertyName
        {
            get
            {
                return _BoundPropertyName;
            }
            set
            {
                _BoundPropertyName = value;
            }
        }

        [System.ComponentModel.Category("FormFiller"),
        System.ComponentModel.Description("Name of a property in the current class that contains a reference to the object you wish to bind to  or the key to store when not binding."),
        System.ComponentModel.DefaultValue("")]
        public string DataObjectName
        {
            get
            {
                return _DataObjectName;
            }
            set
            {
                _DataObjectName = value;
            }
        }

        [System.ComponentModel.Category("FormFiller"),
        System.ComponentModel.Description("Name of the property on the object referenced by the this.DataObjectName that you wish to store or the property key name to store when not binding"),
        System.ComponentModel.DefaultValue("")]
        public string DataPropertyName
        {
            get
            {
                return _DataPropertyName;
            }
            set
            {
                _DataPropertyName = value;
            }
        }

        public string GetValue()
        {
            return this.Text;
        }

        /// <summary>
        /// Does nothing in this class; being virtual, a derived class may override it.
        /// </summary>
        public virtual void SetBindingInfo(string SourceProperty, object Object, string Property)
        {

        }

        /// <summary>
        /// Resets the colour to BackGroundColor, which replaces the highlight if the control has
        /// focus.
        /// </summary>
        public void SetErrorCondition()
        {
            HasError = true;
            this.BackColor = BackGroundColor;
        }

        /// <summary>
        /// Calls Clear on the attached provider when there is one; with none only the flag is
        /// reset.
        /// </summary>
        public void RemoveErrorCondition()
        {
            if (ErrorProvider != null)
            {
                ErrorProvider.Clear();
            }
            HasError = false;
        }

        public void SetValue(string Value)
        {
            this.Text = Value;
        }

        /// <summary>
        /// Clears the control to its default value.
        /// </summary>
        public void Clear()
        {
            // Prefers selecting an existing empty item; IndexOf gives -1 when there is none, which
            // clears the selection, and Text is then blanked explicitly. Changing SelectedIndex
            // raises OnSelectedIndexChanged, so Clear can trigger validation while the list is
            // closed.
            int i = this.Items.IndexOf("");
            this.SelectedIndex = i;
            if (i < 0) this.Text = "";
        }

        public bool bLockToggle
        {
            get
            {
                return _bLockToggle;
            }
            set
            {
                _bLockToggle = value;
            }
        }

        /// <summary>
        /// Draws the current Text in italics onto g at the control's bounds shifted by the offsets
        /// and multiplied by the scales; the font size scales by XScale only, and the top moves up
        /// 3 units before scaling. Example: Bounds.Left 100, LeftOffSet 20, XScale 2 gives x = 240.
        /// Each coordinate is rounded by Convert.ToInt16, which throws OverflowException above
        /// 32767.
        /// </summary>
        public virtual void DrawControl(System.Drawing.Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
        {
            // if we are drawing the text from the control as an image set flag to true
            if (DrawText)
            {
                if ((!string.IsNullOrEmpty(this.Text)) && (IsUsedInInherited))
                {
                    StringFormat f = new StringFormat();
                    // NoWrap keeps the text on one line; text wider than the rectangle is clipped
                    // at its edge.
                    f.FormatFlags = StringFormatFlags.NoWrap;
                    using (Pen p = new Pen(Brushes.Black, 1f))
                    {
                        p.Width = 1;
                        Font font = new Font(this.Font.FontFamily, this.Font.Size * XScale, FontStyle.Italic);
                        RectangleF rectangle = new RectangleF(Convert.ToInt16((Bounds.Left + LeftOffSet) * XScale), Convert.ToInt16((Bounds.Top + TopOffSet - 3) * YScale), Convert.ToInt16(Bounds.Width * XScale), Convert.ToInt16(Bounds.Height * YScale));
                        g.DrawString(this.Text, font, Brushes.Black, rectangle, f);
                        font.Dispose();
                    }
                }
            }
        }

    }
}
