/*
 * Base for SOAP requests to the Fido service. The constructor stamps each request with the local
 * time and derives an authentication key as the Base64 SHA-256 hash of that timestamp joined to a
 * fixed caller name. BuildHeader places the caller, timestamp and key into the envelope header,
 * and CleanString normalizes line endings; subclasses call both when rendering.
 */
using System.Security.Cryptography;
using System.Text;

namespace ElvaRo.Infrastructure.Domain.Fido.SoapFido;

internal abstract class FidoRequest
{
    private const string Caller = "CSDK";

    public string AuthenticationKey { get; }

    public string Timestamp { get; }

    protected FidoRequest()
    {
        // Local time, not UTC, to the second; the same string is hashed and sent, so key and
        // timestamp always match.
        this.Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        this.AuthenticationKey = ComputeAuthenticationKey(this.Timestamp, Caller);
    }

    public static string ComputeAuthenticationKey(string timestamp, string caller)
    {
        // Joined with no separator, for example "2024-01-01 10:00:00CSDK", then UTF-8 encoded and
        // hashed.
        var encodedBytes = HashString(timestamp + caller);
        return Convert.ToBase64String(encodedBytes);
    }

    private static byte[] HashString(string s)
    {
        using var sha = SHA256.Create();
        return sha.ComputeHash(Encoding.UTF8.GetBytes(s));
    }

    /// <summary>
    /// Each call creates new GUIDs for CorrelationId and AgentInstallId, so two headers from one
    /// request differ there.
    /// </summary>
    protected string BuildHeader()
    {

        /* SOAP 1.2 */
        var content = $@"
<ActivityId CorrelationId=""{Guid.NewGuid()}"" xmlns=""http://schemas.microsoft.com/2004/09/ServiceModel/Diagnostics"">00000000-0000-0000-0000-000000000000</ActivityId>
<ExternalLogType xmlns=""http://torronix.net/fido"" xmlns:i=""http://www.w3.org/2001/XMLSchema-instance"">
	<Caller>{Caller}</Caller>
	<TimeStamp>{this.Timestamp}</TimeStamp>
	<AuthenticationKey>{this.AuthenticationKey}</AuthenticationKey>
	<AgentInstallId>{Guid.NewGuid()}</AgentInstallId>
	<AgentAssemblyVersion>1.0.0.0</AgentAssemblyVersion>
	<ClientApplicationName>{Caller}</ClientApplicationName>
	<ClientApplicationVersion>1.0</ClientApplicationVersion>
	<ClientUserId>{Caller}</ClientUserId>
</ExternalLogType>";

        return this.CleanString(content);
    }

    protected string? CleanString(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // Trims, removes every carriage return and turns each line feed into CRLF, so mixed line
        // endings come out uniformly as CRLF; blank input gives null.
        return value.Trim().Replace("\r", string.Empty).Replace("\n", "\r\n");
    }
}
