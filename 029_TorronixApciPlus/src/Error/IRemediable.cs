/*
 * Lets an error carry a proposed remedial action as text.
 */
namespace Torronix.ApciPlus.Error
{
    public interface IRemediable
    {
        string ProposedAction { get; }
    }
}
