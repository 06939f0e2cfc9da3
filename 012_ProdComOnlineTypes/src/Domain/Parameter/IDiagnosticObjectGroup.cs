/*
 * Read-only diagnostic object group: string Id, Type and Caption, plus a flag saying whether its
 * texts are translated.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IDiagnosticObjectGroup : IEquatable<IDiagnosticObjectGroup>
{
  string Id { get; }

  string Type { get; }

  string Caption { get; }

  bool AreTextsTranslated { get; }
}
