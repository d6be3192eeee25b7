
/*
 * Declares the handler signature that is called with a FormDiscardEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormDiscardEventHandler(object sender, FormDiscardEventArgs e);
}
