using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{
    using System.Collections.ObjectModel;

    using ElvaRo.ApciPlus.Interfaces;

    using Torronix.ApciPlus.Architecture;
    using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
    using Torronix.ApciPlus.Architecture.Entities;
    using Torronix.ApciPlus.Architecture.ValueRecord;
    using Torronix.ApciPlus.Tea2;
    using Torronix.ApciPlus.Tea2.DataSource;
    using Torronix.ApciPlus.Tea2Plus;

    /// <summary>
    /// Class ProxyDataSource.
    /// </summary>
    internal partial class ProxyDataSource : DataSourceBase, IElvaRoDataSource
    {
        /// <summary>
        /// Gets the hardware or PBL information.
        /// </summary>
        /// <param name="partnumber">The partnumber.</param>
        /// <returns>HardwareInformation.</returns>
        public HardwareInformation GetHardwareOrPblInformation(string partnumber)
        {
            // Every lookup is passed as a lambda over the real data source instead of being called
            // directly, so ExecuteDataSourceExpression decides where and how the query runs;
            // arguments are captured by the lambda rather than evaluated here.
            return this.ExecuteDataSourceExpression(
                s => s.GetHardwareOrPblInformation(partnumber));
        }

        /// <summary>
        /// Gets the measurement systems.
        /// </summary>
        /// <returns>List&lt;MeasurementSystem&gt;.</returns>
        public List<MeasurementSystem> GetMeasurementSystems()
        {
            return this.ExecuteDataSourceExpression(s => s.GetMeasurementSystems());
        }

        /// <summary>
        /// Gets the mid captions.
        /// </summary>
        /// <param name="mids">The mids.</param>
        /// <returns>IMidCaptionResults.</returns>
        public IMidCaptionResults GetMidCaptions(IList<MidProductIdCaptionArgument> mids)
        {
            // The mids list is captured by reference in the expression; changes made to it by the
            // caller before the expression runs are seen by the real data source.
            return this.ExecuteDataSourceExpression(s => s.GetMidCaptions(mids));
        }

        /// <summary>
        /// Gets the min and max parameter codes for parameter code.
        /// </summary>
        /// <param name="paramCode">The param code.</param>
        /// <param name="mid">The mid.</param>
        /// <param name="partNumber">The part number.</param>
        /// <returns>The min and max parameter codes.</returns>
        public (string, string) GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber)
        {
            // The tuple is returned from the forwarded call unchanged; no null or range check is
            // applied to paramCode, mid or partNumber before forwarding.
            return this.ExecuteDataSourceExpression(s => s.GetMinAndMaxParameterCodesForParameterCode(paramCode, mid, partNumber));
        }

        /// <summary>
        /// Gets the min and max parameter codes for parameter code.
        /// </summary>
        /// <param name="paramCode">The param code.</param>
        /// <param name="mid">The mid.</param>
        /// <param name="partNumber">The part number.</param>
        /// <param name="minParam">The min param.</param>
        /// <param name="maxParam">The max param.</param>
        public void GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber, out string minParam, out string maxParam)
        {
            // The out-parameter overload delegates to the tuple overload, so the forwarded call is
            // made only once and both outputs come from the same result.
            var minAndMaxTuple = this.GetMinAndMaxParameterCodesForParameterCode(paramCode, mid, partNumber);

            // Item1 is the minimum and Item2 the maximum parameter code, in the order the tuple
            // overload returns them.
            minParam = minAndMaxTuple.Item1;
            maxParam = minAndMaxTuple.Item2;
        }

        /// <summary>
        /// Gets the parameter bindings.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="node">The node.</param>
        /// <param name="preferredReadAccess">The preferred read access.</param>
        /// <returns>IList&lt;IParameterBinding&gt;.</returns>
        public IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, INode node, ParameterAccessType preferredReadAccess)
        {
            // The node and vehicle overloads differ only in the second argument; overload
            // resolution inside the lambda picks the matching data-source method, so changing a
            // parameter type here changes which remote method is targeted.
            return this.ExecuteDataSourceExpression(s => s.GetParameterBindings(filter, node, preferredReadAccess));
        }

        /// <summary>
        /// Gets the parameter bindings.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="preferredReadAccess">The preferred read access.</param>
        /// <returns>IList&lt;IParameterBinding&gt;.</returns>
        public IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, IVehicle vehicle, ParameterAccessType preferredReadAccess)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterBindings(filter, vehicle, preferredReadAccess));
        }

        /// <summary>
        /// Gets the parameter codes.
        /// </summary>
        /// <param name="mid">The mid.</param>
        /// <param name="msw">The MSW.</param>
        /// <param name="level">The level.</param>
        /// <param name="groupCode">The group code.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> GetParameterCodes(byte mid, string msw, byte level, int groupCode)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterCodes(mid, msw, level, groupCode));
        }

        /// <summary>
        /// Gets the parameter codes.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> GetParameterCodes(FilterExpression<IParameterFilter> filter)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterCodes(filter));
        }

        /// <summary>
        /// Gets the parameter codes.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>ReadOnlyCollection&lt;System.String&gt;.</returns>
        ReadOnlyCollection<string> IParameterCodesSource.GetParameterCodes(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            // Explicit interface implementation: this overload is reachable only through an
            // IParameterCodesSource reference, not through a ProxyDataSource-typed variable.
            return this.ExecuteDataSourceExpression(s => s.GetParameterCodes(filter, vehicle));
        }

        /// <summary>
        /// Gets the parameter codes.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <returns>ReadOnlyCollection&lt;System.String&gt;.</returns>
        public ReadOnlyCollection<string> GetParameterCodes(DiagnosticObjectGroupCollection groups)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterCodes(groups));
        }

        /// <summary>
        /// Gets the parameter groups.
        /// </summary>
        /// <param name="midMswDst1Tuple">The mid MSW DST1 tuple.</param>
        /// <returns>Dictionary&lt;System.Int32, System.String&gt;.</returns>
        public Dictionary<int, string> GetParameterGroups(MidMswDst1Tuple midMswDst1Tuple)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterGroups(midMswDst1Tuple));
        }

        /// <summary>
        /// Gets the parameter metadata.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>IList&lt;IParameterMetadata&gt;.</returns>
        public IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            return this.ExecuteDataSourceExpression(s => s.GetParameterMetadata(filter, vehicle));
        }

        /// <summary>
        /// Gets the parameter metadata.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="includeDiagnosticObjectGroups">if set to <c>true</c> [include diagnostic object groups].</param>
        /// <param name="includeTranslatedTexts">if set to <c>true</c> [include translated texts].</param>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>IList&lt;IParameterMetadata&gt;.</returns>
        public IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, bool includeDiagnosticObjectGroups, bool includeTranslatedTexts, IVehicle vehicle)
        {
            // The two flags are forwarded as given, so any default for including diagnostic object
            // groups or translated texts belongs to the real data source.
            return this.ExecuteDataSourceExpression(s => s.GetParameterMetadata(filter, includeDiagnosticObjectGroups, includeTranslatedTexts, vehicle));
        }
    }
}
