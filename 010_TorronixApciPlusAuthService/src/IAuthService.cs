namespace Torronix.ApciPlus.AuthService
{
    /// <summary>
    /// An authorization service for reserving the adapter: either a request service
    /// (IRequestAuthService) or a token service (ITokenAuthService).
    /// </summary>
    public interface IAuthService
    {
    }
}
