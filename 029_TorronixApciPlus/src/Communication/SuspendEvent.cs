/*
 * Handler signature that carries whether a suspend or a resume happened.
 */
namespace Torronix.ApciPlus.Communication
{
    public delegate void SuspendEvent(SuspendEventType arg);
}
