using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pririvia.FormFillerControls
{
	/// <summary>
	/// Form field with an input mask (phone numbers and the like). Its value is the text with the
	/// mask's literals, as shown. Highlighted while focused, disabled while any lock is set.
	/// </summary>
	public class FormFillerMaskedTextBox : MaskedTextBox, IFormFillerBase
	{
		private FormFillerLocksEnumeration _Locks = FormFillerLocksEnumeration.None;
		private bool _ObjectIsLocked = false;
		private bool _IsUsedInInherited = true;
		private Color _BackGroundColor = Color.PaleTurquoise;

		public FormFillerMaskedTextBox()
		{
			BorderStyle = BorderStyle.None;
			BackColor = _BackGroundColor;
		}

		public Color BackGroundColor
		{
			get { return _BackGroundColor; }
			set { _BackGroundColor = value; BackColor = value; }
		}

		public Color DisabledColor { get; set; } = Color.White;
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
			set { _ObjectIsLocked = value; ApplyLocks(); }
		}

		public FormFillerLocksEnumeration Locks { get { return _Locks; } }

		public bool IsLocked { get { return _Locks != FormFillerLocksEnumeration.None || _ObjectIsLocked; } }

		public void Lock(FormFillerLocksEnumeration l) { _Locks |= l; ApplyLocks(); }

		public void Unlock(FormFillerLocksEnumeration l) { _Locks &= ~l; ApplyLocks(); }

		private void ApplyLocks()
		{
			base.Enabled = !IsLocked;
			BackColor = base.Enabled ? BackGroundColor : DisabledColor;
		}

		public string GetValue() { return Text; }
		public void SetValue(string Value) { Text = Value; }
		public new void Clear() { Text = ""; }
		public void SetBindingInfo(string SourceProperty, object Object, string Property) { }
		public void SetErrorCondition() { HasError = true; }

		public void RemoveErrorCondition()
		{
			if (ErrorProvider != null) ErrorProvider.Clear();
			HasError = false;
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			BackColor = HighLightColor;
			RemoveErrorCondition();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			BackColor = base.Enabled ? BackGroundColor : DisabledColor;
		}

		/// <summary>
		/// Draws the shown text in italics at the scaled bounds, as the text box does.
		/// </summary>
		public void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale)
		{
			if (!DrawText || !IsUsedInInherited || string.IsNullOrEmpty(Text)) return;
			using (Font f = new Font(Font.FontFamily, Font.Size * XScale, FontStyle.Italic))
				g.DrawString(Text, f, Brushes.Black, new RectangleF((Left + LeftOffSet) * XScale, (Top + TopOffSet - 3) * YScale, Width * XScale, Height * YScale));
		}
	}
}
