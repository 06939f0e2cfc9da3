using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// The physical or logical medium that a connection runs over (an RP1210 device, a DoIP entity, a plugin).
    /// Carriers compare with each other to find the connection that already uses one.
    /// </summary>
    public interface ICarrier : IEquatable<ICarrier>
    {
    }
}
