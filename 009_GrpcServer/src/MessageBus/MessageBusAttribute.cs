/*
 * Marks a class with a non-blank message-bus name.
 */
namespace GrpcServer.MessageBus;

[AttributeUsage(AttributeTargets.Class)]
internal class MessageBusAttribute : Attribute
{
    public MessageBusAttribute(string name)
    {
        // Null, empty or whitespace names throw at attribute construction.
        ArgumentException.ThrowIfNullOrWhiteSpace(name, nameof(name));

        Name = name;
    }

    public string Name { get; set; }
}
