/*
 * The byte payload that IAuthService returns for an authentication request.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAuthServiceResponse
    {
        byte[] Data { get; }
    }
}
