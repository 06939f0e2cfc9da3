/*
 * Shared surface of services: the confirm events and the service identifier byte.
 */
namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    public interface IServiceBase
    {
        event ReqConfirmDelegate ReqConfirm;
        event ConfirmDelegate Confirm;
        byte SI { get;  }

    }
}
