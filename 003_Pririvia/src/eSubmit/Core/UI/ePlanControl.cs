/*
 * Links a plan activation control to up to three related controls for face, units and premium.
 * Assigning ActivationControl moves the CheckedChanged subscription from the old control to the
 * new one. Each change then shows those three controls when checked at run time and hides them
 * otherwise. Setting BoundValue expects a SortedList keyed by screen code whose values are
 * ArrayLists. The activation control is shown only when the entry for ScreenCode exists and is
 * non-empty.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pririvia.eSubmit.Core.Business;

#endregion

namespace Pririvia.eSubmit.Core.UI
{
	public class ePlanControl : eControl
	{
        #region Private Attributes
        
        private System.ComponentModel.IContainer components;
        private ILogicalControl _ActivationControl = null;
        private eControl _FaceControl = null;
        private eControl _UnitsControl = null;
        private eControl _PremiumControl = null;
        private string _ScreenCode;

        #endregion
        
        #region Protected Methods

        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ePlanControl";
		}

		#endregion
		
        #region Public Attributes

        [DefaultValue("")]
        public string ScreenCode
        {
            get { return _ScreenCode; }
            set 
            { 
                _ScreenCode = value;
            }
        }

        [DefaultValue("")]
        public override object BoundValue
        {
            get { return base.BoundValue; }
            set { SetBoundValue( value ); }
        }

        [DefaultValue(null)]
        public eControl PremiumControl
        {
            get { return _PremiumControl; }
            set
            {
                _PremiumControl = value;
            }
        }

        [DefaultValue(null)]
        public eControl UnitsControl
        {
            get { return _UnitsControl; }
            set
            {
                _UnitsControl = value;
            }
        }

        [DefaultValue(null)]
        public eControl FaceControl
        {
            get { return _FaceControl; }
            set
            {
                _FaceControl = value;
            }
        }

        [DefaultValue(null)]
        public ILogicalControl ActivationControl
        {
            get { return _ActivationControl; }
            set
            {
                // Unsubscribing the previous control first keeps a replaced control from still
                // toggling this control's related controls.
                if ( _ActivationControl != null )
                {
                    _ActivationControl.CheckedChanged -= new EventHandler( HandleActivationChange );
                }
                _ActivationControl = value;
                if ( _ActivationControl != null )
                {
                    _ActivationControl.CheckedChanged += new EventHandler( HandleActivationChange );
                }

            }
        }

        #endregion
        
        #region Public Methods

        public ePlanControl()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
        }

        protected void HandleActivationChange( object sender, EventArgs e )
        {
            // In design mode the else branch runs, so the related controls are hidden even when
            // the activation control is checked; any of the three left null is skipped.
            if ( _ActivationControl.Checked && !DesignMode )
            {
                if ( _FaceControl != null )
                {
                    _FaceControl.Visible = true;
                }
                if ( _PremiumControl != null )
                {
                    _PremiumControl.Visible = true;
                }
                if ( _UnitsControl != null )
                {
                    _UnitsControl.Visible = true;
                }
            }   
            else
            {
                if ( _FaceControl != null )
                {
                    _FaceControl.Visible = false;
                }
                if ( _PremiumControl != null )
                {
                    _PremiumControl.Visible = false;
                }
                if ( _UnitsControl != null )
                {
                    _UnitsControl.Visible = false;
                }
            }
        }

        /// <summary>
        /// The value is only inspected to decide visibility; it is neither stored here nor passed
        /// to the base implementation.
        /// </summary>
        public override void SetBoundValue( object newValue )
        {
            SortedList planScreenInfo = newValue as SortedList;
            if ( !DesignMode )
            {
                // Example: with ScreenCode "A" and a list mapping "A" to an ArrayList of two
                // items, the activation control becomes visible. A missing key, an empty list or a
                // value that is not a SortedList hides it. ScreenCode must be set first, since the
                // field starts null and SortedList.ContainsKey throws ArgumentNullException for a
                // null key.
                if ( planScreenInfo != null &&
                    planScreenInfo.ContainsKey( _ScreenCode ) &&
                    ( ( ArrayList )planScreenInfo[ _ScreenCode ] ).Count > 0 )
                {
                    // ActivationControl must already be assigned here, because both branches
                    // dereference it outside design mode.
                    _ActivationControl.Visible = true;
                }
                else
                {
                    _ActivationControl.Visible = false;
                }
            }
        }
        
        #endregion
	}
}
