using ElvaRo.ApciPlusWrapper.Commands;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElvaRo.ApciPlusWrapper.Interfaces
{
    /// <summary>
    /// Allows for more granular exception handling of handler execution.
    /// </summary>
    /// <typeparam name="TRequest">Request type</typeparam>
    /// <typeparam name="TResponse">Response type</typeparam>
    public interface IRequestHandler<in TRequest, TResponse> : MediatR.IRequestHandler<TRequest, IObservable<TResponse>>
        where TRequest : IRequest<TResponse>
        where TResponse : IResponse
    {
        /// <summary>
        /// Handles a request
        /// </summary>
        /// <param name="request">Request</param>
        /// <param name="cancellationToken">Optional cancellation token</param>
        /// <returns>Response from the request</returns>
        Task<IObservable<TResponse>> Handle(TRequest request, CancellationToken cancellationToken = default);
    }
}
