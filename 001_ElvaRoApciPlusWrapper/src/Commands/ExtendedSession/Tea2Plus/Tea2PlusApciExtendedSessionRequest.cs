using System.ComponentModel;
using Serilog;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;

/// <summary>
/// Enters the extended session on the coordinator registered for this connection.
/// </summary>
internal class Tea2PlusApciExtendedSessionRequest
{
    public IConnection Connection { get; set; }

    public ILogger? Logger { get; set; }

    public Task<AsyncCompletedEventArgs> ExecuteAsync(CancellationToken cancellationToken)
    {
        // The token only stops the work from starting; once running, entering the session cannot
        // be cancelled.
        return Task.Run(() =>
        {
            Logger?.Information("Entering the extended session functionally");
            Tea2PlusContext.SessionManager.SessionCoordinators[Connection].EnterFunctionally();
            // Always reports success without cancellation; an exception from EnterFunctionally
            // faults the task instead.
            return new AsyncCompletedEventArgs(null, false, null);
        }, cancellationToken);
    }
}
