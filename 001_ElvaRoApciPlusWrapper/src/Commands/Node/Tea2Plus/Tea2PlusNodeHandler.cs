/*
 * Maps a Tea2PlusNodeRequest, with its connection, data source, filter and properties, onto the
 * library's Tea2Plus node command. It returns the observable that FromApciPlusAsync builds from
 * NodeRequestProgress and INodeResults.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    internal class Tea2PlusNodeHandler : RequestHandlerBase<Tea2PlusNodeRequest, ITea2PlusNodeResponse>
    {
        public Tea2PlusNodeHandler(IMapperService mapperService)
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2PlusNodeResponse>> Handle(Tea2PlusNodeRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var nodeRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusNodeRequest>(request);
            // The mapped command is captured by the lambda and executed with the progress reporter
            // and token that FromApciPlusAsync supplies.
            return await Task.FromResult(FromApciPlusAsync<NodeRequestProgress, INodeResults>(
                (progress, cancellationToken) => nodeRequest.ExecuteAsync(progress, cancellationToken),
                cancellationToken));
        }
    }
}
