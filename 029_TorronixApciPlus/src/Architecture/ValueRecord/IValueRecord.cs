/*
 * Base contract for all value records: a record kind, flags for each type, a change flag, a data
 * size, and equality either on value or on definition.
 */
using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Kind of value record. MatrixDimension marks inner matrix levels, and MatrixDimensionLeaf
    /// marks the level that holds the scalar values.
    /// </summary>
    public enum RecordType
    {
        Primitive,
        Struct,
        Array,
        BitField,
        Blob,
        MatrixDimension,
        MatrixDimensionLeaf,
        Axis
    }

    /// <summary>
    /// Represents a value record.
    /// </summary>
    public interface IValueRecord
        : IEquatable<IValueRecord>, ICloneable
    {
        RecordType RecordType { get; }

        bool IsPrimitive { get; }
        bool IsStruct { get; }
        bool IsArray { get; }
        bool IsMatrix { get; }
        bool IsAxis { get; }
        bool IsBitField { get; }
        bool IsBlob { get; }
        bool HasValue { get; }
        bool IsValueChanged { get; }

        /// <summary>
        /// ResetValueChanged and SetValueChanged control the state that IsValueChanged reports.
        /// </summary>
        void ResetValueChanged();

        void SetValueChanged();

        int DataSize { get; }

        /// <summary>
        /// Compares definitions, separately from the equality given by IEquatable.
        /// </summary>
        bool DefinitionEquals(IValueRecord other);
    }
}
