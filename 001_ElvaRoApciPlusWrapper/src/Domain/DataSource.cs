/*
 * Wraps a ProdCom data source behind IDataSource. Most calls are forwarded, and the mapper service
 * turns wrapper arguments into library types and library results back into wrapper types.
 * EnrichParameter and EnrichRoutineOutputValue share one path: build a single-code filter, look up
 * the definition, load the raw value into it with SetValue, then map the definition back out.
 * GetParameterPropertiesData flattens a nested property dictionary into a list of parameter codes.
 * Several members are explicit IDataSource implementations that hand out library types directly.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlusWrapper.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Tea2Plus;
using IMapperService = ElvaRo.ApciPlusWrapper.Interfaces.IMapperService;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    // CA1063 - justification
    // The following constructor needs prodcomDataSource and mapperService to translate incoming APCI+ data
    // structures to their wrapper domain counterparts
#pragma warning disable CA1063
    internal class DataSource : IDataSource
    {
        /// <summary>
        /// The wrapped library source; each member below reaches it either directly or through
        /// GetParameterMetadata.
        /// </summary>
        private readonly IProdComDataSource wrapped;
        private readonly IMapperService mapperService;

        /// <summary>
        /// Rejects a null source or a null mapper with ArgumentNullException.
        /// </summary>
        internal DataSource(IProdComDataSource prodComDataSource, IMapperService mapperService)
        {
            ArgumentNullException.ThrowIfNull(prodComDataSource, nameof(prodComDataSource));
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));

            wrapped = prodComDataSource;
            this.mapperService = mapperService;
        }

        IProdComDataSource IDataSource.Wrapped => wrapped;

        /// <summary>
        /// Calls GetDescription on every read; the value is not cached.
        /// </summary>
        public string Description => wrapped.GetDescription();

        public void SaveDataSourceContainer(IDataSourceContainer dataSourceContainer)
        {
            wrapped.SaveDataSourceContainer(dataSourceContainer);
        }

        /// <summary>
        /// Passes the hardware part number through unchanged and maps the library security data to
        /// the wrapper ISecurityData.
        /// </summary>
        public ISecurityData GetMhwSecurityData(string hwPartnumber)
        {
            Torronix.ApciPlus.Tea2Plus.ISecurityData securityData = wrapped.GetMhwSecurityData(hwPartnumber);
            return mapperService.Map<ISecurityData>(securityData);
        }

        /// <summary>
        /// Maps nodeName to the library NodeName first, then passes only chassisId.ChassisId. A
        /// null chassisId therefore throws NullReferenceException before the library is called.
        /// </summary>
        public ISecurityData GetPblSecurityData(string pblPartnumber, IChassisIdentification chassisId, INodeName nodeName,
            string programmingScriptId)
        {
            Torronix.ApciPlus.Tea2Plus.Entities.NodeName wrappedNodeName = mapperService.Map<Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(nodeName);
            Torronix.ApciPlus.Tea2Plus.ISecurityData securityData = wrapped.GetPblSecurityData(pblPartnumber, chassisId.ChassisId, wrappedNodeName, programmingScriptId);
            return mapperService.Map<ISecurityData>(securityData);
        }

        public bool IsDoipSupported(string pblPartnumber, string hwPartnumber)
        {
            return wrapped.IsDoipSupported(pblPartnumber, hwPartnumber);
        }

        /// <summary>
        /// Same pattern as the security lookups: both part numbers are forwarded and the library
        /// result is mapped to the wrapper type.
        /// </summary>
        public IMaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartnumber)
        {
            Torronix.ApciPlus.Tea2Plus.MaximumResetTimes maxResetTimes = wrapped.GetMaximumResetTimes(pblPartnumber, hwPartnumber);
            return mapperService.Map<IMaximumResetTimes>(maxResetTimes);
        }

        /// <summary>
        /// Materializes the sequence so the caller gets a list that is not enumerated again. The
        /// lookup is by the filter alone: an empty vehicle narrows nothing.
        /// </summary>
        IReadOnlyList<Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata> IDataSource.GetParameterMetadata(Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> parameterFilter)
        {
            return wrapped.GetParameterMetadata(parameterFilter, false, true, new Torronix.ApciPlus.Architecture.Entities.Vehicle()).ToList();
        }

        /// <summary>
        /// Forwards filter, node and preferred read access unchanged and materializes the library
        /// sequence into a list.
        /// </summary>
        IReadOnlyList<Torronix.ApciPlus.Architecture.ValueRecord.IParameterBinding> IDataSource.GetParameterBindings(Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> parameterFilter, Torronix.ApciPlus.Architecture.Entities.INode node, Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType preferredReadAccess)
        {
            return wrapped.GetParameterBindings(parameterFilter, node, preferredReadAccess).ToList();
        }

        /// <summary>
        /// Returns the library's dictionary itself, with no mapping.
        /// </summary>
        IReadOnlyDictionary<string, string> IDataSource.GetFreezeFrameParameters()
        {
            return wrapped.GetFreezeFrameParameters();
        }

        /// <summary>
        /// Returns the library's settings object directly, without mapping.
        /// </summary>
        public IVehicleUpdateExecutionSettings GetVehicleUpdateExecutionSettings()
        {
            return wrapped.GetVehicleUpdateExecutionSettings();
        }

        /// <summary>
        /// Builds a library ParameterFilter from one mapped tuple and the given codes, queries with
        /// SearchProperties.None, and collects every non-null ParameterCode from the nested result.
        /// Example: two inner entries, one bound to code "A" and one with a null binding, yield
        /// ["A"]. A code found under two outer keys is listed twice.
        /// </summary>
        public IReadOnlyList<string> GetParameterPropertiesData(IReadOnlyList<string> parameterCodes, IMidMswDst1Tuple midMswDst1Tuple)
        {
            Torronix.ApciPlus.Tea2.MidMswDst1Tuple midMswDst1TupleWrapped = mapperService.Map<Torronix.ApciPlus.Tea2.MidMswDst1Tuple>(midMswDst1Tuple);

            // parameterCodes.ToList() copies the caller's codes, and a null parameterCodes throws
            // ArgumentNullException here.
            var parameterFilter = new Torronix.ApciPlus.Tea2.ParameterFilter(
                 new List<Torronix.ApciPlus.Tea2.MidMswDst1Tuple> { midMswDst1TupleWrapped },
                parameterCodes.ToList()
            );

            ParameterPropertiesData parameterPropertiesData = wrapped.GetParameterPropertiesData(SearchProperties.None, parameterFilter);

            // When IsNullOrEmpty reports no properties, an empty array is returned instead of an
            // empty list.
            if (parameterPropertiesData.ParameterProperties.IsNullOrEmpty())
            {
                return Array.Empty<string>();
            }

            var parameterCodesList = new List<string>();

            foreach (var entry in parameterPropertiesData.ParameterProperties)
            {
                // Skips inner entries whose value, binding or code is null; the order follows
                // dictionary enumeration and duplicates are kept.
                parameterCodesList.AddRange(entry.Value.Where(innerEntry => innerEntry.Value?.ParameterBinding?.ParameterCode != null)
                    .Select(innerEntry => innerEntry.Value.ParameterBinding.ParameterCode));
            }

            return parameterCodesList;
        }

        /// <summary>
        /// Only an ITea2PlusParameter can be enriched. Any other parameter, or one whose code has
        /// no metadata, comes back as the same object. Otherwise the result is a new IParameter
        /// mapped from the metadata, not the input instance.
        /// </summary>
        public IParameter EnrichParameter(IParameter parameter)
        {
            if (parameter is not ITea2PlusParameter wrappedParameter)
            {
                return parameter;
            }

            // Filters on exactly this parameter's code; only the first metadata entry returned is
            // used.
            var parameterFilter = new SingleExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>(
                 new Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter(new[] { wrappedParameter.Id.Code }));

            // The cast is needed because GetParameterMetadata is an explicit interface member and
            // cannot be called on this directly.
            Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata parameterMetadata = ((IDataSource)this).GetParameterMetadata(parameterFilter).FirstOrDefault();
            if (parameterMetadata is null)
            {
                return parameter;
            }

            // Loads the parameter's current value into the definition's value record before
            // mapping, so the mapped result carries both the metadata and the value. This changes
            // the metadata object the library returned.
            parameterMetadata.Definition.ValueRecord.SetValue(wrappedParameter.Value);

            return mapperService.Map<IParameter>(parameterMetadata);
        }

        /// <summary>
        /// Looks up the routine's test definition by code. Returns null when the library gives no
        /// dictionary, has no entry for routineCode, or the definition has no OutputDataDefinition;
        /// otherwise the mapped output definition is returned with rawValue set into it.
        /// </summary>
        public ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord EnrichRoutineOutputValue(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord rawValue, string routineCode)
        {
            // Single-code test filter; the result is still looked up by key below instead of
            // taking the first entry.
            var filter = new SingleExpression<Torronix.ApciPlus.Architecture.ITestFilter>(
                 new Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.TestCodeFilter(new[] { routineCode }));

            IDictionary<string, Torronix.ApciPlus.Architecture.ITestDefinition> tests = wrapped.GetDefinitions(filter);

            if (tests is null || !tests.TryGetValue(routineCode, out Torronix.ApciPlus.Architecture.ITestDefinition testDefinition))
            {
                return null;
            }

            if (testDefinition?.OutputDataDefinition is null)
            {
                return null;
            }

            // SetValue must run before Map so that the mapped record includes rawValue; it writes
            // into the library's definition object.
            testDefinition.OutputDataDefinition.SetValue(rawValue);
            return mapperService.Map<ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(testDefinition.OutputDataDefinition);
        }
    }
#pragma warning restore CA1063
}
