using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace Telvalia.AppUpdaterCore
{
    /// <summary>
    /// Endpoint behaviour that encrypts message bodies with an EncryptorStore certificate. The
    /// client and the service add the same behaviour to their endpoints. While the client has no
    /// current certificate, messages go plain. Otherwise each request body is encrypted with the
    /// client's certificate and carries its name in an EncryptorMessageHeader; the service
    /// decrypts it with the certificate of that name and encrypts its reply with the same one.
    /// Faults go plain. A service without the named certificate answers with an
    /// AppUpdaterEncryptionException fault.
    /// </summary>
    public class ServiceMessageEncrypting : IEndpointBehavior, IClientMessageInspector, IDispatchMessageInspector
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            EncryptorCertificate objCertificate = EncryptorStore.CurrentClientCertificate;
            if (objCertificate != null)
            {
                request = Encrypt(request, objCertificate);
            }
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            string strChannel = ReadChannel(reply);
            if (strChannel != null)
            {
                EncryptorCertificate objCertificate = EncryptorStore.GetCertificate(strChannel);
                if (objCertificate == null)
                {
                    throw new AppUpdaterEncryptionException(string.Format("Certificate '{0}' is not found.", strChannel));
                }
                reply = Decrypt(reply, objCertificate);
            }
        }

        /// <summary>
        /// Returns the certificate the request came with, so the reply is encrypted with it.
        /// </summary>
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            string strChannel = ReadChannel(request);
            if (strChannel == null)
            {
                return null;
            }
            EncryptorCertificate objCertificate = EncryptorStore.GetCertificate(strChannel);
            if (objCertificate == null)
            {
                throw new AppUpdaterEncryptionException(string.Format("Certificate '{0}' is not found.", strChannel));
            }
            request = Decrypt(request, objCertificate);
            return objCertificate;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            EncryptorCertificate objCertificate = correlationState as EncryptorCertificate;
            if (objCertificate != null && reply != null && !reply.IsFault)
            {
                reply = Encrypt(reply, objCertificate);
            }
        }

        private static string ReadChannel(Message pMessage)
        {
            if (pMessage == null || pMessage.IsFault)
            {
                return null;
            }
            int iIndex = pMessage.Headers.FindHeader("EncryptorMessageHeader", "http://updater.example/EncryptorMessageHeader");
            if (iIndex < 0)
            {
                return null;
            }
            using (XmlDictionaryReader objReader = pMessage.Headers.GetReaderAtHeader(iIndex))
            {
                EncryptorMessageHeader objHeader = EncryptorMessageHeader.ReadHeader(objReader);
                return objHeader == null ? null : objHeader.Channel;
            }
        }

        private static Message Encrypt(Message pMessage, EncryptorCertificate pCertificate)
        {
            string strBody;
            using (XmlDictionaryReader objReader = pMessage.GetReaderAtBodyContents())
            {
                objReader.MoveToContent();
                strBody = objReader.ReadOuterXml();
            }
            byte[] arrBody = Encoding.UTF8.GetBytes(strBody);
            string strCipherText = EncryptorStore.Encrypt(ref arrBody, pCertificate.PassPhrase, pCertificate.SaltValue, pCertificate.HashAlgorithm,
                pCertificate.PasswordIterations, pCertificate.InitVector, pCertificate.KeySize);

            // The new message's own headers are dropped (Mono adds an Action header even for a
            // null action), so the original ones are copied without duplicates.
            Message objResult = Message.CreateMessage(pMessage.Version, (string)null, strCipherText);
            objResult.Headers.Clear();
            objResult.Headers.CopyHeadersFrom(pMessage);
            objResult.Properties.CopyProperties(pMessage.Properties);
            objResult.Headers.Add(new EncryptorMessageHeader(pCertificate.CertificateName));
            return objResult;
        }

        private static Message Decrypt(Message pMessage, EncryptorCertificate pCertificate)
        {
            string strBody;
            try
            {
                strBody = EncryptorStore.DecryptString(pMessage.GetBody<string>(), pCertificate.PassPhrase, pCertificate.SaltValue, pCertificate.HashAlgorithm,
                    pCertificate.PasswordIterations, pCertificate.InitVector, pCertificate.KeySize);
            }
            catch (Exception ex)
            {
                throw new AppUpdaterEncryptionException("Message could not be decrypted: " + ex.Message);
            }

            Message objResult = Message.CreateMessage(pMessage.Version, (string)null, XmlReader.Create(new StringReader(strBody)));
            objResult.Headers.Clear();
            objResult.Headers.CopyHeadersFrom(pMessage);
            objResult.Properties.CopyProperties(pMessage.Properties);
            return objResult;
        }
    }
}
