using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;

namespace Torronix.ApciPlus.Tea2.Tasks
{
	/// <summary>
	/// The task for handling display conditions
	/// </summary>
	internal class DisplayConditionTask : Tea2Plus.Tasks.DataSourceDictionaryTask<string>
	{
		private readonly IParameterDataSource parameterDataSource;
		private readonly ParameterFilter parameterFilter;
		private static readonly BothLogs log= new BothLogs(new DoubleLog(typeof(DisplayConditionTask)));

		/// <summary>
		/// Creates a new instance of the DisplayConditionTask object.
		/// </summary>
		/// <param name="parameterDataSource">The datasource.</param>
		/// <param name="parameterFilter">The filter to select parameters.</param>
		/// <param name="priority"></param>
		public DisplayConditionTask(IParameterDataSource parameterDataSource, ParameterFilter parameterFilter, int priority):base(priority)
		{
			this.parameterDataSource = parameterDataSource;
			this.parameterFilter = parameterFilter;
		}

		/// <summary>
		/// Queries the display conditions for the filtered software versions
		/// and parameter codes.
		/// </summary>
		protected override void Query()
		{
			// A missing source is reported as fatal before the query runs, so it never surfaces as
			// a query failure.
			if (parameterDataSource == null)
				throw log.Fatal(new DataSourceMissingException(typeof(IParameterDataSource)));

			result = this.QueryConditions();
		}

		/// <summary>
		/// Queries the DataSource for DisplayConditions
		/// </summary>
		private Dictionary<string, string> QueryConditions()
		{
			// Any failure from the source is wrapped with the interface and method name so the log
			// shows which lookup failed; the original exception is kept as the inner cause.
			try
			{
				// ParameterCodes is read at query time, so it must be set before the task runs.
				return this.parameterDataSource.GetDisplayConditions(parameterFilter.Msws, ParameterCodes);
			}
			catch (Exception e)
			{
				throw log.Error(new DataSourceQueryException(
					parameterDataSource, "IParameterDataSource", "GetDisplayConditions", e));
			}
		}

		/// <summary>
		/// Gets the name of the measurement.
		/// </summary>
		/// <value>The name of the measurement.</value>
		protected override string MeasurementName
		{
			get { return "DisplayConditionsQuery"; }
		}

		/// <summary>
		/// Must be assigned before the task runs; it is passed to the source as the codes to look
		/// up.
		/// </summary>
		public List<string> ParameterCodes { get; set; }
	}
}
