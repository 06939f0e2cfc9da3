namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// Provides functions for reserving an instance
/// </summary>
internal interface IReservable
{
    /// <summary>
    /// Throws when the instance is reserved; the overload accepts the given reserver itself.
    /// </summary>
    void EnsureNotReserved();

    void EnsureNotReserved(object reserver);

    /// <summary>
    /// Check this under SyncObject, since the state can change between check and use.
    /// </summary>
    bool IsReserved();

    System.Threading.Lock SyncObject { get; }

    void Reserve(object reserver);

    /// <summary>
    /// Returns false when the reserver did not hold the reservation.
    /// </summary>
    bool Unreserve(object reserver);
}
