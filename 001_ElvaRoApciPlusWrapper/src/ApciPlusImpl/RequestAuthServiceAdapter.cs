using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Vocom2Rp1210Client;

namespace ElvaRo.ApciPlusWrapper.ApciPlusImpl;

/// <summary>
/// Represents an adapter for sending authentication requests.
/// </summary>
internal class RequestAuthServiceAdapter : IRequestAuthServiceAdapter
{
    private readonly IAuthService authService;

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestAuthServiceAdapter"/> class.
    /// </summary>
    /// <param name="authService">The authentication service to use for sending requests.</param>
    public RequestAuthServiceAdapter(IAuthService authService)
    {
        // The service is checked once here, so neither Request overload has to check it again.
        ArgumentNullException.ThrowIfNull(authService);
        this.authService = authService;
    }

    /// <summary>
    /// Sends an authentication request and returns the response.
    /// </summary>
    /// <param name="request">The authentication request message.</param>
    /// <returns>The authentication response message.</returns>
    public async Task<AuthRespMsg> Request(AuthReqMsg1 request)
    {
        var response = await Request(AuthRequestReturn.ToArray(request));
        // The byte overload returns Base64 text, so it is decoded back to raw bytes before
        // AuthRespMsg parses them. The request must not be null, since ToArray is called on it
        // without a check.
        return AuthRequestReturn.FromBase64(response)!;
    }

    /// <summary>
    /// Sends an authentication request and returns the response.
    /// </summary>
    /// <param name="request">The authentication request as a byte array.</param>
    /// <returns>The response as a string.</returns>
    public async Task<string> Request(byte[] request)
    {
        // Convert.ToBase64String throws if response.Data is null. For example, the bytes 0x01 0x02
        // 0x03 come back as "AQID".
        var response = await authService.RequestAsync(new AuthServiceRequest { Data = request });
        return Convert.ToBase64String(response.Data);
    }
}
