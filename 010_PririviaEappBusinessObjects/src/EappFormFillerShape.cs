using System.Drawing.Design;
using Pririvia.FormFillerControls;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// Summary description for FormFillerShape.
	/// </summary>
	public class EappFormFillerShape : FormFillerShape, IFormFillerYesNo
	{
		/// <summary>
		/// Adds no behaviour of its own; it exists to carry the IFormFillerYesNo interface.
		/// </summary>
		public EappFormFillerShape() : base()
		{
		}
	}
}
