
/*
 * Declares the handler signature that is called with a CreateFormEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void CriteriaCreatedEventHandler(object sender, CreateFormEventArgs e);
}
