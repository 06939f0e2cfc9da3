/*
 * Describes a freeze frame parameter by Mid, result and status strings.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IFreezeFrameParameter
{
    ushort Mid { get; }

    string Result { get; }

    string Status { get; }
}
