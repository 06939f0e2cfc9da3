// Part of the backend stand-in (see Program.cs): sovd-operations/v1/api. A SOVD token for a caller that signs in
// with a Bearer token, the UTC time, and a certificate authority of its own (made at start, in memory) that signs
// the vehicles' certificate signing requests and takes their installation acknowledgements.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;

namespace BackendApi;

public static partial class Program
{
    private static readonly TimeSpan SovdTokenLifetime = TimeSpan.FromHours(1);
    private static readonly TimeSpan SovdCertificateLifetime = TimeSpan.FromDays(365);

    static partial void MapSovdOperations(RouteGroupBuilder api, string dataFolder)
    {
        var sovd = api.MapGroup("/sovd-operations/v1/api");
        var issued = new ConcurrentDictionary<string, X509Certificate2>();
        var caKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var caRequest = new CertificateRequest("CN=BackendApi stand-in SOVD CA", caKey, HashAlgorithmName.SHA256);
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        caRequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(caRequest.PublicKey, false));
        var ca = caRequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.Add(SovdCertificateLifetime * 2));

        sovd.MapGet("/token", (HttpRequest request, string? series, string? number) =>
        {
            if (request.Headers.Authorization.ToString() is not { Length: > 7 } authorization || !authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            {
                return Results.Json(new JsonObject { ["message"] = "Sign in first: the request has no Bearer token." }, statusCode: StatusCodes.Status401Unauthorized);
            }

            var vehicle = string.IsNullOrWhiteSpace(series) && string.IsNullOrWhiteSpace(number) ? "any vehicle" : $"{series?.Trim()} {number}";
            Console.WriteLine($"SOVD token issued for {vehicle}");
            return Results.Json(new JsonObject
            {
                ["accessToken"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant(),
                ["expiresAt"] = DateTime.UtcNow.Add(SovdTokenLifetime).ToString("O"),
            });
        });

        sovd.MapGet("/utctime", () =>
        {
            var now = DateTime.UtcNow;
            return Results.Json(new JsonObject
            {
                ["UTCTimestamp"] = new JsonObject
                {
                    ["Year"] = now.Year.ToString(), ["Month"] = now.Month.ToString(), ["Day"] = now.Day.ToString(),
                    ["Hours"] = now.Hour.ToString(), ["Minutes"] = now.Minute.ToString(), ["Seconds"] = now.Second.ToString(),
                },
            });
        });

        // Each signing request is checked (its own signature) and signed by the CA; the backend keeps the certificate
        // under the request id until it is retrieved and acknowledged.
        sovd.MapPost("/certificate/request", (JsonObject body) =>
        {
            var result = new JsonArray();
            foreach (var item in body["items"]?.AsArray() ?? [])
            {
                var requestId = (string?)item?["requestId"];
                CertificateRequest signingRequest;
                try
                {
                    signingRequest = CertificateRequest.LoadSigningRequest(Convert.FromBase64String((string?)item?["csr"] ?? string.Empty), HashAlgorithmName.SHA256);
                }
                catch (Exception ex) when (ex is FormatException or CryptographicException)
                {
                    return Results.Json(new JsonObject { ["message"] = $"Request {requestId} holds no valid CSR: {ex.Message}" }, statusCode: StatusCodes.Status400BadRequest);
                }

                if (string.IsNullOrEmpty(requestId)) continue;
                signingRequest.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
                issued[requestId] = signingRequest.Create(ca, DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.Add(SovdCertificateLifetime), RandomNumberGenerator.GetBytes(12));
                Console.WriteLine($"certificate signed for request {requestId} ({signingRequest.SubjectName.Name})");
                result.Add(new JsonObject { ["response"] = new JsonObject { ["requestId"] = requestId } });
            }

            return Results.Json(new JsonObject { ["result"] = result });
        });

        sovd.MapPost("/certificate/retrieve", (JsonObject body) => Results.Json(new JsonObject
        {
            ["result"] = new JsonArray((body["items"]?.AsArray() ?? [])
                .Select(item => (string?)item?["requestId"])
                .Where(id => id != null && issued.ContainsKey(id))
                .Select(id => (JsonNode)new JsonObject
                {
                    ["response"] = new JsonObject { ["requestId"] = id, ["certificateChain"] = issued[id!].ExportCertificatePem() + "\n" + ca.ExportCertificatePem() },
                })
                .ToArray()),
        }));

        // An acknowledgement counts when it names the serial number of the certificate issued for its request.
        sovd.MapPost("/certificate/acknowledge", (JsonObject body) => Results.Json(new JsonObject
        {
            ["result"] = new JsonArray((body["items"]?.AsArray() ?? [])
                .Where(item => issued.TryGetValue((string?)item?["requestId"] ?? string.Empty, out var certificate)
                    && string.Equals(certificate.SerialNumber, (string?)item!["serialNumber"], StringComparison.OrdinalIgnoreCase))
                .Select(item =>
                {
                    var certificate = issued[(string)item!["requestId"]!];
                    Console.WriteLine($"certificate installation acknowledged for request {item["requestId"]}");
                    return (JsonNode)new JsonObject
                    {
                        ["response"] = new JsonObject
                        {
                            ["requestId"] = (string?)item["requestId"],
                            ["timeUntilRenewalCheckInSeconds"] = (int)((certificate.NotAfter.ToUniversalTime() - DateTime.UtcNow) / 2).TotalSeconds,
                        },
                    };
                })
                .ToArray()),
        }));
    }
}
