/*
 * Creates the request handler for one functional channel, which is the address carried in the
 * request's target address (TA). It names its two logs and its display name after that address.
 * Every constructor ends in one of two base calls: one takes a network-layer provider and the
 * other takes communication services. The baud-rate transition callbacks default to null.
 * MoveFunctionalSynchronization passes a flag from one functional handler to another and leaves it
 * unchanged when this handler does not hold it.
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
    internal class FunctionalRequestHandler : RequestHandler
    {
        /// <summary>
        /// Passes null for both baud-rate callbacks and resolves to the five-argument provider
        /// constructor below. That constructor names the log without a context.
        /// </summary>
        internal FunctionalRequestHandler(MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider) : this(request, receiver, networkLayerProvider, null, null) { }
        internal FunctionalRequestHandler(MessageRequest request, IReceiver receiver, ICommunicationServices networkLayer) : this(request, receiver, networkLayer, null, null) { }
        /// <summary>
        /// The context only changes the log name, for example "FunctionalRequestHandler(0x10
        /// session)"; the display name is the same as in the other constructors.
        /// </summary>
        internal FunctionalRequestHandler(MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded, String context) : 
            base(CreateLog(request, context), request, receiver, networkLayerProvider, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded)
        {
            // X2 pads to at least two hex digits, so TA 16 gives "Functional channel #16 (0x10)".
            // A larger value such as 0x1234 prints all four digits.
            name = $"Functional channel #{request.AI.TA} (0x{request.AI.TA:X2})";
        }

        internal FunctionalRequestHandler(MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded) :
            base(CreateLog(request), request, receiver, networkLayerProvider, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded)
        {
            name = $"Functional channel #{request.AI.TA} (0x{request.AI.TA:X2})";
        }

        internal FunctionalRequestHandler(MessageRequest request, IReceiver receiver, ICommunicationServices networkLayer, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded) :
            base(CreateLog(request), request, receiver, networkLayer, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded)
        {
            name = $"Functional channel #{request.AI.TA} (0x{request.AI.TA:X2})";
        }

        private static Logging.BothLogs CreateLog(MessageRequest request)
        {
            return new Logging.BothLogs(new Logging.DoubleLog(GetLogName(request, null)));
        }

        private static Logging.BothLogs CreateLog(MessageRequest request, string context)
        {
            return new Logging.BothLogs(new Logging.DoubleLog(GetLogName(request, context)));
        }

        /// <summary>
        /// A null or empty context adds nothing, so the name becomes
        /// "FunctionalRequestHandler(0x10)". Any other context is added after one space.
        /// </summary>
        private static String GetLogName(MessageRequest request, string context)
        {
            context = context ?? "";
            if (context.Length > 0)
                context = " " + context;
            return $"FunctionalRequestHandler(0x{request.AI.TA:X2}{context})";
        }
        /// <summary>
        /// The flag moves only when this handler holds it. Otherwise neither handler changes, and a
        /// target that already holds it keeps it. If the target is this same handler, the flag is
        /// cleared and then set again, so it ends up set.
        /// </summary>
        public void MoveFunctionalSynchronization(FunctionalRequestHandler sessionFunctionalHandler)
        {
            if (this.IHaveTheFunctionalSynchronisation)
            {
                // This handler's flag is cleared before the target's is set.
                this.IHaveTheFunctionalSynchronisation = false;
                sessionFunctionalHandler.IHaveTheFunctionalSynchronisation = true;
            }
        }
    }
}
