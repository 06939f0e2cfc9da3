using System;

namespace Dordera.ProdCom.Types.Model.Fault;

/// <summary>
///     An interface describing the extended data of a fault.
/// </summary>
public interface IFaultExtendedData : IEquatable<IFaultExtendedData>
{
    /// <summary>
    ///     Gets the date and time of the first occurrence.
    /// </summary>
    DateTime? FirstOccurrence { get; }

    /// <summary>
    ///     Gets the date and time of the last occurrence.
    /// </summary>
    DateTime? LastOccurrence { get; }

    /// <summary>
    ///     Gets the engine hours when the fault first occurred.
    /// </summary>
    double? EngineHoursFirstOccurrence { get; }

    /// <summary>
    ///     Gets the engine hours when the fault last occurred.
    /// </summary>
    double? EngineHoursLastOccurrence { get; }

    /// <summary>
    ///     Gets the number of occurrences recorded.
    /// </summary>
    int? OccurrenceCount { get; }
}
