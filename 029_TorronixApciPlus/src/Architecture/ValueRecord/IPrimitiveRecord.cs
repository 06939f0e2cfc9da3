/*
 * Value record that holds one primitive value, together with its data type and its primitive
 * record kind, and can check candidate values against itself.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a primitive value record.
    /// </summary>
    public interface IPrimitiveRecord
        : IValueRecord
    {
        PrimitiveDataType PrimitiveDataType { get; }
        PrimitiveRecordType PrimitiveRecordType { get; }

        /// <summary>
        /// Boolean shortcuts for the primitive record kinds.
        /// </summary>
        bool IsEnum { get; }
        bool IsScalar { get; }
        bool IsString { get; }
        bool IsBool { get; }
        bool IsDateTime { get; }

        /// <summary>
        /// Returns whether the value is valid, and gives the reason through the out parameter.
        /// </summary>
        bool IsValid(PrimitiveValue value, out ValidationResult validationResult);
        /// <summary>
        /// Same check as the overload above, but it also takes a parameter context.
        /// </summary>
        bool IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult);


        /// <summary>
        /// Gets and Sets the primitive value.
        /// </summary>
        PrimitiveValue Value { get; set; }
    }
}
