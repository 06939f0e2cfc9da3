using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Flags, so the read and write access types can hold both binding kinds at once; 0 means no
    /// access.
    /// </summary>
    [Flags]
    public enum ParameterAccessType
    {
        /// <summary>
        /// No flag set: the parameter cannot be accessed this way.
        /// </summary>
        NoAccess = 0,
        /// <summary>
        /// Memory access through readMemoryByAddress and writeMemoryByAddress.
        /// </summary>
        AddressParameter = 1,
        /// <summary>
        /// Data identifier access through readDataByIdentifier and writeDataByIdentifier.
        /// </summary>
        DIDParameter = 2
    }

    /// <summary>
    /// This interface is used by the <see cref="XmlParameterBindingSource"/> and 
    /// the <see cref="ParameterValueSource"/> to request and execute <see cref="ExtendedParameterBinding"/>
    /// objects to and from a connector. The <see cref="ParameterAccessType"/> property defines the 
    /// read and write access type for the binding.
    /// <remarks>
    /// There are two general types of parameters: non-DID and DID. DID parameters are accessed with
    /// readDataByIdentifier(0x22) and writeDataByIdentifier(0x2E). Non-DID parameters are routine parameters 
    /// accessed with readMemoryByAddress(0x23) and writeMemoryByAddress(0x3D).
    /// </remarks>
    /// </summary>
    public interface IParameterBinding
        : IEquatable<IParameterBinding>, ICloneable
    {
        /// <summary>
        /// The single access type chosen for reading, out of those set in ReadAccessTypes.
        /// </summary>
        ParameterAccessType CurrentReadAccessType { get; }
        /// <summary>
        /// All access types through which the parameter can be read.
        /// </summary>
        ParameterAccessType ReadAccessTypes { get; }
        /// <summary>
        /// All access types through which the parameter can be written.
        /// </summary>
        ParameterAccessType WriteAccessTypes { get; }

        /// <summary>
        /// The parameter code.
        /// <example>ESP_BOX_TEMP</example>
        /// </summary>
        string ParameterCode { get; }

        /// <summary>
        /// The mode signal word.
        /// </summary>
        string Msw { get; }
        /// <summary>
        /// Condition text that decides whether the parameter is shown; settable after the binding
        /// is created.
        /// </summary>
        string DisplayCondition { get; set; }

        /// <summary>
        /// Returns the <see cref="IAddressParameterBinding"/>.
        /// </summary>
        IAddressParameterBinding GetAddressBinding();

        /// <summary>
        /// Returns the <see cref="IDIDParameterBinding"/>.
        /// </summary>
        IDIDParameterBinding GetDIDBinding();
    }
}
