/*
 * Gathers what binds a parameter to ISO 14229 access: its code, its main software, the current and
 * permitted read and write access types, a display condition, address and data-identifier
 * bindings, and node names. Several members are interface-typed, so each carries a Json.NET
 * converter that supplies the concrete object when reading.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;
  using ProdComOnline.Types.Domain.Node;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class Iso14229ParameterBinding : ValueObjectBase<Iso14229ParameterBinding, IIso14229ParameterBinding>, IIso14229ParameterBinding, IEquatable<IIso14229ParameterBinding>
  {
    public string ParameterCode
    {
      get;
      set;
    }

    public string MainSoftware
    {
      get;
      set;
    }

    /// <summary>
    /// All three access-type properties share ParameterAccessTypeConverter, so changing how one is
    /// written to JSON changes all three.
    /// </summary>
    [JsonConverter(typeof(ParameterAccessTypeConverter))]
    public ParameterAccessType CurrentReadAccessType
    {
      get;
      set;
    }

    [JsonConverter(typeof(ParameterAccessTypeConverter))]
    public ParameterAccessType ReadAccessTypes
    {
      get;
      set;
    }

    [JsonConverter(typeof(ParameterAccessTypeConverter))]
    public ParameterAccessType WriteAccessTypes
    {
      get;
      set;
    }

    public string DisplayCondition
    {
      get;
      set;
    }

    [JsonConverter(typeof(AddressParameterBindingConverter))]
    public IAddressParameterBinding AddressBinding
    {
      get;
      set;
    }

    [JsonConverter(typeof(DidParameterBindingConverter))]
    public IDidParameterBinding DidBinding
    {
      get;
      set;
    }

    /// <summary>
    /// ItemConverterType applies NodeNameConverter to each list element rather than to the list
    /// itself.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(NodeNameConverter))]
    public IReadOnlyList<INodeName> NodeNames
    {
      get;
      set;
    }
  }
}
