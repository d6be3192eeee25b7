using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Form label that takes part in binding like the other form-filler controls: its value is its
	/// Text, and a bound label is handed its data object through SetBindingInfo.
	/// </summary>
	public class FormFillerLabel : Label, IFormFillerBase
	{
		private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
		private bool _ObjectIsLocked = false;
		private bool _IsUsedInInherited = true;

		public Color BackGroundColor { get; set; } = Color.Transparent;
		public Color DisabledColor { get; set; } = Color.Transparent;
		public Color HighLightColor { get; set; } = Color.Yellow;
		public bool HasError { get; set; }
		public bool DrawText { get; set; } = true;
		public FormFillerErrorProvider ErrorProvider { get; set; }
		public string UwId { get; set; } = "";
		public string Instance { get; set; } = "";
		public string DataObjectName { get; set; } = "";
		public string DataPropertyName { get; set; } = "";
		public string BoundPropertyName { get; set; } = "";
		public bool bLockToggle { get; set; }
		public bool ElectronicDisable { get; set; }

		public bool IsUsedInInherited
		{
			get { return _IsUsedInInherited; }
			set { _IsUsedInInherited = value; Visible = value; }
		}

		public string BoundValue
		{
			get { return GetValue(); }
			set { SetValue(value); }
		}

		public new bool Enabled
		{
			get { return base.Enabled; }
			set { if (value) Unlock(FormFillerLocksEnumeration.Control); else Lock(FormFillerLocksEnumeration.Control); }
		}

		public bool ObjectIsLocked
		{
			get { return _ObjectIsLocked; }
			set { _ObjectIsLocked = value; base.Enabled = !IsLocked; }
		}

		public FormFillerLocksEnumeration Locks { get { return _Locks; } }

		public bool IsLocked { get { return _Locks != FormFillerLocksEnumeration.None || _ObjectIsLocked; } }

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

		public string GetValue() { return Text; }
		public void SetValue(string Value) { Text = Value; }
		public void Clear() { Text = ""; }

		public virtual void SetBindingInfo(string SourceProperty, object Object, string Property) { }

		public void SetErrorCondition() { HasError = true; }

		public void RemoveErrorCondition()
		{
			if (ErrorProvider != null) ErrorProvider.Clear();
			HasError = false;
		}

		/// <summary>
		/// Draws Text at the label's bounds, offsets added before scaling, as the text box does.
		/// </summary>
		public void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{
			if (!DrawText || !IsUsedInInherited || string.IsNullOrEmpty(Text)) return;
			using (Font f = new Font(Font.FontFamily, Font.Size * XScale, Font.Style))
				g.DrawString(Text, f, Brushes.Black, new RectangleF((Left + LeftOffSet) * XScale, (Top + TopOffSet) * YScale, Width * XScale, Height * YScale));
		}
	}
}
