/*
 * Lets the owner of a functional request handler conclude it.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface IConcludable
    {
        void ConcludeFunctionalRequestHandler();
    }
}
