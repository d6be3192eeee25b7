/*
 * Declares the members a form-filler control exposes: colours for its states, error and enable
 * flags, names tying it to a property of a data object, a string value with get, set and clear,
 * lock operations, and drawing onto a supplied Graphics at given offsets and scales.
 */
using System.Drawing;
using System.Security.Permissions;

namespace Pririvia.FormFillerControls
{
	public interface IFormFillerBase
	{
		Color BackGroundColor
		{
			get;set;
		}

		Color DisabledColor
		{
			get;set;
		}

		Color HighLightColor
		{
			get;set;
		}

		bool IsUsedInInherited
		{
			get;set;
		}

		bool HasError
		{
			get;set;
		}

		bool DrawText
		{
			get;set;
		}

		bool Enabled
		{
			get;set;
		}

		FormFillerErrorProvider ErrorProvider
		{
			get;set;
		}

		string UwId
		{
			get;set;
		}

		string Instance
		{
			get;set;
		}

		string DataObjectName
		{
			get;set;
		}

		string DataPropertyName
		{
			get;set;
		}

		string BoundPropertyName
		{
			get;set;
		}

		string BoundValue
		{
			get;set;
		}

		string GetValue();
		void SetValue (string Value);
		void Clear();

		bool bLockToggle
		{
			get;set;
		}

		bool ElectronicDisable
		{
			get;set;
		}

		bool ObjectIsLocked
		{
			get;set;
		}

		/// <summary>
		/// Lock and Unlock take the same enumeration type that Locks returns; IsLocked and Locks
		/// are read-only, so this interface changes lock state only through these two calls.
		/// </summary>
		void Lock(FormFillerLocksEnumeration l);
		void Unlock(FormFillerLocksEnumeration l);
		bool IsLocked
		{
			get;
		}

		FormFillerLocksEnumeration Locks
		{
			get;
		}


		void SetBindingInfo(string SourceProperty, object Object, string Property);
		void SetErrorCondition();
		void RemoveErrorCondition();

		void DrawControl(Graphics g, int LeftOffSet, int TopOffSet, float XScale, float YScale);
	}
}
