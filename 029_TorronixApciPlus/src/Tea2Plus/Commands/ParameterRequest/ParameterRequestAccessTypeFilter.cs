using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using ParameterAccessType = Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType;

namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

/// <summary>
/// For selection of parameters and special parameters
/// </summary>
public class ParameterRequestAccessTypeFilter : ITea2PlusParameterFilter
{
	/// <summary>
	/// Create a parameter filter or special parameter filter
	/// </summary>
	/// <param name="accessType">available value: AddressParameter and DIDParameter</param>
	/// <exception cref="ArgumentOutOfRangeException"></exception>
    public ParameterRequestAccessTypeFilter(ParameterAccessType accessType)
    {
        // Only the two kinds this filter can select are accepted; any other access type throws
        // before the property is set.
        if (accessType != ParameterAccessType.AddressParameter && accessType != ParameterAccessType.DIDParameter)
        {
            throw new ArgumentOutOfRangeException($"Value of {nameof(accessType)} can only be {nameof(ParameterAccessType.AddressParameter)} or {nameof(ParameterAccessType.DIDParameter)}");
        }
        AccessType = accessType;
    }
	/// <summary>
	/// If normal ECU parameter (AddressParameter) or TEA2+ parameters (DIDParameter)
	/// </summary>
    public ParameterAccessType AccessType { get; }

    object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copy the filter.
    /// </summary>
    /// <returns> Clone of filter. </returns>
    public ParameterRequestAccessTypeFilter Clone()
    {
        // Goes through the constructor again, which is safe because AccessType already passed the
        // range check.
        return new ParameterRequestAccessTypeFilter(AccessType);
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Example: a DIDParameter filter prints "ParameterRequestAccessTypeFilter(DIDParameter)".
        return $"{GetType().Name}({AccessType})";
    }
}
