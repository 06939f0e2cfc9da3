using Torronix.ApciPlus.AuthService;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Vocom2Rp1210Client;

namespace ElvaRo.ApciPlusWrapper.ApciPlusImpl;

internal class AuthServiceAdapter : IAuthServiceAdapter
{
    readonly Domain.IAuthService authService;

    public AuthServiceAdapter( Domain.IAuthService authService )
    {
        // Fails at construction rather than on the first request.
        ArgumentNullException.ThrowIfNull(authService);
        this.authService = authService;
    }

    public async Task<AuthRespMsg> Request( AuthReqMsg1 request )
    {
        // The raw-byte overload Base64-encodes the reply, so it must be decoded here before
        // parsing; skipping either step would hand text bytes to the message parser.
        string respData = await Request(AuthRequestReturn.ToArray(request));
        return AuthRequestReturn.FromBase64(respData)!;
    }

    public async Task<string> Request( byte[] request )
    {
        var apiRequest = new Domain.AuthServiceRequest { Data = request };
        var response = await authService.RequestAsync(apiRequest);
        string ret = Convert.ToBase64String(response.Data);
        return ret;
    }
}
