/*
 * Describes a request to load concepts for a user language and schema version, with a settable
 * concept version and total concept count.
 */
using JetBrains.Annotations;
using System;

namespace ProdComOnline.Types.Features.Concepts
{
    public interface ILoadConceptsRequest : IRequest, IEquatable<ILoadConceptsRequest>
    {
        string UserLanguage { [UsedImplicitly] get; }
        string SchemaVersion { [UsedImplicitly] get; }
        string ConceptVersion { get; set; }
        int TotalConceptsCount { get; set; }
    }
}
