/*
 * Test definitions from an on-vehicle test request are filled from a node, then looked up by
 * position or test id, with Contains checking a test id first.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of an onvehicle RequestTest request
/// </summary>
public interface IOnVehicleTestRequestResults : IResults, IEnumerable, IEnumerable<IOnVehicleTestDefinition>
{
    void Fill(INode node);

    IOnVehicleTestDefinition this[int index] { get; }

    IOnVehicleTestDefinition this[IOnVehicleTestId testId] { get; }

    bool Contains(IOnVehicleTestId testId);
}
