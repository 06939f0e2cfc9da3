/*
 * The byte payload of an authentication request that is passed to IAuthService.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAuthServiceRequest
    {
        byte[] Data { get; }
    }
}
