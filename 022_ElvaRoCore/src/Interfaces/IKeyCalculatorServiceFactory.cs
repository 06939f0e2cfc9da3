namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Hands out the key calculator of the given type, initialized for the given name.
/// </summary>
public interface IKeyCalculatorServiceFactory
{
    IKeyCalculatorService CreateKeyCalculatorService(string name, KeyCalculatorType type);
}
