namespace ElvaRo.Core.Domain;

/// <summary>
/// How a parameter is reached on a node: by memory address or by data identifier.
/// </summary>
public enum ParameterAccessType
{
    NoAccess = 0,
    AddressParameter = 1,
    DidParameter = 2
}
