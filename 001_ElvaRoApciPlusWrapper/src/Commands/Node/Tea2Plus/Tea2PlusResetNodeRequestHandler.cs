/*
 * Maps the public Tea2PlusResetNodeRequest onto the internal Tea2PlusApciResetNodeRequest. It runs
 * that request's token-based ExecuteAsync through the one-type-argument FromApciPlusAsync, which
 * yields AsyncCompletedEventArgs, and returns an observable of reset responses.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using System.ComponentModel;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    internal class Tea2PlusResetNodeRequestHandler : RequestHandlerBase<Tea2PlusResetNodeRequest, ITea2PlusResetNodeResponse>
    {
        public Tea2PlusResetNodeRequestHandler(IMapperService mapperService)
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2PlusResetNodeResponse>> Handle(Tea2PlusResetNodeRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));
            ArgumentNullException.ThrowIfNull(cancellationToken, nameof(cancellationToken));

            var apciRequest = MapperService.Map<Tea2PlusApciResetNodeRequest>(request);
            // Only the token overload is used, so the mapped request's ProgressChanged and
            // AsyncOperationCompleted events are never raised on this path.
            return await Task.FromResult(
                FromApciPlusAsync<AsyncCompletedEventArgs>(cancellationToken => apciRequest.ExecuteAsync(cancellationToken),
                    cancellationToken));
        }
    }
}
