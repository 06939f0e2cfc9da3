/*
 * Declares the ISO 15765 lookup tables. Hardware, primary bootloaders, assemblies and main
 * softwares are keyed by uint, and parameter, routine, formula, unit, physical dimension and enum
 * metadata are keyed by string. Each property names a Newtonsoft.Json item converter, so every
 * dictionary value is read and written through that converter. This lets interface-typed values be
 * built from JSON. Merge folds another container into this one, and overrideCurrentData defaults
 * to true.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.Containers;

public interface IIso15765Container
{
    [JsonProperty(ItemConverterType = typeof(HardwareConverter))]
    IReadOnlyDictionary<uint, IHardware> Hardwares { get; }

    /// <summary>
    /// Uses the same converter as Hardwares, because both hold IHardware values.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(HardwareConverter))]
    IReadOnlyDictionary<uint, IHardware> PrimaryBootloaders { get; }

    [JsonProperty(ItemConverterType = typeof(AssemblyConverter))]
    IReadOnlyDictionary<uint, IAssembly> Assemblies { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765MainSoftwareConverter))]
    IReadOnlyDictionary<uint, IMainSoftware> MainSoftwares { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765ParameterMetadataConverter))]
    IReadOnlyDictionary<string, IParameterMetadata> Parameters { get; }

    [JsonProperty(ItemConverterType = typeof(RoutineMetadataConverter))]
    IReadOnlyDictionary<string, IRoutineMetadata> Routines { get; }

    [JsonProperty(ItemConverterType = typeof(FormulaConverter))]
    IReadOnlyDictionary<string, IFormula> Formulas { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765UnitConverter))]
    IReadOnlyDictionary<string, IUnit> Units { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765PhysicalDimensionConverter))]
    IReadOnlyDictionary<string, IPhysicalDimension> PhysicalDimensions { get; }

    [JsonProperty(ItemConverterType = typeof(Iso15765EnumConverter))]
    IReadOnlyDictionary<string, IEnum> Enums { get; }

    void Merge(IIso15765Container container, bool overrideCurrentData = true);
}
