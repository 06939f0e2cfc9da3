/*
 * Creates the request handler for one physical channel, which is the request's target address
 * (TA). It keeps that address as PhysicalAddress and uses it for its log name and display name.
 * Every constructor ends in one of two base calls, one with a network-layer provider and one with
 * communication services. Both baud-rate transition callbacks default to null.
 */
using System;
using System.Collections.Concurrent;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class PhysicalRequestHandler : RequestHandler
    {
        /// <summary>
        /// Set once in the constructor from the request's TA and fixed from then on.
        /// </summary>
        internal UInt16 PhysicalAddress { get; }
        
        /// <summary>
        /// Chains with null baud-rate callbacks, like the overload on the next line. Unlike the
        /// functional handler, this class takes no log context.
        /// </summary>
        internal PhysicalRequestHandler(MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider) : this(request, receiver, networkLayerProvider, null, null) { }
        internal PhysicalRequestHandler(MessageRequest request, IReceiver receiver, ICommunicationServices networkLayer) : this(request, receiver, networkLayer, null, null) { }
        internal PhysicalRequestHandler(MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded) :
            base(CreateLog(request), request, receiver, networkLayerProvider, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded)
        {
            // Copied from the request rather than read back later, so the address stays the one
            // this handler was built for.
            PhysicalAddress = request.AI.TA;
            name = $"Physical channel #{request.AI.TA} (0x{request.AI.TA:X2})";
        }

        internal PhysicalRequestHandler(MessageRequest request, IReceiver receiver, ICommunicationServices networkLayer, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded) :
            base(CreateLog(request), request, receiver, networkLayer, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded)
        {
            PhysicalAddress = request.AI.TA;
            name = $"Physical channel #{request.AI.TA} (0x{request.AI.TA:X2})";
        }

        private static Logging.BothLogs CreateLog(MessageRequest request)
        {
            return new Logging.BothLogs(new Logging.DoubleLog(GetLogName(request)));
        }

        /// <summary>
        /// Gives names such as "PhysicalRequestHandler(0x10)". It has the same shape as the
        /// functional handler's log name, so the two kinds of log can be told apart.
        /// </summary>
        private static String GetLogName(MessageRequest request)
        {
            return $"PhysicalRequestHandler(0x{request.AI.TA:X2})";
        }
    }
}
