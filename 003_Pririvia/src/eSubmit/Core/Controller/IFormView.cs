using System.Xml.Serialization;
using Pririvia.Framework;
using Pririvia.eSubmit.Core.Business;

namespace Pririvia.eSubmit.Core.Controller
{
    /// <summary>
    /// Asks the controller for the value at a path (or to update it).
    /// </summary>
    public delegate void RequestDataEventHandler(object sender, RequestDataEventArgs e);

    /// <summary>
    /// The view joined by eFormController: it reports typed values and shows the model's values.
    /// </summary>
    public interface IFormView : IPririviaBase
    {
        event DataChangingEventHandler BoundValueChanging;
        void SetData(eDataContext context, object newValue);
        void Lock(eDataContext context);
        void Unlock(eDataContext context);
        void SetErrorCondition(eDataContext context);
    }

    /// <summary>
    /// The data tree joined by eFormController (eFormModel).
    /// </summary>
    public interface IFormModel : IPririviaBase, IXmlSerializable
    {
        event DataChangingEventHandler DataChanging;
        event DataChangingEventHandler DataChanged;
        event DataChangingEventHandler LockChanged;
        bool SetData(eDataContext context, object data);
        eDataNode Get(eDataContext context);
        void Lock(eDataContext context, string lockId);
        void Unlock(eDataContext context, string lockId);
    }

    /// <summary>
    /// The caller's rules, applied by eFormController to each change (Apply(context, args)) or to
    /// the whole form (Apply()).
    /// </summary>
    public interface IRuleContainer : IPririviaBase
    {
        event RequestDataEventHandler RequestData;
        event RuleEventHandler RuleFailure;
        event LockEventHandler RequestLock;
        void Apply(eDataContext context, RuleEventArgs args);
        void Apply();
    }
}
