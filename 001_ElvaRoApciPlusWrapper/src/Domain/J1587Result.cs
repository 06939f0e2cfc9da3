/*
 * Result record holding only the detected J1587 protocol, settable by constructor or initializer.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class J1587Result : IJ1587Result
{
    public J1587Result()
    {
    }

    public J1587Result(IProtocol protocol)
        : this()
    {
        this.Protocol = protocol;
    }

    public IProtocol Protocol { get; set; }
}
