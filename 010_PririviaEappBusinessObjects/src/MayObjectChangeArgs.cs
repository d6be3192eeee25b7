/*
 * Declares the handler signature that is called with a ChangingEventArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}
