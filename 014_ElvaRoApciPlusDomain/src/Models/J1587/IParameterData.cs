/*
 * Pairs a parameter binding with its caption, description and parameter type.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IParameterData
{
    IParameterBinding ParameterBinding { get; }

    string Caption { get; }

    string Description { get; }

    ParameterType ParameterType { get; }
}
