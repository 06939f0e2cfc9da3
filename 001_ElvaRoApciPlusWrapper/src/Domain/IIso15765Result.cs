/*
 * An ISO 15765 protocol result with its speed, channel and the CAN IDs found.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765Result
    {
        IProtocol Protocol { get; }

        IReadOnlyList<ICanIdResult> CanIdResults { get; }

        uint Speed { get; }

        int Channel { get; }
    }
}
