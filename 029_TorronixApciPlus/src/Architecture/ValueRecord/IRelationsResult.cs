/*
 * Holds the requested parameter codes, the related parameter codes and the relations that were
 * found.
 */
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IRelationsResult
    {
        IList<string> RequestedParameterCodes { get; }
        IList<string> RelatedParameterCodes { get; }
        IList<Relation> Relations { get; }
    }
}
