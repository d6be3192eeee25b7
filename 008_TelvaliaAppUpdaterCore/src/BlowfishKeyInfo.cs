using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Security;
using System.Security.Principal;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// The root element name and the EncryptorCertificate element name define the XML layout of the
    /// .cer files, so changing either makes existing files unreadable.
    /// </summary>
    [XmlRoot("EncryptorCertificateCollection")]
    public class EncryptorCertificateCollection
    {
        [XmlElement("EncryptorCertificate")]
        public EncryptorCertificate[] EncryptorCertificates;

        public EncryptorCertificateCollection()
        {
            // Starts as an empty array rather than null, so callers can loop over it without a
            // check, including when a load fails.
            EncryptorCertificates = new EncryptorCertificate[0];
        }
    }

    [Serializable]
    public class EncryptorCertificate
    {
        public string CertificateName { get; set; }
        public string PassPhrase { get; set; }
        public string SaltValue { get; set; }
        public string HashAlgorithm { get; set; }
        public int PasswordIterations { get; set; }
        public string InitVector { get; set; }
        public int KeySize { get; set; }
    }

    public class EncryptorMessageHeader : MessageHeader
    {
        private string _Channel;
        public string Channel
        {
            get { return _Channel; }
        }

        public EncryptorMessageHeader(string pChannel)
        {
            _Channel = pChannel;
        }

        public override string Name
        {
            get { return "EncryptorMessageHeader"; }
        }

        public override string Namespace
        {
            get { return "http://updater.example/EncryptorMessageHeader"; }
        }

        protected override void OnWriteHeaderContents(System.Xml.XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            writer.WriteElementString("Channel", Channel);
        }

        /// <summary>
        /// The Channel element is searched for in the same namespace as the Namespace property, so
        /// the two strings must stay identical. Returns null when the element is absent.
        /// </summary>
        public static EncryptorMessageHeader ReadHeader(System.Xml.XmlDictionaryReader reader)
        {
            if (reader.ReadToDescendant("Channel", "http://updater.example/EncryptorMessageHeader"))
            {
                string strChannel = reader.ReadElementString();
                return new EncryptorMessageHeader(strChannel);
            }
            return null;
        }
    }

    public static class EncryptorStore
    {
        public const string CERTIFICATE_DATA_EXTENTION = ".cer";

        // Static Members
        private static Dictionary<string, EncryptorCertificate> _Certificates = new Dictionary<string, EncryptorCertificate>();
        private static string _CurrentClientCertificateName = null;
        public static string CurrentClientCertificateName
        {
            // Trims the value and treats an empty or all-space value as null, which clears the
            // selection without checking the store.
            set
            {
                if (value != null)
                    value = value.Trim();
                if (string.IsNullOrEmpty(value))
                    value = null;

                // Certificates load only when nothing is selected yet. LoadCertificates resets the
                // selection to null, so it must run before the new value is assigned below.
                if (_CurrentClientCertificateName == null && value != null)
                    LoadCertificates();

                // An unknown name throws and leaves the stored name as it was after any reload.
                if (value != null && !_Certificates.ContainsKey(value))
                    throw new ArgumentException(string.Format("Certificate '{0}' is not found.", value));
                
                _CurrentClientCertificateName = value;
            }
            get { return _CurrentClientCertificateName; }
        }
        public static EncryptorCertificate CurrentClientCertificate
        {
            get
            {
                // Returns null when nothing is selected or when a reload has dropped the selected
                // name.
                if (string.IsNullOrEmpty(_CurrentClientCertificateName) || !_Certificates.ContainsKey(_CurrentClientCertificateName))
                    return null;
                return _Certificates[_CurrentClientCertificateName];
            }
        }
        public static EncryptorCertificate GetCertificate(string pCertificateName)
        {
            if (!string.IsNullOrEmpty(pCertificateName))
            {
                // The store loads lazily, and only while it is empty. A null or empty name returns
                // null without loading anything.
                if (_Certificates.Count == 0)
                    LoadCertificates();
                if (_Certificates.ContainsKey(pCertificateName))
                    return _Certificates[pCertificateName];
                return null;
            }
            return null;
        }
        private static string _CertificateDirectoryPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Certificates");
        public static string CertificateDirectoryPath
        {
            set
            {
                // Any change reloads from the new directory, which also clears the current client
                // certificate selection.
                if (value != _CertificateDirectoryPath)
                {
                    _CertificateDirectoryPath = value;
                    LoadCertificates();
                }
            }
            get { return _CertificateDirectoryPath; }
        }

        public static void LoadCertificates()
        {
            try
            {
                // Clearing the store also drops the current selection, so callers must select the
                // certificate again after a reload. A missing directory leaves the store empty.
                _Certificates.Clear();
                _CurrentClientCertificateName = null;
                if (!System.IO.Directory.Exists(_CertificateDirectoryPath))
                    return;

                //  Each file can contain an encrypted collection of EncryptorCertificates
                foreach (string strFilePath in System.IO.Directory.GetFiles(_CertificateDirectoryPath, ("*" + CERTIFICATE_DATA_EXTENTION)))
                {
                    EncryptorCertificateCollection ecdCertificateData = EncryptorStore.LoadEncryptorCertificateData(strFilePath);
                    // A CertificateName repeated across files makes Add throw. The catch below
                    // logs it, and the remaining files are not read, but the certificates already
                    // added stay in the store.
                    foreach (EncryptorCertificate ec in ecdCertificateData.EncryptorCertificates)
                        _Certificates.Add(ec.CertificateName, ec);
                }

            }
            catch (Exception ex)
            {
                Logger.Error("EncryptorStore:LoadCertificates~" + ex.ToString());
            }
        }
        
        #region RMCrypto
        /// <summary>
        /// Each access builds a new instance. A 256-bit block needs a 32-byte IV, which is why both
        /// calls ask for 32 bytes. Save and load must share these settings, or files written by one
        /// cannot be read by the other.
        /// </summary>
        private static RijndaelManaged RMCryptoForCertificates
        {
            get
            {
                return new RijndaelManaged()
                {
                    BlockSize = 256,
                    Key = GetKeyForCertificates(32),
                    IV = GetKeyForCertificates(32),
                    Padding = PaddingMode.PKCS7
                };
            }
        }
        /// <summary>
        /// Tiles the 16-byte MD5 digest to fill the requested length. For example, 32 gives two
        /// full copies, 20 gives 16 bytes plus the first 4, and 0 gives an empty array.
        /// </summary>
        private static byte[] GetKeyForCertificates(int iLength)
        {
            UnicodeEncoding _Encryptor = new UnicodeEncoding();
            byte[] aHashBytes = new MD5CryptoServiceProvider().ComputeHash(_Encryptor.GetBytes("AppUpdater.EncryptorStore"));
            byte[] aKey = new byte[iLength];
            int iIndexCurrent = 0;
            while (iLength > 0)
            {
                if (iLength > aHashBytes.Length)
                {
                    Array.Copy(aHashBytes, 0, aKey, iIndexCurrent, aHashBytes.Length);
                    iLength -= aHashBytes.Length;
                    iIndexCurrent += aHashBytes.Length;
                }
                else
                {
                    Array.Copy(aHashBytes, 0, aKey, iIndexCurrent, iLength);
                    iLength = 0;
                }
            }
            return aKey;
        }
        #endregion

        public static EncryptorCertificateCollection LoadEncryptorCertificateData(string strFileName)
        {
            EncryptorCertificateCollection ec = new EncryptorCertificateCollection();
            try
            {
                // On any failure, including a missing file, bad padding or invalid XML, the empty
                // collection is returned and no exception reaches the caller.
                using (FileStream fileStream = new FileStream(strFileName, System.IO.FileMode.Open))
                {
                    StreamReader sr = new StreamReader(fileStream);
                    CryptoStream cs = new CryptoStream(fileStream, RMCryptoForCertificates.CreateDecryptor(), CryptoStreamMode.Read);
                    XmlSerializer serializer = new XmlSerializer(typeof(EncryptorCertificateCollection));
                    ec = (EncryptorCertificateCollection)serializer.Deserialize(cs);

                    sr.Close();
                    fileStream.Close();
                }
                return ec;
            }
            catch
            {
                return ec;
            }
        }
        public static bool SaveEncryptorCertificateData(string strFileName, EncryptorCertificateCollection objEncryptorCertificateData)
        {
            try
            {
                // FileMode.Create overwrites an existing file. The inner using disposes the
                // CryptoStream first, which writes the final padded block before the file closes.
                using (System.IO.FileStream fs = System.IO.File.Open(strFileName, System.IO.FileMode.Create))
                {
                    using (CryptoStream cs = new CryptoStream(fs, RMCryptoForCertificates.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        XmlSerializer serializer = new XmlSerializer(objEncryptorCertificateData.GetType());
                        serializer.Serialize(cs, objEncryptorCertificateData);
                    }
                    fs.Close();
                }
                return true;
            }
            catch
            {
                // Failure is reported only through the return value.
                return false;
            }
        }

        /// <summary>
        /// The key size is in bits: 256 gives a 32-byte key, and only 128, 192 or 256 are accepted.
        /// RijndaelManaged defaults to a 128-bit block, so initVector must be exactly 16 ASCII
        /// bytes. DecryptString needs the same six parameters.
        /// </summary>
        public static string Encrypt(ref byte[] plainTextBytes, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] initVectorBytes;
            byte[] saltValueBytes;
            // Convert strings into byte arrays. 
            // Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8 encoding.
            initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // First, we must create a password, from which the key will be derived.  
            // This password will be generated from the specified passphrase and 
            // salt value. The password will be created using the specified hash 
            // algorithm. Password creation can be done in several iterations. 
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption key. 
            // Specify the size of the key in bytes (instead of bits). 
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object. 
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;

            // Generate encryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes. 
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data. 
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // Start encrypting.
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

            // Finish encrypting.
            cryptoStream.FlushFinalBlock();

            // Convert our encrypted data from a memory stream into a byte array.
            byte[] cipherTextBytes = memoryStream.ToArray();

            // Close both streams.
            memoryStream.Close();
            // With the default PKCS7 padding, 20 plaintext bytes become 32 cipher bytes, which is
            // 44 Base64 characters.
            cryptoStream.Close();

            // Convert encrypted data into a base64-encoded string.
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            // Return encrypted string.
            return cipherText;
        }

        /// <summary>
        /// The ciphertext must come from Encrypt with identical parameters, otherwise the decryptor
        /// throws on bad padding or returns different bytes.
        /// </summary>
        public static string DecryptString(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] initVectorBytes;
            byte[] saltValueBytes;
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // Convert our ciphertext into a byte array.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate decryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define cryptographic stream (always use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting.
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }
}
