/*
 * Signature of handlers that receive a service's confirm parameters.
 */
namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    public delegate void ConfirmDelegate(BaseConfirmParams parameters);
}
