using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Pririvia.FormFillerControls
{
  /// <summary>
  /// Marker that toggles Checked on click or Space and draws its shape only while checked. It
  /// implements IFormFillerYesNo, so a FormFillerPanel can group it.
  /// </summary>
  public class FormFillerShape : UserControl,IFormFillerBase,IFormFillerYesNo
  {
    /// <summary>
    /// Public declarations
    /// </summary>
    
    public enum Shapes
    {
      Square,
      Circle,
      X,
    };

    #region  general private storage declarations
    private System.ComponentModel.Container components = null;
    private string _Label;
    private Color _BackGroundColor = Color.PaleTurquoise;
    private Shapes _Shape = Shapes.Circle;
    private bool _Checked = false;
    private Color _HighLightColor = Color.Yellow;
    private Color _DisabledColor = Color.White;
    private string _UwId = "";
    private string _DataObjectName = "";
    private string _Instance = "";
    private string _DataPropertyName = "";
    private string _GroupValue;
    private string _BoundPropertyName = "";
    private FormFillerErrorProvider _ErrorProvider = null;
    private string _ToolTip = "";
    /// <summary>
    /// Each instance owns its own ToolTip, used only for this control.
    /// </summary>
    private ToolTip _FormFillerToolTip = new ToolTip();
    #endregion

    #region Events...
    
    /// <summary>
    /// Raised only from SetValue, and only when the checked state actually changed.
    /// </summary>
    public event EventHandler BoundValueChanged;
    
    /// <summary>
    /// Raised on every change of Checked, whether from code, SetValue, Clear or a click.
    /// </summary>
    public event EventHandler CheckedChanged;
    /// <summary>
    /// Raised only for user clicks and the Space key, after CheckedChanged.
    /// </summary>
    public event EventHandler InteractiveChange;

    public void OnBoundValueChanged(EventArgs e)
    {
      if (BoundValueChanged != null)
        BoundValueChanged(this, e);
    }

    #endregion

    public FormFillerShape()
    {
      // Without this style, assigning a transparent BackColor to a UserControl throws
      // ArgumentException.
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.DoubleBuffer, true); //prevent flickering on paint
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);

      InitializeComponent();

      // The BackGroundColor setter also assigns BackColor, so the control starts painted in this
      // colour.
      BackGroundColor = Color.PaleTurquoise;
    }
   
    /// <summary>
    /// Clean up any resources being used.
    /// 
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
            components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      // 
      // FormFillerShape
      //       
      this.Name = "FormFillerShape";
      this.Size = new System.Drawing.Size(112, 80);
      this.Load += new System.EventHandler(this.FormFillerShape_Load);
    }

    private void FormFillerShape_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Gets/sets the checked state as a string through GetValue and SetValue
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    public string BoundValue
    {
      get { return GetValue(); }
      set { SetValue(value); }
    }

    /// <summary>
    /// Backed by the _Locks field declared further down with Lock and Unlock.
    /// </summary>
    public FormFillerLocksEnumeration Locks
    {
      get { return _Locks; }
    }

    /// <summary>
    /// The label is always drawn centred. The shape outline is added only while checked.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      Pen p = new Pen(Color.Black, 2f);           
      SolidBrush sb;
      
      sb = new SolidBrush(Color.Black);
      RectangleF r1 = new RectangleF(1, 1, Width, Height);
      StringFormat sf = new StringFormat();
      sf.Alignment = StringAlignment.Center;
      sf.LineAlignment = StringAlignment.Center;
      e.Graphics.DrawString(Label, Font, sb, r1, sf);

      if(_Checked)
      {
        // Inset so the 2-pixel pen stays inside the control. For the default 112x80 size the
        // ellipse is 108x76 at (1,1).
        if (Shape == Shapes.Circle)
          e.Graphics.DrawEllipse(p, 1, 1, Width-4, Height-4);

        if (Shape == Shapes.Square)
          e.Graphics.DrawRectangle(p,1,1,Width-4,Height-4);

        if(Shape == Shapes.X)
        {
          // The X runs corner to corner across the full client size.
          e.Graphics.DrawLine(p, new Point(0,0), new Point(Width, Height));
          e.Graphics.DrawLine(p, new Point(0,Height), new Point(Width, 0));
        }
      }
    

      p.Dispose();
      sb.Dispose();
      sf.Dispose();

      // Called last, so Paint subscribers draw on top of the label and shape.
      base.OnPaint(e);
    }

    protected override void OnClick(EventArgs e)
    {
      // Toggled before base.OnClick, so Click handlers already see the new state. CheckedChanged,
      // and any sibling unchecking by the panel, happen first, and InteractiveChange fires last.
      Checked = !Checked;
      base.OnClick(e);
      OnInteractiveChange(new EventArgs());
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if(e.KeyCode == System.Windows.Forms.Keys.Space)
      {
        // Goes through OnClick, so the Space key also raises Click and InteractiveChange.
        OnClick(new EventArgs());
      }
      base.OnKeyDown(e);
    }

    protected void OnCheckedChanged(EventArgs e)
    {
      if (CheckedChanged != null)
        CheckedChanged(this, e);
    }

    protected void OnInteractiveChange(EventArgs e)
    {
      if (InteractiveChange != null)
        InteractiveChange(this, e);
    }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      RemoveErrorCondition();

      // The highlight colour shows only while focused. OnLeave restores the normal or disabled
      // colour.
      BackColor = HighLightColor;   
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
      if (this.Enabled)
      {
        BackColor = BackGroundColor;
      }
      else
      {
        BackColor = DisabledColor;
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      this.Invalidate();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // Keeps the background in step with the enabled state. Lock, Unlock and ObjectIsLocked also
      // call this explicitly.
      if (this.Enabled)
      {
        BackColor = BackGroundColor;
      }
      else
      {
        BackColor = DisabledColor;
      }
    }

    [System.ComponentModel.DefaultValue("")]
    public string Label
    {
      get
      {
        return _Label;
      }
      set
      {
        _Label = value;
        Invalidate();
      }
    }
    
    
    
    /// <summary>
    /// Gets/sets teh control's tooltip
    /// </summary>
    public string ToolTip
    {
      get
      {
        return _ToolTip;
      }
      set
      {
        _ToolTip = value;
        // Null removes every tip from this control's own ToolTip instance.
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
    
    
    /// <summary>
    /// This proeprty stores what shape the control is supposed to be displayed as on the form.
    /// There are three choices. Square, Circle, and X. The default value is "Circle"
    /// </summary>
    [System.ComponentModel.DefaultValue(Shapes.Circle)]    
    public virtual Shapes Shape
    {
      get
      {
        return _Shape;
      }
      set
      {
        _Shape = value;        
      }
    }

    
    [System.ComponentModel.DefaultValue(false)]
    public bool Checked
    {
      get
      {
        return _Checked;
      }
      set
      {
        // No repaint and no event fire when the value is unchanged.
        if (_Checked != value)
        {
          _Checked = value;
          // Repaints synchronously, so the new mark is visible before CheckedChanged handlers run.
          Refresh();

          OnCheckedChanged(new EventArgs());
        }
      }
    }

    /// <summary>
    /// This property controls or stores the background color of the control
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "PaleTurquoise")]    
    public override Color BackColor
    {
      get { return base.BackColor; }
      set { base.BackColor = value; }
    }

    /// <summary>
    /// This property controls or stores the background color of the control
    /// </summary>    
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "PaleTurquoise")]    
    public Color BackGroundColor
    {
      get { return _BackGroundColor; }
      // Assigning this immediately recolours the control, even while it is focused or disabled.
      set { _BackGroundColor = value; BackColor = _BackGroundColor; }
    }

    /// <summary>
    /// This property stores the highlightccolor of the control otherwise known as the form fillers
    /// required field color indicator.
    /// The default value is yellow for most controls.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Yellow")]
    public Color HighLightColor
    {
      get { return _HighLightColor; }
      set { _HighLightColor = value; }
    }

    /// <summary>
    /// This property stores the disabled color of the control. When the control is locked this
    /// is the color the control will appear when enabled =  false.
    /// The default value is white for this control
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
    public Color DisabledColor
    {
      get { return _DisabledColor; }
      set { _DisabledColor = value; }
    }

    /// <summary>
    /// This flag is set based upon the users attribution for the control for each use.
    /// For example for each application named "A2010", in the users assigned role we store a list of
    /// user attribution key words that are applied to each control by doing a match operation
    /// when loading the form.
    /// </summary>
    private bool _IsUsedInInherited = true;
    [System.ComponentModel.DefaultValue(true)]
    public bool IsUsedInInherited
    {
      get { return _IsUsedInInherited; }
      set
      {
        _IsUsedInInherited = value;
        // Also drives Visible, so setting this false hides the shape.
        Visible = _IsUsedInInherited;
      }
    }

    /// <summary>
    /// This flag is set with the OnLocked method for each form based upon each controls HasError corresponding property.
    /// This flag helps to conditionally trigger visual objects on the screen for erroneous states.
    /// </summary>
    private bool _HasError = false;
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

    /// <summary>
    /// The IsLocked flag determines whether or not the Form Filler logic has determined
    /// that the control should be locked as read only. This flag is set by the SetReadOnly
    /// method and controlled by the rules and actions for the controls
    /// </summary>
    private bool _ObjectIsLocked = false;
    [System.ComponentModel.DefaultValue(false)]
    public bool ObjectIsLocked
    {
      get
      {
        return _ObjectIsLocked;
      }
      set
      {
        _ObjectIsLocked = value;
        base.Enabled = !(IsLocked);
        // Raised explicitly so the colours are reapplied even when base.Enabled did not actually
        // change.
        OnEnabledChanged(new EventArgs());
      }
    }

    private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
    public void Lock(FormFillerLocksEnumeration l)
    {
      _Locks |= l;
      base.Enabled = !IsLocked;
      OnEnabledChanged(new EventArgs());
    }

    public void Unlock(FormFillerLocksEnumeration l)
    {
      _Locks &= ~l;
      base.Enabled = !IsLocked;
      OnEnabledChanged(new EventArgs());
    }

    public bool IsLocked
    {
      get
      {
        return (_Locks != FormFillerLocksEnumeration.None) || _ObjectIsLocked;
      }
    }
    /// <summary>
    /// Hides Control.Enabled rather than overriding it. Setting it through a Control reference
    /// skips the lock flags.
    /// </summary>
    public bool Enabled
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
      }
    }

    /// <summary>
    /// This flag is set to when the control is to be electronicly disabled. Instead of changing the visibility
    /// status this flag when true will actively cause the control to process the OnPaint event when forms are printed.
    /// </summary>
    private bool _ElectronicDisable = false;
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("FormFiller")]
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

    /// <summary>
    /// This Flag is set by the Form Filler Logic when the object is to be drawn using the DrawControl function which emulates
    /// the OnPaint method.
    /// </summary>
    private bool _DrawText = true;
    /// <summary>
    /// Defaults to true here, unlike FormFillerPanel, so checked shapes are drawn by DrawControl
    /// unless turned off.
    /// </summary>
    [System.ComponentModel.DefaultValue(true)]
    public bool DrawText
    {
      get { return _DrawText; }
      set
      {
        _DrawText = value;        
      }
    }

    #region IFormFillerBase Interface Members

    /// <summary>
    /// This globalized definition provides a way to set the lock state for the object
    /// This is an implementation of a bitwise enumeration type
    /// First class this for screen/syeblaze only methods. 
    /// </summary>
    private bool _bLockToggle;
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
    /// Stores the aUwId key for the control.
    /// The UwId is a key that is a text representation  = to aL<the control type> + a name.
    /// </summary>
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

    /// <summary>
    /// Stores the repeat instance of the control. This allows a user to have as many
    /// instances of the same control type on a form as they want but to have them all attached
    /// to the same list repository..
    /// For example a beneficiary is a good example because we have a separate instance of each
    /// control that displays the current beneficiary on the screen but each customer has a different
    /// number of beneficiaries based upon the policy type.
    /// 
    /// Assigning a different instance number to each control type does require a special naming convention to
    /// be implemented on each destkop but you never see it if the back end is constructed properly.
    /// Here is an example:
    /// 
    /// Beneficiary Name0
    /// Beneficiary Name1
    /// Beneficiary Name2
    /// Beneficiary Name3
    /// Beneficiary Name4
    /// 
    /// Each control has an instance number of 0,1,2,3,and 4 to set it's right value in the list.
    /// if you do this you have to watch out for the custom copy and paste dialogs.
    /// </summary>  
    public string Instance
    {
      get { return _Instance; }
      set { _Instance = value; }
    }

    /// <summary>
    /// Stores the name of a property in the current class that contains a reference to the object you wish to bind to.
    /// The functionality is if you do not wish to bind to an object in memory but instead you just put the
    /// name of the property to store in this property and verify that the property in memory is the actual storage place for 
    /// the information along with setting the property name. This gives you the freedom to not have to bind and bypass
    /// creation of objects in memory such as a Bene object.
    /// The Default is empty string ""
    /// </summary>
    public string DataObjectName
    {
      get { return _DataObjectName; }
      set { _DataObjectName = value; }
    }

    /// <summary>
    /// Stores the name of the property on the object referenced by the this.DataObjectName that you wish to store or 
    /// the property key name to store when not binding.
    /// </summary>
    public string DataPropertyName
    {
      get { return _DataPropertyName; }
      set { _DataPropertyName = value; }
    }

    /// <summary>
    /// Stores the name of the property to bind the control to using the other controls on the form.
    /// </summary>
    public string BoundPropertyName
    {
      get { return _BoundPropertyName; }
      set { _BoundPropertyName = value; }
    }

    /// <summary>
    /// This method returns the checked state of the control as a string
    /// </summary>
    /// <returns></returns>
    public string GetValue() 
    {
      // Returns "True" or "False".
      return Checked.ToString();
    }

    /// <summary>
    /// this method sets the control's checked state from the string passed in
    /// </summary>
    /// <param name="Value"></param>
    public void SetValue(string Value) 
    {
      // Null or empty leaves the state unchanged. Convert.ToBoolean accepts "true" or "false" in
      // any case, with surrounding whitespace. Other text such as "Y" or "1" throws
      // FormatException.
      bool wasChecked  = Checked;
      if (!string.IsNullOrEmpty(Value))
        Checked = System.Convert.ToBoolean(Value);
      // BoundValueChanged follows CheckedChanged and fires only when the state actually flipped.
      if (wasChecked != Checked)
        OnBoundValueChanged(new EventArgs());
    }
   
    /// <summary>
    /// This method clears the objects' bound values
    /// </summary>
    public void Clear() 
    {
      // Raises CheckedChanged when the shape was checked, but never BoundValueChanged.
      Checked = false;
    }

    /// <summary>
    /// This method is implemented in this class for API complience but will no longer be used in syeblaze.
    /// It may be in use by older class objects and so it remains.
    /// This method sets the properties to bind to in a given class.
    /// 
    /// Here is an example of calling the method:
    /// 
    /// this.FormFillerPanelBeneficiaries.SetBindingInfo("List.Item0", this, "FormFillerPanelBeneficiaries");
    /// this is basically the same as the old call: this.Bind.FormFillerPanelBeneficiaries.BasePolicy.Beneficiaries as a string.
    /// Notice BasePolicy is no longer specified in the SourceProperty argument
    /// </summary>
    /// <param name="SourceProperty"></param>
    /// <param name="Object"></param>
    public void SetBindingInfo(string SourceProperty, object Object, string Property)
    {
      return;   // deprecated     
    }

    /// <summary>
    /// This method sets conditional visual cues to display whenever a form fails to pass validation
    /// </summary>
    public void SetErrorCondition()
    {
      HasError = true;
      // Resets the background to BackGroundColor, replacing a highlight or disabled colour.
      BackColor = BackGroundColor;
    }

    /// <summary>
    /// This method removes the error condition of the control.
    /// </summary>
    public void RemoveErrorCondition()
    {
      //clear the errorprovider for the form
      if (ErrorProvider != null)
      {
        ErrorProvider.Clear();
      }
      HasError = false;
    }

    /// <summary>
    /// Draws the checked shape onto the given graphics surface, offset and scaled
    /// </summary>
    /// <param name="g"></param>
    /// <param name="LeftOffSet"></param>
    /// <param name="TopOffSet"></param>
    /// <param name="XScale"></param>
    /// <param name="YScale"></param>
    public void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
    {
      // Draws only when DrawText, Checked and IsUsedInInherited are all true. Position is the
      // control's location plus the offset, then scaled. For example, Left 100, LeftOffSet 20 and
      // XScale 2 give x = 240.
      if (DrawText && Checked && IsUsedInInherited)
      {
        using (Pen p = new Pen(Brushes.Black, 1f))
        {
          p.Width = 6f;
          // Convert.ToInt16 rounds half to even and throws OverflowException above 32767. The top
          // is shifted up 3 units before scaling, which the X below does not do.
          if (Shape == Shapes.Circle)
            g.DrawEllipse(p, Convert.ToInt16((Left + LeftOffSet)* XScale), Convert.ToInt16((Top + TopOffSet-3) * YScale), Width * XScale-4f, Height * YScale-4f);

          if (Shape == Shapes.Square)
            g.DrawRectangle(p, Convert.ToInt16((Left + LeftOffSet) * XScale), Convert.ToInt16((Top + TopOffSet-3) * YScale), Width * XScale-4f, Height * YScale-4f);

          if (Shape == Shapes.X)
          {
            // These (int) casts truncate instead of rounding, and no 3-unit shift is applied.
            g.DrawLine(p, new Point((int)((Left + LeftOffSet)*XScale), (int)((Top + TopOffSet)*YScale)), new Point((int)((Left + Width + LeftOffSet) * XScale), (int)((Top + Height + TopOffSet) * YScale)));
            g.DrawLine(p, new Point((int)((Left + LeftOffSet) * XScale), (int)((Top + Height + TopOffSet) * YScale)), new Point((int)((Left + Width + LeftOffSet) * XScale), (int)((Top + TopOffSet) * YScale)));
          }
        }
      }
    }
    #endregion

    #region IFormFillerYesNo Members
    /// <summary>
    /// This property stroes the groupvalue that the object uses to display to the back end once a 
    /// proper GroupValue object is implemented to handle the controls.
    /// </summary>
    public string GroupValue
    {
      get
      {
        return _GroupValue;
      }
      set
      {
        // The value the panel reports when this shape is checked. SetGroupValue compares it
        // exactly, so case and spacing must match.
        _GroupValue = value;
      }
    }

    /// <summary>
    /// This property stores the object reference to a parent error provider object which is
    /// inherited within the control objects instance.
    /// Use the following synatax do delcare the parent property in the host form:
    /// FormFillerControls.Pririvia.FormFillerControls.FormFillerErrorProvider formFillerErrorProvider1;
    /// then set the properties for the CustomProperties Named "FormFillerErrorProvider" to formFillerErrorProvider1.
    /// </summary>
    [System.ComponentModel.DefaultValue(null)]
    public FormFillerErrorProvider ErrorProvider
    {
      get { return _ErrorProvider; }
      set { _ErrorProvider = value; }
    }
    #endregion
}
}
