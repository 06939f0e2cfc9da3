/*
 * Forwards parameter, part, physical-dimension, signal-caption and relation lookups to
 * ExecuteDataSourceExpression, as part of a partial class. Every method here wraps a call to the
 * same-named method, with the same arguments in the same order, in a lambda over s. It then
 * returns whatever ExecuteDataSourceExpression yields, typed by the generic argument that matches
 * the method's own return type. None of these methods keeps state or checks its arguments, so any
 * handling of nulls or failures is left to ExecuteDataSourceExpression and the target.
 */
using ElvaRo.ApciPlus.Interfaces;
using System.Collections.Generic;
using System.Windows.Markup;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{
    partial class ProxyDataSource : DataSourceBase, IElvaRoDataSource
    {
        public IList<IParameterPresentation> GetParameterPresentations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            // The lambda only captures filter and vehicle; they are read when
            // ExecuteDataSourceExpression invokes it, not when this method runs.
            return ExecuteDataSourceExpression<IList<IParameterPresentation>>(s => s.GetParameterPresentations(filter, vehicle));
        }

        public ParameterStruct GetParameterProperties(string parameterCode, byte mid, string partNumber, string ds1PartNumber)
        {
            return ExecuteDataSourceExpression<ParameterStruct>(s => s.GetParameterProperties(parameterCode, mid, partNumber, ds1PartNumber));
        }

        /// <summary>
        /// The arguments must stay in this order: the two part numbers are both strings, and group,
        /// inclusiveFilterIds, exclusiveFilterIds and productId are all ints, so a swap would still
        /// compile.
        /// </summary>
        public ParameterPropertiesData GetParameterPropertiesData(SearchProperties searchProperties, byte mid, string mswPartNumber, string ds1PartNumber, byte level, int group, int inclusiveFilterIds, int exclusiveFilterIds, int productId)
        {
            return ExecuteDataSourceExpression<ParameterPropertiesData>(s => s.GetParameterPropertiesData(searchProperties, mid, mswPartNumber, ds1PartNumber, level, group, inclusiveFilterIds, exclusiveFilterIds, productId));
        }

        /// <summary>
        /// Overload resolution inside the lambda picks the target's two-argument overload from the
        /// types of properties and filter.
        /// </summary>
        public ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter)
        {
            return ExecuteDataSourceExpression<ParameterPropertiesData>(s => s.GetParameterPropertiesData(properties, filter));
        }

        public string GetPartCaption(string partNumber)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetPartCaption(partNumber));

        }

        public IPartCaptionResults GetPartCaptions(IList<string> partNumbers)
        {
            return ExecuteDataSourceExpression<IPartCaptionResults>(s => s.GetPartCaptions(partNumbers));
        }

        public PhysicalDimension GetPhysicalDimension(string glogbalId)
        {
            return ExecuteDataSourceExpression<PhysicalDimension>(s => s.GetPhysicalDimension(glogbalId));

        }

        /// <summary>
        /// Because of params, a call with no numbers forwards an empty array rather than null.
        /// </summary>
        public PidCaptionResults GetPidCaptions(params short[] pidNumbers)
        {
            return ExecuteDataSourceExpression<PidCaptionResults>(s => s.GetPidCaptions(pidNumbers));

        }

        public ISignalDetails GetPidDetails(short pid)
        {
            return ExecuteDataSourceExpression<ISignalDetails>(s => s.GetPidDetails(pid));
        }

        public PpidCaptionResults GetPpidCaptions(params short[] ppidNumbers)
        {
            return ExecuteDataSourceExpression<PpidCaptionResults>(s => s.GetPpidCaptions(ppidNumbers));

        }

        public ISignalDetails GetPpidDetails(short ppid)
        {
            return ExecuteDataSourceExpression<ISignalDetails>(s => s.GetPpidDetails(ppid));
        }

        /// <summary>
        /// Mid goes ahead of the params array, which the language requires to be the last
        /// parameter.
        /// </summary>
        public PsidCaptionResults GetPsidCaptionsForMid(byte Mid, params short[] psidNumbers)
        {
            return ExecuteDataSourceExpression<PsidCaptionResults>(s => s.GetPsidCaptionsForMid(Mid, psidNumbers));
        }

        /// <summary>
        /// Each PsidFmiTuple is forwarded as given, together with Mid.
        /// </summary>
        public PsidFmiCaptionsResult GetPsidFmiCaptions(byte Mid, params PsidFmiTuple[] psidFmi)
        {
            return ExecuteDataSourceExpression<PsidFmiCaptionsResult>(s => s.GetPsidFmiCaptions(Mid, psidFmi));
        }

        /// <summary>
        /// This takes the same filter and vehicle pair as GetParameterPresentations, so both can be
        /// called with one filter.
        /// </summary>
        public IRelationsResult GetRelations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            return ExecuteDataSourceExpression<IRelationsResult>(s => s.GetRelations(filter, vehicle));
        }
    }
}
