/*
 * Checks that ReadDataToTrailerNodeTask fails and records one communication timeout on the trailer
 * node when the read service never answers. A DispatchProxy stands in for the diagnostic services
 * and hands out SilentReadDid, which raises a no-response timeout inside each Request call. The
 * test steps the task until it is done, then inspects its state and the node's exceptions.
 */
using System;
using System.Reflection;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Xunit;
using ReadDid = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;

namespace Tests.ApciPlus;

public class TrailerNodeReadTests
{
    private const ushort Tester = 0xF1;
    private const ushort Gateway = 0x10;

    [Fact]
    public void ATimeoutThatStopsTheReadsIsRecordedOnTheTrailerNode()
    {
        var node = new Tea2PlusTrailerNode(Gateway, 0x20);
        var task = new ReadDataToTrailerNodeTask(Layer.Create(new SilentReadDid()), Tester, node, [0xF190, 0xF18C], 0)
        {
            WakeUpFcn = () => { },
        };

        // At most ten steps, so a task that never finishes fails the asserts instead of looping
        // forever.
        for (int i = 0; i < 10 && !task.IsDone(); i++)
            task.Execute();

        Assert.Equal(TaskState.Failed, task.State);
        // Two identifiers were requested but only one exception is recorded: the first timeout
        // ends the reads.
        Assert.IsType<CommunicationTimeoutException>(Assert.Single(node.Exceptions));
    }

    /// <summary>Every read gets no answer: the layer reports that no response came after retries.</summary>
    private sealed class SilentReadDid : IReadDataByIdentifier, ITimingEvent
    {
        public event ReqConfirmDelegate? ReqConfirm { add { } remove { } }
        public event ConfirmDelegate? Confirm { add { } remove { } }
        public event TimeoutEvent? OnTimeout;
        public byte SI => (byte)ServiceIdentifier.ReadDataByIdentifier;

        public void Request(ReadDid.RequestParams request) => Request(request, null, null);
        public void Request(ReadDid.RequestParams request, TimingParameters? timingParameters) => Request(request, timingParameters, null);
        public void Request(ReadDid.RequestParams request, Action? beforeSendingRequest) => Request(request, null, beforeSendingRequest);

        /// <summary>
        /// Every Request overload lands here; the callback runs first, and the timeout is raised
        /// before Request returns.
        /// </summary>
        public void Request(ReadDid.RequestParams request, TimingParameters? tp, Action? beforeSendingRequest)
        {
            beforeSendingRequest?.Invoke();
            OnTimeout?.Invoke(new TimeoutInfo
            {
                SDU = new AI(Tester, Gateway, TAType.Physical),
                SI = ServiceIdentifier.ReadDataByIdentifier,
                TimeoutType = TimeoutType.NoResponseAfterRetries,
            });
        }
    }

    /// <summary>An application layer that only serves the read service.</summary>
    public class Layer : DispatchProxy
    {
        private object? service;

        internal static IDiagnosticServices Create(object service)
        {
            // DispatchProxy.Create returns an instance of a generated subclass of Layer, so the
            // cast through object reaches the service field.
            var layer = DispatchProxy.Create<IDiagnosticServices, Layer>();
            ((Layer)(object)layer).service = service;
            return layer;
        }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            // Both the read-service getter and the indexer hand back the one service.
            if (targetMethod!.Name is "get_ReadDataByIdentifier" or "get_Item")
                return service;
            // Other members return a default value. Void counts as a value type, but Activator
            // cannot create it, so void and reference types get null.
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void)
                ? Activator.CreateInstance(targetMethod.ReturnType)
                : null;
        }
    }
}
