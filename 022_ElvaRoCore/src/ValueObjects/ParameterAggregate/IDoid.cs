/*
 * Parameter identifier expressed as a string code, compared by equality.
 */
namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IDoid : IParameterId, IEquatable<IDoid>
{
    public string Code { get; }
}
