
/*
 * Declares the handler signature that is called with a FormRemovedEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormRemovedEventHandler(object sender, FormRemovedEventArgs e);
}
