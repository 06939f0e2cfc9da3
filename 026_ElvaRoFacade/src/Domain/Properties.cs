// The named values of one call that the services log as JSON
// (ServiceBase.GetProperties starts a set, And adds to it).
namespace ElvaRo.Facade.Domain;

internal class Properties
{
    private readonly List<KeyValuePair<string, object?>> props = [];

    public Properties(object? value, string? name) => And(value, name);

    /// <summary>
    /// The values in the order they were added, each under its name.
    /// </summary>
    public IReadOnlyList<KeyValuePair<string, object?>> Props => props;

    public Properties And(object? value, string? name)
    {
        props.Add(new KeyValuePair<string, object?>(name ?? string.Empty, value));
        return this;
    }
}
