/*
 * Carries the raw byte payload of an auth service response, nothing more.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class AuthServiceResponse : IAuthServiceResponse
    {
        public byte[] Data { get; set; }
    }
}
