/*
 * Carries the raw byte payload of an auth service request, nothing more.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class AuthServiceRequest : IAuthServiceRequest
    {
        public byte[] Data { get; set; }
    }
}
