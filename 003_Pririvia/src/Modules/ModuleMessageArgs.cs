/*
 * Holds one message passed between modules: the sender and recipient names, the message text and
 * an optional payload object, each readable and replaceable through a property. The three-argument
 * constructor leaves Data null, and nothing here checks that the names are set.
 */
namespace Pririvia.Modules
{
    public class ModuleMessageArgs
    {
        private string _To;
        private string _From;
        private string _Message;
        private object _Data;

        public ModuleMessageArgs(string from, string to, string message)
        {
            _From = from;
            _To = to;
            _Message = message;
        }
        public ModuleMessageArgs(string from, string to, string message, object data)
        {
            _From = from;
            _To = to;
            _Message = message;
            _Data = data;
        }

        public object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        public string From
        {
            get { return _From; }
            set { _From = value; }
        }
        public string To
        {
            get { return _To; }
            set { _To = value; }
        }
    }
}
