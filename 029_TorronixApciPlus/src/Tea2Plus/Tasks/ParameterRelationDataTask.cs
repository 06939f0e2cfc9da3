/*
 * Fetches parameter relations from a min/max parameter source, using a filter delegate and an
 * optional vehicle, and keeps the single result for GetResult. Exceptions from the source are
 * logged and rethrown as DataSourceQueryException that names the source interface and method.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ParameterRelationDataTask : DataSourceTask
	{
		#region Instance fields

		internal IMinMaxParameterSource source;
		private readonly Func<FilterExpression<IParameterFilter>> filter;
		private static readonly BothLogs log = new(new DoubleLog(typeof(ParameterRelationDataTask)));
		private readonly IVehicle? vehicle;
		/// <summary>
		/// Stays null until Query succeeds.
		/// </summary>
		private IRelationsResult? result;

		#endregion

		#region Functions and events

		public ParameterRelationDataTask(IMinMaxParameterSource source, Func<FilterExpression<IParameterFilter>> filter, int priority, IVehicle? vehicle) : base(priority)
		{
			Check.Require(log, source != null, nameof(source), "Must have data source");
			Check.Require(log, filter != null, nameof(filter), "Must have a filter.");
			this.source = source;
			this.filter = filter;
			this.vehicle = vehicle;
		}

		/// <summary>
		/// Calls the delegate on every access, so each read can return a different filter.
		/// </summary>
		public FilterExpression<IParameterFilter> ParameterFilter => filter.Invoke();

		protected override void Query()
		{
			if (source == null)
			{
				throw log.Fatal(new DataSourceMissingException(typeof(IMinMaxParameterSource)));
			}
			result = QueryRelations();
		}

		private IRelationsResult QueryRelations()
		{
			try
			{
				// Reading ParameterFilter here evaluates the filter at the moment of the query.
				return source.GetRelations(ParameterFilter, vehicle);
			}
			catch (Exception ex)
			{
				throw log.Error(new DataSourceQueryException(source, "IMinMaxParameterSource", "GetRelations", ex));
			}
		}

		#endregion

		#region Not public instance properties and methods

		protected override string MeasurementName => "RelationsQuery";

		/// <summary>
		/// Returns null before Query has run or after it threw.
		/// </summary>
		public IRelationsResult? GetResult()
		{
			return result;
		}

		#endregion
	}
}
