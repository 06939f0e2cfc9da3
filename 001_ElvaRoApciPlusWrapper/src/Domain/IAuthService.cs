/*
 * Sends an authentication request and returns its response as an asynchronous task.
 */
using System.Threading.Tasks;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAuthService
    {
        Task<IAuthServiceResponse> RequestAsync(IAuthServiceRequest request);
    }
}
