/*
 * Reads and writes a CompanyData object, or on load any XML-serializable class, as XML that is
 * either Rijndael-encrypted or plain. The cipher comes from RMCrypto, whose key and IV are both
 * built by GetKey from a fixed seed, so files saved encrypted here are read back with the same
 * derived bytes. Loading tries the encrypted form first and then plain XML, so either kind of
 * saved file loads. Failures are swallowed: loads return null and saves return false.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;


namespace Pririvia.Configuration
{
    public class CompanyDataHelper
    {
        /// <summary>
        /// Each get builds a new cipher object with a 256-bit block and a 32-byte key and IV, so an
        /// encryptor and a decryptor taken from separate calls still match.
        /// </summary>
        public static RijndaelManaged RMCrypto
        {
          get
          {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.BlockSize = 256;
            rijndaelManaged.Key = GetKey(256 / 8);
            rijndaelManaged.IV = GetKey(256 / 8);
            rijndaelManaged.Padding = PaddingMode.PKCS7;
            return rijndaelManaged;
          }
        }

        /// <summary>
        /// Hashes the UTF-16 bytes of the seed string with MD5, giving 16 bytes, then repeats that
        /// hash to fill iLength bytes. For 32, the first pass copies 16 bytes (32 &gt; 16, leaving
        /// 16) and the second copies the last 16, so the result is the hash twice; for 20 it would
        /// be the hash plus its first 4 bytes.
        /// </summary>
        public static byte[] GetKey(int iLength)
        {
            UnicodeEncoding EncoderUnicode = new UnicodeEncoding();
            MD5CryptoServiceProvider md5a = new MD5CryptoServiceProvider();
            byte[] key = md5a.ComputeHash(EncoderUnicode.GetBytes("KEY_SEED_PLACEHOLDER"));
            byte[] bx = new byte[iLength];
            int i = 0;

            while (iLength > 0)
            {
                if (iLength > key.Length)
                {
                    Array.Copy(key, 0, bx, i, key.Length);
                    iLength -= key.Length;
                    i += key.Length;
                }
                else
                {
                    Array.Copy(key, 0, bx, i, iLength);
                    iLength = 0;
                }
            }
            return bx;
        }
        public static CompanyData LoadCompanyData(string strFileName)
        {
            return LoadData<CompanyData>(strFileName);
        }

        /// <summary>
        /// Reads a data file of the helper's kind: encrypted with its key, or else plain XML; null
        /// when neither reads.
        /// </summary>
        public static T LoadData<T>(string strFileName) where T : class
        {
            T objData = null;
            try
            {
                using (var objFileStream = new FileStream(strFileName, FileMode.Open))
                {
                    var objStreamReader = new StreamReader(objFileStream);
                    // The CryptoStream reads straight from the file stream; a wrong key or a
                    // plain-XML file makes decryption or deserialization throw, which sends
                    // control to the plain-text fallback.
                    var objCryptoStream = new CryptoStream(objFileStream, RMCrypto.CreateDecryptor(), CryptoStreamMode.Read);
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    objData = (T)xmlSerializer.Deserialize(objCryptoStream);
                    objStreamReader.Close();
                    objFileStream.Close();
                }
                return objData;
            }
            catch
            {
                try
                {
                    var objXmlSerializer = new XmlSerializer(typeof(T));
                    var objStreamReader = new StreamReader(strFileName);
                    objData = (T)objXmlSerializer.Deserialize(objStreamReader);
                    objStreamReader.Close();
                    return objData;
                }
                catch { return objData; }
            }
        }

        public static bool SaveCompanyData(string strFileName, CompanyData objCompanyData, bool bEncrypt)
        {
            // Creating the directory sits outside both try blocks, so an error there throws to the
            // caller instead of returning false.
            Directory.CreateDirectory(Path.GetDirectoryName(strFileName));
            if (bEncrypt)
            {
                try
                {
                    using (FileStream objFileStream = File.Open(strFileName, FileMode.Create))
                    {
                        // Disposing the CryptoStream writes the final padded block before the file
                        // stream closes; without it the saved file would lack its last block.
                        using (CryptoStream objCryptoStream = new CryptoStream(objFileStream, RMCrypto.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            var lXmlSerializer = new XmlSerializer(objCompanyData.GetType());
                            lXmlSerializer.Serialize(objCryptoStream, objCompanyData);
                        }
                        objFileStream.Close();
                    }
                    return true;
                }
                catch {
                    return false;
                }
            }
            else
            {
                try
                {
                    // This branch serializes as CompanyData, while the encrypted one uses the
                    // object's runtime type; passing false to StreamWriter overwrites any existing
                    // file rather than appending.
                    var lXmlSerializer = new XmlSerializer(typeof(CompanyData));
                    StreamWriter lStreamWriter = new StreamWriter(strFileName, false);
                    lXmlSerializer.Serialize(lStreamWriter, objCompanyData);
                    lStreamWriter.Flush();
                    lStreamWriter.Close();
                    return true;
                }
                catch { return false; }

            }
        }
    }
}
