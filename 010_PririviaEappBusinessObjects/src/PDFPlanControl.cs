/*
 * Keeps a set of linked form fields in step with one insurance plan chosen from a list of offered
 * plans, adding and removing that plan in an ApplicationCoverage. The control itself is zero-sized
 * at run time, and only its plan drop-down is ever seen. Setting Plans fills the drop-down.
 * Ticking the activate check box adds the plan to the coverage, then SetupScreenUnits,
 * HookUpEvents and UpdateData run in that order. Edits in the units, face, premium or
 * single/double fields write back to the plan and call UpdateData, which refreshes the fields and
 * recalculates the coverage. Unticking, or a base plan change that drops the plan, unhooks the
 * handlers and clears the fields.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Pririvia.Eapp.Pdf;
using Pririvia.Utilities;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp.BusinessObjects
{
	public class PDFPlanControl : System.Windows.Forms.UserControl
	{
		private ToolTip				_tip				= null;
		private ArrayList			_plans				= null;
		/// <summary>
		/// The plan currently tied to this control, taken from AddPlan's return value or found by
		/// the Coverage setter. ClearData does not reset it, so after unticking it still refers to
		/// the removed plan, with Units set to 0.
		/// </summary>
		private IPlan				_plan				= null;
		private Control				_faceControl		= null;
		private Control				_premiumControl		= null;
		private ApplicationCoverage	_coverage			= null;
		private FormFillerCheckBox	_checkBox			= null;
		private Control				_screenNameTextControl			= null;
		/// <summary>
		/// Units written into the plan when the single or double check box is ticked.
		/// SetupScreenUnits overwrites them from the plan's "SINGLE" and "DOUBLE" screen unit
		/// entries when those exist.
		/// </summary>
		private double				_singleUnits		= 0;
		private double				_doubleUnits		= 0;
		private FormFillerCheckBox	_singleCheckBox		= null;
		private FormFillerCheckBox	_doubleCheckBox		= null;
		/// <summary>
		/// True once the user has activated this control. It decides whether a new drop-down choice
		/// is also added to the coverage.
		/// </summary>
		private bool				_checked			= false;
		private Control				_unitsControl		= null;
		private string				_unitsControlText	= null;		// used to check if text on unit control has changed.
		/// <summary>
		/// Premium and face text captured on Enter, so that Leave writes to the plan only when the
		/// text really changed.
		/// </summary>
		private string				_premiumText		= null;
		private string				_faceText			= null;
		private Control				_unitsControlDisplayHelper = null;
		/// <summary>
		/// When true, ClearData leaves that control's text and enabled state untouched.
		/// </summary>
		private bool				_sharedFaceControl	= false;
		private bool				_sharedPremiumControl = false;
		private PlanTypeEnumeration _PlanType;
		private ScreenUnitTypesEnumeration _ScreenUnitsType;
		


		[DefaultValue((string) null)]
		public ScreenUnitTypesEnumeration ScreenUnitsType
		{
			get { return _ScreenUnitsType ;}
			set { _ScreenUnitsType = value ;}
		}


		[DefaultValue((string) null)]
		public PlanTypeEnumeration PlanType
		{
			get { return _PlanType ;}
			set { _PlanType = value ;}
		}


		[DefaultValue((string) null)]
		public Control ScreenNameTextControl
		{
			get { return _screenNameTextControl; }
			set { 
				_screenNameTextControl = value;
				_screenNameTextControl.TabStop = false;
			}	
		}

		/// <summary>
		/// Needs Plans and ActivateCheckBox set beforehand, because the setter walks _plans and
		/// ticks _checkBox.
		/// </summary>
		[DefaultValue((string) null)]
		public ApplicationCoverage Coverage
		{
			get { return _coverage; }
			set
			{
				// Unsubscribing from the old coverage first stops a replaced coverage from still
				// calling this control.
				if (_coverage != null) _coverage.BasePlanChanged -= new EventHandler(OnCoverage_BasePlanChanged);
				_coverage = value;
				if (_coverage != null)
				{
					_coverage.BasePlanChanged += new EventHandler(OnCoverage_BasePlanChanged);
					// For each offered plan it looks for a matching plan already in the coverage:
					// the base plan by Id, a rider by Id, or a benefit by key. A match is ticked
					// and wired as if newly activated. If several match, the last one remains in
					// _plan.
					foreach (IPlan usePlan in _plans) 
					{
						IPlan selected = null;
						switch (_PlanType)
						{
							case (PlanTypeEnumeration.BasePlan):
								if (_coverage.BasePlan != null) 
									if (((PlanBase)_coverage.BasePlan).Id == usePlan.Id) 
									{ 
										selected = _coverage.BasePlan;
									}
								break;	
							case (PlanTypeEnumeration.Rider):
								foreach (IPlan plan in _coverage.Riders)
								{
									if (plan.Id == usePlan.Id) 
									{
										selected = plan;
										break;
									}
								}
								break;	
							case (PlanTypeEnumeration.Benefit):
								if (_coverage.Benefits.ContainsKey(usePlan.Id)) 
								{
									selected = _coverage.Benefits[usePlan.Id];
								}	
								break;
						}
						if (selected != null) 
						{
							_plan = selected;
							_checkBox.Checked = true;
							SetupScreenUnits();
							HookUpEvents();
							UpdateData();
							_coverage.Calculate();
						}
					}
				}
				else ClearData();
			}
		}

		[DefaultValue((string) null)]
		public FormFillerCheckBox SingleCheckBox
		{
			get { return _singleCheckBox; }
			set
			{
				_singleCheckBox = value;
				if (_singleCheckBox != null && !this.DesignMode)
				{
					_singleCheckBox.Enabled = false;
				}
			}
		}

		[DefaultValue((string) null)]
		public FormFillerCheckBox DoubleCheckBox
		{
			get { return _doubleCheckBox; }
			set
			{
				_doubleCheckBox = value;
				if (_doubleCheckBox != null && !this.DesignMode)
				{
					_doubleCheckBox.Enabled = false;
				}
			}
		}

		[DefaultValue((string) null)]
		public FormFillerCheckBox ActivateCheckBox
		{
			get { return _checkBox; }
			set
			{
				_checkBox = value;
				if (_checkBox != null && !this.DesignMode)
				{
					_checkBox.Enabled = false;
					// After this, a user click is the only way the control starts activating or
					// deactivating a plan.
					_checkBox.Click += new EventHandler(OnCheckedChanged);
				}
			}
		}


		[DefaultValue((string) null)]
		public Control FaceControl
		{
			get { return _faceControl; }
			set
			{
				_faceControl = value;
				if (_faceControl != null && !this.DesignMode)
				{
					((IFormFillerBase)_faceControl).Enabled = false;
				}
			}
		}

		[DefaultValue((string) null)]
		public Control UnitsControl
		{
			get { return _unitsControl; }
			set
			{
				_unitsControl = value;
				if (_unitsControl != null && !this.DesignMode) ((IFormFillerBase)_unitsControl).Enabled = false;
			}
		}

		[DefaultValue((string) null)]
		public Control UnitsControlDisplayHelper
		{
			get { return _unitsControlDisplayHelper; }
			set
			{
				_unitsControlDisplayHelper = value;
				if (_unitsControlDisplayHelper != null && !this.DesignMode) ((IFormFillerBase)_unitsControlDisplayHelper).Enabled = false;
			}
		}

		[DefaultValue((string) null)]
		public Control PremiumControl
		{
			get { return _premiumControl; }
			set
			{
				_premiumControl = value;
				if (_premiumControl != null && !this.DesignMode)
				{
					((IFormFillerBase)_premiumControl).Enabled = false;
				}
			}
		}

		[DefaultValue((string) null)]
		public System.Collections.ArrayList Plans
		{
			get { return _plans; }
			set
			{
				// Any earlier activation is cleared first. The control and check box stay disabled
				// unless the list holds at least one plan.
				ClearData();
				this.Enabled = false;
				_checkBox.Enabled = false;
				_plans = value;
				if (_plans != null && _plans.Count > 0) 
				{
					this.Enabled = true;
					_checkBox.Enabled = true;
					// Resetting to null forces a rebind even when the same list instance is passed
					// again.
					cmbPlans.DataSource = null;
					cmbPlans.DataSource = _plans;
					// With no ValueMember set, SelectedValue is the bound item itself, and
					// cmbPlans_SelectedIndexChanged casts it to IPlan.
					cmbPlans.DisplayMember = "Description";
				}
			}
		}


		[DefaultValue(0)]
		public double SingleUnits
		{
			get { return this._singleUnits; }
			set { _singleUnits = value; }
		}

		[DefaultValue(0)]
		public double DoubleUnits
		{
			get { return this._doubleUnits; }
			set { _doubleUnits = value; }
		}

		
		[DefaultValue(false)]
		public bool SharedFaceControl
		{
			get { return _sharedFaceControl; }
			set { _sharedFaceControl = value; }
		}


		[DefaultValue(false)]
		public bool SharedPremiumControl
		{
			get { return _sharedPremiumControl; }
			set { _sharedPremiumControl = value; }
		}

		public System.Windows.Forms.ComboBox cmbPlans;
		private System.ComponentModel.Container components = null;

		public PDFPlanControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Selects which coverage collection the Coverage setter searches for an existing match.
		/// </summary>
		public enum PlanTypeEnumeration
		{
			BasePlan	= 0,
			Rider		= 1,
			Benefit		= 2
		}

		/// <summary>
		/// Affects only the item text built in SetupScreenUnits. Face shows the key multiplied by
		/// the plan's Vpu; the other values show the key as is.
		/// </summary>
		public enum ScreenUnitTypesEnumeration
		{
			ScreenUnits = 0,
			ActualUnits = 1,
			Face = 2
		}


		private void InitializeComponent()
		{
			this.cmbPlans = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cmbPlans
			// 
			this.cmbPlans.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right;
			this.cmbPlans.DropDownWidth = 400;
			this.cmbPlans.Location = new System.Drawing.Point(0, 0);
			this.cmbPlans.Name = "cmbPlans";
			this.cmbPlans.Size = new System.Drawing.Size(19, 21);
			this.cmbPlans.TabIndex = 0;
			this.cmbPlans.Text = "comboBox1";
			this.cmbPlans.SelectedIndexChanged += new System.EventHandler(this.cmbPlans_SelectedIndexChanged);
			this.cmbPlans.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbPlans_KeyDown);
			// 
			// PDFPlanControl
			// 
			this.Controls.Add(this.cmbPlans);
			this.Name = "PDFPlanControl";
			this.Size = new System.Drawing.Size(19, 21);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Activates the plan at the given index without ActivatePlan's count check. An index
		/// outside _plans throws from ArrayList. Focus then goes to the face control, or to the
		/// units control if there is no face control, and either one is dropped open if it is a
		/// combo.
		/// </summary>
		public void Activeplans(int iplans)
		{
			_checked = true;
			_plan = _coverage.AddPlan((IPlan)_plans[iplans], this.Name);
			SetupScreenUnits();
			HookUpEvents();
			UpdateData();
			if (_faceControl != null)
			{
				if (_faceControl is ComboBox) ((ComboBox)_faceControl).DroppedDown = true;
				_faceControl.Focus();
			} 
			else if (UnitsControl != null) 
			{
				if (UnitsControl is ComboBox) ((ComboBox)UnitsControl).DroppedDown = true;
				UnitsControl.Focus();
			}
		}

		/// <summary>
		/// One offered plan is added straight away. With several, the check box is unticked and the
		/// plan list is opened. Because _checked is already true, the later pick is added by
		/// cmbPlans_SelectedIndexChanged. With zero plans, only _checked changes.
		/// </summary>
		public void ActivatePlan()
		{
			_checked = true;
			if (_plans.Count == 1)
			{
				_plan = _coverage.AddPlan((IPlan)_plans[0], this.Name);
				SetupScreenUnits();
				HookUpEvents();
				UpdateData();
				if (_faceControl != null)
				{
					if (_faceControl is ComboBox) ((ComboBox)_faceControl).DroppedDown = true;
					_faceControl.Focus();
				} 
				else if (UnitsControl != null) 
				{
					if (UnitsControl is ComboBox) ((ComboBox)UnitsControl).DroppedDown = true;
					UnitsControl.Focus();
				}
			}
			else if (_plans.Count > 1)
			{
				_checkBox.Checked = false;
				cmbPlans.DroppedDown = true;
				cmbPlans.Focus();
			}
		}

		private void SetupScreenUnits()
		{
			if (_plan != null)
			{
				// The screen unit values must be boxed doubles, or these casts throw.
				if (_plan.ScreenUnitCollection.Contains("SINGLE")) _singleUnits = (double)_plan.ScreenUnitCollection["SINGLE"];
				if (_plan.ScreenUnitCollection.Contains("DOUBLE")) _doubleUnits = (double)_plan.ScreenUnitCollection["DOUBLE"];
				if (UnitsControl is ComboBox)
				{
					ArrayList units = new ArrayList();
					foreach (string unitKey in _plan.ScreenUnitCollection.Keys)
					{
						double u = (double)_plan.ScreenUnitCollection[unitKey];
						// Only unit values that the plan's limits contain are offered.
						if (_plan.Limits.Contains(u) == ContainsOutComeEnumeration.Yes)
						{
							ComboData d;
							if(this._ScreenUnitsType == ScreenUnitTypesEnumeration.Face)
							{
								// For example, key "2" with a Vpu of 5000 is shown as "10000.00",
								// while the item value stays the screen unit value. In Face mode
								// every key must parse as a number.
								double face = double.Parse(unitKey) * _plan.Vpu;
								d = new ComboData(_plan.ScreenUnitCollection[unitKey], face.ToString("F2"));
							}
						
							else
								d = new ComboData(_plan.ScreenUnitCollection[unitKey], unitKey);
							d.SortByValue = true;
							units.Add(d);
						}
					}
					units.Sort();
					// The list is bound only once. If the units combo already has a data source, a
					// later plan keeps the first plan's list.
					if (units.Count > 0 && ((ComboBox)UnitsControl).DataSource == null) 
					{
						((ComboBox)UnitsControl).DataSource = units;
						((ComboBox)UnitsControl).DisplayMember = "Description";
						((ComboBox)UnitsControl).ValueMember = "Value";
					}
				}
			}
		}

		public void cmbPlans_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Changes raised while the list is open are ignored. cmbPlans_KeyDown closes the list
			// and calls this handler directly.
			if (cmbPlans.DroppedDown == false )
			{
				// A plan already added while ticked is taken off before the new choice replaces it.
				if (_checked && _checkBox.Checked && _plan != null)
				{
					UnHookEvents();
					_coverage.RemovePlan(_plan);
				}
				// _plan is replaced even when the control is not activated, so a later
				// ActivatePlan or Coverage match acts on the latest choice.
				_plan = (IPlan)cmbPlans.SelectedValue;
				if (_checked)
				{
					_checkBox.Checked = true;
					// AddPlan's return value replaces the chosen item, so later edits act on the
					// object the coverage returned.
					_plan = _coverage.AddPlan(_plan, this.Name);
					SetupScreenUnits();
					HookUpEvents();
					UpdateData();
					if (_faceControl != null) _faceControl.Focus();
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if (!DesignMode)
			{
				// Size should not be allower to change. Width and Height Always equal to 0.
				Width = 0;
				Height = 0;
			}
			base.OnResize (e);
		}

		/// <summary>
		/// This is called to add any validation errors to the errors arrarylist.
		/// requires:	Errors has been instantiated.
		/// ensures:	validation errors are added to the errors arraylist.
		/// </summary>
		public virtual void ValidateErrors(ArrayList Errors, TabPage page)
		{
			// Reports zero units only for a ticked, active plan. The error is attached to the
			// first linked control found, in the order units, single, double, face, premium. With
			// none linked, no error is added.
			Control errorControl = null;
			if (ActivateCheckBox.Checked && _plan != null && _plan.Units == 0) 
			{
				if (UnitsControl != null)
				{
					errorControl = UnitsControl;
				}
				else if (SingleCheckBox != null)
				{
					errorControl = SingleCheckBox;
				}
				else if (DoubleCheckBox != null)
				{
					errorControl = DoubleCheckBox;
				}
				else if (FaceControl != null)
				{
					errorControl = FaceControl;
				}
				else if (PremiumControl != null)
				{
					errorControl = PremiumControl;
				}

				if(errorControl != null)
				{
					Errors.Add(new EappValidation("Units must be greater than zero", errorControl, page));
				}
			}
		}

		public void OnCheckedChanged(object sender, EventArgs e) 
		{
            
				// Moving the zero-size control onto the check box makes the opened plan list
				// appear at the check box.
				this.Left = this._checkBox.Left;
				this.Top = this._checkBox.Top;

			// Ticking with no coverage falls through to the else branch and is treated as
			// unticking.
			if (_checkBox.Checked && _coverage != null) 
			{
				ActivatePlan();
			}
			else 
			{
				_checked = false;
				// Units are zeroed on the plan object itself, which stays in _plan after
				// RemovePlan.
				if (_plan != null) _plan.Units = 0;
				UnHookEvents();
				if (_plan != null && _coverage != null) _coverage.RemovePlan(_plan);
				ClearData();
			}
		}

		private void OnSingleClicked(object sender, EventArgs e) 
		{
			// The single and double boxes act as a pair: ticking one unticks the other and writes
			// its unit value. For example, with _singleUnits 1 and _doubleUnits 2, ticking double
			// sets Units to 2. Unticking a box leaves Units unchanged.
			if (_singleCheckBox.Checked && _plan != null) 
			{
				_doubleCheckBox.Checked = false;
				_plan.Units = _singleUnits;
				UpdateData();
			}
		}

		private void OnDoubleClicked(object sender, EventArgs e) 
		{
			if (_doubleCheckBox.Checked && _plan != null) 
			{
				_singleCheckBox.Checked = false;
				_plan.Units = _doubleUnits;
				UpdateData();
			}
		}

		private void OnCoverage_BasePlanChanged(object sender, EventArgs e) 
		{
			if (_plan != null) 
			{
				// The plan is kept only if it is a Plan and the very object that is now the
				// coverage's base plan. Riders, benefits and a replaced base plan are unhooked,
				// cleared and zeroed, but not removed from the coverage.
				if (!(_plan is Plan) || (_plan != _coverage.BasePlan)) 
				{
					UnHookEvents();
					ClearData();
					_plan.Units = 0;
				}
			}
			else
			{
				UnHookEvents();
				ClearData();
			}
		}

		private void OnCalculationChanged(object sender, EventArgs e)
		{
			UpdateData();
		}

		private void OnPremiumControl_Enter(object sender, EventArgs e)
		{
			_premiumText = _premiumControl.Text;
		}

		private void OnPremiumControl_Leave(object sender, System.EventArgs e)
		{
			if (_premiumControl.Text != _premiumText && _plan != null)
			{
				try
				{
					// A negative entry such as -50 becomes 0. Text that does not parse is silently
					// ignored, so the plan keeps its old premium while the field keeps the typed
					// text.
					double d = Convert.ToDouble(_premiumControl.Text);
					_plan.Premium = new CPremium(0, ((d < 0) ? 0 : d));
					UpdateData();
				}
				catch
				{}
			}
		}

		private void OnFaceControl_Enter(object sender, EventArgs e)
		{
			_faceText = _faceControl.Text;
		}

		private void OnFaceControl_Leave(object sender, System.EventArgs e)
		{
			// For a combo face control, this handler runs on SelectedValueChanged. Enter is never
			// hooked in that case, so _faceText stays null and any selection counts as a change.
			if (_faceControl.Text != _faceText && _plan != null)
			{
				try
				{
					double d = Convert.ToDouble(_faceControl.Text);
					_plan.Face  = (d < 0) ? 0 : d;
					UpdateData();
				}
				catch
				{}
			}
		}

		private void OnUnitsSelectedValueChanged(object sender, EventArgs e)
		{
			if (_plan != null)
			{
				// SelectedValue is preferred. Without one, the text is parsed, but only while an
				// item is selected.
				if (_unitsControl != null && ((ComboBox)_unitsControl).SelectedValue != null)
				{
					_plan.Units = Convert.ToDouble(((ComboBox)_unitsControl).SelectedValue);
				}
				else
				{
					if (_unitsControl != null && ((ComboBox)_unitsControl).SelectedIndex >= 0)
					{
						_plan.Units = Convert.ToDouble(_unitsControl.Text);
					}
				}
				if (_unitsControlDisplayHelper != null)
				{
					// Keeps the helper showing the combo's visible text after every value change.
					_unitsControlDisplayHelper.Text = ((ComboBox)_unitsControl).Text;
				}
				UpdateData();
			}
		}

		private void OnUnitsControl_Leave(object sender, System.EventArgs e)
		{
			// Used for a text box units control, with the same Enter snapshot pattern as the face
			// and premium fields.
			if (_unitsControl.Text != _unitsControlText && _plan != null)
			{
				try
				{
					_plan.Units = Convert.ToDouble(_unitsControl.Text);
					UpdateData();
				}
				catch
				{}
			}
		}

		private void OnUnitsControl_Enter(object sender, EventArgs e)
		{
			_unitsControlText = _unitsControl.Text;
		}


		/// <summary>
		/// Each call adds another subscription, so every call must be matched by UnHookEvents on
		/// the same _plan and controls, or the handlers run more than once. Does nothing while
		/// _plan is null.
		/// </summary>
		private void HookUpEvents()
		{
			if (_plan != null) 
			{
				_plan.CalculationChanged +=new EventHandler(OnCalculationChanged);
				if (_singleCheckBox != null) 
				{
					_singleCheckBox.Click += new EventHandler(OnSingleClicked);
				}
				if (_doubleCheckBox != null) 
				{
					_doubleCheckBox.Click += new EventHandler(OnDoubleClicked);
				}
				if (_unitsControl != null) 
				{
					if (_unitsControl is ComboBox)
					{
						ComboBox cb = (ComboBox)_unitsControl;
						cb.SelectedValueChanged += new EventHandler(OnUnitsSelectedValueChanged);
						cb.EnabledChanged +=new EventHandler(OnUnitControl_EnabledChanged);
						cb.TextChanged +=new EventHandler(OnUnitControl_TextChanged);

						if (_unitsControlDisplayHelper != null)
						{
							_unitsControlDisplayHelper.MouseDown +=new MouseEventHandler(OnUnitControlDisplayHelper_DropDown);
							_unitsControlDisplayHelper.KeyPress +=new KeyPressEventHandler(OnUnitControlDisplayHelper_DropDown);
						}
					}
					else if (_unitsControl is TextBox)
					{
						_unitsControl.Leave += new EventHandler(OnUnitsControl_Leave);
						_unitsControl.Enter +=new EventHandler(OnUnitsControl_Enter);
					}
				}
				if (_faceControl != null) 
				{
					if (_faceControl is ComboBox)
					{
						((ComboBox)_faceControl).SelectedValueChanged += new EventHandler(OnFaceControl_Leave);
					}
					else
					{
						_faceControl.Enter += new EventHandler(OnFaceControl_Enter);
						_faceControl.Leave += new EventHandler(OnFaceControl_Leave);
					}
				}
				if (_premiumControl != null) 
				{
					_premiumControl.Enter += new EventHandler(OnPremiumControl_Enter);
					_premiumControl.Leave += new EventHandler(OnPremiumControl_Leave);
				}
			}
		}


		private void cb_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_unitsControlDisplayHelper != null)
			{
				_unitsControlDisplayHelper.Text = ((ComboBox)sender).Text;
			}
		}

		private void OnUnitControl_TextChanged(object sender, EventArgs e)
		{
			if (_unitsControlDisplayHelper != null)
			{
				_unitsControlDisplayHelper.Text = ((ComboBox)sender).Text;
			}
		}

		private void OnUnitControl_EnabledChanged(object sender, EventArgs e)
		{
			if (_unitsControlDisplayHelper != null)
			{
				_unitsControlDisplayHelper.Enabled = ((ComboBox)sender).Enabled;
			}
		}

		/// <summary>
		/// Serves both the helper's MouseDown and KeyPress events. Either one opens the units combo
		/// and gives it focus, unless the combo is already open.
		/// </summary>
		private void OnUnitControlDisplayHelper_DropDown(object sender, EventArgs e)
		{
			ComboBox cb = _unitsControl as ComboBox;
			if (cb != null)
			{
				if (! cb.DroppedDown)
				{
					cb.DroppedDown = true;
					cb.Focus();
				}
			}
		}

		/// <summary>
		/// Removal works because delegates built from the same method and instance compare equal.
		/// The controls must still be the ones that were hooked.
		/// </summary>
		private void UnHookEvents()
		{
			if (_plan != null) 
			{
				_plan.CalculationChanged -= new EventHandler(OnCalculationChanged);
				if (_singleCheckBox != null) 
				{
					_singleCheckBox.Click -= new EventHandler(OnSingleClicked);
				}
				if (_doubleCheckBox != null) 
				{
					_doubleCheckBox.Click -= new EventHandler(OnDoubleClicked);
				}
				if (_unitsControl != null) 
				{
					if (_unitsControl is ComboBox)
					{
						((ComboBox)_unitsControl).SelectedValueChanged -= new EventHandler(OnUnitsSelectedValueChanged);
						((ComboBox)_unitsControl).EnabledChanged -=new EventHandler(OnUnitControl_EnabledChanged);
						((ComboBox)_unitsControl).TextChanged -=new EventHandler(OnUnitControl_TextChanged);

						if (_unitsControlDisplayHelper != null)
						{
							_unitsControlDisplayHelper.MouseDown -=new MouseEventHandler(OnUnitControlDisplayHelper_DropDown);
							_unitsControlDisplayHelper.KeyPress -=new KeyPressEventHandler(OnUnitControlDisplayHelper_DropDown);
						}
					}
					else if (_unitsControl is TextBox)
					{
						_unitsControl.Leave -= new EventHandler(OnUnitsControl_Leave);
						_unitsControl.Enter -=new EventHandler(OnUnitsControl_Enter);
					}
				}
				if (_faceControl != null) 
				{
					if (_faceControl is ComboBox)
					{
						((ComboBox)_faceControl).SelectedValueChanged -= new EventHandler(OnFaceControl_Leave);
					}
					else
					{
						_faceControl.Enter -= new EventHandler(OnFaceControl_Enter);
						_faceControl.Leave -= new EventHandler(OnFaceControl_Leave);
					}
				}
				if (_premiumControl != null) 
				{
					_premiumControl.Enter -= new EventHandler(OnPremiumControl_Enter);
					_premiumControl.Leave -= new EventHandler(OnPremiumControl_Leave);
				}
			}
		}

		public void ClearData ()
		{
			// Resets only the on-screen state. _plan and its values are left as they are, and
			// shared face or premium controls are skipped.
			_checked = false;
			_checkBox.Checked = false;
			
			// The tooltip is switched off before it is dropped, because UpdateData creates a fresh
			// one on each call.
			if(_tip != null) _tip.Active = false;
			_tip = null;

			if (_singleCheckBox != null) 
			{
				_singleCheckBox.Checked = false;
				_singleCheckBox.Enabled = false;
			}
			if (_doubleCheckBox != null) 
			{
				_doubleCheckBox.Checked = false;
				_doubleCheckBox.Enabled = false;
			}
			if (_unitsControl != null) 
			{
				_unitsControl.Text = "";
				((IFormFillerBase)_unitsControl).Enabled = false;
			}
			if (_faceControl != null && !SharedFaceControl) 
			{
				_faceControl.Text = "";
				((IFormFillerBase)_faceControl).Enabled = false;
			}
			if (_premiumControl != null && !SharedPremiumControl) 
			{
				_premiumControl.Text = "";
				((IFormFillerBase)_premiumControl).Enabled = false;
			}
			if (_screenNameTextControl != null) _screenNameTextControl.Text = "";
		}

		private void UpdateData ()
		{
			if (_plan != null) 
			{
				_tip = new ToolTip();
				_tip.SetToolTip(_checkBox, _plan.Id + " - " + _plan.ShortName + " - " + _plan.Description);
				_tip.Active =true;
				// A box is only ever ticked here, never unticked, when its unit value equals the
				// plan's Units exactly.
				if ( _singleCheckBox != null)
					{
					if (_singleUnits == _plan.Units)
						_singleCheckBox.Checked = true;
					_singleCheckBox.Enabled = true;
					
				}
				if ( _doubleCheckBox != null)
					{
					if (_doubleUnits == _plan.Units)
						_doubleCheckBox.Checked = true;
					_doubleCheckBox.Enabled = true;
				}
				if (_unitsControl != null) 
				{
					((IFormFillerBase)_unitsControl).Enabled = true;
					if (_unitsControl is ComboBox) 
					{
						((ComboBox)_unitsControl).SelectedValue = _plan.Units;
												
						if (_unitsControlDisplayHelper != null && _unitsControlDisplayHelper is TextBox)
						{
							_unitsControlDisplayHelper.Text = ((ComboBox)_unitsControl).Text;
						}
					}
					else _unitsControl.Text = _plan.Units.ToString();
				}
				if (_screenNameTextControl != null) _screenNameTextControl.Text = _plan.ScreenName;
				if (_faceControl != null) 
				{
					((IFormFillerBase)_faceControl).Enabled = true;
					_faceControl.Text = _plan.Face.ToString();
				}
				if (_premiumControl != null) 
				{
					((IFormFillerBase)_premiumControl).Enabled = true;
					_premiumControl.Text = _plan.Premium.Modal.ToString();
				}
				// Every refresh ends by recalculating the whole coverage.
				if (_coverage != null) _coverage.Calculate();
			}
		}

		private void cmbPlans_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter closes the list first, so the selection handler's open-list check lets the
			// change through.
			if (e.KeyCode == Keys.Return)
			{
				cmbPlans.DroppedDown = false;
				cmbPlans_SelectedIndexChanged(this, new EventArgs());
			}
		}

		private void PDFPlanControl_Load(object sender, System.EventArgs e)
		{
		
		}

	}
}
