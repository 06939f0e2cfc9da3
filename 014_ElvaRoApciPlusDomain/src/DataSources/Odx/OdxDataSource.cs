/*
 * Serves parameter metadata, bindings, codes, unit and formula details, and security data from one
 * container that is loaded from a JSON resource when the instance is built. Unit and formula
 * getters go through GetUnit and GetFormula, which scan the container's ISO 15765 maps by key
 * without regard to case. When a key is not found they return null, 0 or false rather than
 * throwing. GetSecurityData sends each main software to CreateLevelSecurityData, which pairs it
 * with every nonzero read/write access level found in the container. Caption getters never look at
 * the container.
 */
using System.Collections.ObjectModel;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using IParameterMetadata = Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata;
using IParameterBinding = Torronix.ApciPlus.Architecture.ValueRecord.IParameterBinding;
using ParameterAccessType = Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType;

namespace ElvaRo.ApciPlus.Domain.DataSources.Odx;

/// <summary>
/// Represents the data source based on the imported data from Odx file.
/// </summary>
[DataSource(2, DataSourceType.Odx)]
internal partial class OdxDataSource : FullDataSourceBase
{
    #region =============== Fields ===============

    private static readonly byte[] Key = GetKey();
    private readonly IMapperService mapperService;
    private readonly IKeyCalculator keyCalculator;
    #endregion

    #region =============== Constructors ===============

    /// <summary>
    /// Initializes a new instance of the <see cref="OdxDataSource"/> class.
    /// </summary>
    /// <param name="resourceService">The resource service.</param>
    /// <param name="mapperService">The mapper service.</param>
    /// <param name="keyCalculator">The key calculator.</param>
    public OdxDataSource(IResourceService resourceService, IMapperService mapperService, IKeyCalculator keyCalculator)
    {
        ArgumentNullException.ThrowIfNull(resourceService);
        ArgumentNullException.ThrowIfNull(mapperService);

        // The container is loaded once per instance, and State is marked WithData right after, so
        // every later lookup reads this same object; the setter is private.
        Container = resourceService.LoadResourceFromJson<DataSourceContainer>("samsung-metadata.json");
        State = DataSourceState.WithData;
        this.mapperService = mapperService;
        this.keyCalculator = keyCalculator;
    }
    #endregion

    #region =============== Properties ===============

    protected IDataSourceContainer Container { get; private set; }

    #endregion

    #region =============== IDataSource members ===============

