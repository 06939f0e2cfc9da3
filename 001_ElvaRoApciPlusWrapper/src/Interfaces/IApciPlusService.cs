using ElvaRo.ApciPlusWrapper.Commands;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElvaRo.ApciPlusWrapper.Interfaces
{
    /// <summary>
    /// Allows consumers to perform request and response (and single response publish) operations through the mediator.
    /// </summary>
    public interface IApciPlusService
    {
        /// <summary>
        /// Asynchronously send a request to a single handler
        /// </summary>
        /// <typeparam name="TResponse">Response type</typeparam>
        /// <param name="request">Request object</param>
        /// <param name="cancellationToken">Optional cancellation token</param>
        /// <returns>A task that represents the send operation. The task result contains the handler response</returns>
        Task<IObservable<TResponse>> HandleAsync<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default(CancellationToken))
            where TResponse : IResponse;
    }
}
