
/*
 * Declares the handler signature that is called with a CreateFormEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormGeneratedEventHandler(object sender, CreateFormEventArgs e);
}
