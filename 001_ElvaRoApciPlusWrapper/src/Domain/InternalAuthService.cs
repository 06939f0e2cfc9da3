/*
 * Every request throws NotSupportedException synchronously, before any task is returned.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

internal class InternalAuthService : IInternalAuthService
{
    public Task<IAuthServiceResponse> RequestAsync(IAuthServiceRequest request)
    {
        throw new NotSupportedException();
    }
}
