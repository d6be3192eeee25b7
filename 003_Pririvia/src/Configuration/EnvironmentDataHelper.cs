using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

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
            EnvironmentData objEnvironmentData = null;
            try
            {
                using (var objFileStream = new FileStream(strFileName, FileMode.Open))
                {
                    var objStreamReader = new StreamReader(objFileStream);
                    var objCryptoStream = new CryptoStream(objFileStream, CompanyDataHelper.RMCrypto.CreateDecryptor(), CryptoStreamMode.Read);
                    var xmlSerializer = new XmlSerializer(typeof(EnvironmentData));
                    objEnvironmentData = (EnvironmentData)xmlSerializer.Deserialize(objCryptoStream);
                    objStreamReader.Close();
                    objFileStream.Close();
                }
                return objEnvironmentData;
            }
            catch
            {
                try
                {
                    var objXmlSerializer = new XmlSerializer(typeof(EnvironmentData));
                    var objStreamReader = new StreamReader(strFileName);
                    objEnvironmentData = (EnvironmentData)objXmlSerializer.Deserialize(objStreamReader);
                    objStreamReader.Close();
                    return objEnvironmentData;
                }
                catch { return objEnvironmentData; }
            }
        }
    }
}
