/*
 * Carries a session-pump request whose only data is a TimeSpan duration. It is stored as given;
 * zero or negative durations are not rejected here.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class ExecuteSessionPumpCommand : IExecuteSessionPumpCommand
    {
        public ExecuteSessionPumpCommand(TimeSpan duration)
        {
            ArgumentNullException.ThrowIfNull(duration);

            Duration = duration;
        }

        public TimeSpan Duration { get; }
    }
}
