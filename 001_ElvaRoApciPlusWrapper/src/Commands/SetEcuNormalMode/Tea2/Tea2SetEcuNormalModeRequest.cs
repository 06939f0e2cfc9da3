using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;

/// <summary>
/// Sets one Tea2 node back to its normal mode.
/// </summary>
public class Tea2SetEcuNormalModeRequest : IRequest<ITea2SetEcuNormalModeResponse>
{
    public required IConnection Connection { get; set; }

    public required ITea2Node Node { get; set; }
}
