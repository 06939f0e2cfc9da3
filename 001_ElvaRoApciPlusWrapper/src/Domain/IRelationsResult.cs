/*
 * Result pairing requested parameter codes with related codes and the relations among them.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IRelationsResult
{
    IReadOnlyList<string> RequestedParameterCodes { get; }

    IReadOnlyList<string> RelatedParameterCodes { get; }

    IReadOnlyList<IRelation> Relations { get; }
}
