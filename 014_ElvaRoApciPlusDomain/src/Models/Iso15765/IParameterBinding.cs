/*
 * Describes a cloneable binding of a parameter code to an MSW. It gives the parameter's current,
 * readable and writable access kinds as ParameterAccessType flags, its address and DID bindings, a
 * display condition, and the node names it applies to.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IParameterBinding : ICloneable<IParameterBinding>
{
    string Msw { get; }

    string ParameterCode { get; }

    ParameterAccessType CurrentReadAccessType { get; }

    ParameterAccessType ReadAccessTypes { get; }

    ParameterAccessType WriteAccessTypes { get; }

    IAddressParameterBinding AddressParameterBinding { get; }

    IDidParameterBinding DidParameterBinding { get; }

    string DisplayCondition { get; }

    IReadOnlyList<INodeName> NodeNames { get; }
}
