#if !BESTHTTP_DISABLE_CACHING && !BESTHTTP_DISABLE_COOKIES

using System;
using System.Text;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.X509;
namespace Ixnovio.Api.BestHTTP
{
    /*BestHTTP交由處理憑證的，可自行改這部分*/
    public class SSLPinningCertificateVerifyer : Org.BouncyCastle.Crypto.Tls.ICertificateVerifyer
    {
        private static X509Certificate _pinnedCert = null;

        public SSLPinningCertificateVerifyer()
        {
            if (_pinnedCert == null)
            {
                try
                {
                    _pinnedCert = new X509CertificateParser().ReadCertificate(_atlasEmpiresPem);
                }
                catch
                {
                    _pinnedCert = null;
                }
            }
        }

        public bool IsValid(Uri targetUri, X509CertificateStructure[] certs)
        {
            if (_pinnedCert == null || certs == null || certs.Length == 0)
                return false;

            bool isValid = false;

            foreach (var cert in certs)
            {
                isValid = cert.SubjectPublicKeyInfo.Equals(_pinnedCert.CertificateStructure.SubjectPublicKeyInfo);
                if (isValid)
                    break;
            }

            return isValid;
        }

        private static readonly byte[] _atlasEmpiresPem =
            Encoding.UTF8.GetBytes("-----BEGIN CERTIFICATE-----\n" +
                                   "PINNED_CERTIFICATE_PLACEHOLDER\n" +
                                   "-----END CERTIFICATE-----");
    }
}

#endif
