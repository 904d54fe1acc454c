// Stand-in for BestHTTP's bundled BouncyCastle TLS (Org.BouncyCastle.Crypto.Tls): the interface a
// request's CustomCertificateVerifyer implements. The certificate types come from Portable.BouncyCastle.
using System;
using Org.BouncyCastle.Asn1.X509;

namespace Org.BouncyCastle.Crypto.Tls
{
    public interface ICertificateVerifyer
    {
        bool IsValid(Uri targetUri, X509CertificateStructure[] certs);
    }
}
