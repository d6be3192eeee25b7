using System;
using System.Windows.Forms;

namespace Pririvia.eSubmit.Core.Business
{
    /// <summary>
    /// Passes back information on an eRule being executed.
    /// </summary>
    public class RuleEventArgs : DataChangingEventArgs
    {
        /// <summary>
        /// Passback results of an eule execution back to RuleEngine
        /// </summary>
        public string Message;
        /// <summary>
        /// Type is never null unless a caller sets it to null; it defaults to "".
        /// </summary>
        public string Type { get { return _Type; } set { _Type = value; } }
        private string _Type = "";
        /// <summary>
        /// When true it means the inline works are being
        /// executed after a server work order has been issued
        /// and prior to it's arrival back from the server.
        /// </summary>
        public bool IsInline;
        /// <summary>
        /// Constructor
        /// </summary>
        public RuleEventArgs(eDataContext context, bool isInline, object oldValue, object newValue)
            : base(context, oldValue, newValue)
        {
            // With this overload Type stays "".
            IsInline = isInline;

        }
        public RuleEventArgs(eDataContext context, string type, bool isInline, object oldValue, object newValue)
            : base(context, oldValue, newValue)
        {
            _Type = type;
            IsInline = isInline;

        }
    }
    /// <summary>
    /// eRule is a meta data container class made to be passed more easilty
    /// through APIs than a delegate is.
    /// 
    /// It maintains both a context record and an event handler.
    /// 
    /// </summary>
    public class eRule
    {
        /// <summary>
        /// Context and Method are set only at construction; IsParentRule is the only thing that can
        /// change later.
        /// </summary>
        private eDataContext _Context;
        private RuleEventHandler _Method;

        /// <summary>
        /// Constructor
        /// Makes a rule
        /// </summary>
        public eRule(eDataContext context, RuleEventHandler method)
        {
            // This overload leaves IsParentRule false.
            _Method = method;
            _Context = context;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public eRule(eDataContext context, RuleEventHandler method, bool isParentRule)
        {
            this._IsParentRule = isParentRule;
            _Method = method;
            _Context = context;
        }
        /// <summary>
        /// Gets / Sets IsParentRule.
        /// </summary>
        public bool IsParentRule
        {
            get { return _IsParentRule; }
            set { _IsParentRule = value; }
        }
        /// <summary> 
        /// When the rule is special, meaning it is tied to the order in which a collection is populated for a control,
        /// then this is is set to true.
        /// Example: when the program is populating a collection being referenced in a dropbox, we set this var to true so 
        /// later we can tell the program "Do everything up to rule marked IsParentRule".
        /// </summary>
        private bool _IsParentRule;
        /// <summary>
        /// Context of the rule
        /// </summary>
        public eDataContext Context
        {
            get { return _Context; }
        }
        /// <summary>
        /// Handler to execute
        /// </summary>
        public RuleEventHandler Method
        {
            get { return _Method; }
        }

    }
}
