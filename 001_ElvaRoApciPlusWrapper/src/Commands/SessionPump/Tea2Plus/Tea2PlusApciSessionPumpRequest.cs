/*
 * Connection and Duration must be set before ExecuteAsync runs; the work runs through Task.Run on
 * the connection's session coordinator from Tea2PlusContext, and the finally block pairs each
 * enter with a leave.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;

/// <summary>
/// Enters the extended session on every control unit of the connection, keeps it open for
/// Duration while reporting the elapsed share each second, then leaves it.
/// </summary>
internal class Tea2PlusApciSessionPumpRequest
{
    public IConnection Connection { get; set; }

    public TimeSpan Duration { get; set; }

    public Task<AsyncCompletedEventArgs> ExecuteAsync(IProgress<ProgressChangedEventArgs> progress, CancellationToken cancellationToken)
    {
        return Task.Run(async () =>
        {
            var sessionCoordinator = Tea2PlusContext.SessionManager.SessionCoordinators[Connection];
            sessionCoordinator.EnterFunctionally();
            try
            {
                var start = DateTime.UtcNow;
                // A zero or negative Duration skips the loop, so no report is made and the
                // division below never sees zero ticks.
                for (var elapsed = TimeSpan.Zero; elapsed < Duration; elapsed = DateTime.UtcNow - start)
                {
                    // Duration 10 s and elapsed 2.5 s give 100 × 25,000,000 / 100,000,000 = 25.
                    progress.Report(new ProgressChangedEventArgs((int)(100 * elapsed.Ticks / Duration.Ticks), null));
                    // The last wait shrinks to the remaining time, e.g. 0.4 s left waits 0.4 s;
                    // cancellation throws here and the finally still leaves the session.
                    await Task.Delay(TimeSpan.FromSeconds(1) < Duration - elapsed ? TimeSpan.FromSeconds(1) : Duration - elapsed, cancellationToken);
                }
            }
            finally
            {
                sessionCoordinator.LeaveFunctionally();
            }

            return new AsyncCompletedEventArgs(null, false, null);
        }, cancellationToken);
    }
}
