using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.UI
{
	#region Namespace Inherited References
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	#endregion

	/// <summary>
	/// This user control is the base of all the controls for the e.Submit framework.
	/// </summary>
	public class eControl : UserControl, IeControl
	{
		public eControl()
		{
			InitializeComponent();

			// Double buffering with all painting done in WM_PAINT avoids the flicker of a separate
			// background erase.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		#region Properties
		/// <summary>
		/// This is the default value for the data context.
		/// </summary>
		private eDataContext _DataContext = new eDataContext();
		private bool _DrawText = true;
		private bool _IsUsedInInherited = true;
		private Color _BackgroundColor = Color.PowderBlue;
		private Color _DisabledColor = Color.White;

		/// <summary>
		/// Gets or sets the disabled color of the control.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		public Color DisabledColor
		{
			get { return _DisabledColor; }
			set { _DisabledColor = value; }
		}
		/// <summary>
		/// Gets or sets the background color of the control.
		/// </summary>
		[DefaultValue(typeof(Color), "PowderBlue")]
		public Color BackgroundColor
		{
			get { return _BackgroundColor; }
			set { _BackgroundColor = value; }
		}
		/// <summary>
		/// Gets and sets the node that was used to create the 
		/// e.Submit e.Controls.
		/// </summary>
		[DefaultValue(typeof(eDataContext))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public eDataContext DataContext
		{
			get { return _DataContext; }
			set { _DataContext = value; }
		}

		/// <summary>
		/// Gets or sets the option for whether the component should have
		/// the text drawn on the graphics object.
		/// </summary>
		/// <remarks>This is used when printing reports. The form shall only draw the 
		/// e.Controls for the form.</remarks>
		[DefaultValue(true)]
		public bool DrawText
		{
			get { return _DrawText; }
			set { _DrawText = value; }
		}

		[DefaultValue(true)]
		public bool IsUsedInInherited
		{
			get { return _IsUsedInInherited; }
			set { _IsUsedInInherited = value; }
		}
		/// <summary>
		/// This property properly sets the field for an error in
		/// validation.
		/// </summary>
		[System.ComponentModel.Browsable(false), 
		 System.ComponentModel.DefaultValue(false)]
		public bool HasError
		{
			get { return _HasError; }
			set { _HasError = value; }
		}
		#endregion

		#region Fields
		/// <summary>
		/// This flag guards against re-entrant changes of the bound value.
		/// </summary>
		private bool _IsChanging;
		/// <summary>
		/// This flag will be set when the validation of the form has failed.
		/// </summary>
		private bool _HasError;
		#endregion


		#region Event Handlers
		//Create events in the eControl class to handle when an e.Control needs
		//have its Text or Checked state should be changed.
		public event DataChangingEventHandler BoundValueChanging;
		#endregion

		#region IeControl
		public virtual void DrawControl(Graphics g, int LeftOffSet,
			int TopOffSet, float XScale, float YScale) { }


		protected virtual void OnBoundValueChanging(DataChangingEventArgs args)
		{
			if (BoundValueChanging != null)
			{
				BoundValueChanging(this, args);
			}
		}

		[DefaultValue(null)]
		public virtual object BoundValue
		{
			// The base stores no value; derived controls override BoundValue and SetBoundValue.
			get { return null; }
			set { }
		}
		/// <summary>
		/// This method properly handles setting the bound value.
		/// </summary>
		/// <param name="newValue">The string representation of the new value to be set.</param>
		public virtual void SetBoundValue(object newValue) { }

		#region Event Handlers
		/// <summary>
		/// This handles the BoundValueChanging event for the eControl.
		/// </summary>
		/// <param name="sender">The object sending the event.</param>
		/// <param name="args">The <see cref="DataChangingEventArgs"/> containing
		/// information about the event.</param>
		public virtual void HandleDataChanging(object sender, DataChangingEventArgs args)
		{
			// The flag stops SetBoundValue from re-entering this handler through a nested change;
			// cancelled changes are ignored.
			if (!_IsChanging && !args.Cancel)
			{
				_IsChanging = true;
				SetBoundValue(args.NewValue);
				_IsChanging = false;
			}
		}

		public virtual void SetErrorCondition(eDataContext context)
		{
			// Only the control bound to exactly this context is flagged.
			if (DataContext.Equals(context))
				SetErrorCondition();
		}

		public virtual void SetErrorCondition()
		{
			// Nothing here clears the flag; only the HasError setter can.
			_HasError = true;
		}

		public virtual void SetData(eDataContext context, object newValue)
		{
			// With no context, newValue must be a node looked up by this control's own
			// DataContext; any other value is ignored.
			if (context == null)
			{
				var node = newValue as eDataNode;
				if(node != null)
				{
					eDataNode cell = node.Get(DataContext);
					if (cell != null)
					{
						SetBoundValue(cell.Data);
						// A locked cell disables the control; a missing cell clears the value but
						// leaves Enabled as it was.
						Enabled = !cell.IsLocked;
					}
					else
					{
						SetBoundValue(null);
					}
				}
			}
			else
			{
				// An exact context match takes the value as is; a parent context looks the cell up
				// by the key derived from context.Key and this control's DataContext.
				if (DataContext.Equals(context))
					SetBoundValue(newValue);
				else if (context.IsParentOf(DataContext))
				{
					var node = newValue as eDataNode;
					if (node != null)
					{
						eDataContext key = context.Key - DataContext;
						eDataNode cell = node.Get(key);
						if (cell != null)
						{
							SetBoundValue(cell.Data);
							Enabled = !cell.IsLocked;
						}
						else
						{
							SetBoundValue(null);
						}
					}
					else
					{
						// Under a parent context, a value that is not a node is applied directly.
						SetBoundValue(newValue);
					}
				}
			}
		}
		public virtual void Lock(eDataContext context)
		{
			// Applies when the context is this control's own or a parent of it.
			if (DataContext.Equals(context) || context.IsParentOf(DataContext))
				Enabled = false;
		}
		public virtual void Unlock(eDataContext context)
		{
			if (DataContext.Equals(context) || context.IsParentOf(DataContext))
				Enabled = true;
		}
		#endregion
		#endregion

		#region Component Designer generated code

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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "eControl";
		}

		private System.ComponentModel.IContainer components;

		#endregion
	}
}
