/*
 * Read-only parameter definition: policy and presentation flag sets, controllability, access mode,
 * value record layout, parameter code, texts and an optional language.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Text;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IParameterDefinition : IEquatable<IParameterDefinition>
{
  /// <summary>
  /// Both flag properties are [Flags] enums, so several bits can be set at once.
  /// </summary>
  PolicyFlags ParameterPolicyFlags { get; }

  PresentationFlags ParameterPresentationFlags { get; }

  bool IsControllable { get; }

  AccessModeType AccessMode { get; }

  DataDefinitionType ValueRecord { get; }

  string ParameterCode { get; }

  IReadOnlyList<ITextPropertyValue> Texts { get; }

  string? Language { get; }
}
