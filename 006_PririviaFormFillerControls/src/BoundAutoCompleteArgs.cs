/*
 * Holds an object together with a text identifier, set either through the two-argument constructor
 * (whose description argument becomes Identifier) or afterwards through the properties; the
 * parameterless constructor leaves both null.
 */
namespace Pririvia.FormFillerControls
{
    public class BoundAutoCompleteArgs
    {
        private object _BoundObject;
        private string _Identifier;

        public BoundAutoCompleteArgs()
        {

        }

        public BoundAutoCompleteArgs(object obj,string description)
        {
            _BoundObject = obj;
            _Identifier = description;
        }

        public string Identifier
        {
            get
            {
                return _Identifier;
            }
            set
            {
                _Identifier = value;
            }
        }

        public object BoundObject
        {
            get
            {
                return _BoundObject;
            }
            set
            {
                _BoundObject = value;
            }
        }
    }
}
