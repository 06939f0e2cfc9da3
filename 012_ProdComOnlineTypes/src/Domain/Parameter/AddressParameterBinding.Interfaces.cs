/*
 * Two read-only, equatable binding contracts: one places a parameter in memory with byte order,
 * alignments and an access level, the other ties a parameter code to address and DID bindings,
 * access types and node names.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Module;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IAddressParameterBinding : IEquatable<IAddressParameterBinding>
{
  IMemoryRange MemoryRange { get; }

  bool IsBigEndian { get; }

  int Alignment2 { get; }

  int Alignment4 { get; }

  int Alignment8 { get; }

  int StructAlignment { get; }

  byte AccessLevel { get; }
}

public interface IIso14229ParameterBinding : IEquatable<IIso14229ParameterBinding>
{
  string ParameterCode { get; }

  string? MainSoftware { get; }

  /// <summary>
  /// ParameterAccessType is a flags enum, so any of these three values can hold both kinds at once,
  /// for example 1 | 2 = 3.
  /// </summary>
  ParameterAccessType CurrentReadAccessType { get; }

  ParameterAccessType ReadAccessTypes { get; }

  ParameterAccessType WriteAccessTypes { get; }

  string? DisplayCondition { get; }

  IAddressParameterBinding AddressBinding { get; }

  IDidParameterBinding DidBinding { get; }

  /// <summary>
  /// Lists the Iso14229 node names this binding applies to.
  /// </summary>
  IReadOnlyList<INodeName> NodeNames { get; }
}
