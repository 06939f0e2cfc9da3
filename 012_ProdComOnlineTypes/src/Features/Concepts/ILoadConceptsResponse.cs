/*
 * Carries the loaded concepts back as one JSON string, together with a hash and the concept
 * version they belong to.
 */
using JetBrains.Annotations;
using System;

namespace ProdComOnline.Types.Features.Concepts
{
    public interface ILoadConceptsResponse : IResponse, IEquatable<ILoadConceptsResponse>
    {
        [UsedImplicitly] string ConceptsJson { get; }
        [UsedImplicitly] string Hash { get; }
        string ConceptVersion { get; }
    }
}
