using System.ComponentModel;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;

internal class Tea2PlusExtendedSessionRequestHandler : RequestHandlerBase<Tea2PlusExtendedSessionRequest, ITea2PlusExtendedSessionResponse>
{
    public Tea2PlusExtendedSessionRequestHandler(IMapperService mapperService)
        : base(mapperService)
    {
    }

    /// <summary>
    /// Wraps the mapped request so its completion is surfaced as an observable of responses.
    /// </summary>
    public override async Task<IObservable<ITea2PlusExtendedSessionResponse>> Handle(Tea2PlusExtendedSessionRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var apciRequest = MapperService.Map<Tea2PlusApciExtendedSessionRequest>(request);
        // ExecuteAsync is passed as a method group, so nothing runs here; Task.FromResult only
        // wraps the observable.
        return await Task.FromResult(
            FromApciPlusAsync<AsyncCompletedEventArgs>(apciRequest.ExecuteAsync, cancellationToken));
    }
}
