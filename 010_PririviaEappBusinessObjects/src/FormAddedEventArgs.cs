
/*
 * Declares the handler signature that is called with a FormAddedEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormAddedEventHandler(object sender, FormAddedEventArgs e);
}
