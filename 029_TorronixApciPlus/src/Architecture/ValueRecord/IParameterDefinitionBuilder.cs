/*
 * Hands out one builder for each record kind: scalar, enum, string, bit field, struct, array, blob
 * and bool.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IParameterDefinitionBuilder
    {
        IScalarRecordBuilder BuildScalarDefinition();
        IEnumRecordBuilder BuildEnumDefinition();
        IStringRecordBuilder BuildStringDefinition();
        IBitFieldRecordBuilder BuildBitFieldDefinition();
        IStructRecordBuilder BuildStructDefinition();
        IArrayRecordBuilder BuildArrayDefinition();
        IBlobRecordBuilder BuildBlobDefinition();
        IBoolRecordBuilder BuildBoolDefinition();
        /// <summary>
        /// Produces the value record for the parameter definition.
        /// </summary>
        IValueRecord ConstructParameterDefinition();
    }
}
