/*
 * Pairs a parameter code with its definition and the diagnostic object groups attached to it.
 */
namespace ProdComOnline.Types.Domain.Parameter;

public interface IParameterMetadata : IEquatable<IParameterMetadata>
{
  string ParameterCode { get; }

  IParameterDefinition Definition { get; }

  IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; }
}
