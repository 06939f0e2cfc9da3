/*
 * Drives an ISO 14229 request handler and the RequestUpload service by hand, checking which
 * replies reach the caller. Start wires a PhysicalRequestHandler to a fake network layer that
 * records sent payloads and to a fake receiver that records delivered responses and timeouts. It
 * then starts the request and confirms its send. Tests push responses into the handler's
 * Indication and inspect the receiver. The upload test calls the service's Indication directly and
 * collects its Confirm events.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Utilities;
using Xunit;
using BaseConfirmParams = Torronix.ApciPlus.Communication.ApplicationLayerBase.BaseConfirmParams;
using IServiceBase = Torronix.ApciPlus.Communication.ApplicationLayerBase.IServiceBase;
using NegativeConfirmParams = Torronix.ApciPlus.Communication.ApplicationLayerBase.NegativeConfirmParams;
using UploadConfirm = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestUpload.ConfirmParams;

namespace Tests.ApciPlus;

public class Iso14229ResponseTests
{
    /// <summary>
    /// Response swaps the first two arguments of Request; every reply in these tests is indicated
    /// with Response.
    /// </summary>
    private static readonly AI Request = new(0xF1, 0x10, TAType.Physical);
    private static readonly AI Response = new(0x10, 0xF1, TAType.Physical);

    /// <summary>
    /// Its events ignore subscriptions, so nothing ever arrives from below; tests call the
    /// handler's Indication themselves.
    /// </summary>
    private sealed class NetworkLayer : ICommunicationServices, IUSData, IUSDataFF
    {
        public readonly List<byte[]> Sent = new();
        public bool IsConnected => true;
        public IUSData USData => this;
        public IUSDataFF USDataFF => this;
        public int MaxMessageLength => 4095;
        public event USData.IndicationDelegate? Indication { add { } remove { } }
        public event USData.ConfirmDelegate? Confirm { add { } remove { } }
        event USDataFF.IndicationDelegate? IUSDataFF.Indication { add { } remove { } }
        /// <summary>
        /// Keeps only the payload of each request, so a test can compare the bytes that went out.
        /// </summary>
        public void Request(MessageType messageType, AI ai, byte[] messageData, uint length) => Sent.Add(messageData);
    }

    private sealed class Receiver : IReceiver
    {
        public readonly List<byte[]> Responses = new();
        public readonly List<TimeoutType> Timeouts = new();
        public void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp) => Responses.Add(messageData);
        public void Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception) { }
        public void IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp) { }
        public void Timeout(TimeoutType reason, AI ai, Exception exception) => Timeouts.Add(reason);
    }

    /// <summary>
    /// StartRequest sends the request, and the Ok confirm that follows for the Request address lets
    /// each test begin with the send already confirmed.
    /// </summary>
    private static (RequestHandler, NetworkLayer, Receiver) Start(byte[] request)
    {
        var network = new NetworkLayer();
        var receiver = new Receiver();
        var handler = new PhysicalRequestHandler(
            new MessageRequest(MessageType.Diagnostics, Request, request, (uint)request.Length, false, new TimingParameters(true)),
            receiver, network);
        handler.StartRequest();
        handler.Confirm(MessageType.Diagnostics, Request, Result.Ok, 0, null!);
        return (handler, network, receiver);
    }

    [Fact]
    public void ResponsePendingKeepsWaitingUntilThePositiveResponse()
    {
        var (handler, network, receiver) = Start(new byte[] { 0x22, 0xF1, 0x90 });
        Assert.Equal(new byte[] { 0x22, 0xF1, 0x90 }, Assert.Single(network.Sent));

        // 0x7F 0x22 0x78 is a negative reply to service 0x22 with code 0x78, response pending in
        // ISO 14229; it must not reach the receiver, and the handler stays busy waiting.
        handler.Indication(MessageType.Diagnostics, Response, new byte[] { 0x7F, 0x22, 0x78 }, 3, Result.Ok, 10);
        Assert.Empty(receiver.Responses);
        Assert.True(handler.IsBusy);

        // 0x62 is 0x22 plus 0x40, the positive reply; it is passed on once and ends the wait
        // without a timeout.
        handler.Indication(MessageType.Diagnostics, Response, new byte[] { 0x62, 0xF1, 0x90, 0x01 }, 4, Result.Ok, 20);
        Assert.Equal(new byte[] { 0x62, 0xF1, 0x90, 0x01 }, Assert.Single(receiver.Responses));
        Assert.Empty(receiver.Timeouts);
        handler.Dispose();
    }

    [Fact]
    public void OtherNegativeResponseGoesToTheReceiver()
    {
        var (handler, _, receiver) = Start(new byte[] { 0x22, 0xF1, 0x90 });

        // Code 0x31 is not response pending, so the negative reply is passed on unchanged.
        handler.Indication(MessageType.Diagnostics, Response, new byte[] { 0x7F, 0x22, 0x31 }, 3, Result.Ok, 10);

        Assert.Equal(new byte[] { 0x7F, 0x22, 0x31 }, Assert.Single(receiver.Responses));
        handler.Dispose();
    }

    [Fact]
    public void RequestUploadRepliesAreConfirmed()
    {
        // The service is built without lower layers; Indication is called on it directly and only
        // its Confirm events are checked.
        var upload = new RequestUpload(null!);
        var confirms = new List<BaseConfirmParams>();
        ((IServiceBase)upload).Confirm += confirms.Add;

        // 0x75 is the positive reply to 0x35; the high nibble of 0x20 gives a two-byte block
        // length, so 0x0F 0xFA reads as 0x0FFA, which is 4090.
        upload.Indication(MessageType.Diagnostics, Response, new byte[] { 0x75, 0x20, 0x0F, 0xFA }, 4, Result.Ok, 10);
        // A negative reply becomes NegativeConfirmParams carrying code 0x70 and the address the
        // reply came with.
        upload.Indication(MessageType.Diagnostics, Response, new byte[] { 0x7F, 0x35, 0x70 }, 3, Result.Ok, 20);

        Assert.Equal(2, confirms.Count);
        var positive = Assert.IsType<UploadConfirm>(confirms[0]);
        Assert.Equal(0x0FFA, positive.MaxNumberOfBlockLength);
        var negative = Assert.IsType<NegativeConfirmParams>(confirms[1]);
        Assert.Equal(0x70, negative.responseCode);
        Assert.Equal(Response, negative.AddressInfo);
    }
}
