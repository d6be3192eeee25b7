namespace Pririvia.Controls
{
	using System;
	using System.Reflection;
	using System.Windows.Forms;

	using Pririvia.Utilities;

	public class BoundComboBox : ComboBox
	{
		public BoundComboBox()
		{

		}

		/// <summary>
		/// Writes the selected value straight into the bound member by reflection before the base
		/// event is raised. A property is tried first, then a field. An unmatched member is skipped
		/// silently.
		/// </summary>
		protected override void OnSelectedValueChanged(EventArgs e)
		{

			Binding bind = this.DataBindings["SelectedValue"];
			if (bind!=null)
			{


				// Get the type of the data source
				Type dataSourceType = bind.DataSource.GetType();

				// Get the Property information for the supplied propertyName
				PropertyInfo pi = dataSourceType.GetProperty(bind.BindingMemberInfo.BindingField);

				// If a property was found, set its value
				if (pi!=null)
				{
					pi.SetValue(bind.DataSource,this.SelectedValue ,null);
				}
				else
				{
					// If the property was not found, see if there's a field that matches
					FieldInfo fi=dataSourceType.GetField(bind.BindingMemberInfo.BindingField);

					if (fi!=null)
					{

						// If a field was found, set its value
						fi.SetValue(bind.DataSource,this.SelectedValue);
					}
				}

				
			}
			base.OnSelectedValueChanged (e);
		}//OnSelectedValueChanged
	}
}
