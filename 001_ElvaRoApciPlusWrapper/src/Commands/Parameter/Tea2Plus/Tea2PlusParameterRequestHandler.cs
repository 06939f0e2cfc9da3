/*
 * Handles a Tea2Plus parameter-read request. The wrapper request is mapped onto the library's
 * Tea2PlusParameterRequest, and that request's ExecuteAsync is passed to the base helper, which
 * delivers the progress reports and the final IParameterResults as an observable of responses.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;
using ElvaRo.ApciPlusWrapper.Interfaces;

using ApciPlusTea2PlusParameterRequest = Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterRequest;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;

internal class Tea2PlusParameterRequestHandler : RequestHandlerBase<Tea2PlusParameterRequest,
                                                                    ITea2PlusParameterResponse>
{
    public Tea2PlusParameterRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusParameterResponse>> Handle(Tea2PlusParameterRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // The mapper alone builds the library request, so no parameters are added to it here,
        // unlike in the update handlers.
        var internalRequest = MapperService.Map<ApciPlusTea2PlusParameterRequest>(request);

        // ExecuteAsync is wrapped in a lambda so that the helper supplies the progress sink and
        // the cancellation token it is called with.
        return FromApciPlusAsync<ParameterRequestProgress, IParameterResults>((progress,
                                                                               ct) => internalRequest.ExecuteAsync(progress, ct),
                                                                              cancellationToken);
    }
}
