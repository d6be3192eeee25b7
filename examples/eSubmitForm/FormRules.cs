using System.Collections.Generic;
using Pririvia.eSubmit.Core.Business;
using Pririvia.eSubmit.Core.Controller;
using Pririvia.Framework;

namespace Pririvia.Examples.eSubmitForm
{
    /// <summary>
    /// The caller's rule container: the eRules registered with Add run on each change of their
    /// path, and all of them on a whole-form check. A rule refuses a value by setting Cancel.
    /// </summary>
    public class FormRules : PririviaBase, IRuleContainer
    {
        private readonly List<eRule> _Rules = new List<eRule>();

        public event RequestDataEventHandler RequestData;
        public event RuleEventHandler RuleFailure;
        public event LockEventHandler RequestLock;

        public void Add(eRule rule)
        {
            _Rules.Add(rule);
        }

        public void Apply(eDataContext context, RuleEventArgs args)
        {
            foreach (eRule rule in _Rules)
            {
                if (rule.Context.Equals(context) && Run(rule, args))
                    break;
            }
        }

        public void Apply()
        {
            foreach (eRule rule in _Rules)
            {
                RequestDataEventArgs request = new RequestDataEventArgs(rule.Context);
                if (RequestData != null) RequestData(this, request);
                Run(rule, new RuleEventArgs(rule.Context, false, request.Data, request.Data));
            }
        }

        /// <summary>
        /// Runs one rule; true when it refused the value.
        /// </summary>
        private bool Run(eRule rule, RuleEventArgs args)
        {
            rule.Method(args);
            if (args.Cancel && RuleFailure != null) RuleFailure(args);
            return args.Cancel;
        }
    }
}
