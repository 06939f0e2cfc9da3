/*
 * Builds an exception describing a tester-present delay for an address, wrapping the given inner
 * exception.
 */
using System;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface ITesterPresentDelayMonitoring
    {
        Exception GetTesterPresentDelayException(AI ai, Exception innerException);
    }
}
