using System;
using System.ComponentModel;
using System.Windows.Forms;
using Pririvia.FormFillerControls;
using Pririvia.Eapp.Pdf;

namespace Pririvia.Eapp.BusinessObjects
{
	/// <summary>
	/// A control that 
	/// * Takes a LastName Label Control on a form
	/// * Takes an Insured object
	/// When the LastName Label control changes the Insured Object is connected and the "Questionnaire" questions are then visible.
	/// </summary>
	public class EappQuestionnaireLabel : FormFillerLabel
	{
		private PersonTypes _PersonType;

		[DefaultValue(null)]
		public EappPerson Insured
		{
			get { return _Insured; }
			set { _Insured = value; }
		}

		public PersonTypes PersonType
		{
			get { return _PersonType; }
			set { _PersonType = value; }
		}

		private EappPerson _Insured = null;
        public EappQuestionnaireLabel()
            : base()
        {
        }

		/// <summary>
		/// Ignores the source and property names. Object must be an EappPerson or null, otherwise
		/// the cast throws.
		/// </summary>
		public override void SetBindingInfo(string SourceProperty, object Object, string Property)
        {
            Insured = (EappPerson)Object;
        }
    }
}
