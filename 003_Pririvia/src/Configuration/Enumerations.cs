namespace Pririvia
{
    /// <summary>
    /// The companies the program is built for.
    /// </summary>
    public enum CompanyEnumeration
    {
        Pririvia
    }

    /// <summary>
    /// The build environments the program runs in.
    /// </summary>
    public enum EnvironmentEnumeration
    {
        Development,
        Test,
        Model,
        Stage,
        Production
    }
}
