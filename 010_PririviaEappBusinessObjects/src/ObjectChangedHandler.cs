/*
 * Declares the handler signature that is called with an ObjectChangedArgs.
 */
namespace Pririvia.Eapp.BusinessObjects
{
    public delegate void ObjectChangedHandler(object sender, ObjectChangedArgs e);
}
