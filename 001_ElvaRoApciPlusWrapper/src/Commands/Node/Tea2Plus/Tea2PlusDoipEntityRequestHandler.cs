/*
 * Maps a Tea2PlusDoipEntityRequest, holding an adapter and properties, onto the library's DoIP
 * entity command. It runs that command through FromApciPlusAsync with DoipEntityRequestProgress
 * and IDoipEntityResults, and returns an observable of DoIP entity responses.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    internal class Tea2PlusDoipEntityRequestHandler : RequestHandlerBase<Tea2PlusDoipEntityRequest, ITea2PlusDoipEntityResponse>
    {
        public Tea2PlusDoipEntityRequestHandler(IMapperService mapperService) 
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2PlusDoipEntityResponse>> Handle(Tea2PlusDoipEntityRequest request, CancellationToken cancellationToken)
        {
            var doipEntityRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusDoipEntityRequest>(request);
            // ExecuteAsync is called only when FromApciPlusAsync invokes the lambda, which passes
            // in both the progress reporter and the token.
            return await Task.FromResult(FromApciPlusAsync<DoipEntityRequestProgress, IDoipEntityResults>(
                (progress, cancellationToken) => doipEntityRequest.ExecuteAsync(progress, cancellationToken), 
                cancellationToken));
        }
    }
}
