using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Describes the binding of a parameter to a data identifier (DID).
    /// </summary>
    public interface IDIDParameterBinding
        : ICloneable
    {
        /// <summary>
        /// Byte order used when packing this parameter into the DID payload.
        /// </summary>
        bool IsBigEndian { get; }

        /// <summary>
        /// The 16-bit data identifier used with readDataByIdentifier and writeDataByIdentifier.
        /// </summary>
        ushort DataIdentifier { get; }

        /// <summary>
        /// Specifies the access level from which this parameter can be read.
        /// From Admin to Guest (0x01 to 0xFF).
        /// </summary>
        byte ReadAccessLevel { get; }

        /// <summary>
        /// Specifies the access level, readWriteAccessLevel, at which this parameter 
        /// can be written.
        /// From Admin to Guest (0x01 to 0xFF).
        /// </summary>
        byte ReadWriteAccessLevel { get; }


        /// <summary>
        /// The DID data size in bits
        /// </summary>
        uint DidDataSize { get; }
    }
}
