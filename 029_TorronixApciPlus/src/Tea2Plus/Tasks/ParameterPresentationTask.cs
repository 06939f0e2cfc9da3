/*
 * Loads parameter presentations from a parameter data source into a dictionary keyed by parameter
 * code. The filter delegate is called at query time, not at construction. The optional vehicle is
 * passed through to the presentation source. Failures from the source are logged and rethrown
 * wrapped in DataSourceQueryException.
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
	class ParameterPresentationTask : ParameterDatabaseTask<IParameterPresentation>
	{
		#region Instance fields

		private static readonly BothLogs log = new(new DoubleLog(typeof(ParameterPresentationTask)));
		private IVehicle? vehicle;

		#endregion

		#region Functions and events

		/// <summary>
		/// The constructor stores into fields inherited from ParameterDatabaseTask. The null checks
		/// run through Check with this class's log.
		/// </summary>
		internal ParameterPresentationTask(IParameterDataSource dataSource, Func<FilterExpression<IParameterFilter>> parameterFilter, IVehicle? vehicle, int priority) : base(priority)
		{
			Check.NotNull.Require(log, dataSource, nameof(dataSource));
			Check.NotNull.Require(log, parameterFilter, nameof(parameterFilter));
			this.dataSource = dataSource;
			this.parameterFilter = parameterFilter;
			this.vehicle = vehicle;
		}

		protected override void Query()
		{
			if (dataSource == null)
			{
				throw log.Fatal(new DataSourceMissingException(typeof(IParameterDataSource)));
			}
			// A new dictionary replaces any earlier result on each query. Dictionary.Add throws if
			// two presentations share a ParameterCode.
			result = new Dictionary<string, IParameterPresentation>();
			foreach (IParameterPresentation presentation in QueryPresentations())
			{
				result.Add(presentation.ParameterCode, presentation);
			}
		}

		private IList<IParameterPresentation> QueryPresentations()
		{
			try
			{
				// parameterFilter() is evaluated here, so the filter reflects conditions at query
				// time.
				return dataSource.PresentationSource.GetParameterPresentations(parameterFilter(), vehicle);
			}
			catch (Exception ex)
			{
				throw log.Error(new DataSourceQueryException(dataSource, "IParameterPresentationSource", "GetParameterPresentations", ex));
			}
		}

		#endregion

		#region Not public instance properties and methods

		protected override string MeasurementName => "ParamPresent";

		#endregion
	}
}
