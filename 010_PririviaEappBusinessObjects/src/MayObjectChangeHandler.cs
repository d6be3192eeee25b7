/*
 * Declares the handler signature that is called with a MayObjectChangeArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
    public delegate void MayObjectChangeHandler(object sender, MayObjectChangeArgs e);
}
