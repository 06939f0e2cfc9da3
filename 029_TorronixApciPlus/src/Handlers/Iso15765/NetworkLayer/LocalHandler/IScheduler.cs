/*
 * Registration and deregistration with a scheduler, called as a pair.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    interface IScheduler
    {
        void SignUp();

        void SignOff();
    }
}
