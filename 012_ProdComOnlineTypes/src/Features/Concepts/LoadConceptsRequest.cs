/*
 * Asks for concepts in a user language, schema version and concept version. TotalConceptsCount is
 * a plain int, so it defaults to 0 when unset.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Features.Concepts;

public class LoadConceptsRequest :
	ValueObjectBase<LoadConceptsRequest, ILoadConceptsRequest, IRequest>, ILoadConceptsRequest
{
	public string UserLanguage { get; set; }

	public string SchemaVersion { get; set; }

	public string ConceptVersion { get; set; }

	public int TotalConceptsCount { get; set; }

	public RequestType Type => RequestType.LoadConcepts;
}
