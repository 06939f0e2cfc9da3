/*
 * Resets the ECUs on one vehicle connection using the session coordinator found for Connection. A
 * null or empty Nodes list means one ResetAll call; otherwise each listed node is reset in order.
 * ExecuteAsync(object) runs the work on a background task and reports through events, and
 * CancelAsync stops that task. ExecuteAsync(CancellationToken) does the same resets without events
 * and returns the result as a task.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    ///     Provides a mechanism for resetting one specific node or all nodes
    ///     in current vehicle.
    /// </summary>
    internal class Tea2PlusApciResetNodeRequest
    {
        /// <summary>
        /// Key for the session coordinator lookup, so it must be set before either ExecuteAsync
        /// runs.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        /// Null or empty selects ResetAll on the connection; otherwise each node is reset using its
        /// own MaximumResetTimes.
        /// </summary>
        public IReadOnlyList<Tea2PlusNode> Nodes { get; set; }

        public ECUResetSubfunction ECUResetSubfunction { get; set; }

        /// <summary>
        /// Shared by ExecuteAsync(object) and CancelAsync, and null when no event-based run is
        /// active. Both the task's finally block and CancelAsync set it back to null.
        /// </summary>
        private Task executeAsyncTask;
        private CancellationTokenSource executeAsyncCts;

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<AsyncCompletedEventArgs> AsyncOperationCompleted;

        /// <summary>
        ///     Sends a cancellation request to a running operation.
        /// </summary>
        public void CancelAsync()
        {
            try
            {
                if (executeAsyncTask != null)
                {
                    // Wait blocks until the loop next checks the token. Since the token is only
                    // checked between nodes, a reset that is already under way finishes first.
                    executeAsyncCts.Cancel();
                    executeAsyncTask.Wait();
                }
            }
            finally
            {
                // These run even if Wait throws, so a later ExecuteAsync starts from cleared
                // fields.
                executeAsyncCts = null;
                executeAsyncTask = null;
            }
        }

        /// <summary>
        ///     Starts the operation. Another call cannot be made until the first one has
        ///     completed.
        /// </summary>
        /// <param name="userState">
        ///     An optional parameter specifying a user state that may be needed in the
        ///     callback function.
        /// </param>
        public void ExecuteAsync(object userState)
        {
            executeAsyncCts = new CancellationTokenSource();
            var token = executeAsyncCts.Token;
            // The task is created cold and only started at the end, so both fields are assigned
            // before the body can clear them in its finally block.
            executeAsyncTask = new Task(() =>
            {
                try
                {
                    RaiseProgressChanged(0, userState);

                    if (!Nodes.IsNullOrEmpty())
                    {
                        var sessions = Tea2PlusContext.SessionManager.SessionCoordinators[Connection].NodeSessions;
                        var progressPerNode = 0;
                        // With 3 nodes, the tick is floor(100 / 3) = 33, so progress reads 33, 66
                        // and 99 before the final 100. With more than 100 nodes, the tick is 0 and
                        // progress stays at 0 until that final 100.
                        var progressTickPerNode = (int)Math.Floor(100.0 / Nodes.Count);

                        RaiseProgressChanged(0, userState);

                        for (var i = 0; i < Nodes.Count; i++)
                        {
                            // The token is checked only before each node. A cancelled run reports
                            // Cancelled true, never reaches progress 100 and does not raise the
                            // success event.
                            if (token.IsCancellationRequested)
                            {
                                AsyncOperationCompleted?.Invoke(this, new AsyncCompletedEventArgs(null, true, userState));
                                return;
                            }

                            var node = Nodes[i];
                            sessions[node.Id].Reset(ECUResetSubfunction, forceReset: false, maximumResetTimes: node.MaximumResetTimes);
                            progressPerNode += progressTickPerNode;
                            RaiseProgressChanged(progressPerNode, userState);
                        }

                        RaiseProgressChanged(100, userState);

                        RaiseCompletedSuccessfully(userState);
                    }
                    else
                    {
                        // In the empty-list case, all nodes are reset in a single call, so
                        // progress goes straight from 0 to 100.
                        Tea2PlusContext.SessionManager.SessionCoordinators[Connection].ResetAll(ECUResetSubfunction, forceReset: false);
                        RaiseProgressChanged(100, userState);

                        RaiseCompletedSuccessfully(userState);
                    }
                }
                catch (Exception exception)
                {
                    // An exception from the lookup or from any reset ends the run. It is reported
                    // through AsyncOperationCompleted with Cancelled false rather than escaping
                    // the task.
                    RaiseCompletedWithError(exception, userState);
                }
                finally
                {
                    executeAsyncCts = null;
                    executeAsyncTask = null;
                }
            }, executeAsyncCts.Token);

            executeAsyncTask.Start();
        }

        /// <summary>
        ///     Starts the operation. Another call cannot be made until the first one has
        ///     completed.
        /// </summary>
        /// <returns>The result of the executed operation or the transferred data.</returns>
        public Task<AsyncCompletedEventArgs> ExecuteAsync(CancellationToken cancellationToken)
        {
            // This overload raises no events and sets userState to null. If the token is already
            // cancelled before Task.Run starts, the body never runs; an exception from a reset
            // faults the returned task.
            return Task.Run(() =>
            {
                if (!Nodes.IsNullOrEmpty())
                {
                    var sessions = Tea2PlusContext.SessionManager.SessionCoordinators[Connection].NodeSessions;
                    for (var i = 0; i < Nodes.Count; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return new AsyncCompletedEventArgs(null, true, null);
                        }

                        var node = Nodes[i];
                        sessions[node.Id].Reset(ECUResetSubfunction, forceReset: false, maximumResetTimes: node.MaximumResetTimes);
                    }
                }
                else
                {
                    Tea2PlusContext.SessionManager.SessionCoordinators[Connection].ResetAll(ECUResetSubfunction, forceReset: false);
                }

                // Reaching this point means every reset finished without an early stop, so the
                // result reports no error and not cancelled.
                return new AsyncCompletedEventArgs(null, false, null);
            }, cancellationToken);
        }

        private void RaiseProgressChanged(int progress, object userState)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, userState));
        }

        private void RaiseCompletedSuccessfully(object userState)
        {
            AsyncOperationCompleted?.Invoke(this, new AsyncCompletedEventArgs(null, false, userState));
        }

        private void RaiseCompletedWithError(Exception exception, object userState)
        {
            AsyncOperationCompleted?.Invoke(this, new AsyncCompletedEventArgs(exception, false, userState));
        }
    }
}
