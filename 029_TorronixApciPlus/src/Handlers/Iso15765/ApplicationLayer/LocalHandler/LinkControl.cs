using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Builds the 0x87 request by hand instead of using the base request path, because the request must
/// block new requests while it runs and pass the link control type on to the request handler.
/// </summary>
internal class LinkControl : ServiceBase<LinkControl>, ILinkControl
{
    public LinkControl(ICoordinator coordinator) : base(coordinator, 0x87, 0xC7)
    {
    }

    public void Request(Communication.Iso14229.ApplicationLayer.LinkControl.RequestParams request)
    {
        Request(request, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.LinkControl.RequestParams request, Action? beforeSendingRequest)
    {
        byte[]? data = null;
        var addressInfo = request.AddressInfo;
        // Remote diagnostics is chosen whenever an address extension is present.
        var messageType = addressInfo.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics;

        var length = 0;

        switch (request.LinkControlType)
        {
            // Fixed baud rate: byte 2 holds a single identifier byte, so only its low 8 bits are
            // sent.
            case (byte)Communication.Iso14229.ApplicationLayer.LinkControlType.verifyBaudrateTransitionWithFixedBaudrate:
                length = 3;
                data = new byte[length];
                data[2] = (byte)request.BaudrateIdentifier;
                break;
            // Specific baud rate: the value goes out as three bytes, high byte first; for example
            // 500000 (0x07A120) becomes 07 A1 20.
            case (byte)Communication.Iso14229.ApplicationLayer.LinkControlType.verifyBaudrateTransitionWithSpecificBaudrate:
                length = 5;
                data = new byte[length];
                data[2] = (byte)((request.BaudrateIdentifier & 0b1111_1111_0000_0000_0000_0000L) >> 16);
                data[3] = (byte)((request.BaudrateIdentifier & 0b0000_0000_1111_1111_0000_0000L) >> 8);
                data[4] = (byte)(request.BaudrateIdentifier & 0b0000_0000_0000_0000_1111_1111L);
                break;
            case (byte)Communication.Iso14229.ApplicationLayer.LinkControlType.transitionBaudrate:
                length = 2;
                data = new byte[length];
                break;
            // Any other type sends two header bytes followed by the proprietary data, if any.
            default:
                if (request.proprietaryData != null)
                {
                    length = 2 + request.proprietaryData.Length;
                    data = new byte[length];
                    request.proprietaryData.CopyTo(data, 2);
                }
                else
                {
                    length = 2;
                    data = new byte[length];
                }

                break;
        }

        // Byte 0 is always the service identifier and byte 1 the sub-function.
        data[0] = si;
        if (request.SuppressPositiveResponse)
        {
            // Setting bit 7 of the sub-function asks the unit not to send a positive reply; the
            // same flag is also handed to MessageRequest.
            data[1] = (byte)(request.LinkControlType | 0b1000_0000);
        }
        else
        {
            data[1] = request.LinkControlType;
        }

        MessageRequest req = new MessageRequest(messageType, addressInfo, data, (ushort)length, request.SuppressPositiveResponse,
            Coordinator.DefaultTiming);

        // When no handler is returned the exception out value is expected to be set, and it is
        // thrown before the callback runs.
        var requestHandler = Coordinator.GetRequestHandler(req, this, out Exception? exception, blockNewRequests: true);
        if (requestHandler != null)
        {
            beforeSendingRequest?.Invoke();
            // The link control type is passed so the request handler can react to a
            // transitionBaudrate request.
            requestHandler.StartRequest((Communication.Iso14229.ApplicationLayer.LinkControlType)request.LinkControlType);
        }
        else
        {
            throw exception!;
        }
    }

    internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length,
        Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        return new Communication.Iso14229.ApplicationLayer.LinkControl.ConfirmParams(ai, messageData, (int)length);
    }
}

/// <summary>
/// Keeps track of one baud rate transition across handler loop iterations: it is first flagged as
/// occurred, then as confirmed with a running stopwatch, and then the rest of the pause is waited
/// out.
/// </summary>
class LinkControlTransmissionPauseHandler(Func<uint>? getLinkControlTransmissionPauseMs)
{
    private readonly Lock lockObject = new();

    internal bool transitionBaudrateOccured;
    internal bool transitionBaudrateConfirmed;
    internal System.Diagnostics.Stopwatch stopWatch = new();
    internal Func<uint>? getLinkControlTransmissionPauseMs = getLinkControlTransmissionPauseMs;

    internal uint GetPause()
    {
        // With no pause provider the pause is 0 and no wait takes place.
        return getLinkControlTransmissionPauseMs?.Invoke() ?? 0;
    }

    /// <summary>
    /// Must be called from handler loop Response method when a result arrives for a <see cref="LinkControl"/> Request.
    /// This will memorize the event and cause the <see cref="CheckForTransitionBaudrateAndConfirmation"/>
    /// method also called from the handler loop to await an appropriate time before allowing data exchange with
    /// next ECU.
    /// </summary>
    public void ConfirmTransitionBaudrateIfNeeded()
    {
        if (transitionBaudrateOccured)
        {
            // The response o the request that has module answers now i.e. we are the module
            stopWatch.Reset();
            stopWatch.Start();
            transitionBaudrateConfirmed = true;
            transitionBaudrateOccured = false;
        }
    }

    /// <summary>
    /// Must be called from handler <see cref="RequestHandler">LocalHandlerLoop</see>.
    /// It will to act on a <see cref="LinkControl"/> Request after it has been answered by the module. Wait required
    /// time before allowing to send the Request and mark the <see cref="RequestHandler">
    /// RequestHandler</see> as appropriate for the next module.
    /// Be aware that this method is also called (even before a transition took place) for all other modules waiting
    /// for their request to be sent when a <see cref="LinkControl"/> Request must be sent. This is how we can apply
    /// back the right baudrate before giving the opportunity for other modules.
    /// </summary>
    public void CheckForTransitionBaudrateAndConfirmation(Communication.Iso14229.ApplicationLayer.LinkControlType? linkControlType)
    {
        // True only if we have the requester ECU
        if (transitionBaudrateConfirmed)
        {
            transitionBaudrateConfirmed = false;
            stopWatch.Stop();

            // For request other than on the OtherECU, this will cause a higher timeout explained next (lower speed for communicating)
            // for request on the OtherECU, the higher timeout will be done in the response (slower speed for responding)
            // We also wait less for the very first message, after a while it is just infinite troubles downstream when subsequents writes fails
            var timeTowaitMs = (uint)stopWatch.ElapsedMilliseconds > GetPause() ? 0 : GetPause() - (uint)stopWatch.ElapsedMilliseconds;

            using (lockObject.EnterScope())
            {
                // The sleep runs while the lock is held, so other callers block on the empty lock
                // scope below until the pause ends.
                System.Threading.Thread.Sleep((int)timeTowaitMs);
            }
        }
        else if (linkControlType == Communication.Iso14229.ApplicationLayer.LinkControlType.transitionBaudrate)
        {
            // This will have effect on subsequent commands from us
            transitionBaudrateOccured = true;
        }

        // The empty scope only waits until any pause that is sleeping inside the lock has
        // finished.
        using (lockObject.EnterScope())
        {
        }
    }
}
