namespace Pririvia.Configuration
{
    /// <summary>
    /// Loads EnvironmentData.dll the way CompanyDataHelper loads CompanyData.dll: encrypted with
    /// the helper's key, or else as plain XML.
    /// </summary>
    public class EnvironmentDataHelper
    {
        public static EnvironmentData LoadEnvironmentData(string strFileName)
        {
            return CompanyDataHelper.LoadData<EnvironmentData>(strFileName);
        }
    }
}
