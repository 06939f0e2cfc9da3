/*
 * Writes a list of parameters to one node and then returns the node to normal mode. The
 * constructor queues a ParameterBindingTask first, then one write task per parameter chosen by
 * parameter kind (address or PPID) and value shape (string or stored data), and finally a Cliff
 * that runs SetEcuInNormalMode. Each write task is handed this instance as its IReportParameter,
 * whose Add overloads fill both the unpopped and the result lists. PopProgressItems drains
 * unpopped for incremental reporting, while GetResult returns the full result list together with
 * the collected errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2.Tasks
{
	/// <summary>
	/// A Task for updating a node with parameter data.
	/// </summary>
	internal class NodeParameterUpdateTask : SequentialTaskSet, IReportParameter
	{
		internal Tea2Node node;
        private readonly IParameterDataSource parameterDataSource;
		private readonly IList<Tea2Parameter> parameters;
        private ParameterBindingTask bindingTask;
		/// <summary>
		/// One entry per parameter is added here when the switch to normal mode fails, so a single
		/// failure appears once for every parameter.
		/// </summary>
		private readonly List<ParameterNodeException> setEcuInNormalModeExceptions =
			new List<ParameterNodeException>();
		/// <summary>
		/// Holds parameters reported since the last PopProgressItems call; unlike result, it is
		/// cleared on each pop.
		/// </summary>
		private readonly List<Tea2Parameter> unpopped = new List<Tea2Parameter>();
        private readonly List<Tea2Parameter> result = new List<Tea2Parameter>();
        private readonly bool abortNodeOnFirstFailure;
        private readonly IApciService apciService;
        private readonly ComProps comProps;
        private readonly int priority;

        /// <summary>
        /// Creates a task that binds the parameters, writes them to the node
        /// and finally sets the node in normal mode.
        /// </summary>
        internal NodeParameterUpdateTask( IApciService apciService, ComProps comProps, Tea2Node node,IParameterDataSource parameterDataSource, IList<Tea2Parameter> parameters, bool abortNodeOnFirstFailure, int priority, ApciWrapper.Apci.Fingerprint fingerprint)
            : base(priority)
        {
            this.apciService = apciService;
            this.comProps = comProps;
            this.node = node;
            this.parameterDataSource = parameterDataSource;
            // The list is copied so later changes to the caller's list do not alter the queued
            // tasks, but the Tea2Parameter objects are shared, so bindings set by the binding task
            // are visible to the write tasks.
            this.parameters = new List<Tea2Parameter>(parameters);
            this.abortNodeOnFirstFailure = abortNodeOnFirstFailure;
            this.priority = priority;

            // The binding task is queued before any write task, so it comes first in Tasks.
            AddParameterBindingTask();
            foreach (Tea2Parameter parameter in this.parameters)
            {
                // A parameter that is neither an AddressParameter nor a PpidParameter, or whose
                // value is neither a StringRecord nor an IHaveStorage, gets no write task and
                // never reaches the result.
                if (parameter is AddressParameter)
                {
                    ValueRecord.StringRecord stringRecord = parameter.Value as ValueRecord.StringRecord;
                    if (stringRecord != null)
                    {
                        StringBuilder stringBuilder = new StringBuilder((string)stringRecord.Value.Value);
                        WriteStringParameterTask task = new WriteStringParameterTask(apciService, comProps, parameter.Id.Code, parameter, stringBuilder, fingerprint, this, priority);
                        // The predicate ignores the task and yields true exactly when
                        // abortNodeOnFirstFailure is false.
                        this.Add(new Shield<WriteStringParameterTask>(task, t=> !this.abortNodeOnFirstFailure));
                        
                    }
                    else
                    {
                        ValueRecord.IHaveStorage hasStorage = parameter.Value as ValueRecord.IHaveStorage;
                        if (hasStorage != null)
                        {
                            WriteNumericParameterTask task = new WriteNumericParameterTask(apciService, comProps, parameter.Id.Code, parameter, hasStorage.DataArray, fingerprint, this, priority);
                            this.Add(new Shield<WriteNumericParameterTask>(task, t => !this.abortNodeOnFirstFailure));
                        }
                    }

                }
                else if (parameter is PpidParameter)
                {
                    ValueRecord.StringRecord stringRecord = parameter.Value as ValueRecord.StringRecord;
                    if (stringRecord != null)
                    {
                        StringBuilder stringBuilder = new StringBuilder((string)stringRecord.Value.Value);
                        WriteStringPpidTask task = new WriteStringPpidTask(apciService, comProps, parameter.Id.Code, parameter, stringBuilder, this, priority);
                        this.Add(new Shield<WriteStringPpidTask>(task, t => !this.abortNodeOnFirstFailure));

                    }
                    else
                    {
                        ValueRecord.IHaveStorage hasStorage = parameter.Value as ValueRecord.IHaveStorage;
                        if (hasStorage != null)
                        {
                            WriteNumericPpidTask task = new WriteNumericPpidTask(apciService, comProps, parameter.Id.Code, parameter, hasStorage.DataArray, this, priority);
                            this.Add(new Shield<WriteNumericPpidTask>(task, t => !this.abortNodeOnFirstFailure));
                        }
                    }

                }
            }
            // Queued last, so the normal-mode switch comes after every write task.
            this.Add(new Cliff(this, this.SetEcuInNormalMode));
        }

        private void SetEcuInNormalMode()
        {
            try
            {
                Thread.Sleep(40);
                bool haveToRestartCommunicationModule;
                apciService.SetEcuNormalMode(node.Mid, comProps, out haveToRestartCommunicationModule);
            }
            catch (Exception e)
            {
                // Any exception from the mode switch is turned into one ParameterNodeException for
                // each parameter. None is rethrown, so GetResult is the only place these errors
                // surface.
                foreach ( var parameter in this.parameters )
                    this.setEcuInNormalModeExceptions.Add( new ParameterNodeException( parameter.Id, this.node.Id, e ) );
            }
        }

        private void AddParameterBindingTask()
        {
            // The binding key is built from the node's Mid, MswPartnumber and Ds1Partnumber;
            // ParameterBindingTask skips parameters already bound to an equal tuple.
            bindingTask = new ParameterBindingTask(parameterDataSource, new MidMswDst1Tuple(node.Mid, node.MswPartnumber, node.Ds1Partnumber), parameters, priority);
            this.Add(bindingTask);
        }

		/// <summary>
		/// Adds a parameter to the result. This will be listed in GetResult as a successful update.
		/// </summary>
		/// <param name="parameter">The successfully updated parameter.</param>
		public void Add(Tea2Parameter parameter)
		{
			this.unpopped.Add(parameter);
			this.result.Add(parameter);
        }

        /// <summary>
        /// Add a parameter with fingerprint.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="fingerprint"></param>
        public void Add(Tea2Parameter parameter, Fingerprint fingerprint)
        {
            this.unpopped.Add(parameter);
            this.result.Add(parameter);
        }

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <param name="errors"></param>
		/// <returns></returns>
		public UpdateNode GetResult(List<ParameterNodeException> errors)
		{
			// Only task exceptions of type ParameterNodeException are collected; other exception
			// types are dropped here. A parameter can appear both in the returned result and in
			// errors if the later mode switch failed.
			errors.AddRange( this.Tasks.Where( t => t.Exception is ParameterNodeException ).Select( t => t.Exception as ParameterNodeException ) );
			errors.AddRange( this.setEcuInNormalModeExceptions );
            return new UpdateNode(this.node.Id, this.result);
        }

		/// <summary>
		/// Returns the parameters added since the last call and clears them.
		/// </summary>
		/// <returns>List of parameters that were updated since the last call.</returns>
		public override object PopProgressItems()
		{
			// The pending items are copied before unpopped is cleared, so each reported parameter
			// is handed out by exactly one pop.
			var progressItems = new List<Tea2Parameter>();
			progressItems.AddRange(unpopped);
			unpopped.Clear();
			return progressItems;
		}

		/// <summary>
		/// Gets the progress of the task.
		/// </summary>
		/// <returns></returns>
		public override Architecture.Tasks.Progress GetProgress()
		{
			// Returning early avoids dividing by zero when there are no tasks.
			if (Tasks.Count == 0)
				return new Architecture.Tasks.Progress(0);

			// Each task contributes an equal share. For example, with four tasks at 100, 100, 50
			// and 0 percent, the total is 0.25 × 250 = 62.5.
			double stepSize = 1.0 / Tasks.Count;
			double progress = 0;

			foreach (ITask task in Tasks)
			{
				progress += (stepSize * task.GetProgress().Percentage);
			}
			// Math.Round rounds midpoints to the even number by default, so 62.5 becomes 62.
			return new Architecture.Tasks.Progress((int)Math.Round(progress));
		}
	}
}
