/*
 * Run results of on-vehicle tests are filled from a node, then found by position or test id, with
 * Contains checking a test id first.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of an onvehicle test run request
/// </summary>
public interface IOnVehicleTestRunResults : IResults, IEnumerable, IEnumerable<IOnVehicleTestRunResult>
{
    void Fill(INode node);

    IOnVehicleTestRunResult this[int index] { get; }

    IOnVehicleTestRunResult this[IOnVehicleTestId testId] { get; }

    bool Contains(IOnVehicleTestId testId);
}
