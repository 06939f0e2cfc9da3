/*
 * Signature of handlers that receive request-confirm parameters from a service.
 */
namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    public delegate void ReqConfirmDelegate(ReqConfirmParams parameters);
}
