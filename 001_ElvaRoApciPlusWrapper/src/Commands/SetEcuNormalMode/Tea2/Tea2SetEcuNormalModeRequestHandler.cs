using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;

internal class Tea2SetEcuNormalModeRequestHandler : RequestHandlerBase<Tea2SetEcuNormalModeRequest, ITea2SetEcuNormalModeResponse>
{
    public Tea2SetEcuNormalModeRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2SetEcuNormalModeResponse>> Handle(Tea2SetEcuNormalModeRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Qualified with its namespace because Torronix.ApciPlus.Tea2 is not imported here.
        var setEcuNormalMode = MapperService.Map<Torronix.ApciPlus.Tea2.SetEcuNormalMode>(request);

        // The command runs only when the lambda is invoked, reporting SetEcuNormalModeProgress and
        // then ISetEcuNormalModeResults.
        return await Task.FromResult(FromApciPlusAsync<SetEcuNormalModeProgress, ISetEcuNormalModeResults>(
            (progress, ct) => setEcuNormalMode.ExecuteAsync(progress, ct), cancellationToken));
    }
}
