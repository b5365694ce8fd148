using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

namespace Quarelio.Unity.Network.Http
{
    /// <summary>
    /// Lets through only the HTTPS server whose certificate holds the registered public key; with
    /// no key registered every certificate passes.
    /// </summary>
    public class CustomCertificateHandler : CertificateHandler
    {
        private readonly string _publicKey;

        public CustomCertificateHandler(string publicKey)
        {
            _publicKey = publicKey;
        }

        protected override bool ValidateCertificate(byte[] certificateData)
        {
            if (string.IsNullOrEmpty(_publicKey)) return true;
            // Unity's runtime has no X509CertificateLoader, so the constructor is used.
#pragma warning disable SYSLIB0057
            using (var certificate = new X509Certificate2(certificateData))
#pragma warning restore SYSLIB0057
            {
                return string.Equals(certificate.GetPublicKeyString(), _publicKey, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
