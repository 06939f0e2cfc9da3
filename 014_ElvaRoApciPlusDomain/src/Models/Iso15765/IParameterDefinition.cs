/*
 * Describes a parameter's definition: its code, access mode, policy and presentation flags,
 * whether it is controllable, and its data definition.
 */
using ElvaRo.ApciPlus.Domain.DataDefinitions;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IParameterDefinition
{
    string ParameterCode { get; }

    AccessModeType AccessMode { get; }

    PolicyFlags ParameterPolicyFlags { get; }

    PresentationFlags ParameterPresentationFlags { get; }

    bool IsControllable { get; }

    DataDefinitionType DataDefinition { get; }
}
