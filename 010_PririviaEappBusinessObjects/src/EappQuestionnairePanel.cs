/*
 * Implements a Windows Forms panel that asks a yes/no question. On Yes, it expands a child panel
 * of per-person questionnaire check boxes and labels. When the panel collapses, the changes made
 * there become form events. Clicking the Yes box toggles between Expand and Collapse. Expand
 * records the original geometry once, grows and shifts this panel so its right edge stays put, and
 * snapshots every box's checked state. Collapse compares the boxes against that snapshot: cleared
 * boxes raise FormDiscard and disable sections, newly checked boxes raise FormGenerated and enable
 * sections, and FormCleanUp follows. Coverage boxes assigned through the public properties drive
 * SetEnabled. SetEnabled shows labels only for people with coverage and, unless IgnorePLOBs is
 * set, disables the whole panel when no coverage is checked.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using Pririvia.FormFillerControls;
using System.Diagnostics;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Questionnaire check boxes and labels must be direct children of PanelControl, since every
	/// scan in this class walks only PanelControl.Controls and never nested containers.
	/// </summary>
	[System.ComponentModel.Designer(typeof(EappQuestionnairePanelDesigner))]
	public class EappQuestionnairePanel : FormFillerPanel
	{
		public EappQuestionnairePanel()
		{
		}
		[Pririvia.Framework.Delegate]
		public event FormGeneratedEventHandler FormGenerated;
		[Pririvia.Framework.Delegate]
		public event FormDiscardEventHandler FormDiscard;
		[Pririvia.Framework.Delegate]
		public event FormCleanUpEventHandler FormCleanUp;
		[Pririvia.Framework.Delegate]
		public event ObjectChangedHandler FormChanged;
		/// <summary>
		/// True between an Expand and the next Collapse; the Yes click reads it to choose which one
		/// to run, and Expand does nothing while it is set.
		/// </summary>
		bool _Expanded=false;
		/// <summary>
		/// Guards the one-time capture of geometry in Expand, so the recorded values describe the
		/// layout before the first expansion and are never refreshed afterwards.
		/// </summary>
		bool _FirstTime = true;
		#region Properties

		/// <summary>
		/// Each coverage field starts with its own fresh box, but a field initializer bypasses the
		/// setter, so that default box is not wired to PLOB_CheckedChanged; only boxes assigned
		/// through the property trigger SetEnabled and Collapse when toggled.
		/// </summary>
		private IFormFillerYesNo _LifePrimary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeSpouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeSpouseSpouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild1 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild2 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild3 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild4 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild5 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild6 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild7 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild8 = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _LifeChild9 = new EappQuestionnaireCheckBox();

		private IFormFillerYesNo _AccidentPrimary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _AccidentSpouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _AccidentChild = new EappQuestionnaireCheckBox();

		private IFormFillerYesNo _HospitalPrimary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _HospitalSpouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _HospitalChild = new EappQuestionnaireCheckBox();

		private IFormFillerYesNo _CancerPrimary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _CancerSpouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _CancerChild = new EappQuestionnaireCheckBox();

		private IFormFillerYesNo _Cancer2Primary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _Cancer2Spouse = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _Cancer2Child = new EappQuestionnaireCheckBox();

		private IFormFillerYesNo _CriticalIllnessPrimary = new EappQuestionnaireCheckBox();
		private IFormFillerYesNo _CriticalIllnessSpouse = new EappQuestionnaireCheckBox();

		private bool _IgnorePLOBs = false;

		public string Section { get => _Section; set => _Section = value; }

		public IFormFillerYesNo LifePrimary
		{
			get
			{
				return _LifePrimary;
			}
			set
			{
				_LifePrimary = value;
				if (value != null)
				{
					// Removing before adding means assigning the same box twice does not make it
					// fire the handler twice; every coverage property below follows the same
					// pattern.
					_LifePrimary.CheckedChanged -= PLOB_CheckedChanged;
					_LifePrimary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeSpouse
		{
			get
			{
				return _LifeSpouse;
			}
			set
			{
				_LifeSpouse = value;
				if (value != null)
				{
					_LifeSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_LifeSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeSpouseSpouse
		{
			get
			{
				return _LifeSpouseSpouse;
			}
			set
			{
				_LifeSpouseSpouse = value;
				if (value != null)
				{
					_LifeSpouseSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_LifeSpouseSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild
		{
			get
			{
				return _LifeChild;
			}
			set
			{
				_LifeChild = value;
				if (value != null)
				{
					_LifeChild.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild1
		{
			get
			{
				return _LifeChild1;
			}
			set
			{
				_LifeChild1 = value;
				if (value != null)
				{
					_LifeChild1.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild1.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild2
		{
			get
			{
				return _LifeChild2;
			}
			set
			{
				_LifeChild2 = value;
				if (value != null)
				{
					_LifeChild2.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild2.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild3
		{
			get
			{
				return _LifeChild3;
			}
			set
			{
				_LifeChild3 = value;
				if (value != null)
				{
					_LifeChild3.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild3.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}


		public IFormFillerYesNo LifeChild4
		{
			get
			{
				return _LifeChild4;
			}
			set
			{
				_LifeChild4 = value;
				if (value != null)
				{
					_LifeChild4.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild4.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}


		public IFormFillerYesNo LifeChild5
		{
			get
			{
				return _LifeChild5;
			}
			set
			{
				_LifeChild5 = value;
				if (value != null)
				{
					_LifeChild5.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild5.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}


		public IFormFillerYesNo LifeChild6
		{
			get
			{
				return _LifeChild6;
			}
			set
			{
				_LifeChild6 = value;
				if (value != null)
				{
					_LifeChild6.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild6.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild7
		{
			get
			{
				return _LifeChild7;
			}
			set
			{
				_LifeChild7 = value;
				if (value != null)
				{
					_LifeChild7.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild7.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo LifeChild8
		{
			get
			{
				return _LifeChild8;
			}
			set
			{
				_LifeChild8 = value;
				if (value != null)
				{
					_LifeChild8.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild8.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}


		public IFormFillerYesNo LifeChild9
		{
			get
			{
				return _LifeChild9;
			}
			set
			{
				_LifeChild9 = value;
				if (value != null)
				{
					_LifeChild9.CheckedChanged -= PLOB_CheckedChanged;
					_LifeChild9.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo AccidentPrimary
		{
			get
			{
				return _AccidentPrimary;
			}
			set
			{
				_AccidentPrimary = value;
				if (value != null)
				{
					_AccidentPrimary.CheckedChanged -= PLOB_CheckedChanged;
					_AccidentPrimary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo AccidentSpouse
		{
			get
			{
				return _AccidentSpouse;
			}
			set
			{
				_AccidentSpouse = value;
				if (value != null)
				{
					_AccidentSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_AccidentSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo AccidentChild
		{
			get
			{
				return _AccidentChild;
			}
			set
			{
				_AccidentChild = value;
				if (value != null)
				{
					_AccidentChild.CheckedChanged -= PLOB_CheckedChanged;
					_AccidentChild.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo HospitalPrimary
		{
			get
			{
				return _HospitalPrimary;
			}
			set
			{
				_HospitalPrimary = value;
				if (value != null)
				{
					_HospitalPrimary.CheckedChanged -= PLOB_CheckedChanged;
					_HospitalPrimary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo HospitalSpouse
		{
			get
			{
				return _HospitalSpouse;
			}
			set
			{
				_HospitalSpouse = value;
				if (value != null)
				{
					_HospitalSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_HospitalSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo HospitalChild
		{
			get
			{
				return _HospitalChild;
			}
			set
			{
				_HospitalChild = value;
				if (value != null)
				{
					_HospitalChild.CheckedChanged -= PLOB_CheckedChanged;
					_HospitalChild.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo CancerPrimary
		{
			get
			{
				return _CancerPrimary;
			}
			set
			{
				_CancerPrimary = value;
				if (value != null)
				{
					_CancerPrimary.CheckedChanged -= PLOB_CheckedChanged;
					_CancerPrimary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo CancerSpouse
		{
			get
			{
				return _CancerSpouse;
			}
			set
			{
				_CancerSpouse = value;
				if (value != null)
				{
					_CancerSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_CancerSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo CancerChild
		{
			get
			{
				return _CancerChild;
			}
			set
			{
				_CancerChild = value;
				if (value != null)
				{
					_CancerChild.CheckedChanged -= PLOB_CheckedChanged;
					_CancerChild.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}
		public IFormFillerYesNo Cancer2Primary
		{
			get
			{
				return _Cancer2Primary;
			}
			set
			{
				_Cancer2Primary = value;
				if (value != null)
				{
					_Cancer2Primary.CheckedChanged -= PLOB_CheckedChanged;
					_Cancer2Primary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo Cancer2Spouse
		{
			get
			{
				return _Cancer2Spouse;
			}
			set
			{
				_Cancer2Spouse = value;
				if (value != null)
				{
					_Cancer2Spouse.CheckedChanged -= PLOB_CheckedChanged;
					_Cancer2Spouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo Cancer2Child
		{
			get
			{
				return _Cancer2Child;
			}
			set
			{
				_Cancer2Child = value;
				if (value != null)
				{
					_Cancer2Child.CheckedChanged -= PLOB_CheckedChanged;
					_Cancer2Child.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}
		public IFormFillerYesNo CriticalIllnessPrimary
		{
			get
			{
				return _CriticalIllnessPrimary;
			}
			set
			{
				_CriticalIllnessPrimary = value;
				if (value != null)
				{
					_CriticalIllnessPrimary.CheckedChanged -= PLOB_CheckedChanged;
					_CriticalIllnessPrimary.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		public IFormFillerYesNo CriticalIllnessSpouse
		{
			get
			{
				return _CriticalIllnessSpouse;
			}
			set
			{
				_CriticalIllnessSpouse = value;
				if (value != null)
				{
					_CriticalIllnessSpouse.CheckedChanged -= PLOB_CheckedChanged;
					_CriticalIllnessSpouse.CheckedChanged += PLOB_CheckedChanged;
				}
			}
		}

		Panel _PanelControl;
		public Panel PanelControl
		{
			get { return _PanelControl; }
			set { _PanelControl = value; }
		}

		FormFillerCheckBox _YesControl;
		public FormFillerCheckBox YesControl
		{
			get { return _YesControl; }
			set
			{
				_YesControl = value;
				// Handlers are wired only when the box also implements IFormFillerYesNo; any other
				// FormFillerCheckBox is stored, but clicking it neither expands nor collapses the
				// panel.
				if (_YesControl != null && _YesControl is IFormFillerYesNo)
				{
					_YesControl.CheckedChanged -= EappQuestionnairePanel_CheckedChanged;
					_YesControl.CheckedChanged += EappQuestionnairePanel_CheckedChanged;
					_YesControl.Click -= _YesControl_Click;
					_YesControl.Click += _YesControl_Click;
				}
			}
		}

		FormFillerCheckBox _NoControl;
		public FormFillerCheckBox NoControl
		{
			get { return _NoControl; }
			set
			{
				_NoControl = value;
				// As with YesControl, the No handler is wired only when the box also implements
				// IFormFillerYesNo.
				if (_NoControl != null && _NoControl is IFormFillerYesNo)
				{
					_NoControl.CheckedChanged -= _NoControl_CheckedChanged;
					_NoControl.CheckedChanged += _NoControl_CheckedChanged;
				}
			}
		}
		/// <summary>
		/// When true, SetEnabled still updates labels and their linked boxes but returns before
		/// enabling, disabling or collapsing the whole panel based on coverage.
		/// </summary>
		public bool IgnorePLOBs { get => _IgnorePLOBs; set => _IgnorePLOBs = value; }

		private string _Section = "";
		#endregion

		/// <summary>
		/// Shows PanelControl below the Yes box and resizes this panel around it; nothing happens
		/// in design mode, without a PanelControl, or while already expanded. YesControl and
		/// NoControl are dereferenced without checks, so both must be set first.
		/// </summary>
		public virtual void Expand()
		{
			int offset = 0;
			if (!this.DesignMode)
			{
				if (PanelControl != null)
				{
					if (!_Expanded)
					{
						this.SuspendLayout();
						_Expanded=true;
						// Yes and No stay hidden while they are moved and are shown again once
						// their new positions are set.
						YesControl.Visible=false;
						NoControl.Visible=false;
						if (_FirstTime)
						{
							
							// Captured only on the first expansion; Collapse restores exactly
							// these values every time.
							_OriginalPanelControlHeight = PanelControl.Height;
							_OriginalPanelControlTop = PanelControl.Top;
							_OriginalYesControlLeft = YesControl.Left;
							_OriginalNoControlLeft = NoControl.Left;
							_OriginalLeft = this.Left;
							_OriginalHeight = this.Height;
							_OriginalWidth = this.Width;
							_FirstTime = false;
						}
						
						if (PanelControl != null)
						{
							// A previous expansion moved and resized the panel, so the recorded
							// top and height are put back before the panel is repositioned and
							// measured.
							PanelControl.Top = _OriginalPanelControlTop;
							PanelControl.Height = _OriginalPanelControlHeight;
							PanelControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
							YesControl.Anchor = AnchorStyles.Top;
							NoControl.Anchor = AnchorStyles.Top;
							PanelControl.Visible = true;
							PanelControl.Top = YesControl.Bottom;
							PanelControl.Height = GetHeight();
							// This control becomes 10 pixels wider than the panel, and its height
							// grows by exactly the panel's computed height.
							this.Width = PanelControl.Width + 10;
							this.Height = _OriginalHeight + PanelControl.Height;
							// The left edge moves so the right edge stays where it was: original
							// Left 300, Width 100, panel width 250 gives Width 260 and offset
							// 300+100-260 = 140. A panel 500 wide would give -110, which is
							// clamped to 0.
							offset = _OriginalLeft + _OriginalWidth - (PanelControl.Width + 10);
							if (offset < 0)
							{
								offset = 0;
							}
							this.Left = offset;
							// Yes and No keep their position relative to the parent: with Left
							// moved from 300 to 140 and an original YesControl.Left of 20, the new
							// value is 160+20 = 180, so 140+180 = 320 as before.
							YesControl.Left = (_OriginalLeft - offset) + _OriginalYesControlLeft;
							NoControl.Left = (_OriginalLeft - offset) + _OriginalNoControlLeft;
						}
						YesControl.Visible=true;
						NoControl.Visible=true;
						// With no coverage SetEnabled collapses the panel again, to the geometry
						// captured above.
						SetEnabled();
						// Brought to the front so the enlarged control draws over the sibling
						// controls it now overlaps.
						this.BringToFront();
						PanelControl.BringToFront();
						// The snapshot is taken after SetEnabled may have cleared boxes, so
						// Collapse later compares against the state the user actually sees when
						// the panel opens.
						StoreInitialState();
						// Focuses the panel and moves keyboard focus on into the panel's controls,
						// as a Tab keystroke would (Mono's SendKeys fails under X11).
						PanelControl.Focus();
						PanelControl.SelectNextControl(null, true, true, true, false);
						this.ResumeLayout();

					}
				}
			}			
		}

		/// <summary>
		/// Copies each questionnaire box's Checked value into InitialChecked. Collapse and
		/// SetDiscards use InitialChecked as the baseline, so calling this absorbs any changes made
		/// since the last snapshot, and they raise no events.
		/// </summary>
		public void StoreInitialState()
		{
			if (PanelControl != null)
			{
				foreach (Control c in PanelControl.Controls)
				{
					if (c is EappQuestionnaireCheckBox)
					{
						EappQuestionnaireCheckBox b = (EappQuestionnaireCheckBox)c;
						b.InitialChecked = b.Checked;
					}
				}
			}
		}

		/// <summary>
		/// Geometry is restored only when expanded, but the discard and generate pass below runs on
		/// every call, including calls from SetEnabled and PLOB_CheckedChanged while the panel is
		/// collapsed.
		/// </summary>
		public void Collapse()
		{
			if (PanelControl != null)
			{
				if (_Expanded)
				{
					this.SuspendLayout();
					PanelControl.Visible=false;
					this.Width = _OriginalWidth;
					this.Left = _OriginalLeft;
					this.Height = _OriginalHeight;
					NoControl.Left = _OriginalNoControlLeft;
					YesControl.Left = _OriginalYesControlLeft;
					this.ResumeLayout();
				}

				int checkCount = 0;
				// Discards are raised before any generation, so handlers see this round's removals
				// before its new forms.
				SetDiscards();
				foreach (Control c in PanelControl.Controls)
				{
					EappQuestionnaireCheckBox checkBox = c as EappQuestionnaireCheckBox;
					if (checkBox != null)
					{
						// Only a box checked now but unchecked at the snapshot generates forms; a
						// box that stays checked generates nothing again.
						if (checkBox.Checked && (!checkBox.InitialChecked))
						{
							CreateFormEventArgs e1 = checkBox.CreateCriteria();
							// A comma-separated FormGroupID raises FormGenerated once per id on
							// the same args object; for "A,B", handlers see A and then B, and
							// sections are enabled on e1.Form after each raise.
							string[] groupids = checkBox.FormGroupID.Split(',');
							foreach(string g in groupids)
							{
								e1.FormGroupID = g;
								OnFormGenerated(e1);
								if (!String.IsNullOrEmpty(checkBox.SectionID)){
									// IndexOf greater than 0 selects splitting: "S1,S2" enables S1
									// and S2, while a string starting with a comma is passed whole
									// as one section id.
									if(checkBox.SectionID.IndexOf(",")>0){
										string[] sectionIDs=checkBox.SectionID.Split(',');
										foreach(string s in sectionIDs)
											e1.Form.EnableSection(s);
									}else{
										e1.Form.EnableSection(checkBox.SectionID);
									}
								}
							}
							
						}
						if (checkBox.Checked)
						{
							checkCount++;
						}
						// Re-baselining here means a second Collapse with no further changes
						// raises no generate or discard events.
						checkBox.InitialChecked = checkBox.Checked;
					}
				}
				OnFormCleanUp(new System.EventArgs());
				// The Yes box ends checked when at least one questionnaire box is checked and
				// unchecked otherwise, regardless of which answer the user clicked.
				YesControl.Checked = checkCount > 0;
				_Expanded = false;
			}			
		}

		/// <summary>
		/// For each box checked at the last snapshot and now cleared, raises FormDiscard once per
		/// comma-separated group id and disables that box's sections on e1.Form. It reads
		/// InitialChecked without updating it; Collapse re-baselines afterwards.
		/// </summary>
		private void SetDiscards()
		{
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			foreach (Control c in PanelControl.Controls)
			{
				if (c is EappQuestionnaireCheckBox)
				{
					EappQuestionnaireCheckBox b = (EappQuestionnaireCheckBox)c;
					if (b.InitialChecked && (!b.Checked))
					{
						Debug.WriteLine("eAppQuestionnairePanel.SetDiscard() control name: " + b.Name);
						// One args object is built with the whole group list; GroupId is then
						// overwritten per id, and OnFormDiscard puts back that single id after
						// each raise.
						FormDiscardEventArgs e1 = new FormDiscardEventArgs(b.FormGroupID, b.Name);
						string[] groupids = b.FormGroupID.Split(',');
						foreach (string g in groupids)
						{
							e1.GroupId = g;
							OnFormDiscard(e1);
							if (!String.IsNullOrEmpty(b.SectionID)){
								if(b.SectionID.IndexOf(",")>0){
									string[]sectionIDs=b.SectionID.Split(',');
									foreach(string s in sectionIDs)
										e1.Form.DisableSection(s);
								}else{
									e1.Form.DisableSection(b.SectionID);
								}
							}
						}
					}
				}
			}
		}

		private void EappQuestionnairePanel_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void _YesControl_Click(object sender, EventArgs e)
		{

			// With a PanelControl present, each click alternates between Expand and Collapse,
			// based on _Expanded.
			if (PanelControl != null)
			{
				if (_Expanded)
				{
					Collapse();
				}
				else
				{
					Expand();
				}

			}
			else
			{
				((FormFillerCheckBox)sender).Checked = ((FormFillerCheckBox)sender).Checked;
			}

		}

		/// <summary>
		/// Shows each person label only when that person has some coverage checked and the label's
		/// Insured has a non-empty FullName, and clears boxes whose EnableControl is a hidden
		/// label. Then, unless IgnorePLOBs is set, enables the whole panel if any coverage box is
		/// checked, or otherwise collapses, disables and resets it.
		/// </summary>
		public void SetEnabled()
		{
			if (PanelControl != null)
			{
				EappQuestionnaireLabel label;
				bool visible = false;
				foreach (Control c in PanelControl.Controls)
				{
					if (c is EappQuestionnaireLabel)
					{
						label = (EappQuestionnaireLabel)c;
						if (label.PersonType == PersonTypes.Primary)
						{
							// Some boxes are read here without a null check: LifePrimary,
							// CriticalIllnessPrimary, LifeSpouse, LifeSpouseSpouse,
							// HospitalSpouse, CriticalIllnessSpouse, HospitalChild, and LifeChild
							// through LifeChild9. Each must be non-null whenever a label of the
							// matching person type is present.
							visible = LifePrimary.Checked || 
								(AccidentPrimary != null && AccidentPrimary.Checked)  || 
								(HospitalPrimary != null && HospitalPrimary.Checked)  || 
								(CancerPrimary != null && CancerPrimary.Checked) || 
								(Cancer2Primary != null && Cancer2Primary.Checked) ||
								CriticalIllnessPrimary.Checked;
						}
						if (label.PersonType == PersonTypes.Spouse)
						{
							visible = LifeSpouse.Checked || 
								LifeSpouseSpouse.Checked ||
								(AccidentSpouse != null && AccidentSpouse.Checked)  || 
								HospitalSpouse.Checked  || 
								(CancerSpouse != null && CancerSpouse.Checked) ||
								(Cancer2Spouse != null && Cancer2Spouse.Checked) ||
								CriticalIllnessSpouse.Checked;
						}
						if (label.PersonType == PersonTypes.Child)
						{
							visible = LifeChild.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child1)
						{
							// Each numbered child label is shown for its own life box, the shared
							// LifeChild box, or any child-level accident, hospital or cancer box.
							visible = LifeChild1.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child2)
						{
							visible = LifeChild2.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child3)
						{
							visible = LifeChild3.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child4)
						{
							visible = LifeChild4.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child5)
						{
							visible = LifeChild5.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child6)
						{
							visible = LifeChild6.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child7)
						{
							visible = LifeChild7.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child8)
						{
							visible = LifeChild8.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						if (label.PersonType == PersonTypes.Child9)
						{
							visible = LifeChild9.Checked || 
								LifeChild.Checked ||
								(AccidentChild != null && AccidentChild.Checked)  || 
								HospitalChild.Checked  || 
								(CancerChild != null && CancerChild.Checked) ||
								(Cancer2Child != null && Cancer2Child.Checked);
						}
						// A label with no Insured is always hidden and disabled, whatever coverage
						// is checked.
						if (label.Insured == null)
						{
							label.Enabled = false;
							label.Visible = false;
						}
						else
						{
							// An Insured with an empty FullName also hides the label even when
							// coverage is checked.
							label.Enabled = label.Insured.FullName != "" ? visible : false;
							label.Visible = label.Insured.FullName != "" ? visible : false;
						}
						EappQuestionnaireCheckBox cb;
						// This inner scan runs once for every label, clearing only the boxes tied
						// to the label just evaluated.
						foreach (Control c2 in PanelControl.Controls)
						{
							if (c2 is EappQuestionnaireCheckBox)
							{
								cb = (EappQuestionnaireCheckBox)c2;
								if (cb.EnableControl == label)
								{
									if (!visible)
									{
										cb.Checked = false;
									}
								}
							}
						}
					}
				}
			}
			// Returning here leaves Enabled and the Yes/No answers untouched.
			if (IgnorePLOBs)
				return;
			// Every coverage box is null-checked here, so an unassigned box simply counts as
			// unchecked.
			if ((LifePrimary != null && LifePrimary.Checked) ||
				(AccidentPrimary != null && AccidentPrimary.Checked) ||
				(AccidentSpouse != null && AccidentSpouse.Checked) ||
				(LifeSpouse != null && LifeSpouse.Checked) ||
				(CriticalIllnessPrimary != null && CriticalIllnessPrimary.Checked) ||
				(CriticalIllnessSpouse != null && CriticalIllnessSpouse.Checked) ||
				(HospitalPrimary != null && HospitalPrimary.Checked) ||
				(HospitalSpouse != null && HospitalSpouse.Checked) ||
				(HospitalChild != null && HospitalChild.Checked) ||
				(Cancer2Primary != null && Cancer2Primary.Checked) ||
				(Cancer2Spouse != null && Cancer2Spouse.Checked) ||
				(Cancer2Child != null && Cancer2Child.Checked) ||
				(CancerPrimary != null && CancerPrimary.Checked) ||
				(CancerSpouse != null && CancerSpouse.Checked) ||
				(CancerChild != null && CancerChild.Checked) ||

				(LifeSpouseSpouse != null && LifeSpouseSpouse.Checked) ||
				(LifeChild != null && LifeChild.Checked) ||
				(LifeChild1 != null && LifeChild1.Checked) ||
				(LifeChild2 != null && LifeChild2.Checked) ||
				(LifeChild3 != null && LifeChild3.Checked) ||
				(LifeChild4 != null && LifeChild4.Checked) ||
				(LifeChild5 != null && LifeChild5.Checked) ||
				(LifeChild6 != null && LifeChild6.Checked) ||
				(LifeChild7 != null && LifeChild7.Checked) ||
				(LifeChild8 != null && LifeChild8.Checked) ||
				(LifeChild9 != null && LifeChild9.Checked) 
				)
			{
				Enabled = true;
			}
			else
			{
				// With no coverage checked at all, Collapse runs first so pending changes are
				// still reported; then the panel is disabled and both answers are cleared.
				Collapse();
				Enabled = false;
				YesControl.Checked = false;
				NoControl.Checked = false;
			}
		}

		private void PLOB_CheckedChanged(object sender, EventArgs e)
		{
			// The baseline is taken first, so the following Collapse reports only what SetEnabled
			// changes. A box it clears for a person who lost coverage raises FormDiscard, while
			// earlier unreported edits in the panel are folded into the baseline.
			StoreInitialState();
			SetEnabled();
			Collapse();
		}

		private void _NoControl_CheckedChanged(object sender, EventArgs e)
		{
			if (PanelControl != null)
			{
				// Choosing No baselines the current answers, clears every questionnaire box and
				// collapses, so each box that was checked raises FormDiscard.
				if (_NoControl.Checked)
				{
					StoreInitialState();
					EappQuestionnaireCheckBox cb;
					foreach (Control c in PanelControl.Controls)
					{
						if (c is EappQuestionnaireCheckBox)
						{
							cb = (EappQuestionnaireCheckBox)c;
							cb.Checked = false;
						}
					}
					Collapse();
					// Set again as the last step, after Collapse has written YesControl.Checked to
					// false.
					_NoControl.Checked = true;
				}
			}
		}

		#region Fields
		/// <summary>
		/// Geometry recorded on the first Expand and written back by Collapse; later moves of this
		/// control by other code are overwritten by both.
		/// </summary>
		int _OriginalPanelControlHeight;
		int _OriginalPanelControlTop;
		int _OriginalHeight;
		int _OriginalWidth;
		int _OriginalLeft;
		int _OriginalYesControlLeft;
		int _OriginalNoControlLeft;
		#endregion

		#region GetHeight functions
		/// <summary>
		/// Measures the panel height to show: the bottom of the lowest label with text, plus the
		/// original gap below the lowest label of any kind. With an original height of 200 and
		/// labels spanning 10–30 and 40–60 (with text) and 70–90 (empty), the result is 60 + (200 -
		/// 90) = 170.
		/// </summary>
		int GetHeight()
		{
			int ret = 0;
			int maxBottom = 0;
			foreach (Control c in PanelControl.Controls)
			{
				EappQuestionnaireLabel ctrl = c as EappQuestionnaireLabel;
				if (ctrl != null)
				{
					// Labels are pinned top-left so the panel resize in Expand does not move them.
					ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					if (ctrl.Text.Length > 0 && ctrl.Top > ret)
					{
						ret = ctrl.Bottom;
					}
					if (ctrl.Top > maxBottom)
					{
						maxBottom = ctrl.Bottom;
					}
				}
			}
			// Trailing empty labels are dropped from the height, but the original margin below the
			// last label is kept.
			ret += (_OriginalPanelControlHeight - maxBottom);
			return ret;
		}
		#endregion

		#region OnFormGenerated
		/// <summary>
		/// Splits FormGroupID on commas, raises FormGenerated once per piece on the same args, and
		/// then restores the full string. Called from Collapse, the id is already single, so there
		/// is one raise per id. Without subscribers, nothing is raised.
		/// </summary>
		protected virtual void OnFormGenerated(CreateFormEventArgs e)
		{
			if (FormGenerated != null)
			{
				char[] del = new char[] { ',' };
				string[] gids = e.FormGroupID.Split(del);
				string egid = e.FormGroupID;
				foreach (string g2 in gids)
				{
					e.FormGroupID = g2;
					FormGenerated(this, e);
				}
				e.FormGroupID = egid;
			}
		}
		#endregion

		#region OnFormChanged
		/// <summary>
		/// Works like OnFormGenerated, but splits Description instead: one FormChanged raise per
		/// comma-separated piece, then the original Description is restored.
		/// </summary>
		protected virtual void OnFormChanged(ObjectChangedArgs e)
		{
			if (FormChanged != null)
			{
				char[] del = new char[] { ',' };
				string[] gids = e.Description.Split(del);
				string egid = e.Description;
				foreach (string g2 in gids)
				{
					e.Description = g2;
					FormChanged(this, e);
				}
				e.Description = egid;
			}
		}
		#endregion
		

		#region OnFormDiscard
		/// <summary>
		/// Works like OnFormGenerated, but splits GroupId: one FormDiscard raise per piece, then
		/// the original GroupId is restored.
		/// </summary>
		protected virtual void OnFormDiscard(FormDiscardEventArgs e)
		{
			if (FormDiscard != null)
			{
				char[] del = new char[] { ',' };
				string[] gids = e.GroupId.Split(del);
				string egid = e.GroupId;
				foreach (string g2 in gids)
				{
					e.GroupId = g2;
					FormDiscard(this, e);
				}
				e.GroupId = egid;
			}
		}
		#endregion

		#region OnFormCleanUp
		/// <summary>
		/// Raised once at the end of every Collapse, after all discard and generate events for that
		/// pass.
		/// </summary>
		protected virtual void OnFormCleanUp(EventArgs e)
		{
			if (FormCleanUp != null)
			{
				FormCleanUp(this, e);
			}
		}
		#endregion
	}
}
