/*
 * Runs one query against a parameter data source for the property data a caller asked for, first
 * turning the requested parameter properties into search flags. Execute stores the data and marks
 * the task completed, or marks it failed and rethrows. GetResult then returns the stored data and
 * moves any task exception into the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class ParameterPropertiesDataTask : Architecture.Tasks.Task
    {
        private readonly IParameterDataSource dataSource;
        private readonly IParameterProperties properties;
        private ParameterPropertiesData result;

        public ParameterPropertiesDataTask(IParameterDataSource dataSource, IParameterProperties properties, IParameterFilter filter, bool abortOnError, int priority)
            : base(priority)
        {
            this.dataSource = dataSource;
            this.properties = properties;
            Filter = filter;
            result = null;
            ProgressTracker = new BinaryProgressTracker();
        }

        public IParameterFilter Filter { get; set; }

        /// <summary>
        /// The exception is reported with a null parameter id, since it belongs to the whole query.
        /// After a failure the returned data stays null.
        /// </summary>
        public ParameterPropertiesData GetResult(List<ParameterException> exceptions)
        {
            if (Exception != null)
            {
                exceptions.Add(new ParameterException((IParameterId)null, Exception));
            }
            return result;
        }

        /// <summary>
        /// The state is set on both paths. The rethrow lets the exception propagate after the task
        /// has been marked failed.
        /// </summary>
        public override void Execute()
        {
            var searchProps = GetSearchProperties(properties);
            try
            {
                result = dataSource.GetParameterPropertiesData(searchProps, Filter);
                Set(TaskState.Completed);
            }
            catch
            {
                Set(TaskState.Failed);
                throw;
            }
        }

        /// <summary>
        /// Flags combine: for example, Value together with TranslatedTexts gives MswProperties,
        /// Captions and Descriptions. Properties with none of these four flags give the default,
        /// empty search.
        /// </summary>
        private SearchProperties GetSearchProperties(IParameterProperties parameterProperties)
        {
            var searchProps = default(SearchProperties);

            // Definitions, bindings and values are built from the parameter properties the data
            // source returns for the unit's software.
            if (parameterProperties.HasFlag(ParameterProperty.Definition)
                || parameterProperties.HasFlag(ParameterProperty.Binding)
                || parameterProperties.HasFlag(ParameterProperty.Value))
            {
                searchProps |= SearchProperties.MswProperties;
            }

            // Translated texts need the captions and descriptions to be returned.
            if (parameterProperties.HasFlag(ParameterProperty.TranslatedTexts))
            {
                searchProps |= SearchProperties.Captions | SearchProperties.Descriptions;
            }

            return searchProps;
        }
    }
}
