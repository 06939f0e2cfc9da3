/*
 * Immutable records for the outcome of a vehicle parameter write broadcast, which sorts
 * per-parameter results into a succeeded list and a failed list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Sovd.Types;

public record WriteVehicleParameterResultItem
{
    public string Id { get; init; } = default!;

    public int Status_code { get; init; } = default!;

    public string Message { get; init; } = default!;
}

public record WriteVehicleParametersBroadcastResponse
{
    public WriteVehicleParametersParametersResult Parameters { get; init; } = default!;
}

public record WriteVehicleParametersParametersResult
{
    /// <summary>
    /// Both lists start empty rather than null, so they can be iterated even when the JSON omits
    /// them.
    /// </summary>
    public IReadOnlyList<WriteVehicleParameterResultItem> Ok { get; init; } = [];
    public IReadOnlyList<WriteVehicleParameterResultItem> Not_ok { get; init; } = [];
}
