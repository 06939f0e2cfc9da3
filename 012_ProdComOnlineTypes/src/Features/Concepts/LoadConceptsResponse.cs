/*
 * Returns concepts as one JSON string together with a hash and the concept version. Equality
 * compares all three as strings.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Features.Concepts;

public class LoadConceptsResponse :
	ValueObjectBase<LoadConceptsResponse, ILoadConceptsResponse, IResponse>, ILoadConceptsResponse
{
	public string ConceptsJson { get; set; }

	public string Hash { get; set; }

	public string ConceptVersion { get; set; }

	public RequestType Type => RequestType.LoadConcepts;
}
