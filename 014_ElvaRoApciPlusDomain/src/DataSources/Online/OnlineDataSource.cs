using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using ElvaRo.ApciPlus.Interfaces;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using IParameterBinding = Torronix.ApciPlus.Architecture.ValueRecord.IParameterBinding;
using IParameterMetadata = Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata;
using ParameterAccessType = Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType;
using MaximumResetTimes = Torronix.ApciPlus.Tea2Plus.MaximumResetTimes;
using NodeName = Torronix.ApciPlus.Tea2Plus.Entities.NodeName;
using ParameterBinding = Torronix.ApciPlus.Data.Entities.ParameterBinding;

namespace ElvaRo.ApciPlus.Domain.DataSources.Online
{
    /// <summary>
    /// Loads the necessary information for the online mode
    /// </summary>
    [DataSource(4, global::ElvaRo.ApciPlus.Interfaces.DataSourceType.Memory)]
    class OnlineDataSource : FullDataSourceBase
    {
        private readonly IMapperService mapperService;

        private readonly IDataSourceContainerCache dataSourceContainerCache;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mapperService">The mapper service instance</param>
        /// <param name="keyCalculator">The key calculator</param>
        /// <param name="dataSourceContainerCache">For request of ECUs</param>
        public OnlineDataSource(IMapperService mapperService, IKeyCalculator keyCalculator, IDataSourceContainerCache dataSourceContainerCache)
        {
            ArgumentNullException.ThrowIfNull(mapperService);
            ArgumentNullException.ThrowIfNull(keyCalculator);
            ArgumentNullException.ThrowIfNull(dataSourceContainerCache);

            this.mapperService = mapperService;
            KeyCalculator = keyCalculator;
            this.dataSourceContainerCache = dataSourceContainerCache;
        }

        /// <inheritdoc/>
        public override DataSourceState State
        {
            get
            {
                // State depends only on whether the cache holds an entry under Name. The setter
                // ignores assignments.
                if (!dataSourceContainerCache.ContainsKey(Name))
                {
                    return DataSourceState.Empty;
                }

                return DataSourceState.WithData;
            }
            protected set
            {
                // Do nothing since this state is only changed from outside.
            }
        }

        /// <summary>
        /// Gets the <see cref="IKeyCalculator"/>
        /// </summary>
        protected IKeyCalculator KeyCalculator { get; private set; }

        /// <inheritdoc/>
        public override void SaveDataSourceContainer(IDataSourceContainer container)
        {
            // Name is the cache key, so it must be set before anything is saved.
            ArgumentException.ThrowIfNullOrWhiteSpace(Name);
            ArgumentNullException.ThrowIfNull(container);

            // Saving again under the same Name merges into the existing cache entry instead of
            // replacing it.
            dataSourceContainerCache.AddOrMerge(Name, container);
        }

        #region IFullDataSource

        /// <summary>
        /// Gets a list of <see cref="IParameterBinding"/> filtered by a parameter filter. 
        /// The <see cref="ParameterAccessType"/> inside the filtered <see cref="IParameterBinding"/> is preferred read access returned in the <see cref="IValueRecord"/>.
        /// E.g. when ReadDid with extended data is preferred the <see cref="ParameterAccessType"/> should be DidExtended.
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="node">A node functionality is based up on</param>
        /// <param name="preferredReadAccess">The <see cref="ParameterAccessType"/> that is preferred to be used</param>
        /// <returns>A list of <see cref="IParameterBinding"/></returns>
        public override IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter>? filter, INode node, ParameterAccessType preferredReadAccess)
        {
            // The single node is wrapped in a vehicle so the vehicle overload's filtering applies
            // unchanged.
            var vehicle = new Vehicle();
            vehicle.Nodes.Add(node);

            return GetParameterBindings(filter, vehicle, preferredReadAccess);
        }

