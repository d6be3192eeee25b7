/*
 * Carries a request about the bound data at one eDataContext. The one-argument constructor
 * describes a read, leaving IsUpdating false and Data null, while the two-argument form carries a
 * new value and sets IsUpdating.
 */
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.Controller
{
    // Bound Data Change Request Event
    public class RequestDataEventArgs
    {
        public eDataContext Context;
        public bool IsUpdating;
        public object Data;
        
        public RequestDataEventArgs(eDataContext context)
        {
            Context = context;
        }

        
        public RequestDataEventArgs(eDataContext context, object newValue)
        {
            Context = context;
            Data = newValue;
            IsUpdating = true;
        }
    }
}
