using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Base for all result sets; Fill transfers the contents into a vehicle.
/// </summary>
public interface IResults : IEnumerable
{
    /// <summary>
    /// Gets the number of results
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Fills a vehicle with results
    /// </summary>
    /// <param name="vehicle">The vehicle to fill</param>
    void Fill(IVehicle vehicle);
}
