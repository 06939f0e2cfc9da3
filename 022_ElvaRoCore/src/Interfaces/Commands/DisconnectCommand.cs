/*
 * Carries a disconnect request with no data, so its type alone is the message.
 */
namespace ElvaRo.Core.Interfaces.Commands
{
    public class DisconnectCommand : IDisconnectCommand
    {
        public DisconnectCommand()
        {
        }
    }
}
