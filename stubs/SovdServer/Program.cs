// Stand-in for a SOVD vehicle (its SOVD server, ISO 17978 over HTTPS). It is no product code: at start it makes
// its own CA and a server certificate for its address (IP SAN), writes the CA certificate (PEM) where --ca-out
// says, and answers the paths that the program's SOVD service calls, from a vehicle file and its own state
// (update executions, uploaded packages, reports, time, factory URL, certificates, its log).
//   dotnet stubs/SovdServer/bin/Debug/net10.0/SovdServer.dll --address 127.0.0.4 --port 8443 --ca-out FILE [--vehicle FILE]
// The vehicle file is vehicle.json beside the program unless --vehicle names another. Every request needs a
// Bearer token. It runs until its standard input closes or it is stopped (Ctrl+C, SIGTERM).
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;

namespace SovdServer;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var address = IPAddress.Parse(builder.Configuration["address"] ?? "127.0.0.4");
        var port = int.Parse(builder.Configuration["port"] ?? "8443");
        var vehicleFile = builder.Configuration["vehicle"] ?? Path.Combine(AppContext.BaseDirectory, "vehicle.json");
        var vehicle = new Vehicle(JsonNode.Parse(File.ReadAllText(vehicleFile))!.AsObject());

        var (ca, serverCertificate) = MakeCertificates(address);
        if (builder.Configuration["ca-out"] is { } caFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(caFile))!);
            File.WriteAllText(caFile, ca.ExportCertificatePem());
        }

        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(address, port, listen => listen.UseHttps(serverCertificate)));
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var authorization = context.Request.Headers.Authorization.ToString();
            vehicle.Log($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString}");
            if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal) || authorization.Length <= "Bearer ".Length)
            {
                await Vehicle.Error(StatusCodes.Status401Unauthorized, "insufficient-access-rights", "A Bearer token is needed.").ExecuteAsync(context);
                return;
            }

            await next();
        });
        vehicle.Map(app);

        await app.StartAsync();
        var accessUrl = $"https://{address}:{port}/";
        using var announcement = SovdMdns.Announce(address, port, accessUrl, vehicle.Identification, vehicle.Vin, vehicle.ChassisId);
        Console.WriteLine($"SovdServer listening on {accessUrl}");
        using var stop = new ManualResetEventSlim();
        app.Lifetime.ApplicationStopping.Register(stop.Set);
        _ = Task.Run(() => { while (Console.In.ReadLine() != null) { } stop.Set(); });
        stop.Wait();
        await app.StopAsync();
    }

    /// <summary>A CA of its own, and a server certificate for the address that the CA signs.</summary>
    private static (X509Certificate2 Ca, X509Certificate2 Server) MakeCertificates(IPAddress address)
    {
        using var caKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var caRequest = new CertificateRequest("CN=SovdServer stand-in CA", caKey, HashAlgorithmName.SHA256);
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        caRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(caRequest.PublicKey, false));
        var now = DateTimeOffset.UtcNow;
        var ca = caRequest.CreateSelfSigned(now.AddDays(-1), now.AddYears(1));

        using var serverKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var serverRequest = new CertificateRequest($"CN={address}", serverKey, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(address);
        serverRequest.CertificateExtensions.Add(names.Build());
        serverRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        serverRequest.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        serverRequest.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
        using var server = serverRequest.Create(ca, now.AddDays(-1), now.AddMonths(6), RandomNumberGenerator.GetBytes(8)).CopyWithPrivateKey(serverKey);
        // Loaded back from PKCS#12, so that TLS can use the key on every platform.
        return (ca, X509CertificateLoader.LoadPkcs12(server.Export(X509ContentType.Pkcs12), null));
    }
}