        /// <summary>
        /// Gets a list of <see cref="IParameterBinding"/> filtered by a parameter filter. 
        /// The <see cref="ParameterAccessType"/> inside the filtered <see cref="IParameterBinding"/> is preferred read access returned in the <see cref="IValueRecord"/>.
        /// E.g. when ReadDid with extended data is preferred the <see cref="ParameterAccessType"/> should be DidExtended.
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="vehicle">The vehicle functionality is based upon</param>
        /// <param name="preferredReadAccess">The <see cref="ParameterAccessType"/> that is preferred to be used</param>
        /// <returns>A list of <see cref="IParameterBinding"/></returns>
        public override IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter>? filter, IVehicle vehicle, ParameterAccessType preferredReadAccess)
        {
            // A null filter returns null, not an empty list, and callers must handle that.
            if (filter == null)
            {
                return null;
            }

            // No container, or a container without main softwares, also yields null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.MainSoftwares == null || !container.Iso15765.MainSoftwares.Any())
            {
                return null;
            }

            var parameterBindings = FilterMainSoftwareContainers(filter, container.Iso15765.MainSoftwares, container.Iso15765.Parameters, vehicle)
                // apply filters
                .Where(mswContainer => mswContainer.Value?.Parameters != null && mswContainer.Value.Parameters.Any())
                // the selection here will yield the list of IParameterBinding wrapped in the IMainSoftware and wrapped in the outer KeyValuePair
                .SelectMany(mswContainer => mswContainer.Value.Parameters, (mswContainer, binding) => new
                {
                    mswContainer,
                    binding,
                })
                // use the records in the selection of processing below
                .Select(b => new
                {
                    // the parameter binding with the preferred read access type
                    modelbindingWithPreferredReadAccess = GetParameterBindingWithParameterAccessType(b.binding.Value, preferredReadAccess),
                })
                // map to external interface object
                .Select(b => new
                {
                    modelBinding = mapperService.Map<ParameterBinding>(b.modelbindingWithPreferredReadAccess),
                })
                // project only to parameter binding
                .Select(b => b.modelBinding);

            // return a copy as unique list for external consumption
            return parameterBindings.ToList<IParameterBinding>();
        }

        /// <summary>
        /// Get the parameter binding with parameter access type
        /// </summary>
        /// <param name="parameterBinding">The <see cref="IParameterBinding"/> that has unique access types</param>
        /// <param name="preferredReadAccess">The <see cref="ParameterAccessType"/> that is preferred to be used</param>
        /// <returns>A <see cref="IParameterBinding"/> with access types as specified</returns>
        private global::ElvaRo.ApciPlus.Domain.Models.Iso15765.IParameterBinding GetParameterBindingWithParameterAccessType(global::ElvaRo.ApciPlus.Domain.Models.Iso15765.IParameterBinding parameterBinding, ParameterAccessType preferredReadAccess)
        { 
            // Converts the external access type into the model's flag enum so the two can be
            // combined bitwise.
            var preferredReadAccessModel = mapperService.Map<global::ElvaRo.ApciPlus.Domain.Models.Iso15765.ParameterAccessType>(preferredReadAccess);

            // use the models preferred read access, but if it is not in list of read access types default to the available read access types
            global::ElvaRo.ApciPlus.Domain.Models.Iso15765.ParameterAccessType currentReadAccessType = (parameterBinding.ReadAccessTypes & preferredReadAccessModel) > 0 ? preferredReadAccessModel : parameterBinding.ReadAccessTypes;

            // A new binding is built here, so setting CurrentReadAccessType leaves the binding
            // held in the cache untouched.
            return new global::ElvaRo.ApciPlus.Domain.Models.Iso15765.ParameterBinding
            {
                AddressParameterBinding = parameterBinding.AddressParameterBinding,
                CurrentReadAccessType = currentReadAccessType,
                DidParameterBinding = parameterBinding.DidParameterBinding,
                DisplayCondition = parameterBinding.DisplayCondition,
                ParameterCode = parameterBinding.ParameterCode,
                ReadAccessTypes = parameterBinding.ReadAccessTypes,
                WriteAccessTypes = parameterBinding.WriteAccessTypes,
                Msw = parameterBinding.Msw,
                NodeNames = parameterBinding.NodeNames,
            };
        }

        /// <summary>
        /// Gets a list of parameter codes filtered by a parameter filter
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="vehicle">The vehicle functionality is based upon</param>
        /// <returns>A unique list of parameter codes</returns>
        public override ReadOnlyCollection<string> GetParameterCodes(FilterExpression<IParameterFilter>? filter, IVehicle vehicle)
        {
            // A null filter, a missing container, or no main softwares each yield null.
            if (filter == null)
            {
                return null;
            }

            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.MainSoftwares == null || !container.Iso15765.MainSoftwares.Any())
            {
                return null;
            }

            var parameterCodes = FilterMainSoftwareContainers(filter, container.Iso15765.MainSoftwares, container.Iso15765.Parameters, vehicle)
                // apply filters
                .SelectMany(mswContainer => mswContainer.Value.Parameters, (mswContainer, parameter) => new
                {
                    parameterCode = parameter.Key,
                })
                // use the records in the selection of processing below
                .Select(b => new
                {
                    // the parameter code
                    parameterCode = b.parameterCode,
                })
                // project only to parameter code
                .Select(b => b.parameterCode);

            // return a copy as unique list for external consumption
            return new ReadOnlyCollection<string>(parameterCodes.Distinct().ToList());
        }

        /// <summary>
        /// Gets a list of parameter codes filtered by <see cref="DiagnosticObjectGroupCollection"/>
        /// </summary>
        /// <param name="groups">The <see cref="DiagnosticObjectGroupCollection"/></param>
        /// <returns>A list of parameter codes</returns>
        public override ReadOnlyCollection<string> GetParameterCodes(DiagnosticObjectGroupCollection groups)
        {
            // Null or empty groups return null, not an empty collection.
            if (groups == null || !groups.Any())
            {
                return null;
            }

            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.Parameters == null || !container.Iso15765.Parameters.Any())
            {
                return null;
            }

            // Group ids are deduplicated before matching.
            var groupIds = groups.Select(x => x.Id).Distinct().ToList();

            // A parameter is kept when any of its group keys matches a requested id, ignoring
            // case. Parameters without groups never match, and the resulting codes are
            // deduplicated.
            var parameterCodes = container.Iso15765.Parameters
                .Where(parameter =>
                {
                    if(parameter.Value?.DiagnosticObjectGroups != null)
                    {
                        return parameter.Value.DiagnosticObjectGroups.Any();
                    }

                    return false;
                })
                .Select(parameter => new
                {
                    parameter,
                    pgi = parameter.Value.DiagnosticObjectGroups.Keys,
                })
                .Where(b => b.pgi.Intersect(groupIds, StringComparer.OrdinalIgnoreCase).Any())
                .Select(b => b.parameter.Key);

            return new ReadOnlyCollection<string>(parameterCodes.Distinct().ToList());
        }

        /// <summary>
        /// Gets a list of <see cref="IParameterMetadata"/>
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="includeDiagnosticObjectGroups">Whether to include diagnostic object groups</param>
        /// <param name="includeTranslatedTexts">Whether to include translated texts</param>
        /// <param name="vehicle">The vehicle functionality is based upon</param>
        /// <returns>A list of <see cref="IParameterMetadata"/></returns>
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter>? filter, bool includeDiagnosticObjectGroups, bool includeTranslatedTexts, IVehicle vehicle)
        {
            // A null filter, a missing container, or no main softwares each yield null.
            if (filter == null)
            {
                return null;
            }

            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.MainSoftwares == null || !container.Iso15765.MainSoftwares.Any())
            {
                return null;
            }

            // The types that are in the dictionary are interfaces that will be shared with external consumers.
            IDictionary<string, Models.Iso15765.IParameterMetadata> distinctParameterMetadatas = FilterMainSoftwareContainers(filter, container.Iso15765.MainSoftwares, container.Iso15765.Parameters, vehicle)
                // the selection here will yield the list of IParameterBinding wrapped in the IMainSoftware and wrapped in the outer KeyValuePair
                .SelectMany(mswContainer => mswContainer.Value.Parameters, (mswContainer, binding) => new
                {
                    mswContainer,
                    binding,
                })
                // use the records in the selection above to fetch the IParameterMetadata wrapped in the outer KeyValuePair
                .Select(b => new
                {
                    b.mswContainer,
                    // b.Key is yielding the parameter code
                    b.binding,
                    parameterMetadata = container.Iso15765.Parameters.FirstOrDefault(p => p.Key == b.binding.Key),//selecting the actual parameter details for dosplay conditions and formulae
                })
                // filter away all parameter bindings that does not have a parameter metadata, which is a bimetadata error
                .Where(b => b.parameterMetadata.Value != null)
                // group on the parameter key *IMPORTANT* since the b.binding.Key could be wrong the binding key MSW is treated as unique binding
                .GroupBy(b => b.parameterMetadata.Value.Definition.ParameterCode, b => b.parameterMetadata)
                // just pick first record in every group
                .Select(g => g.First())
                // fetch from KeyValuePair
                .ToDictionary(x => x.Key, x => x.Value);

            // prepare the resulting list with optimal capacity set to avoid reallocation
            var metadataResult = new List<IParameterMetadata>(distinctParameterMetadatas.Count);

            // The grouping above keys each entry by Definition.ParameterCode. A parameter bound by
            // several main softwares is therefore mapped once, using the first match, and
            // ToDictionary cannot meet a duplicate key.
            foreach (var metadataEntry in distinctParameterMetadatas)
            {
                var result = mapperService.Map<global::ElvaRo.ApciPlus.ValueRecord.ParameterMetadata>(metadataEntry.Value);

                IValueRecord valueRecord = ConvertToValueRecord(metadataEntry.Value.Definition.DataDefinition);

                // The definition value record is converted from the data definition and attached
                // after mapping.
                result.SetDefinitionValueRecord(valueRecord);
                metadataResult.Add(result);
            }

            return metadataResult;
        }

        /// <summary>
        /// Gets a list of <see cref="IParameterDidInfo"/>
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="vehicle">The vehicle the filter is based upon</param>
        /// <returns>A list of <see cref="IParameterDidInfo"/></returns>
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override IList<IParameterDidInfo> GetDidInfo(IParameterFilter filter, IVehicle vehicle)
        {
            // Returns DID info for the bindings of every main software in the container.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.MainSoftwares == null || !container.Iso15765.MainSoftwares.Any())
            {
                return null;
            }

            // Bindings without a DID or a parameter code are dropped. For each parameter code,
            // only the first binding met is kept.
            var distictParameterBindingsWithResolvedDidInfo = container.Iso15765.MainSoftwares.Values
                // the selection here will yield the list of IParameterBinding wrapped in the IMainSoftware
                .SelectMany(mainSoftware => mainSoftware.Parameters.Values)
                // filter away the bindings that does not have a did
                .Where(binding => binding?.DidParameterBinding != null && !string.IsNullOrWhiteSpace(binding?.ParameterCode))
                // group on the parameter key 
                .GroupBy(binding => binding.ParameterCode)
                // just pick first record in every group
                .Select(group => group.First())
                .Select(binding => new ParameterDidInfo
                {
                    ParameterCode = binding.ParameterCode,
                    DID = binding.DidParameterBinding.DataIdentifier,
                    DataSize = binding.DidParameterBinding.DidDataSize
                })
                .ToList();


            List<IParameterDidInfo> result = [];
            result.AddRange(distictParameterBindingsWithResolvedDidInfo.Cast<IParameterDidInfo>());

            return result;
        }

        /// <summary>
        /// Gets a list of <see cref="IEnumValueData"/>
        /// </summary> 
        /// <param name="enumGlobalId">The enum to get the values of</param>
        /// <returns>A <see cref="IEnumerable{T}"/></returns>
        public override IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId)
        {
            // Entries with a null value are skipped. An unknown id surfaces as
            // KeyNotFoundException.
            return ((global::ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum)GetEnumName(enumGlobalId))?.EnumValues
                .Where(enumValue => enumValue.Value != null)
                .Select(enumValue => enumValue.Value as global::ElvaRo.ApciPlus.Domain.Models.Iso15765.EnumValue)
                ?? throw new KeyNotFoundException($"Enum Values not found {enumGlobalId}");
        }

        /// <summary>
        /// Gets a <see cref="IEnumValueData"/> for a global enum Id
        /// </summary>
        /// <param name="enumGlobalId">The enum id</param>
        /// <returns>A <see cref="IEnumName"/></returns>
        public override IEnumName GetEnumName(string enumGlobalId)
        {
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.Enums == null)
            {
                throw new KeyNotFoundException($"Enum not found {enumGlobalId}");
            }

            // The id match ignores case, and a missing enum throws instead of returning null.
            return container.Iso15765.Enums
                .Where(enumContainer => enumContainer.Key.Equals(enumGlobalId, StringComparison.OrdinalIgnoreCase) && enumContainer.Value != null)
                .Select(enumContainer => enumContainer.Value as global::ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum)
                .FirstOrDefault() ?? throw new KeyNotFoundException($"Enum not found {enumGlobalId}");
        }

        /// <summary>
        /// Gets the data size of the enum
        /// </summary>
        /// <param name="enumGlobalId">The enum id</param>
        /// <returns>The data size</returns>
        public override byte GetEnumDataSize(string enumGlobalId)
        {
            // GetEnumName throws KeyNotFoundException for an unknown id, so that exception reaches
            // callers.
            var enumName = (global::ElvaRo.ApciPlus.Domain.Models.Iso15765.Enum)GetEnumName(enumGlobalId);

            if (enumName == null)
            {
                return 0;
            }

            return enumName.DataSize;
        }

        #endregion IFullDataSource

        #region ITea2FullDataSource

        /// <summary>
        /// Gets the signal details for the 11 bit signal identifier and protocol type.
        /// </summary>
        /// <param name="ppid">The PPID/Id of the signal</param>
        /// <returns>Returns signal details with 11 bit identifier and protocol type.</returns>
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override ISignalDetails GetPpidDetails(short ppid)
        {
            return null;
        }

        /// <summary>
        /// Gets the signal details for the 11 bit signal identifier and protocol type.
        /// </summary>
        /// <param name="ppid">The PID/Id of the signal</param>
        /// <returns>Returns signal details with 11 bit identifier and protocol type.</returns>
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override ISignalDetails GetPidDetails(short ppid)
        {
            return null;
        }

        /// <summary>
        /// Gets the freeze frame parameters
        /// </summary>
        /// <returns>the freeze frame parameters</returns>
        public override IReadOnlyDictionary<string, string> GetFreezeFrameParameters()
        {
            return null;
        }

        /// <summary>
        /// Get all enum values for a specific J1587 enum
        /// </summary>
        /// <param name="enumCode">J1587 enum code</param>
        /// <returns>A dictionary with a raw value and the value it transforms into</returns>
        public override Dictionary<byte, double> GetEnumValues(int enumCode)
        {
            // A missing container or missing J1587 enums throw KeyNotFoundException.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.J1587?.Enums == null)
            {
                throw new KeyNotFoundException($"J1587 enum data not found for {Name}");
            }

            var values = new Dictionary<byte, double>();
            var enums = container.J1587.Enums[(ushort)enumCode];

            foreach (KeyValuePair<byte, Models.J1587.IEnumValue> pair in enums.EnumValues)
            {
                var enumValue = pair.Value;
                // If two values give the same byte code, Dictionary.Add throws.
                values.Add((byte)enumValue.Code, enumValue.Value);
            }
            return values;
        }

        /// <summary>
        /// Get enum captions
        /// </summary>
        /// <param name="enums">List of enum-codes</param>
        /// <returns>Dictionary where key = enum-code and value = caption</returns>
        public override Dictionary<int, string> GetEnumCaptions(params int[] enums)
        {
            // NO-OP
            return enums.ToDictionary(x => x, x => $"{x}");
        }

        /// <summary>
        /// Get all caption strings for a specific set of values within a J1587 enum
        /// </summary>
        /// <param name="enumValueCodes">J1587 enum value codes</param>
        /// <param name="enumCode">J1587 enum code</param>
        /// <returns>A dictionary with the enum value code as key and the caption as value</returns>
        public override Dictionary<int, string> GetEnumValueCaptions(List<byte> enumValueCodes, int enumCode)
        {
            // A missing container or missing J1587 enums throw KeyNotFoundException.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.J1587?.Enums == null)
            {
                throw new KeyNotFoundException($"J1587 enum data not found for {Name}");
            }

            // Only the requested value codes are returned. Requested codes absent from the enum
            // are omitted without error.
            return container.J1587.Enums[(ushort)enumCode].EnumValues
                .Where(ev => enumValueCodes.Contains(ev.Key))
                .Select(ev => KeyValuePair.Create((int)ev.Key, ev.Value.Identifier))
                .ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Get the caption for a specific value within a J1587 enum
        /// </summary>
        /// <param name="enumValueCode">J1587 enum value code</param>
        /// <param name="enumCode">J1587 enum code</param>
        /// <returns>The caption for the specified enum value code</returns>
        public override string GetEnumValueCaption(byte enumValueCode, int enumCode)
        {
            // A missing container or missing J1587 enums throw KeyNotFoundException.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.J1587?.Enums == null)
            {
                throw new KeyNotFoundException($"J1587 enum data not found for {Name}");
            }

            return container.J1587.Enums[(ushort)enumCode].EnumValues[enumValueCode].Identifier;
        }

        /// <summary>
        /// Gets the properties for a parameter.
        /// </summary>
        /// <param name="parameterCode">Parameter code / name</param>
        /// <param name="mid">Module identity</param>
        /// <param name="partNumber">The main software part number</param>
        /// <param name="ds1PartNumber">The data set 1 part number</param>
        /// <returns>ParameterStruct which has properties for given parameter</returns>
        public override global::Torronix.ApciPlus.ApciWrapper.ApciDb.ParameterStruct GetParameterProperties(string parameterCode, byte mid, string partNumber, string ds1PartNumber)
        {
            // The filter covers exactly one MID, MSW and DS1 combination.
            var msws = new List<MidMswDst1Tuple>(capacity: 1)
            {
                new MidMswDst1Tuple(mid, partNumber, ds1PartNumber),
            };

            IParameterFilter filter = CreateParameterFilter(parameterCode, mid, msws);

            var propertyData = GetParameterPropertiesData(SearchProperties.All, filter);

            // The first property entry whose structure resolves wins. If none resolves, null is
            // passed to the mapper.
            object result = propertyData.ParameterProperties.Values
                .SelectMany(pp => pp.Values)
                .Select(pd => new
                {
                    pd,
                    structure = GetParameterStructure(pd),
                })
                .Where(b => b.structure != null)
                .Select(b => b.structure)
                .FirstOrDefault();

            return mapperService.Map<global::Torronix.ApciPlus.ApciWrapper.ApciDb.ParameterStruct>(result);
        }

        private static object GetParameterStructure(ParameterData parameterData)
        {
            // PID and PPID parameters carry their own struct, and every other type uses the
            // general one. A null argument falls to the default arm and yields null.
            return parameterData?.ParameterType switch
            {
                ParameterType.Pid => parameterData.ParameterBinding?.PidStruct,
                ParameterType.Ppid => parameterData.ParameterBinding?.PpidStruct,
                _ => parameterData?.ParameterBinding?.ParameterStruct,
            };
        }

        private static IParameterFilter CreateParameterFilter(string parameterCode, byte mid, List<MidMswDst1Tuple> msws)
        {
            // Codes such as "PPID 12" become a PPID filter on the given main software. "PID 12"
            // becomes a PID filter keyed by MID alone. Anything else filters on the code as
            // written.
            if (TryGetParameterNumber(parameterCode, "PPID", out var ppidValue) == true)
            {
                return new PpidFilter([ppidValue], msws);
            }

            if (TryGetParameterNumber(parameterCode, "PID", out var pidValue) == true)
            {
                return new PidFilter([pidValue], [mid]);
            }

            // Default filter by given parameter code
            return new ParameterFilter(msws, [parameterCode]);
        }

        private static bool TryGetParameterNumber(string parameterCode, string prefix, out short number)
        {
            number = 0;

            // The prefix match ignores case, and null or blank codes never match.
            if (string.IsNullOrWhiteSpace(parameterCode) || !parameterCode.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The text after the prefix is trimmed before parsing, so "PID 190" gives 190.
            // Non-numeric text, or a value outside the short range, returns false.
            ReadOnlySpan<char> span = parameterCode.AsSpan(prefix.Length).Trim();

            return short.TryParse(span, out number);
        }

        /// <summary>
        /// Gets more information about a given set of parameters.
        /// </summary>
        /// <param name="properties">For which information to search for in the parameters</param>
        /// <param name="filter">The filter object</param>
        /// <returns>Collection of parameters found in the data source</returns>
        [SuppressMessage("SA", "Use pattern matching", Justification = "Ignoring style rule")] // Ignore style rules, is and cast <=> as and null check is bad practise
        [SuppressMessage(null, "IDE0019")]// Use pattern matching, ignore to preserve handling of DbNull.Value as null.
        public override ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter)
        {
            // A missing container throws instead of returning null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container))
            {
                throw new KeyNotFoundException($"Data source container not found for {Name}");
            }

            // Only the J1587 part of the container is used to answer this query.
            var j1587Container = FilterParameterPropertiesData(filter, container.J1587);
            var data = ConvertJ1587ContainerToParameterPropertiesData(filter, j1587Container);

            return mapperService.Map<ParameterPropertiesData>(data);
        }

        /// <summary>
        /// Gets parameter properties data for a specific module identity (MID).
        /// </summary>
        /// <param name="searchProperties">The properties to be searched.</param>
        /// <param name="mid">The module identity (MID).</param>
        /// <param name="mswPartNumber">The Main software part number.</param>
        /// <param name="ds1PartNumber">The Dataset 1 part number.</param>
        /// <param name="level">The level.</param>
        /// <param name="group">The group.</param>
        /// <param name="inclusiveFilterIds">The inclusive filter ids.</param>
        /// <param name="exclusiveFilterIds">The exclusive filter ids.</param>
        /// <param name="productId">The product identifier.</param>
        /// <returns>Returns the parameter properties data.</returns>
        public override ParameterPropertiesData GetParameterPropertiesData(SearchProperties searchProperties, byte mid, string mswPartNumber, string ds1PartNumber, byte level, int group, int inclusiveFilterIds, int exclusiveFilterIds, int productId)
        {
            var msws = new List<MidMswDst1Tuple>()
            {
                new MidMswDst1Tuple(mid, mswPartNumber, ds1PartNumber)
            };
            // Builds a single-MSW filter and resolves it like the filter overload.
            var filter = new ParameterFilter(msws);

            // A missing container throws instead of returning null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container))
            {
                throw new KeyNotFoundException($"Data source container not found for {Name}");
            }

            var j1587Container = FilterParameterPropertiesData(filter, container.J1587);
            var data = ConvertJ1587ContainerToParameterPropertiesData(filter, j1587Container);

            return mapperService.Map<ParameterPropertiesData>(data);
        }


        /// <summary>
        /// Get TestInfo used by InformationCenter (.Net version of ApciDb.GetTestInfo)
        /// </summary>
        /// <param name="node">Tea2Node which contains Ds1PartNumber and Mid.</param>
        /// <returns>A TestInfo object which is used by InformationCenter.</returns>
        [SuppressMessage("SA", "SA1312:Variable names should begin with lower-case letter", Justification = "Should be DS1EcuPassword")] // Would have to change the dependency to fix this
        public override TestInfo GetTestInfo(global::Torronix.ApciPlus.Tea2.Tea2Node node)
        {
            // Verify that the node is valid
            if (!uint.TryParse(node.Ds1Partnumber, out var dSPart1))
            {
                // The DS1 part number must parse as uint because it is the key into DataSet1s.
                throw new ApcidbException($"Error trying to get TestInfo for Mid {node.Mid}, Ds1PartNo {node.Ds1Partnumber}", 1);
            }

            // Attempt to get the container
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container))
            {
                throw new ApcidbException($"Error trying to get TestInfo for Mid {node.Mid}, Ds1PartNo {node.Ds1Partnumber}", 1);
            }

            // Attempt to load the password
            global::ElvaRo.ApciPlus.Domain.Models.J1587.IDataSet1RamPassword ramPassword = container.J1587.DataSet1s[dSPart1]?.RamPassword;

            // Without a RAM password there is nothing to encode, so the call fails with the same
            // error as the other checks.
            if (ramPassword == null)
            {
                throw new ApcidbException($"Error trying to get TestInfo for Mid {node.Mid}, Ds1PartNo {node.Ds1Partnumber}", 1);
            }

            // The buffer starts as 20 random bytes, and only positions 4, 7, 8 and 14 are then
            // derived. Each derived byte is XOR-folded with random bytes from other positions, so
            // its stored value changes from call to call. Position 4 folds in the finished values
            // of 8 and 14, so it must be computed after them. The final loop masks every byte, so
            // it must stay last. Reordering any step changes the output.
            var testInfo = new byte[20];
            RandomNumberGenerator.Fill(testInfo);
            testInfo[7] = 105;
            testInfo[7] ^= testInfo[2];
            testInfo[14] = ramPassword.PasswordReadWriteLowByte;
            testInfo[14] ^= 86;
            testInfo[14] ^= testInfo[13];
            testInfo[8] = ramPassword.PasswordReadWriteHighByte;
            testInfo[8] ^= 46;
            testInfo[8] ^= testInfo[5];
            testInfo[4] = testInfo[8];
            testInfo[4] ^= testInfo[13];
            testInfo[4] ^= testInfo[14];
            testInfo[4] ^= testInfo[2];
            testInfo[4] ^= testInfo[16];
            testInfo[4] ^= testInfo[11];
            testInfo[4] ^= testInfo[5];
            for (var index = 0; index < 20; index++)
            {
                testInfo[index] ^= 134;
            }

            return new TestInfo { bBuffer = testInfo };
        }

        /// <summary>
        /// Gets unit UTF8 code and unit quantity from catalog for use in online mode.
        /// </summary>
        /// <param name="unitIdentifier">Unit Code Identifier for a certain ECU</param>
        /// <param name="quantityId">Unit Class Number (quantity id)</param>
        /// <returns>Returns Unit object containing UTF8 code for unit and unit quantity of the unit.</returns>
        public override global::Torronix.ApciPlus.Architecture.ValueRecord.Unit GetUnit(byte unitIdentifier, byte quantityId)
        {
            // A missing container, missing units, or an empty unit table all return null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.J1587?.Units == null || !container.J1587.Units.Any())
            {
                return null;
            }

            // The outer key is the quantity id and the inner key is the unit identifier.
            if (!container.J1587.Units.TryGetValue(quantityId, out IReadOnlyDictionary<byte, global::ElvaRo.ApciPlus.Domain.Models.J1587.IUnit> unitList))
            {
                return null;
            }

            if (!unitList.TryGetValue(unitIdentifier, out global::ElvaRo.ApciPlus.Domain.Models.J1587.IUnit unit))
            {
                return null;
            }

            return mapperService.Map<global::Torronix.ApciPlus.Architecture.ValueRecord.Unit>(unit);
        }

        /// <summary>
        /// Gets security data for msws
        /// </summary>
        /// <param name="msws">The collection of msws</param>
        /// <returns>The msws security data</returns>
        public override IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws)
        {
            // A null input returns null, while an empty input returns an empty dictionary, so
            // callers can tell the two apart.
            if (msws == null)
            {
                return null;
            }

            if (!msws.Any())
            {
                return new Dictionary<string, LevelSecurityData>(capacity: 0);
            }

            // A missing container, or one without main softwares, returns null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container))
            {
                return null;
            }

            if (container?.Iso15765?.MainSoftwares == null || !container.Iso15765.MainSoftwares.Any())
            {
                return null;
            }

            // Keeps only the main softwares whose part numbers were requested.
            var mainSoftwares = FilterMainSoftwareContainers(msws.ToList(), container.Iso15765.MainSoftwares, container.Iso15765.Parameters);

            var datasets = new Dictionary<string, LevelSecurityData>();

            foreach (KeyValuePair<uint, IMainSoftware> mainSoftware in mainSoftwares)
            {
                var levels = new LevelSecurityData();

                // A main software without security levels still gets an entry, with no levels in
                // it.
                foreach (byte level in mainSoftware.Value.SecurityDataLevels ?? [])
                {
                    ISecurityData securityData = CreateMswSecurityData(KeyCalculator, Name, $"{mainSoftware.Key}", level);

                    levels.Add(securityData);
                }

                // Results are keyed by the part number as a decimal string.
                datasets.Add($"{mainSoftware.Key}", levels);
            }

            return datasets;
        }

        /// <summary>
        /// Creates the MSW ISecurityData 
        /// </summary>
        /// <param name="keyCalculator">Can create IKeyCalculator from ISecurityData</param>
        /// <param name="name">The name of the data source</param>
        /// <param name="mainSoftware">The MSW part number</param> 
        /// <param name="accessLevel">The security access Level number</param>
        /// <returns>The ISecurityData</returns>
        protected override ISecurityData CreateMswSecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware, byte accessLevel)
        {
            // Security data built here always uses the online key calculation type.
            return new MswSecurityData(keyCalculator, KeyCalculationType.Online, Name, mainSoftware, accessLevel);
        }

        /// <summary>
        /// Returns hardware or PBL information depending on the format of the part number.
        /// </summary>
        /// <param name="partnumber">Part number</param>
        /// <returns>Hardware or PBL information</returns>
        public override HardwareInformation GetHardwareOrPblInformation(string partnumber)
        {
            // A missing container, no ISO 15765 data, or a blank part number return null.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765 == null || string.IsNullOrWhiteSpace(partnumber))
            {
                return null;
            }

            // The number is looked up as hardware first and then as a primary bootloader. If it
            // appears in both, the hardware entry wins.
            if (uint.TryParse(partnumber, out uint hwPart) && container.Iso15765.Hardwares != null && container.Iso15765.Hardwares.TryGetValue(hwPart, out IHardware hardware))
            {
                return mapperService.Map<HardwareInformation>(hardware);
            }

            if (uint.TryParse(partnumber, out uint pblPart) && container.Iso15765.PrimaryBootloaders != null && container.Iso15765.PrimaryBootloaders.TryGetValue(pblPart, out IHardware primaryBootloader))
            {
                return mapperService.Map<HardwareInformation>(primaryBootloader);
            }

            return null;
        }

        /// <summary>
        /// Determines whether Diagnostics Over Internet Protocol (DOIP) is supported
        /// </summary>
        /// <param name="pblPartnumber">The PBL part number</param>
        /// <param name="hwPartnumber">The HW part number</param>
        /// <returns>'True' if DOIP is supported</returns>
        public override bool IsDoipSupported(string pblPartnumber, string hwPartnumber)
        {
            // DoIP counts as supported if either the PBL or the HW part reports it. The PBL part
            // is checked first.
            foreach (string partnumber in new List<string> { pblPartnumber, hwPartnumber })
            {
                HardwareInformation hardwareDetails = GetHardwareOrPblInformation(partnumber);

                var isDoipSupported = hardwareDetails?.IsDoipSupported ?? false;
                if (isDoipSupported)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the maximum reset times from the PBL or HW part numbers
        /// </summary>
        /// <param name="pblPartnumber">The PBL part number</param>
        /// <param name="hwPartnumber">The HW part number</param>
        /// <returns>The maximum reset times, or null if none are found</returns>
        public override MaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartnumber)
        {
            // Reset times from the PBL part take precedence over those from the HW part.
            foreach (string partnumber in new List<string> { pblPartnumber, hwPartnumber })
            {
                HardwareInformation hardwareDetails = GetHardwareOrPblInformation(partnumber);

                if (hardwareDetails?.MaximumResetTimes != null )
                {
                    return hardwareDetails.MaximumResetTimes;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets <see cref="ISecurityData"/> used for MHW control unit security access
        /// </summary>
        /// <param name="hwPartNumber">The control unit HW part number</param>
        /// <returns>The <see cref="ISecurityData"/></returns>
        public override ISecurityData  GetMhwSecurityData(string hwPartNumber)
        {
            // The hardware security data uses online key calculation.
            return new HardwareSecurityData(KeyCalculator, KeyCalculationType.Online, Name, hwPartNumber);
        }

        /// <summary>
        /// Gets <see cref="ISecurityData"/> used for PBL control unit security access
        /// </summary>
        /// <param name="pblPartNumber">The control unit PBL part number</param>
        /// <param name="chassisId">The vehicle chassis ID</param>
        /// <param name="nodeName">The <see cref="NodeName"/> where the programming occurs</param>
        /// <param name="programmingScriptId">The programming script ID for SPAD based programming targets</param>
        /// <returns>The <see cref="ISecurityData"/></returns> 
        public override ISecurityData  GetPblSecurityData(string pblPartNumber, string chassisId, NodeName nodeName, string programmingScriptId)
        {
            return new PblSecurityData(KeyCalculator, pblPartNumber, chassisId, nodeName, programmingScriptId);
        }

        #endregion ITea2FullDataSource

        #region IGenericInterpreter

        /// <summary>
        /// The online metadata arrives from the backend with its texts in the user's language and holds no caption
        /// table of its own: each caption is its text as given, translated where the backend translated it.
        /// </summary>
        public override Dictionary<uint, string> FillWithTranslatedCaptions(IEnumerable<Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue> ids)
        {
            return ids.Where(text => text?.CaptionRef > 0)
                      .DistinctBy(text => text.CaptionRef)
                      .ToDictionary(text => text.CaptionRef, text => text.TranslatedValue ?? text.DefaultValue);
        }

        /// <summary>
        /// Gets the formula category 
        /// </summary>
        /// <param name="formulaGlobalId">The id of the formula</param>
        /// <returns>The formula category</returns>
        public override string GetFormulaCategory(string formulaGlobalId)
        {
            // Returns null when the formula id is unknown.
            return GetFormula(formulaGlobalId)?.Category ?? null;
        }

        /// <summary>
        /// Gets the formula expression
        /// </summary>
        /// <param name="formulaGlobalId">The id of the formula</param>
        /// <returns>The formula expressio</returns>
        public override string GetFormulaExpression(string formulaGlobalId)
        {
            return GetFormula(formulaGlobalId)?.Expression ?? null;
        }

        /// <summary>
        /// Gets the physical dimension id. The id is not the captionId, e.g. 20
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The physical dimension id</returns>
        public override string GetUnitPhysicalDimension(string unitGlobalId)
        {
            return GetUnit(unitGlobalId)?.PhysicalDimensionId ?? null;
        }

        /// <summary>
        /// Gets the unit captionId
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The unit captionId</returns>
        public override uint GetUnitCaptionId(string unitGlobalId)
        { 
            // Returns 0 when the unit is unknown.
            return GetUnit(unitGlobalId)?.CaptionId ?? 0;
        }

        /// <summary>
        /// Gets the unit caption as a default string, which is the unit id itself.
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The unit caption</returns>
        public override string GetUnitDefaultCaption(string unitGlobalId)
        {
            // No lookup is done, so the id itself is the caption.
            return unitGlobalId;
        }

        /// <summary>
        /// Gets the unit conversion factor to si
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The unit to si factor</returns>
        public override double GetUnitFactorSiToUnit(string unitGlobalId)
        {
            // Returns 0 when the unit is unknown.
            return GetUnit(unitGlobalId)?.FactorSIToUnit ?? 0;
        }

        /// <summary>
        /// Gets the unit conversion offset to si
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The unit to si offset</returns>
        public override double GetUnitOffsetSiToUnit(string unitGlobalId)
        {
            return GetUnit(unitGlobalId)?.OffsetSIToUnit ?? 0;
        }

        /// <summary>
        /// Gets the unit number of decimals as delta
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>The unit decimal place delta</returns>
        public override int GetUnitDeltaNumberOfDecimals(string unitGlobalId)
        {
            return GetUnit(unitGlobalId)?.DeltaNumberOfDecimals ?? 0;
        }

        /// <summary>
        /// Gets a flag indicating whether to invert calculate to unit
        /// </summary>
        /// <param name="unitGlobalId">The unit id</param>
        /// <returns>"True" if inverted</returns>
        public override bool GetUnitInvertCalculationSIToUnit(string unitGlobalId)
        {
            // Returns false when the unit is unknown.
            return GetUnit(unitGlobalId)?.InvertCalculationSIToUnit ?? false;
        }

        /// <summary>
        /// Gets the physical dimension captionId
        /// </summary>
        /// <param name="pdGlobalId">The physical dimension id</param>
        /// <returns>The physical dimension captionId</returns>
        public override uint GetPhysicalDimensionCaptionId(string pdGlobalId)
        {
            // Returns 0 when the physical dimension is unknown.
            return GetPhysicalDimension(pdGlobalId)?.CaptionId ?? 0;
        }

        /// <summary>
        /// Gets the default caption of the physical dimension.
        /// </summary>
        /// <param name="pdGlobalId">The physical dimension id</param>
        /// <returns>A string</returns>
        public override string GetPhysicalDimensionDefaultCaption(string pdGlobalId)
        {
            return GetPhysicalDimension(pdGlobalId)?.Caption ?? null;
        }

        /// <summary>
        /// Gets the translated message associated with the caption ID
        /// </summary>
        /// <param name="captionId">The caption ID</param>
        /// <returns>The translated text</returns>
        public override string GetCaption(uint captionId)
        {
            // No translation is done here, and the id is returned formatted as a whole number.
            return $"{captionId:0}";
        }

        /// <summary>
        /// Gets a list of MTx definition
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <returns>A list of <see cref="ITestDefinition"/></returns> 
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter>? filter)
        {
            // Prepare the resulting dictionary
            IDictionary<string, ITestDefinition> result = new Dictionary<string, ITestDefinition>();

            // Returns an empty dictionary, not null, when no routines are cached.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.Routines == null)
            {
                return result;
            }

            // The routines in the result must belong to a MSW that is filtered.
            var mcContainers = FilterMainSoftwareContainers(filter, container.Iso15765.MainSoftwares, container.Iso15765.Routines);

            // Routine ids are collected from every filtered main software and deduplicated.
            var routineIds = mcContainers
                .SelectMany(mc => mc.Value.Routines.Select(r => r.Key))
                .Distinct()
                .ToList();

            // filter away all test bindings that does not have a test definition, which is a metadata error
            var metaData = container.Iso15765.Routines
                .Where(routine => routineIds.Contains(routine.Key))
                ?.Select(m => m.Value).ToList();

            foreach (IRoutineMetadata routineMetadata in metaData)
            {
                var testDefinition = new global::ElvaRo.ApciPlus.Domain.Models.Iso15765.RoutineMetadataTestDefinition
                {
                    TestCode = routineMetadata.RoutineCode,
                    ExecutionType = (Torronix.ApciPlus.Architecture.Entities.ExecutionType)routineMetadata.ExecutionType,
                    IsAutomaticStop = routineMetadata.IsAutomaticStop,
                    EcuSpecificExecutionStatusValues = GetEcuSpecificExecutionStatusValues(routineMetadata.EcuSpecificExecutionStatusValues),
                    InputDataDefinition = ConvertToValueRecord(routineMetadata.InputDataDefinition),
                    OutputDataDefinition = ConvertToValueRecord(routineMetadata.OutputDataDefinition),
                    AsyncStartOutputDataDefinition = ConvertToValueRecord(routineMetadata.AsyncStartOutputDataDefinition),
                    // The routine metadata holds no data definition texts.
                    DataDefinitionTexts = [],
                };
                // If two routine metadata entries share a RoutineCode, Dictionary.Add throws.
                result.Add(routineMetadata.RoutineCode, testDefinition);
            }

            return result;
        }

        /// <summary>
        /// Gets a list of MTx definitions
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="node">The node</param>
        /// <returns>A dictionary with the test definitions</returns> 
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter>? filter, INode node)
        {
            // Same result as the filter-only overload.
            return GetDefinitions(filter);
        }

        /// <summary>
        /// Gets a list of MTx bindings
        /// </summary>
        /// <param name="filter">The filter</param>
        /// <param name="node">The node</param>
        /// <returns>A dictionary with the test bindings</returns> 
        [SuppressMessage(null, "IDE0060", Justification = "Part of the interface")] // The unused parameters
        public override IDictionary<string, ITestBinding> GetBindings(FilterExpression<ITestFilter>? filter, INode node)
        {
            var result = new Dictionary<string, ITestBinding>();

            // Returns an empty dictionary, not null, when no main softwares are cached.
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.MainSoftwares == null)
            {
                return result;
            }

            var test = FilterMainSoftwareContainers(filter, container.Iso15765.MainSoftwares, container.Iso15765.Routines)
                .SelectMany(mc => mc.Value.Routines);

            foreach (KeyValuePair<string, ElvaRo.ApciPlus.Domain.Models.Iso15765.IRoutineBinding> r in test)
            {
                // If the same routine key appears in two filtered main softwares, the first
                // binding is kept.
                result.TryAdd(r.Key, r.Value);
            }

            return result;
        }

        /// <summary>
        /// Gets the unit by id.
        /// </summary>
        /// <param name="id">The id of the unit</param>
        /// <returns>The unit or null</returns>
        private IUnit GetUnit(string id)
        {
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.Units == null)
            {
                return null;
            }

            // This is a linear scan that ignores case. A miss returns the default pair, whose
            // Value is null.
            return container.Iso15765.Units
                .FirstOrDefault(f => f.Key.Equals(id, StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>
        /// Gets the physical dimension by id.
        /// </summary>
        /// <param name="id">The id of the physical dimension</param>
        /// <returns>The physical dimension or null</returns>
        private IPhysicalDimension GetPhysicalDimension(string id)
        {
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.PhysicalDimensions == null)
            {
                return null;
            }

            // This is a linear scan that ignores case. A miss returns the default pair, whose
            // Value is null.
            return container.Iso15765.PhysicalDimensions
                .FirstOrDefault(f => f.Key.Equals(id, StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>
        /// Gets the formula by id.
        /// </summary>
        /// <param name="id">The id of the formula</param>
        /// <returns>The formula or null</returns>
        private IFormula GetFormula(string id)
        {
            if (!dataSourceContainerCache.TryGetValue(Name, out IDataSourceContainer container) || container?.Iso15765?.Formulas == null)
            {
                return null;
            }

            // This is a linear scan that ignores case. A miss returns the default pair, whose
            // Value is null.
            return container.Iso15765.Formulas
                .FirstOrDefault(f => f.Key.Equals(id, StringComparison.OrdinalIgnoreCase)).Value;
        }

        #endregion IGenericInterpreter
    }
}
