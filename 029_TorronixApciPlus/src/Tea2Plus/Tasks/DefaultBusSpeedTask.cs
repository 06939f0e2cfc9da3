/*
 * Runs a transition service task and then makes sure the connection is back on a given default
 * baud rate, timing the sequence. Steps are added in this order: a Cliff that starts the
 * stopwatch, the shielded transition task, an optional Cliff that appends a confirmation task from
 * the factory when the transition completed, and a Cliff that adds a bus speed change if needed
 * followed by an evaluation step. Subclasses override ContinueDespiteFailure and
 * EvaluateTransition to shape failure handling and the final evaluation.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class DefaultBusSpeedTask : SequentialTaskSet
    {
        private BaudrateIdentifier defaultBaudrate;
        private ChangeConnectionBusSpeedTask connectionBusSpeedTask;
        private Stopwatch stopwatch;

        internal DefaultBusSpeedTask(ServiceTask transitionTask, bool continueOnError,
            BaudrateIdentifier defaultBaudrate, int priority, Func<DefaultBusSpeedTask, ITask> confirmTaskFactory = null)
            : base(priority)
        {
            this.defaultBaudrate = defaultBaudrate;
            TransitionTask = transitionTask;
            this.confirmTaskFactory = confirmTaskFactory;

            // Creating the stopwatch as the first step means ElapsedTimeMs counts from when the
            // set runs, not from construction.
            Add(new Cliff(this, InitTimer));

            if (continueOnError)
            {
                Add(new Shield<ServiceTask>(transitionTask));
            }
            else
            {
                // When continueOnError is false, the shield gets IgnoreFailure, so a subclass
                // decides through ContinueDespiteFailure how a failed transition is treated.
                Add(new Shield<ServiceTask>(transitionTask, IgnoreFailure));
            }

            if (this.confirmTaskFactory != null)
            {
                // The lambda checks the transition state only when this step runs, after the
                // transition itself.
                Add(new Cliff(this, () => AddDetectAwakeAfterSuccessfulReset(transitionTask)));
            }

            Add(new Cliff(this, ContinueAfterTransition));
        }

        private void InitTimer()
        {
            stopwatch = new Stopwatch(Stopwatch.TimeUnit.Nanoseconds);
        }

        private readonly Func<DefaultBusSpeedTask, ITask> confirmTaskFactory;

        private void AddDetectAwakeAfterSuccessfulReset(ServiceTask resetTask)
        {
            if (resetTask.State == TaskState.Completed)
            {
                ITask confirmTask = confirmTaskFactory(this);
                Add(confirmTask);
            }
        }

        public ServiceTask TransitionTask { get; }

        /// <summary>
        /// When the base reports no exception, GetFirstException supplies one.
        /// </summary>
        public override Exception Exception => base.Exception ?? GetFirstException();

        private bool IgnoreFailure(ServiceTask task)
        {
            return ContinueDespiteFailure(task);
        }

        protected virtual bool ContinueDespiteFailure(ServiceTask task)
        {
            return false;
        }

        private void ContinueAfterTransition()
        {
            EvaluateBusSpeed();
            // The evaluation step is added after any bus speed task, so it comes after the speed
            // change in the sequence.
            Add(new Cliff(this, EvaluateSuccess));
        }

        private void EvaluateSuccess()
        {
            EvaluateTransition();
        }

        protected virtual void EvaluateTransition()
        {
        }

        private void EvaluateBusSpeed()
        {
            // The connection is switched only when its current speed differs from the default, so
            // a bus already at the default gets no extra task.
            if (ServiceTask.GetCurrentBusSpeedIdentifier(TransitionTask.AppLayer) != defaultBaudrate)
            {
                var connection = Tea2PlusContext.CommunicationBroker.GetConnection(TransitionTask.AppLayer);
                this.connectionBusSpeedTask =
                    new ChangeConnectionBusSpeedTask(connection, defaultBaudrate, Priority);
                Add(this.connectionBusSpeedTask);
            }
        }

        protected override string LocalToString(int nestingLevel)
        {
            return base.LocalToString(nestingLevel) + ", Type=DefaultBusSpeed";
        }

        public long ElapsedTimeMs
        {
            get
            {
                // Zero until the timer step has run.
                if (stopwatch == null)
                {
                    return 0;
                }

                return Stopwatch.TicksToMs(stopwatch.Ticks);
            }
        }
    }
}
