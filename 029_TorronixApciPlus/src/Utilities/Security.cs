/*
 * Checks the peer certificate during a TLS handshake and remembers it, so a later authentication
 * message can be checked against it. UserCertificateValidation must run before CheckCertificate.
 * The two share the static _dongleTlsCertificate, which each handshake replaces.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.Utilities
{
    public class Security
    {
        static X509Certificate2 _dongleTlsCertificate;

        public static bool UserCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (certificate is null)
            {
                return false;
            }
            // Only the missing-certificate flag leads to rejection here; other policy errors leave
            // the decision to the validity dates below.
            if (sslPolicyErrors != SslPolicyErrors.None && sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
            {
                return false;
            }

            using var certificate2 = new X509Certificate2(certificate);
            // A second copy is stored because certificate2 is disposed when the method returns. It
            // is stored before the date check, so an expired certificate is still recorded.
            Interlocked.Exchange(ref _dongleTlsCertificate, new X509Certificate2(certificate));

            if (certificate2.NotAfter < DateTime.Now || certificate2.NotBefore > DateTime.Now)
            {
                return false;
            }

            return true;
        }

        public static bool CheckCertificate(AuthReqMsg1 retMessage)
        {
            var dongleCertificate = new X509Certificate2(retMessage.vocom_pemcert);

            // Equals compares issuer and serial number, and the SHA-256 of the raw DER bytes then
            // requires the two certificates to be byte-identical. Before any handshake the stored
            // value is null, so Equals returns false and the hash is never computed.
            return dongleCertificate.Equals(_dongleTlsCertificate) && GetCertHash256(dongleCertificate).SequenceEqual(GetCertHash256(_dongleTlsCertificate));
        }

        private static byte[] GetCertHash256(X509Certificate2 cert)
        {
            using HashAlgorithm hashAlgorithm = SHA256.Create();
            return hashAlgorithm.ComputeHash(cert.RawData);
        }
    }
}
