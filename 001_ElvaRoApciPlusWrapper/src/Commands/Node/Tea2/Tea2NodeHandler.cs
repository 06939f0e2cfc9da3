/*
 * Maps a Tea2NodeRequest, with its MID filter and timing settings, onto the library's Tea2 node
 * request. It then lets FromApciPlusAsync run it with NodeRequestProgress and INodeResults,
 * returning an observable of Tea2 node responses.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2
{
    internal class Tea2NodeHandler : RequestHandlerBase<Tea2NodeRequest, ITea2NodeResponse>
    {
        public Tea2NodeHandler(IMapperService mapperService)
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2NodeResponse>> Handle(Tea2NodeRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var nodeRequest = MapperService.Map<Torronix.ApciPlus.Tea2.Tea2NodeRequest>(request);
            // The lambda's token parameter is the one FromApciPlusAsync supplies, and that is what
            // reaches ExecuteAsync.
            return await Task.FromResult(FromApciPlusAsync<NodeRequestProgress, INodeResults>(
                (progress, cancellationToken) => nodeRequest.ExecuteAsync(progress, cancellationToken),
                cancellationToken));
        }
    }
}
