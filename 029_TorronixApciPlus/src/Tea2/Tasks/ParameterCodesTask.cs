using System;
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.Tasks
{
	/// <summary>
	/// This Task facilitates the creation of parameter tasks based upon parameter requests.
	/// </summary>
	internal class ParameterCodesTask : Task
	{
		private readonly IParameterDataSource dataSource;

		private readonly IParameterProperties properties;

		private readonly FilterExpression<IParameterFilter> filter;

		private List<string> result;

        public ParameterCodesTask(IParameterDataSource dataSource, IParameterProperties properties, FilterExpression<IParameterFilter> filter, int priority)
            : base(priority)
		{
			this.dataSource = dataSource;
			this.properties = properties;
			this.filter = filter;
			this.result = new List<string>();
            // Progress only jumps from nothing to done, since the single query has no intermediate
            // steps.
            this.ProgressTracker = new BinaryProgressTracker();
		}

		public List<string> GetResult( List<ParameterException> exceptions )
		{
			// A failure is reported as one exception with no parameter id, because the query
			// covers all codes at once.
			if ( this.Exception != null )
				exceptions.Add( new ParameterException( null, this.Exception ) );
            // After a failure this is still the empty list set in the constructor.
            return result;
		}

		/// <summary>
		/// Executes the task. The task must assign the state itself when it's done or when 
		/// an exception is thrown.
		/// </summary>
		public override void Execute()
		{
            try
            {
                result = dataSource.GetParameterCodes(filter);
                Set(TaskState.Completed);
            }
            catch (Exception)
            {
                // The state must be set before rethrowing, since the task is required to set its
                // own state when it fails.
                Set(TaskState.Failed);
                throw;
            }
        }
    }
}
