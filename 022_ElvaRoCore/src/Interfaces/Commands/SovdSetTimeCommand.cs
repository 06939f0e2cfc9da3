/*
 * Carries a set-time request with no data; the type alone identifies it.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public class SovdSetTimeCommand : ISovdSetTimeCommand
{
    public SovdSetTimeCommand()
    {
    }
}
