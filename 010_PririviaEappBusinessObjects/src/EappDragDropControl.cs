/*
 * A small button-style user control that shows one object from shared form data and lets the user
 * drag it out, drop a new one in, or clear it. The object is found in FormData under ObjectKey
 * through the DropObject property. A drop or a Clear stores the new object back under the same key
 * and then moves focus to NextControl if one is set. The remaining members meet the form-filler
 * contract: Text is the bound value, lock flags drive Enabled, and an error flag turns the
 * background red.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.FormFillerControls;


namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for EappDragDropControl.
	/// </summary>
	public class EappDragDropControl : System.Windows.Forms.UserControl, IFormFillerBase
	{
		/// <summary>
		/// Fills the whole control, anchored on all sides, and carries the image, the caption and
		/// every mouse and drag handler, so events reach this code only through it.
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem tsmiClear;
		private System.ComponentModel.IContainer components;
		protected EappFormData _FormData;
		protected string _ObjectKey;
		protected string _ObjectDescription;
		protected Control _NextControl;
        private System.Windows.Forms.ImageList imageList1;
        private Color _BackGroundColor;
		private Color _HighLightColor;

		#region IFormFillerBase Members
		[Browsable(true)]
		[DefaultValue(null)]
		public Control NextControl
		{
			get
			{
				return _NextControl;
			}
			set
			{
				_NextControl = value;
			}
		}
		[Browsable(true)]
		public string ObjectDescription
		{
			get
			{
				return _ObjectDescription;
			}
			set
			{
				_ObjectDescription = value;
			}
		}
		[Browsable(true)]
		public int ImageIndex
		{
			get
			{
				return this.button1.ImageIndex;
			}
			set
			{
				this.button1.ImageIndex = value;
			}
		}
		[Browsable(true)]
		public string ObjectKey
		{
			get
			{
				return _ObjectKey;
			}
			set
			{
				_ObjectKey = value;
			}
		}

		[Browsable(false)]
		public EappFormData FormData
		{
			get
			{
				return _FormData;
			}
			set
			{
				_FormData = value;
			}
		}
		/// <summary>
		/// The caption lives on the inner button; the setter also updates the base Text so the two
		/// stay in step, while the getter reads only the button.
		/// </summary>
		[Browsable(true)]		
		public override string Text
		{
			get
			{
				return this.button1.Text;
			}
			set
			{
				button1.Text = value;
				base.Text = value;
			}
		}
		/// <summary>
		/// The setter ignores the value it is given and always writes true, so dropping stays
		/// enabled however the property is set.
		/// </summary>
		[DefaultValue(true)]
		public override bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
			set
			{
				base.AllowDrop = true;
			}
		}
		/// <summary>
		/// Null when FormData is not set or the stored object does not implement IDragDrop, since
		/// the lookup uses an as cast. The setter does nothing without FormData; otherwise it
		/// stores the object together with _ObjectDescription.
		/// </summary>
		protected IDragDrop DropObject
		{
			get
			{
				IDragDrop obj = null;

				if(_FormData != null)
					obj = _FormData.GetObject(_ObjectKey) as IDragDrop;

				return obj;
			}
			set
			{
				if(_FormData != null)
					_FormData.SetObject(_ObjectKey, value, _ObjectDescription);				

			}
		}

		#endregion
		#region IFormFillerBase Methods
		public EappDragDropControl()
		{
			InitializeComponent();
			AllowDrop= true;
		}



		/// <summary>
		/// Accepts a drop only as a link, and only when this control already holds an object, the
		/// dragged data offers that same runtime type, and it is not the very instance already
		/// held; dragging a control's object back onto itself shows no drop effect.
		/// </summary>
		private void button1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (DropObject != null && e.Data.GetDataPresent(DropObject.GetType()) && e.Data.GetData(DropObject.GetType()) != DropObject)
			{
				e.Effect = DragDropEffects.Link;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Reads the dropped data by the runtime type of the object currently held, the same type
		/// DragEnter checked, then stores it under ObjectKey through the DropObject setter.
		/// </summary>
		private void button1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DropObject = (IDragDrop)e.Data.GetData(DropObject.GetType());				
			if(_NextControl != null)
				_NextControl.Focus();		
		}

		/// <summary>
		/// Nothing happens while the control holds no object. The left button starts a drag
		/// offering copy or link of the held object; the right button opens the Clear menu at the
		/// click point.
		/// </summary>
		private void button1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(DropObject != null)
			{
				switch (e.Button)
				{
					case MouseButtons.Left:
						this.DoDragDrop(DropObject,  DragDropEffects.Copy | DragDropEffects.Link);
						break;
					case MouseButtons.Middle:
						break;
					case MouseButtons.None:
						break;
					case MouseButtons.Right:
						this.contextMenuStrip1.Show(this,new Point( e.X, e.Y ));
						break;
					case MouseButtons.XButton1:
						break;
					case MouseButtons.XButton2:
						break;
				}
			}
		}

		/// <summary>
		/// Replaces the held object with the one its NewObject method returns and writes it back to
		/// FormData under ObjectKey, then moves focus on.
		/// </summary>
		public void tsmiClear_Click(object sender, System.EventArgs e)
		{
			if(DropObject != null)
			{
				DropObject = DropObject.NewObject();						
				if(_NextControl != null)
					_NextControl.Focus();	
			}
		}
		#endregion
		#region Public Properties
		[DefaultValue("")]				
		public string BoundValue
		{
			get
			{
				return this.GetValue();
			}
			set
			{
				SetValue(value);
			}
		}
		/// <summary>
		/// You can link a form ErrorProvider to this control
		/// </summary>
		[DefaultValue(null)]				
		public FormFillerErrorProvider ErrorProvider
		{
			get
			{
				return _ErrorProvider;
			}
			set
			{
				_ErrorProvider= value;
			}
		}
		/// <summary>
		/// While HasError is true the getter returns red whatever was stored. The setter paints
		/// with the getter's result, so a colour set during an error still shows red until
		/// RemoveErrorCondition repaints.
		/// </summary>
		[DefaultValue(typeof(Color), "PaleTurquoise")]				
		public Color BackGroundColor 
		{
			get
			{
				if(HasError)
				{
					return Color.Red;
				}
				else
				{
					return _BackGroundColor;
				}
			}
			set
			{
				_BackGroundColor = value;
				this.BackColor = BackGroundColor;
			}
		}
		public FormFillerLocksEnumeration Locks
		{
			get{ return _Locks; }
		}
		[DefaultValue(typeof(Color), "Yellow")]				
		public Color HighLightColor
		{
			get
			{
				return _HighLightColor;
			}
			set
			{
				_HighLightColor = value;
			}
		}
		[DefaultValue(typeof(Color), "White")]				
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
		[DefaultValue(true)]				
		public bool IsUsedInInherited
		{
			get
			{
				return _IsUsedInInherited;
			}
			set
			{
				_IsUsedInInherited=value;
				this.Visible = _IsUsedInInherited;
			}
		}
		[DefaultValue(false)]				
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
		[DefaultValue(false)]				
		public bool ObjectIsLocked
		{
			get
			{
				return _ObjectIsLocked;
			}
			set
			{
				_ObjectIsLocked=value;
				base.Enabled = !IsLocked;
			}
		}
		/// <summary>
		/// Locks are bit flags: Lock ORs the flag in and Unlock clears just that flag, and each
		/// call recomputes base Enabled from IsLocked.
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
		/// <summary>
		/// True while any lock flag is set or ObjectIsLocked is true; each lock-changing member
		/// sets base Enabled to the inverse of this.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				return _Locks != 0 || ObjectIsLocked;
			}
		}
		/// <summary>
		/// Hides the base property. Setting true removes only the FormFillerLockEnabled flag, so
		/// after Lock with another flag, then Enabled = false, then Enabled = true, the control
		/// stays disabled because the other flag remains.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				if (value == true)
					Unlock(FormFillerLocksEnumeration.FormFillerLockEnabled);
				else
					Lock(FormFillerLocksEnumeration.FormFillerLockEnabled);
			}
		}
		/// <summary>
		/// This flag when set to true, will in affect, set the borrowers control to disabled at such a
		/// time that it is discovered that it is a duplicate of the electronic auto form.
		/// </summary>
		[Category("FormFiller"),DefaultValue(false)]				
		public bool ElectronicDisable
		{
			get
			{
				return _ElectronicDisable;
			}
			set
			{
				_ElectronicDisable=value;
			}
		}
		[DefaultValue(true)]				
		public bool DrawText
		{
			get
			{
				return _DrawText;
			}
			set
			{
				_DrawText=value;
			}
		}
		public string UwId     
		{
			get{ return _UwId; }
			set{ _UwId = value;}
		}
		public string Instance     
		{
			get{ return _Instance; }
			set{ _Instance = value;}
		}

		public string DataObjectName
		{
			get{ return _DataObjectName;}
			set{ _DataObjectName = value;}
		}

		public string DataPropertyName      
		{
			get{ return _DataPropertyName;}
			set{ _DataPropertyName = value;}
		}

		public string BoundPropertyName 
		{
			get{ return _BoundPropertyName; }
			set{ _BoundPropertyName = value;}
		}
		#endregion
		#region IFormFillerBase Overrides
		#region Overrides
		/// <summary>
		/// BoundValue, GetValue, SetValue and Clear all go through Text, so the bound value is the
		/// button caption, not the dragged object.
		/// </summary>
		public string GetValue()
		{
			return Text;
		}
		public void SetValue(string Value)
		{
			Text = Value;
		}
		public void Clear()
		{
			Text = "";
		}
		#endregion
		#region WinForms Line Drawer
		public bool bLockToggle
		{
			get
			{
				return _bLockToggle;
			}
			set
			{
				_bLockToggle=value;
			}
		}
		#endregion
		#region Binding
		public virtual void SetBindingInfo(string SourceProperty, object Object, string Property)
		{
		}
		#endregion		
		#region Error Handling
		/// <summary>
		/// The flag is set before repainting so that the BackGroundColor getter yields red.
		/// </summary>
		public void SetErrorCondition()
		{
			HasError = true;
			this.BackColor = BackGroundColor;
		}
		/// <summary>
		/// Clears any linked error provider, then repaints with the normal or the disabled colour
		/// depending on Enabled, which follows the lock state.
		/// </summary>
		public void RemoveErrorCondition()
		{
			if(ErrorProvider != null)
			{
				ErrorProvider.Clear();	
			}
			HasError= false;
			if(Enabled)
			{
				this.BackColor = BackGroundColor;
			}
			else
			{	
				this.BackColor = DisabledColor;
			}
		}
		#endregion		
		#region Drawing
		public void DrawControl(System.Drawing.Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{
		}
		#endregion
		#endregion
		#region Private Stuff
		private bool _ObjectIsLocked = false;
		/// <summary>
		/// Starts with no lock flags and ObjectIsLocked false, so the control is enabled until
		/// Lock, ObjectIsLocked or Enabled = false changes that.
		/// </summary>
		private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.FormFillerLockNone;
		private bool _HasError = false;
		private bool _IsUsedInInherited = true;
		private bool _DrawText = true;
		private string  _UwId;
		private string  _Instance;
		private string  _DataObjectName;
		private string  _DataPropertyName;
		private string  _BoundPropertyName;
		private Color _DisabledColor = Color.White;
		private bool _bLockToggle= false;
		FormFillerErrorProvider _ErrorProvider = null;
		private bool _ElectronicDisable = false;
		#endregion

		#region Windows Form Designer generated code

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EappDragDropControl));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiClear = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "user.ico");
            this.imageList1.Images.SetKeyName(1, "$1579.ico");
            this.imageList1.Images.SetKeyName(2, "HomeHS.png");
            // 
            // button1
            // 
            this.button1.AllowDrop = true;
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ImageIndex = 2;
            this.button1.ImageList = this.imageList1;
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(28, 24);
            this.button1.TabIndex = 0;
            this.button1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button1_MouseDown);
            this.button1.DragDrop += new System.Windows.Forms.DragEventHandler(this.button1_DragDrop);
            this.button1.DragEnter += new System.Windows.Forms.DragEventHandler(this.button1_DragEnter);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiClear});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(111, 26);
            // 
            // tsmiClear
            // 
            this.tsmiClear.Name = "tsmiClear";
            this.tsmiClear.Size = new System.Drawing.Size(110, 22);
            this.tsmiClear.Text = "Clear";
            this.tsmiClear.ToolTipText = "Clear the information related to this object\r\n";
            this.tsmiClear.Click += new System.EventHandler(this.tsmiClear_Click);
            // 
            // EappDragDropControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.button1);
            this.Name = "EappDragDropControl";
            this.Size = new System.Drawing.Size(28, 24);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
}
}
