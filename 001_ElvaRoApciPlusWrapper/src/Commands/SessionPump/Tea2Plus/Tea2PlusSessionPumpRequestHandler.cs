using System.ComponentModel;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;

internal class Tea2PlusSessionPumpRequestHandler : RequestHandlerBase<Tea2PlusSessionPumpRequest, ITea2PlusSessionPumpResponse>
{
    public Tea2PlusSessionPumpRequestHandler(IMapperService mapperService)
        : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusSessionPumpResponse>> Handle(Tea2PlusSessionPumpRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Maps onto the wrapper's APCI pump request, whose ExecuteAsync takes a progress callback.
        var apciRequest = MapperService.Map<Tea2PlusApciSessionPumpRequest>(request);
        // Unlike the extended session, the pump reports ProgressChangedEventArgs before completing
        // with AsyncCompletedEventArgs.
        return await Task.FromResult(
            FromApciPlusAsync<ProgressChangedEventArgs, AsyncCompletedEventArgs>(apciRequest.ExecuteAsync, cancellationToken));
    }
}
