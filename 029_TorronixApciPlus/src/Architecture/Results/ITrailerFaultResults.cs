/*
 * Trailer faults, counted and indexable by position, with fault errors; unlike IFaultResults there
 * is no Fill, doid or node lookup.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Results;

public interface ITrailerFaultResults : IResults, IEnumerable, ICanHaveErrors, IEnumerable<IFault>
{
    IFault this[int index] { get; }
    ReadOnlyCollection<FaultException> Errors { get; }
}
