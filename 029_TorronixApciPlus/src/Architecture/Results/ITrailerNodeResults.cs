/*
 * Enumerable trailer nodes indexable by position; not IResults, so no Count or Fill.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

public interface ITrailerNodeResults : IEnumerable<ITrailerNode>, IEnumerable
{
    ITrailerNode this[int index] { get; }
}
