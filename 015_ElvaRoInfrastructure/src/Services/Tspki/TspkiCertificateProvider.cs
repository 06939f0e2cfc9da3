// SovdHttpService checks SOVD servers' certificates against these TSPKI CA certificates.
// They are read from the "Tspki" folder beside the program; the repository holds none.
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace ElvaRo.Infrastructure.Services.Tspki;

/// <summary>
/// Loads the TSPKI CA certificates (PEM or DER files) found in the program's Tspki folder. A
/// missing folder gives no certificates, so no SOVD server passes validation.
/// </summary>
internal static class TspkiCertificateProvider
{
    internal static string CertificateFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Tspki");

    public static IReadOnlyList<X509Certificate2> GetCaCertificates()
    {
        if (!Directory.Exists(CertificateFolder))
        {
            return [];
        }

        var certificates = new List<X509Certificate2>();
        foreach (var file in Directory.EnumerateFiles(CertificateFolder).Order())
        {
            var extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension is ".pem" or ".crt")
            {
                var collection = new X509Certificate2Collection();
                collection.ImportFromPemFile(file);
                certificates.AddRange(collection);
            }
            else if (extension is ".cer" or ".der")
            {
                certificates.Add(X509CertificateLoader.LoadCertificateFromFile(file));
            }
        }

        return certificates;
    }
}
