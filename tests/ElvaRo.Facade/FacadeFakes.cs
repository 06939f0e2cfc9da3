using ElvaRo.Core.Interfaces;
using CoreHeader = ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader;

namespace Tests.Facade;

// Stand-ins for the application services that the facade services take at construction.
internal sealed class Log : ILogService
{
    public void Trace(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }

    public void Debug(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }

    public void Info(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }

    public void Warn(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }

    public void Error(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
}

internal sealed class Serializer : ISerializer
{
    /// <summary>
    /// Only serialization to JSON works, and isIndented is ignored. Every other member throws, so a
    /// test path that reads JSON back or uses XML fails loudly.
    /// </summary>
    public string SerializeToJson(object obj, bool isIndented = true) => System.Text.Json.JsonSerializer.Serialize(obj);

    public T? DeserializeFromJson<T>(string json) => throw new NotSupportedException();

    public object DeserializeFromJson(Type type, string json) => throw new NotSupportedException();

    public string SerializeToXml(object obj) => throw new NotSupportedException();

    public T? DeserializeFromXml<T>(string xml) => throw new NotSupportedException();

    public object DeserializeFromXml(Type type, string xml) => throw new NotSupportedException();
}

internal sealed class Headers : IHeaderRepository
{
    /// <summary>
    /// Holds a single header. Get before AddOrUpdate, or after Delete, returns null despite the
    /// non-nullable type.
    /// </summary>
    private CoreHeader header = null!;

    public void AddOrUpdate(CoreHeader header) => this.header = header;

    public void Delete() => header = null!;

    public CoreHeader Get() => header;
}

internal sealed class NoConnections : IProductConnectionServiceFactory
{
    /// <summary>
    /// Throws, so a mapping test that opens a connection fails at once.
    /// </summary>
    public IProductConnectionService Create() => throw new InvalidOperationException("no connection expected");
}
