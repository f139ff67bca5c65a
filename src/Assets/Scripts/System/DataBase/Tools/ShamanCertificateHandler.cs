using System.Security.Cryptography.X509Certificates;
using UnityEngine.Networking;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// Accepts a server certificate only when a chain can be built for it and it was issued for
    /// the host of the requested address. Revocation is not checked.
    /// </summary>
    public class ShamanCertificateHandler : CertificateHandler
    {
        private readonly string m_url;

        public ShamanCertificateHandler(string url)
        {
            m_url = url;
        }

        protected override bool ValidateCertificate(byte[] certificateData)
        {
            // Empty or missing certificate data is rejected without being parsed.
            if (certificateData == null || certificateData.Length == 0)
            {
                return false;
            }

            try
            {
                using (X509Certificate2 certificate = new X509Certificate2(certificateData))
                using (X509Chain chain = new X509Chain())
                {
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    return chain.Build(certificate) && certificate.MatchesHostname(new global::System.Uri(m_url).Host);
                }
            }
            catch (global::System.Exception)
            {
                return false;
            }
        }
    }
}
