namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// Builds an array record; one of the SetElementType methods chooses the element type and returns a
/// builder for it.
/// </summary>
internal interface IArrayRecordBuilder : IValueRecordBuilder
{
    /// <summary>
    /// Gets or sets the length of the array
    /// </summary>
    /// <remarks>
    /// Only valid length is 4 (four) for an AxisRecordBuilder
    /// </remarks>
    int Length { get; set; }

    /// <summary>
    /// Parameter code of the X axis for this array.
    /// </summary>
    string AxisParameterCode { get; set; }

    /// <summary>
    /// Each SetElementType call returns a builder for the element type just chosen.
    /// </summary>
    IScalarRecordBuilder SetElementTypeToScalar();

    IEnumRecordBuilder SetElementTypeToEnum();

    IStringRecordBuilder SetElementTypeToString();

    IBitFieldRecordBuilder SetElementTypeToBitField();

    IStructRecordBuilder SetElementTypeToStruct();

    /// <summary>
    /// Arrays of arrays can be built by nesting.
    /// </summary>
    IArrayRecordBuilder SetElementTypeToArray();

    IBlobRecordBuilder SetElementTypeToBlob();

    IBoolRecordBuilder SetElementTypeToBoolean();
}
