/*
 * Runs the parameter binding query for a filter that is obtained through a delegate when the query
 * runs. It groups the returned bindings by parameter code and stores them as the task result. When
 * one side of a top-level binary filter is a code list longer than MaxParameterCodesInFilter, that
 * side is left out of the query and checked in memory instead. Query failures are logged and
 * rethrown wrapped with the source, interface and method names.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Executes the parameter code bindings query
    /// </summary>
    internal class ParameterBindingTask : ParameterDatabaseTask<IList<IParameterBinding>>
    {
        #region logs

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterBindingTask)));

        #endregion

        /// <summary>
        /// An IN-filter with many thousand parameter codes causes the MathApci native to run extremely slowly.
        /// Using no filter and instead sorting the result using that list of parameter codes speeds this up remarkably.
        /// This is a lower bound for how many parameter codes that will trigger this algoritm.
        /// </summary>
        private const int MaxParameterCodesInFilter = 42;

        private readonly IVehicle vehicle;
        private readonly ParameterAccessType preferredReadAccess;

        /// <summary>
        /// The filter is a delegate, so it is evaluated only in Query; callers can set the filter
        /// after this task has been constructed.
        /// </summary>
        internal ParameterBindingTask(IParameterDataSource dataSource, IVehicle vehicle, Func<FilterExpression<IParameterFilter>> parameterFilter, int priority, ParameterAccessType preferredReadAccess)
            : base(priority)
        {
            this.dataSource = dataSource;
            this.vehicle = vehicle;
            this.preferredReadAccess = preferredReadAccess;
            this.parameterFilter = parameterFilter;
        }

        protected override void Query()
        {
            if (dataSource == null)
            {
                throw log.Fatal(new DataSourceMissingException(typeof(IParameterDataSource)));
            }


            // When filtering is delayed, filter holds the remaining side only and parameterCodes
            // holds the codes to check against each binding.
            var delayParameterCodeFiltering = DelayParameterCodeFiltering(out var filter, out var parameterCodes);

            var bindings = QueryBindings(filter);

            result = new Dictionary<string, IList<IParameterBinding>>();

            foreach (var binding in bindings)
            {
                // Each binding is appended under its own code in the order the source returns it;
                // codes outside the delayed list are dropped.
                if (!delayParameterCodeFiltering || parameterCodes.Contains(binding.ParameterCode))
                {
                    if (!result.TryGetValue(binding.ParameterCode, out var bindingList))
                    {
                        bindingList = new List<IParameterBinding>();
                        result.Add(binding.ParameterCode, bindingList);
                    }
                    bindingList.Add(binding);
                }
            }
        }

        /// <summary>
        /// Only a top-level BinaryExpression whose side is a SingleExpression with a
        /// ParameterCodeFilter is inspected, and the left side is checked first. The limit is
        /// strict: 42 codes stay in the query, while 43 codes move the other side into the query
        /// and keep the codes for the in-memory check. Any other filter shape is returned unchanged
        /// with false.
        /// </summary>
        private bool DelayParameterCodeFiltering(out FilterExpression<IParameterFilter> filter, out List<string> parameterCodes)
        {
            filter = parameterFilter();
            parameterCodes = null;

            var binaryFilter = filter as BinaryExpression<IParameterFilter>;

            var leftCodeFilter = (binaryFilter?.Left as SingleExpression<IParameterFilter>)?.FilterObject as ParameterCodeFilter;
            if (leftCodeFilter != null)
            {
                if (leftCodeFilter.ParameterCodes.Count > MaxParameterCodesInFilter)
                {
                    filter = binaryFilter.Right;
                    parameterCodes = leftCodeFilter.ParameterCodes;
                    return true;
                }
            }

            var rightCodeFilter = (binaryFilter?.Right as SingleExpression<IParameterFilter>)?.FilterObject as ParameterCodeFilter;
            if (rightCodeFilter != null)
            {
                if (rightCodeFilter.ParameterCodes.Count > MaxParameterCodesInFilter)
                {
                    filter = binaryFilter.Left;
                    parameterCodes = rightCodeFilter.ParameterCodes;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any exception from the binding source is logged and rethrown as a
        /// DataSourceQueryException that names the source, interface and method.
        /// </summary>
        private IList<IParameterBinding> QueryBindings(FilterExpression<IParameterFilter> filter)
        {
            try
            {
                return dataSource.BindingSource.GetParameterBindings(filter, vehicle, preferredReadAccess);
            }
            catch (Exception e)
            {
                throw log.Error(new DataSourceQueryException(dataSource, "IParameterBindingSource", "GetParameterBindings", e));
            }
        }

        protected override string MeasurementName
        {
            get
            {
                return "ParamBind";
            }
        }
    }
}
