namespace Pririvia.eSubmit.Core.Business
{
    /// <summary>
    /// Raised before and after a value of the data tree changes; a handler may set Cancel.
    /// </summary>
    public delegate void DataChangingEventHandler(object sender, DataChangingEventArgs e);

    /// <summary>
    /// Raised while reading XML, so an existing node with the same id can be reused.
    /// </summary>
    public delegate void RequestNodeEventHandler(object sender, RequestNodeEventArgs e);

    /// <summary>
    /// The method of an eRule, and the rule container's failure report.
    /// </summary>
    public delegate void RuleEventHandler(RuleEventArgs args);

    /// <summary>
    /// Asks the model to lock or unlock a path.
    /// </summary>
    public delegate void LockEventHandler(object sender, LockEventArgs e);
}
