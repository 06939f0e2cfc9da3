using System;
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;

namespace Torronix.ApciPlus.Tea2.Tasks
{
	/// <summary>
	/// This task specializes in binding parameters to MidMswDst tuples
	/// </summary>
	internal class ParameterBindingTask : Task
	{
		private readonly IParameterDataSource parameterDataSource;

		private readonly MidMswDst1Tuple midMswDst1Tuple;

		private readonly IList<Tea2Parameter> parameters;
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterBindingTask)));

		/// <summary>
		/// Creates a new instance of the parameter binding task class
		/// </summary>
		/// <param name="parameterDataSource">Parameter data source</param>
		/// <param name="midMswDst1Tuple">Id and software versions of the node</param>
		/// <param name="parameters">One or more parameters with codes</param>
		/// <param name="priority">Priority of the task</param>
		internal ParameterBindingTask(IParameterDataSource parameterDataSource, MidMswDst1Tuple midMswDst1Tuple,
			IList<Tea2Parameter> parameters, int priority)
			: base(priority)
		{
			this.parameterDataSource = parameterDataSource;
			this.midMswDst1Tuple = midMswDst1Tuple;
			this.parameters = parameters;
		}

		/// <summary>
		/// Binds parameters.
		/// </summary>
		public override void Execute()
		{
			if (parameterDataSource == null)
				throw log.Fatal(new DataSourceMissingException(typeof(IParameterDataSource)));

			foreach (Tea2Parameter parameter in parameters)
			{
				// An existing binding is reused only when it was made for this exact node and
				// software versions; a binding for another tuple is replaced.
				if (parameter.ParameterBinding != null && parameter.ParameterBinding.MidMswDst1Tuple.Equals(midMswDst1Tuple))
					continue; // No need to get if we already have a binding, and it is correct

				try
				{
					// The lookup uses the node id and both software part numbers, so the same code
					// can bind differently on another software version.
					ParameterStruct parameterStruct = parameterDataSource.GetParameterProperties(parameter.Id.Code, midMswDst1Tuple.Mid, midMswDst1Tuple.Msw, midMswDst1Tuple.Dst1);
					parameter.ParameterBinding = new ParameterBinding(parameterStruct, midMswDst1Tuple, parameter.Id.Code);
				}
				catch (ApcidbException)
				{
					// Only a database error marks the task failed before rethrowing; any other
					// exception propagates without setting the state here.
					this.Set(TaskState.Failed);
					// Parameters bound before the failure keep their new bindings.
					throw;
				}
			}

			this.Set(TaskState.Completed);
		}
	}
}
