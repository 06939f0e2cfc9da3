/*
 * Provides this data source's default global-id lookups, its main-software filtering helpers and
 * its conversion of data definitions into value records. Every unit, physical-dimension, enum,
 * formula, caption and diagnostic-object-group query here throws DataSourceQueryException, and the
 * severity query throws NotSupportedException, until a derived data source overrides it. The
 * filter overloads turn a filter expression into a method through GetMethodFromFilterExpression
 * and apply it to the main-software containers with their parameter or routine metadata.
 * ConvertToValueRecord serializes a definition to XML with a per-type cached XmlSerializer and
 * passes the text to the shared dataDefinitionBuilder under valueRecordConversionLock.
 */
using System.Xml.Serialization;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities.Enums;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;
using ElvaRo.ApciPlus.Domain.DataDefinitions;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using ElvaRo.ApciPlus.Exceptions;
using IParameterMetadata = ElvaRo.ApciPlus.Domain.Models.Iso15765.IParameterMetadata;
using ElvaRo.ApciPlus.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Collections.Concurrent;
using Torronix.ApciPlus.Tea2Plus;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;

namespace ElvaRo.ApciPlus.Domain.DataSources;

// DataSource that will respect any kind of "filter" from the caller - ignore anyting inside a method or class prefixed or containing withFilter
internal abstract partial class FullDataSourceBase : DataSourceBase, IElvaRoDataSource
{
    /// <inheritdoc/>
    public virtual string GetUnitDefaultCaption(string unitGlobalId)
    {
        // No lookup exists at this level, so a caller reaches a value only through a derived data
        // source that overrides this member; the same holds for each query down to the
        // diagnostic-object-group type.
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetUnitPhysicalDimension(string unitGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual double GetUnitFactorSiToUnit(string unitGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual double GetUnitOffsetSiToUnit(string unitGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual int GetUnitDeltaNumberOfDecimals(string unitGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual bool GetUnitInvertCalculationSIToUnit(string unitGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual uint GetPhysicalDimensionCaptionId(string pdGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetPhysicalDimensionDefaultCaption(string pdGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual byte GetEnumDataSize(string enumGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual int GetEnumValuesCount(string enumGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual IEnumName GetEnumName(string enumGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetFormulaCategory(string formulaGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetFormulaExpression(string formulaGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetCaption(uint captionId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual uint GetDiagnosticObjectGroupCaptionId(string diagObjectGroupGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetDiagnosticObjectGroupDefaultCaption(string diagObjectGroupGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual string GetDiagnosticObjectGroupType(string diagObjectGroupGlobalId)
    {
        throw new DataSourceQueryException();
    }

    /// <inheritdoc/>
    public virtual IDictionary<Dtc, SovdSeverity> GetSovdSeverity(Dtc[] dtc, string mswPartNumber)
    {
        // Unlike the global-id queries above, this throws NotSupportedException rather than
        // DataSourceQueryException, so callers catching only the latter will not handle it.
        throw new NotSupportedException();
    }

    protected static IReadOnlyDictionary<uint, IMainSoftware> FilterMainSoftwareContainers(FilterExpression<IParameterFilter> filterExpression, IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers, IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas, IVehicle vehicle)
    {
        // The vehicle is combined into the caller's filter, so only containers that match both the
        // filter and the vehicle survive.
        filterExpression = filterExpression.And(vehicle);
        return GetMethodFromFilterExpression(filterExpression)
            .Invoke(mainSoftwareContainers, parameterMetadatas);
    }

    /// <summary>
    /// The MSW list itself becomes the filter expression, and the method obtained from it is
    /// applied in the same way as the vehicle overload.
    /// </summary>
    protected static IReadOnlyDictionary<uint, IMainSoftware> FilterMainSoftwareContainers(IReadOnlyList<string> mswList, IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers, IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas)
    {
        // Calling CreateFilterExpression to get the method
        return GetMethodFromFilterExpression(mswList.CreateFilterExpression())
            .Invoke(mainSoftwareContainers, parameterMetadatas);
    }

    /// <summary>
    /// Narrows each container's parameters to the node names configured for that MSW and returns
    /// new dictionaries, leaving the input containers untouched.
    /// </summary>
    private static IReadOnlyDictionary<uint, IMainSoftware> FilterByMswNodeNameFilter(
    IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
    ParameterMswNodeNameFilter parameterMswNodeNameFilter)
    {
        // Groups the configured pairs by MSW and keeps only non-empty node names. For example, the
        // pairs (17,A), (17,B) and (17,null) give 17 -> {A, B}.
        var mswNodeNameLookup = parameterMswNodeNameFilter.MswsAndNodeNames
            .GroupBy(pair => pair.first)
            .ToDictionary(g => g.Key, g => g.Select(x => x.second?.ToString()).Where(s => !string.IsNullOrEmpty(s)).ToHashSet());

        return mainSoftwareContainers.Select(kvp =>
        {
            var mswKey = kvp.Key.ToString();

            // A container whose MSW has no configured node names passes through unchanged, with
            // the same instance and no clone.
            if (!mswNodeNameLookup.TryGetValue(mswKey, out var filterNodeNames) || filterNodeNames == null || filterNodeNames.Count == 0)
            {
                return KeyValuePair.Create(kvp.Key, kvp.Value);
            }

            var filteredParameters = kvp.Value.Parameters
                                               .Where(p =>
                                               {
                                                   var nodeNames = p.Value.NodeNames;

                                                   // A parameter without node names is kept whatever
                                                   // the filter says. With the filter {A, B}, a
                                                   // parameter on nodes {C, A} is kept and one on {C}
                                                   // is dropped; the match is case-sensitive.
                                                   if (nodeNames is null || nodeNames.Count == 0)
                                                   {
                                                       return true; // Parameter is in all nodes
                                                   }

                                                   // Check if ANY parameter node name matches ANY of the configured node names
                                                   return nodeNames.Any(n => filterNodeNames.Contains(n?.ToString()));
                                               })
                                               .ToDictionary(x => x.Key, x => x.Value);

            // The container is cloned with the reduced parameter set instead of being changed in
            // place, so the caller's dictionary keeps the full parameters.
            IMainSoftware filteredMainSoftware = kvp.Value.Clone((MainSoftware c) =>
            {
                c.Parameters = filteredParameters;
            });
            return KeyValuePair.Create(kvp.Key, filteredMainSoftware);

        }).ToDictionary(x => x.Key, x => x.Value);
    }

    /// <summary>
    /// With a null or empty metadata set or DOG list the input comes back as it is; otherwise only
    /// metadata that belongs to at least one listed DOG is kept.
    /// </summary>
    [return: NotNullIfNotNull(nameof(parameterMetadatas))]
    [return: NotNullIfNotNull(nameof(dogs))]
    private static IReadOnlyDictionary<string, IParameterMetadata> FilterParameterMetadatasByDog(
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        IReadOnlyList<string> dogs)
    {
        if (parameterMetadatas == null
            || !parameterMetadatas.Any()
            || dogs == null
            || !dogs.Any())
        {
            return parameterMetadatas;
        }

        var dogFilter = dogs.Distinct().ToList();

        // Metadata without diagnostic object groups is always dropped once a DOG filter applies.
        // The group keys are compared case-insensitively, so "dog1" matches a group keyed "DOG1".
        return parameterMetadatas
            .Where(pm => pm.Value.DiagnosticObjectGroups != null
                      && pm.Value.DiagnosticObjectGroups.Count > 0
                      && dogFilter.Intersect(pm.Value.DiagnosticObjectGroups.Keys,
                                             StringComparer.InvariantCultureIgnoreCase).Any())
            .ToDictionary(x => x.Key, x => x.Value);
    }

    /// <summary>
    /// The variant for test filters applies the method from the expression with routine metadata
    /// instead of parameter metadata.
    /// </summary>
    protected static IReadOnlyDictionary<uint, IMainSoftware> FilterMainSoftwareContainers(FilterExpression<ITestFilter> filterExpression, IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers, IReadOnlyDictionary<string, IRoutineMetadata> routineMetadatas)
    {
        return GetMethodFromFilterExpression(filterExpression).Invoke(mainSoftwareContainers, routineMetadatas);
    }

    /// <summary>
    /// A blank id or an empty or null list gives null; otherwise the first unit whose Id matches
    /// case-insensitively is returned, or null if none does.
    /// </summary>
    protected static IUnit? FilterTea2PlusUnit(string unitGlobalId, IReadOnlyList<IUnit> units)
    {
        if (string.IsNullOrWhiteSpace(unitGlobalId) || (units is null || !units.Any()))
        {
            return null;
        }

        return units.FirstOrDefault(u => u.Id.Equals(unitGlobalId, StringComparison.InvariantCultureIgnoreCase));
    }

    protected static IEnum? FilterEnum(string enumGlobalId, IReadOnlyDictionary<string, IEnum> enums)
    {
        if (string.IsNullOrWhiteSpace(enumGlobalId) || !enums.Any())
        {
            return null;
        }

        // Unlike the unit lookup, this match depends on the dictionary's own key comparer, which
        // may be case-sensitive.
        if (enums.TryGetValue(enumGlobalId, out var enumEntry))
        {
            return enumEntry;
        }

        return null;
    }

    /// <summary>
    /// Wraps each status text in a TextPropertyValue under the same byte key; the source keys are
    /// unique, so Add cannot meet a duplicate.
    /// </summary>
    protected static Dictionary<byte, TextPropertyValue> GetEcuSpecificExecutionStatusValues(IReadOnlyDictionary<byte, string> ecuSpecificExecutionStatusValues)
    {
        var result = new Dictionary<byte, TextPropertyValue>();

        foreach (var pair in ecuSpecificExecutionStatusValues)
        {
            result.Add(pair.Key, new TextPropertyValue(pair.Value));
        }

        return result;
    }

    [return: NotNullIfNotNull(nameof(dataDefinition))]
    protected IValueRecord? ConvertToValueRecord(DataDefinitionType? dataDefinition)
    {
        if (dataDefinition is null)
        {
            return null;
        }

        // The lock lets only one conversion through this instance at a time, so the shared builder
        // never handles two definitions at once.
        lock (valueRecordConversionLock)
        {
            var dataDefinitionXml = SerializeToXml(dataDefinition);
            return dataDefinitionBuilder.GetValueRecord(dataDefinitionXml);
        }
    }

    [return: NotNullIfNotNull(nameof(obj))]
    protected static string SerializeToXml(object obj)
    {
        if (obj is null)
        {
            // The null! return keeps the NotNullIfNotNull contract, since only a null input yields
            // null.
            return null!;
        }

        using var stringWriter = new StringWriter();
        using var xmlWriter = XmlWriter.Create(stringWriter, XmlWriterSettings);
        // The serializer is chosen by the runtime type, so a derived definition gets its own
        // serializer and its own members are written.
        var xmlSerializer = GetXmlSerializer(obj.GetType());

        xmlSerializer.Serialize(xmlWriter, obj);

        return stringWriter.ToString();
    }

    private static XmlSerializer GetXmlSerializer(Type type)
    {
        if (type is null)
        {
            throw new ArgumentNullException(nameof(type));
        }

        XmlSerializer xmlSerializer;

        // The cache is keyed by type, so each type normally gets its XmlSerializer built once, and
        // later calls reuse it.
        if (XmlSerializerCache.ContainsKey(type))
        {
            xmlSerializer = XmlSerializerCache[type];
        }
        else
        {
            xmlSerializer = new XmlSerializer(type);
            // If another caller cached a serializer for this type first, TryAdd leaves that entry
            // in place, and the serializer built here is still returned and used once.
            XmlSerializerCache.TryAdd(type, xmlSerializer);
        }

        return xmlSerializer;
    }
}
