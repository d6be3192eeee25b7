/*
 * Lets a property grid expand a value into sub-properties, always listing the properties of the
 * eDataContext type. GetProperties ignores the given value and attribute filter, so the list is
 * the same for every instance.
 */
namespace Pririvia.eSubmit.Core.Design
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using Pririvia.Utilities;
	using Pririvia.eSubmit.Core.Business;
	
	public class eDataContextConverter : TypeConverter
	{	
		public eDataContextConverter()
		{
		}

		public override bool GetPropertiesSupported (ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
		{

			return TypeDescriptor.GetProperties(typeof(eDataContext));

		}//GetProperties

	}//eof class eDataContextConverter
}//eof namespace Pririvia.eSubmit.Core.Design
