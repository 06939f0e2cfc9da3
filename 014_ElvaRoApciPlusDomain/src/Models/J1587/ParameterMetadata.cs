/*
 * Holds the metadata of one J1587 parameter as plain settable properties with no logic of its own.
 * Values come from whoever fills the object; for JSON, Json.NET needs FilterConverter to build the
 * interface-typed Filters items, because it cannot create an interface directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents J1587 metadata for a J1587 parameter <see cref="ParameterData"/>
    /// </summary>
    [SuppressMessage("Design", "S2376:Write-only properties should not be used", Justification = "Originally copied from the VCADS solution")]
#pragma warning disable S2437
    public class ParameterMetadata : IParameterMetadata
#pragma warning restore S2437
    {
        /// <summary>
        /// Starts as null; the null! initializer only satisfies the non-nullable declaration until
        /// a value is assigned.
        /// </summary>
        public string ParameterCode { get; set; } = null!;
        public byte Level { get; set; }
        public int Mask { get; set; }
        public byte NumberOfDecimals { get; set; }
        public byte Invert { get; set; }
        public int EnumCode { get; set; }
        public byte QuantityCode { get; set; }
        public byte UnitCode { get; set; }
        public float PreOffset { get; set; }
        public float Resolution { get; set; }
        public float Offset { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string? MinParameterCode { get; set; }
        public string? MaxParameterCode { get; set; }
        public FormatType Format { get; set; }
        public byte DataSize { get; set; }
        public EditLevelType  EditLevel { get; set; }
        public byte Signed { get; set; }
        public string? XAxisParameterCode { get; set; }
        public string? YAxisParameterCode { get; set; }
        public short XAxisNumberOfData { get; set; }
        public short YAxisNumberOfData { get; set; }
        public int Checksum { get; set; }
        /// <summary>
        /// Nullable and has no converter, so it deserializes as a plain list of unsigned numbers or
        /// stays null.
        /// </summary>
        public IReadOnlyList<uint>? Groups { get; set; }
        /// <summary>
        /// FilterConverter reads and writes each element. The list itself has no default, so it
        /// stays null unless deserialization or a caller sets it.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(FilterConverter))]
        public IReadOnlyList<IFilter> Filters { get; set; } = null!;
    }
}