    /// <inheritdoc/>
    public override IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, bool includeDiagnosticObjectGroups, bool includeTranslatedTexts, IVehicle vehicle)
    {
        // The two flags are not used; only the filter and the vehicle reach the two-argument
        // overload.
        return GetParameterMetadata(filter, vehicle);
    }

    /// <inheritdoc/>
    public override IList<IParameterBinding> GetParameterBindings(
        FilterExpression<IParameterFilter> filter,
        INode node,
        ParameterAccessType preferredReadAccess)
    {
        // The single node is wrapped in a new, otherwise empty vehicle so that the vehicle-based
        // overload can be reused for one node.
        var vehicle = new Vehicle();
        vehicle.Nodes.Add(node);

        return GetParameterBindings(filter, vehicle, preferredReadAccess);
    }

    /// <inheritdoc/>
    public override ReadOnlyCollection<string> GetParameterCodes(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
    {
        // Only ParameterCodeFilter entries count. Their codes are flattened in filter order, and a
        // code that appears in several filters is kept each time.
        var parameterCodeFilters = filter.GetFilters<ParameterCodeFilter>().ToList();

        if (parameterCodeFilters == null || !parameterCodeFilters.Any())
        {
            // With no code filter the result is an empty list, not every known code.
            return new ReadOnlyCollection<string>(new List<string>(0));
        }

        return new ReadOnlyCollection<string>(
            parameterCodeFilters.SelectMany(parameterCodeFilter => parameterCodeFilter.ParameterCodes).ToList());
    }

    /// <inheritdoc/>
    public override IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws)
    {
        // Each main software gets its own LevelSecurityData. ToDictionary throws if the same main
        // software appears twice or if one is null.
        return msws.ToDictionary(
            msw => msw,
            CreateLevelSecurityData);
    }

    /// <summary>
    /// Creates the security data for all used access levels of the given main software.
    /// </summary>
    /// <param name="msw">The main software.</param>
    /// <returns></returns>
    protected virtual LevelSecurityData CreateLevelSecurityData(string msw)
    {
        // Levels are gathered from the parameters of every main software in the container, not
        // only from msw. For example, levels 0, 3, 3 and 5 become [3, 5], and level 0 is dropped.
        var accessLevels = Container.Iso15765.MainSoftwares
            .SelectMany(
                ms => ms.Value.Parameters,
                (ms, p) => new { ms, p })
            .Where(b => b.p.Value.DidParameterBinding.ReadWriteAccessLevel > 0)
            .Select(b => b.p.Value.DidParameterBinding.ReadWriteAccessLevel)
            .Distinct()
            .ToList();

        var result = new LevelSecurityData();
        
        foreach (var level in accessLevels)
        {
            // One security entry per access level for the given main software; an empty level
            // list yields an empty LevelSecurityData.
            var securityData = new SamsungBatterySecurityData(keyCalculator, Name, msw, level);
            result.Add(securityData);
        }

        return result;
    }

    /// <inheritdoc/>
    public override string GetCaption(uint captionId)
    {
        // The "0" format writes the whole number with no group separators, so 42 becomes "42".
        return captionId.ToString("0");
    }

    /// <inheritdoc/>
    public override string GetFormulaCategory(string formulaGlobalId)
    {
        return GetFormula(formulaGlobalId)?.Category;
    }

    /// <inheritdoc/>
    public override string GetFormulaExpression(string formulaGlobalId)
    {
        return GetFormula(formulaGlobalId)?.Expression;
    }

    /// <inheritdoc/>
    public override string GetUnitPhysicalDimension(string unitGlobalId)
    {
        return GetUnit(unitGlobalId)?.PhysicalDimensionId;
    }

    /// <inheritdoc/>
    public override uint GetUnitCaptionId(string unitGlobalId)
    {
        // Always 0 here, whatever the unit id.
        return default;
    }

    /// <inheritdoc/>
    public override string GetUnitDefaultCaption(string unitGlobalId)
    {
        return "0";
    }

    /// <inheritdoc/>
    public override double GetUnitFactorSiToUnit(string unitGlobalId)
    {
        // A unit that is not found gives a factor of 0.
        return GetUnit(unitGlobalId)?.FactorSIToUnit ?? 0;
    }

    /// <inheritdoc/>
    public override double GetUnitOffsetSiToUnit(string unitGlobalId)
    {
        // A unit that is not found gives an offset of 0.
        return GetUnit(unitGlobalId)?.OffsetSIToUnit ?? 0;
    }

    /// <inheritdoc/>
    public override int GetUnitDeltaNumberOfDecimals(string unitGlobalId)
    {
        return GetUnit(unitGlobalId)?.DeltaNumberOfDecimals ?? 0;
    }

    /// <inheritdoc/>
    public override bool GetUnitInvertCalculationSIToUnit(string unitGlobalId)
    {
        // A unit that is not found gives false, which leaves the calculation not inverted.
        return GetUnit(unitGlobalId)?.InvertCalculationSIToUnit ?? false;
    }

    /// <inheritdoc/>
    public override uint GetPhysicalDimensionCaptionId(string pdGlobalId)
    {
        // Always 0 here, whatever the physical dimension id.
        return default;
    }

    /// <inheritdoc/>
    public override string GetPhysicalDimensionDefaultCaption(string pdGlobalId)
    {
        return "0";
    }
    #endregion

    #region =============== Method ===============

    /// <summary>
    /// Gets the unit by id.
    /// </summary>
    /// <param name="id">The unit ID.</param>
    /// <returns></returns>
    private IUnit GetUnit(string id)
    {
        // FirstOrDefault returns a default key/value pair when nothing matches, so its Value, and
        // so the result, is null. A null id matches nothing either. The scan is linear because the
        // comparison ignores case.
        return Container
            .Iso15765
            .Units.FirstOrDefault(u => u.Key.Equals(id, StringComparison.OrdinalIgnoreCase)).Value;
    }

    /// <summary>
    /// Gets the formula by id.
    /// </summary>
    /// <param name="id">The formula ID.</param>
    /// <returns></returns>
    private IFormula GetFormula(string id)
    {
        // This scan works the same way as GetUnit: it ignores case, and an id that is not found
        // gives null.
        return Container
            .Iso15765
            .Formulas.FirstOrDefault(f => f.Key.Equals(id, StringComparison.OrdinalIgnoreCase)).Value;
    }

    /// <summary>
    /// Gets the key.
    /// </summary>
    /// <returns></returns>
    private static byte[] GetKey()
    {
        // The string goes through the hex converter below, so the array has half as many bytes as
        // the string has characters.
        return ConvertHexStringToByteArray("00000000000000000000000000000000");
    }

    /// <summary>
    /// Converts the hex string to byte array.
    /// </summary>
    /// <param name="hexString">The hex string.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentException">Hex string must have an even number of characters.</exception>
    private static byte[] ConvertHexStringToByteArray(string hexString)
    {
        var length = hexString.Length;

        if (length % 2 != 0)
        {
            // An odd length would leave the last character without a partner.
            throw new ArgumentException("Hex string must have an even number of characters.");
        }

        var bytes = new byte[length / 2];

        // Each step reads two characters as one byte: "0A1F" gives 0x0A at index 0 and 0x1F at
        // index 1. A character that is not hex makes Convert.ToByte throw FormatException, and an
        // empty string gives an empty array.
        for (var i = 0; i < length; i += 2)
        {
            var hexByte = hexString.Substring(i, 2);
            bytes[i / 2] = Convert.ToByte(hexByte, 16);
        }

        return bytes;
    }

    /// <inheritdoc/>
    protected override ISecurityData CreateMswSecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware, byte accessLevel)
    {
        // Any base-class path that calls this fails. In this data source, security data is built
        // only through GetSecurityData and CreateLevelSecurityData.
        throw new NotSupportedException("CreateMswSecurityData is NOT supported in OdxDataSource.");
    }
    #endregion
}
