using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace Pririvia.FormFillerControls
{
  /// <summary>
  /// Summary description for FormFillerPanel.
  /// </summary>
  /// 
  
  public class FormFillerPanel : System.Windows.Forms.Panel, IFormFillerBase
  {
    #region Declarations...
    private bool _bLockToggle;
    /// <summary>
    /// Re-entry guard for myBox_CheckedChanged. Unchecking a sibling raises that sibling's
    /// CheckedChanged, which calls back into the handler. While this flag is true, those nested
    /// calls return at once instead of recursing.
    /// </summary>
    private bool _CheckChange = false;
    private bool _CustomTransparent = false;
    private FormFillerErrorProvider _ErrorProvider = null;
    private bool _MultiSelect = false;
    /// <summary>
    /// The IsLocked flag determines whether or not the Form Filler logic has determined
    /// that the control should be locked as read only. This flag is set by the SetReadOnly
    /// method and controlled by the rules and actions for the controls
    /// </summary>
    private bool _ObjectIsLocked = false;
    /// <summary>
    /// Bit flags that are OR-ed in by Lock and cleared by Unlock. The panel is enabled only while
    /// no flag is set and _ObjectIsLocked is false.
    /// </summary>
    private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
    private bool _HasError = false;
    private bool _IsUsedInInherited = true;
    private bool _DrawText = false;
    private Color _BackGroundColor = Color.Transparent;
    private Color _HighLightColor = Color.Yellow;
    private Color _DisabledColor = Color.Transparent;
    private bool _ElectronicDisable = false;
    private string _UwId = "";
    private string _Instance = "";
    private string _BoundPropertyName = "";
    private string _DataObjectName = "";
    private string _DataPropertyName = "";

    #endregion

    #region Properties...
    /// <summary>
    /// Gets/sets the value of the group through GetValue and SetValue
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    public string BoundValue
    {
      // Returns the GroupValue of the first checked yes/no child, or "" when none is checked.
      get { return GetValue(); }
      set { SetValue(value); }
    }

    /// <summary>
    /// This property stores the object reference to a parent error provider object which is
    /// inherited within the control objects instance.
    /// </summary>
    [System.ComponentModel.DefaultValue(null)]
    public FormFillerErrorProvider ErrorProvider
    {
      get { return _ErrorProvider; }
      set { _ErrorProvider = value; }
    }

    public FormFillerLocksEnumeration Locks
    {
      get { return _Locks; }
    }

    /// <summary>
    /// When false only one of the yes/no controls in the panel may be checked at a time
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    public bool MultiSelect
    {
      get { return _MultiSelect; }
      set { _MultiSelect = value; }
    }

    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
    public override Color BackColor
    {
      get { return base.BackColor; }
      set { base.BackColor = value; }
    }

    [System.ComponentModel.DefaultValue(false)]
    public bool CustomTransparent
    {
      get { return _CustomTransparent; }
      set { _CustomTransparent = value; }
    }

    public string GroupValue
    {
      get { return GetGroupValue(); }
      // A null or empty value matches no child, so it unchecks the whole group.
      set { SetGroupValue(System.Convert.ToString(value)); }
    }
    #endregion

    public FormFillerPanel()
    {
      // These three styles together make the control draw everything itself in WM_PAINT into an
      // off-screen buffer.
      SetStyle(ControlStyles.DoubleBuffer, true); //prevent flickering on paint
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      MultiSelect = false;
      this.BackColor = Color.Transparent;
    }

    /// <summary>
    /// The extra style bit is added only while CustomTransparent is true. CreateParams is read when
    /// the window handle is created, so changing CustomTransparent afterwards has no effect until
    /// the handle is recreated.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp;
        if (this.CustomTransparent)
        {
          cp = base.CreateParams;
          cp.ExStyle |= 0x20;
        }
        else
        {
          cp = base.CreateParams;
        }
        return cp;
      }
    }

    /// <summary>
    /// Invalidates the parent's area under this panel, children included, so the parent repaints
    /// what should show through. Does nothing when CustomTransparent is false or there is no
    /// parent.
    /// </summary>
    protected void InvalidateEx()
    {
      if(this.CustomTransparent)
      {      
        if (Parent == null) return;
        // Location is in the parent's client coordinates, so this rectangle covers exactly the
        // panel's footprint on the parent.
        Rectangle rc = new Rectangle(this.Location, this.Size);
        Parent.Invalidate(rc, true); 
      }     
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      if (this.CustomTransparent)
      {
        // No background is drawn, so whatever the parent painted underneath stays visible.
        return;
      }
      else
      {
        base.OnPaintBackground(pevent);
      }
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      // when we resize or other layout changes occur, invalidate the parent to repaint the surface
      if (CustomTransparent)
      {        
        InvalidateEx();
      }
     
      base.OnLayout(levent);
            
      // Runs after base layout on every layout pass. Adding a child triggers layout, so yes/no
      // children added after construction get subscribed here.
      WireEvents();
    }

    protected override void OnMove(EventArgs e)
    {
      // repaint the parent when we move
      if (CustomTransparent)
      {
        InvalidateEx();
      }
      base.OnMove(e);
    }

    private void InitializeComponent()
    {
    }
                                  
            
    private string GetText()
    {
      string sText   = "";
      foreach (Control f in this.Controls)
      {
        if (f is IFormFillerYesNo)
        {
          IFormFillerYesNo fes  = (IFormFillerYesNo) f;
          sText += fes.GroupValue;
        }
      }
      return sText;
    }

    /// <summary>
    /// Subscribes myBox_CheckedChanged only on direct children that implement IFormFillerYesNo.
    /// Nested children are not reached.
    /// </summary>
    private void WireEvents()
    {
      foreach (Control f in this.Controls)
      {
        if (f is IFormFillerYesNo)
        {
          IFormFillerYesNo fes  = (IFormFillerYesNo) f;
          fes.CheckedChanged -= new EventHandler(myBox_CheckedChanged);
          fes.CheckedChanged += new EventHandler(myBox_CheckedChanged);
        }
      }
    }

    /// <summary>
    /// This event is required to provide the Mutual-Exclusive group for check/Option boxes.
    /// This thread check is so that after we set the change to off for the null all other threads
    /// have to back down from setting their controls to unchecked otherwise an endless set of loops
    /// occurs
    /// </summary>
    public virtual void myBox_CheckedChanged(object sender, EventArgs e)
    {
      if (!_CheckChange)
      {
        _CheckChange = true;
        // With MultiSelect true nothing is unchecked, so any number of children may be checked
        // together.
        if (!MultiSelect)
        {        
          Control c = sender as Control;
          foreach (Control f in this.Controls)
          {
            IFormFillerYesNo fes = f as IFormFillerYesNo;
            // Runs for both checking and unchecking. The sender itself is always skipped, so its
            // new state is kept.
            if ((fes != null) && (fes.Checked)
              && (f.Equals(c) == false))
            {
              // This raises the child's CheckedChanged again and re-enters this method, where
              // _CheckChange turns the call into a no-op.
              fes.Checked = false;
            }
          }
        }
        _CheckChange = false;
      }
    }
           
    /// <summary>
    /// Only the first checked child in Controls order is reported. With MultiSelect on, later
    /// checked children are ignored.
    /// </summary>
    public virtual string GetGroupValue()
    {
      string sGroupValue  = "";

      foreach (Control f in this.Controls)
      {
        IFormFillerYesNo fes  = f as IFormFillerYesNo;
        if ((fes != null) && (fes.Checked))
        {
          sGroupValue = fes.GroupValue;
          break;
        }
      }
      return sGroupValue;
    }

    /// <summary>
    /// Checks every yes/no child whose GroupValue equals groupValue, using an ordinal,
    /// case-sensitive ==. All other children are unchecked.
    /// </summary>
    public virtual void SetGroupValue(string groupValue)
    {
      bool bChecked   = false;
      foreach (Control f in this.Controls)
      {
        IFormFillerYesNo fes  = f as IFormFillerYesNo;
        if (fes!=null)
        {
          bChecked = false;
          // Null or empty never matches, not even a child whose own GroupValue is empty.
          if (!string.IsNullOrEmpty(groupValue) && (fes.GroupValue == groupValue))
          {
            bChecked = true;
          }
          // Only children whose state actually differs are touched, so unchanged ones raise no
          // CheckedChanged.
          if (fes.Checked != bChecked)
            fes.Checked = bChecked;
        }
      }
    }

    /// <summary>
    /// Returns null whenever MultiSelect is true, even when children are checked.
    /// </summary>
    public virtual Control GetCheckedControl()
    {
      Control c   = null;
      if (!MultiSelect)
      {
        foreach (Control f in this.Controls)
        {
          IFormFillerYesNo fes = f as IFormFillerYesNo;
          if ((fes != null) && (fes.Checked))
          {
            c = f;
            break;
          }
        }
      }
      return c;
    }

    protected override void OnEnter(EventArgs e)
    {
      // Focus entering the panel clears the shared error provider and the error state of every
      // direct child.
      RemoveErrorCondition();
      base.OnEnter(e);
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
    }

    #region IFormFillerBase Interface Members
    /// <summary>
    /// This property controls or stores the background color of the control
    /// </summary>    
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
    public virtual Color BackGroundColor
    {
      get { return _BackGroundColor; }
      set { _BackGroundColor = value; }
    }

    /// <summary>
    /// This property stores the highlightccolor of the control otherwise known as the form fillers
    /// required field color indicator.
    /// The default value is yellow for most controls.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Yellow")]
    public virtual Color HighLightColor
    {
      get { return _HighLightColor; }
      set { _HighLightColor = value; }
    }

    /// <summary>
    /// This property stores the disabled color of the control. When the control is locked this
    /// is the color the control will appear when enabled =  false.
    /// The default value is Transparent for this control
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
    public virtual Color DisabledColor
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
    [System.ComponentModel.DefaultValue(true)]
    public bool IsUsedInInherited
    {
      get { return _IsUsedInInherited; }
      set
      {
        _IsUsedInInherited = value;
        // Also drives Visible, so setting this false hides the panel.
        Visible = _IsUsedInInherited;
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
        _ObjectIsLocked = value;
        // Enabled is recomputed from both sources. Clearing ObjectIsLocked leaves the panel
        // disabled while any lock flag is still set.
        base.Enabled = !(IsLocked);
      }
    }

    /// <summary>
    /// For example, after Lock(Control) plus another flag, Unlock(Control) still leaves the panel
    /// disabled until that other flag is cleared too.
    /// </summary>
    public void Lock(FormFillerLocksEnumeration l)
    {
      _Locks |= l;
      base.Enabled = !IsLocked;
    }

    public void Unlock(FormFillerLocksEnumeration l)
    {
      _Locks &= ~l;
      base.Enabled = !IsLocked;
    }

    public bool IsLocked
    {
      get
      {
        return (_Locks != FormFillerLocksEnumeration.None) || _ObjectIsLocked;
      }
    }
    /// <summary>
    /// Hides Control.Enabled rather than overriding it. Code that sets Enabled through a Control or
    /// Panel reference reaches base.Enabled directly and bypasses the lock flags.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        // Setting true clears only the Control flag. Other flags or ObjectIsLocked can keep the
        // panel disabled.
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
    [System.ComponentModel.DefaultValue(false)]
    public bool DrawText
    {
      get { return _DrawText; }
      set
      {
        _DrawText = value;        
      }
    }

    /// <summary>
    /// Stores the aUwId key for the control.
    /// The UwId is a key that is a text representation  = to aL<the control type> + a name.
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    public virtual string UwId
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
    [System.ComponentModel.DefaultValue("")]
    public string Instance
    {
      get { return _Instance; }
      set { _Instance = value; }
    }

    /// <summary>
    /// Stores the name of the property to bind the control to using the other controls on the form.
    /// </summary>
    /// 
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("FormFiller")]
    [System.ComponentModel.Description("Name of property on this object that you wish to bind to.")]
    public string BoundPropertyName
    {
      get { return _BoundPropertyName; }
      set { _BoundPropertyName = value; }
    }

    /// <summary>
    /// Stores the name of a property in the current class that contains a reference to the object you wish to bind to.
    /// The functionality is if you do not wish to bind to an object in memory but instead you just put the
    /// name of the property to store in this property and verify that the property in memory is the actual storage place for 
    /// the information along with setting the property name. This gives you the freedom to not have to bind and bypass
    /// creation of objects in memory such as a Bene object.
    /// The Default is empty string ""
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("FormFiller")]
    [System.ComponentModel.Description("Name of a property in the current class that contains a reference to the object you wish to bind to  or the key to store when not binding.")]
    public string DataObjectName
    {
      get { return _DataObjectName; }
      set { _DataObjectName = value; }
    }

    /// <summary>
    /// Stores the name of the property on the object referenced by the this.DataObjectName that you wish to store or 
    /// the property key name to store when not binding.
    /// </summary>
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("FormFiller")]
    [System.ComponentModel.Description("Name of the property on the object referenced by the this.DataObjectName that you wish to store or the property key name to store when not binding")]
    public string DataPropertyName
    {
      get { return _DataPropertyName; }
      set { _DataPropertyName = value; }
    }

    /// <summary>
    /// This method returns the value stored in the group value.
    /// For Panel type controls
    /// </summary>
    /// <returns></returns>
    /// 
    public virtual string GetValue()
    {
      return GetGroupValue();
    }
    /// <summary>
    /// this method sets the BoundValue found in this object to the value passed in the variable Value.
    /// As a group type object the value assigned to the Value paramter will be parsed and all controls in
    /// group set to the value of their associated GroupValue
    /// </summary>
    /// <param name="Value"></param>
    public virtual void SetValue(string Value)
    {
      SetGroupValue(Value);
    }  
   
    /// <summary>
    /// This method clears the Group control of it's BoundValue
    /// </summary>
    public virtual void Clear() 
    {
    }

    /// <summary>
    /// This boolean is set to true when the object needs to be locked out from screen actions. This is not the same
    /// as the IsLocked property which is set when an object is hidden or read only.
    /// </summary>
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
    public virtual void SetErrorCondition() 
    {
      // Forwards to each direct child that implements IFormFillerBase. A nested FormFillerPanel
      // forwards again, so the call reaches every level.
      foreach (Control f in this.Controls)
      {
        if (f is IFormFillerBase)
          ((IFormFillerBase)f).SetErrorCondition();
      }
    }
    /// <summary>
    /// This method removes the error condition of the control.
    /// </summary>
    public virtual void RemoveErrorCondition() 
    {
      //clear the errorprovider for the form
      if (ErrorProvider != null)
      {
        // The provider is shared, so this clears error marks set for other controls as well.
        ErrorProvider.Clear();
      }
     
      foreach (Control f in this.Controls)
      {
        if (f is IFormFillerBase)
          ((IFormFillerBase)f).RemoveErrorCondition();
      }
    }

    /// <summary>
    /// This method is not yet implemented
    /// </summary>
    /// <param name="g"></param>
    /// <param name="LeftOffSet"></param>
    /// <param name="TopOffSet"></param>
    /// <param name="XScale"></param>
    /// <param name="YScale"></param>
    public virtual void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
    {
      if (DrawText && IsUsedInInherited)
      {
      }

    }
    #endregion
  }
}
