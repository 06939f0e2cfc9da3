using System.Text;
using ElvaRo.Infrastructure.Interfaces;
using Newtonsoft.Json.Linq;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// Reads the user id from the subject ("sub") of the bearer token, a JSON web token; the token is
/// not verified here, only read. A token that is no JWT gives an empty id.
/// </summary>
internal class UserService : IUserService
{
    public string GetUserId(string token)
    {
        var parts = token?.Split('.');
        if (parts is null || parts.Length < 2)
        {
            return string.Empty;
        }

        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return claims.Value<string>("sub") ?? string.Empty;
        }
        catch (Exception e) when (e is FormatException or Newtonsoft.Json.JsonException)
        {
            return string.Empty;
        }
    }
}
