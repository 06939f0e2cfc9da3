/*
 * Carries a product-identify request with no data; the type itself is the message.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public class IdentifyProductCommand : IIdentifyProductCommand
{
    public IdentifyProductCommand()
    {
    }
}
