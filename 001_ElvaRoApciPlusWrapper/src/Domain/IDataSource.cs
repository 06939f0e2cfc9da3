/*
 * Looks up reference data for diagnostics: parameter metadata and bindings, security data, DoIP
 * support and reset times by part numbers, freeze frame parameters and vehicle update settings. It
 * also enriches parameters and routine outputs. The internal members use library types such as
 * FilterExpression, INode and IParameterMetadata, or expose the wrapped data source, so only this
 * assembly can call them.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDataSource
    {
        internal IProdComDataSource Wrapped { get; }
        string Description { get; }

        void SaveDataSourceContainer(IDataSourceContainer dataSourceContainer);

        /// <summary>
        /// This takes the library's FilterExpression rather than the wrapper's IFilterExpression,
        /// so outside callers cannot reach it.
        /// </summary>
        internal IReadOnlyList<Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata> GetParameterMetadata(
            Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> parameterFilter);

        ISecurityData GetMhwSecurityData(string hwPartnumber);

        /// <summary>
        /// Besides the part number, this takes the chassis identification, node name and
        /// programming script ID, unlike GetMhwSecurityData, which takes only a hardware part
        /// number.
        /// </summary>
        ISecurityData GetPblSecurityData(string pblPartnumber, IChassisIdentification chassisId, INodeName nodeName, string programmingScriptId);

        /// <summary>
        /// IsDoipSupported and GetMaximumResetTimes take the same pair of part numbers and give the
        /// two values that IHardwareInformation exposes.
        /// </summary>
        bool IsDoipSupported(string pblPartnumber, string hwPartnumber);

        IMaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartnumber);

        internal IReadOnlyList<Torronix.ApciPlus.Architecture.ValueRecord.IParameterBinding> GetParameterBindings(
            Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> parameterFilter, Torronix.ApciPlus.Architecture.Entities.INode node, Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType preferredReadAccess);

        IReadOnlyDictionary<string, string> GetFreezeFrameParameters();

        IVehicleUpdateExecutionSettings GetVehicleUpdateExecutionSettings();

        IReadOnlyList<string> GetParameterPropertiesData(IReadOnlyList<string> parameterCodes,
            IMidMswDst1Tuple midMswDst1Tuple);
        /// <summary>
        /// Both Enrich methods return a value. Use the returned object, since the contract does not
        /// say whether the argument itself is changed.
        /// </summary>
        IParameter EnrichParameter(IParameter parameter);

        ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord EnrichRoutineOutputValue(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord rawValue, string routineCode);
    }
}
