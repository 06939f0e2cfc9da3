/*
 * Keeps a table of ISO 15765 flow control values per address pair and mirrors it into an RP1210
 * adapter through SendCommand. Add registers a pair with the block size and STmin from the shared
 * settings. The Change overloads rewrite values by clearing the device and replaying the table,
 * and Clear wipes both the table and the device. Add and both Change overloads first call
 * CheckConverter under the shared lock, which clears everything when the settings' address
 * converter no longer equals an earlier snapshot. Each device entry is built by mapping the pair
 * and its swapped pair to CAN IDs and extensions, then packing them with the carrier's message
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;

internal class FlowControlHandler : IFlowControl, IChangeFlowControl
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(FlowControlHandler)));
    /// <summary>
    /// Guards flowControlList and the device commands. Scopes nest (CheckConverter calls Clear, and
    /// Add calls CheckConverter while already inside), which works because System.Threading.Lock
    /// lets the owning thread re-enter.
    /// </summary>
    private readonly Lock _lock_flowControlList = new();
    private readonly IIso15765Settings settings;
    /// <summary>
    /// Maps an address pair to its values. IsActivated marks the items that have been sent to the
    /// device.
    /// </summary>
    private SortedList<AI, FlowControlItem> flowControlList = [];
    /// <summary>
    /// Clone of the converter as it was at the last clear. It is compared with the live converter
    /// because the CAN IDs already on the device were derived from that older state.
    /// </summary>
    private IIso15765AddressConverter recentConverter;
    private readonly IConnectionInfo rp1210info;

    internal FlowControlHandler(IConnectionInfo connectionInfo) : this(connectionInfo, Iso15765Settings.Default)
    {
    }

    /// <summary>
    /// Throws through Check when connectionInfo is null or its Carrier is not an IRp1210Connection.
    /// It subscribes to suspend changes, which Dispose must undo.
    /// </summary>
    internal FlowControlHandler(IConnectionInfo connectionInfo, IIso15765Settings settings)
    {
        Check.NotNull.Require(log, connectionInfo, nameof(connectionInfo));
        Check.Require(log, connectionInfo.Carrier is IRp1210Connection, nameof(connectionInfo),
            "ConnectionInfo.Carrier must be IRp1210Connection");

        rp1210info = connectionInfo;
        this.settings = settings;
        recentConverter = (IIso15765AddressConverter)settings.NetworkLayerSettings.AddressConverter.Clone();

        if (rp1210info is ISuspendable suspendableConnection)
        {
            suspendableConnection.Changing += ConnectionSuspendEvent;
        }
    }

    internal void Dispose()
    {
        if (rp1210info is ISuspendable suspendableConnection)
        {
            suspendableConnection.Changing -= ConnectionSuspendEvent;
        }
    }

    /// <summary>
    /// Clear all flow control.
    /// </summary>
    public void Clear()
    {
        using (_lock_flowControlList.EnterScope())
        {
            log.privateLog.Trace("Clear all FlowControls");
            flowControlList.Clear();
            // Clears the adapter's entries as well as the table, so that the two stay in step.
            Rp1210SendCommand(Command.ClearIso15765FlowControl);
        }
    }

    /// <summary>
    /// If the address converter has changed, clear all flowcontrol.
    /// </summary>
    private void CheckConverter()
    {
        using (_lock_flowControlList.EnterScope())
        {
            // If the converter changed, the entries already registered no longer match the current
            // mapping, so they are dropped from both the table and the device.
            if (!settings.NetworkLayerSettings.AddressConverter.Equals(recentConverter))
            {
                Clear();
                recentConverter = (IIso15765AddressConverter)settings.NetworkLayerSettings.AddressConverter.Clone();
            }
        }
    }

    /// <summary>
    /// Add flowcontrol if not already added.
    /// </summary>
    /// <param name="ai">Pair of adresses</param>
    public void Add(AI ai)
    {
        // Functional pairs get no flow control entry and return before the lock is taken.
        if (ai.TAType == TAType.Functional)
        {
            return;
        }
        using (_lock_flowControlList.EnterScope())
        {
            CheckConverter();
            FlowControlItem? flowControlItem = null;
            if (flowControlList.TryGetValue(ai, out FlowControlItem? item))
            {
                flowControlItem = item;
                // Skip if already added!
                if (flowControlItem.IsActivated)
                {
                    return;
                }
            }
            else
            {
                // New items start inactive with the current settings defaults. If
                // Rp1210AddFlowControl then throws (an unmappable pair), the item stays in the
                // table inactive, and a later Add retries it.
                flowControlItem = new FlowControlItem(settings.NetworkLayerSettings.BlockSize, settings.NetworkLayerSettings.SeparationTimeMin);
                flowControlList.Add(ai, flowControlItem);
            }
            Rp1210AddFlowControl(ai, flowControlItem);
            // Set only after sending, so that an item whose send threw is not treated as active.
            flowControlItem.IsActivated = true;
        }
    }

    private void ConnectionSuspendEvent(SuspendEventType arg)
    {
        if (arg == SuspendEventType.Resumed)
        {
            using (_lock_flowControlList.EnterScope())
            {
                // Only the table is emptied and no clear command is sent. Items that Change stored
                // inactive are lost here, and the next Add for each pair builds a new item and
                // sends it again.
                flowControlList.Clear();
            }
        }
    }

    private bool IsSeparationTimeValueOk(byte value)
    {
        // STmin ranges from ISO 15765-2: 0x00–0x7F milliseconds or 0xF1–0xF9 microsecond steps.
        // For example, 0x80 and 0xFA fail while 0xF5 passes.
        if ((value <= 0x7F) || ((value >= 0xF1) && (value <= 0xF9)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Change the value of all flow control.
    /// </summary>
    /// <param name="blockSize">00-FF</param>
    /// <param name="separationTimeMin">00 to 7F, F1 to F9</param>
    public void Change(byte blockSize, byte separationTimeMin)
    {
        // Validation happens before any state is touched, so a bad STmin leaves the table, device
        // and settings unchanged.
        if (!IsSeparationTimeValueOk(separationTimeMin))
        {
            throw log.Error(new ArgumentOutOfRangeException(nameof(separationTimeMin), separationTimeMin, "Valid values: 00-7F, F1-F9."));
        }
        using (_lock_flowControlList.EnterScope())
        {
            CheckConverter();
            // Shallow snapshot taken before Clear empties the table. The items are shared
            // references, so the edits below act on those same objects.
            SortedList<AI, FlowControlItem> tempList = CopyFlowControlList(flowControlList);
            Clear();
            // Writing to the shared settings makes later Add calls and new items use the new
            // values.
            settings.NetworkLayerSettings.BlockSize = blockSize;
            settings.NetworkLayerSettings.SeparationTimeMin = separationTimeMin;
            foreach (KeyValuePair<AI, FlowControlItem> kvp in tempList)
            {
                FlowControlItem fcItem = kvp.Value;
                fcItem.BlockSize = blockSize;
                fcItem.SeparationTimeMin = separationTimeMin;
                // Only activated items are sent again. Inactive ones are updated but never sent
                // here.
                if (fcItem.IsActivated)
                {
                    Rp1210AddFlowControl(kvp.Key, fcItem);
                }
            }
        }
    }

    /// <summary>
    /// Change one flowcontrol parameter.
    /// </summary>
    /// <param name="messageType">Standard or extended</param>
    /// <param name="ai">Which address will be changed</param>
    /// <param name="parameter">BlockSize OR SeparationTimeMin</param>
    /// <param name="parameterValue">The value</param>
    /// <returns></returns>
    public ResultChangeParameter Change(MessageType messageType, AI ai,
        Parameter parameter, byte parameterValue)
    {
        // The converter check runs in its own scope. A change here also clears the table, so the
        // snapshot below is then empty.
        using (_lock_flowControlList.EnterScope())
        {
            CheckConverter();
        }
        using (_lock_flowControlList.EnterScope())
        {
            SortedList<AI, FlowControlItem> tempList = CopyFlowControlList(flowControlList);
            // Everything is cleared and each snapshot entry is re-added one by one.
            // AddToFlowControlList resends active items, so the device ends up holding the new
            // value for the target pair.
            Clear();
            FlowControlItem? fcItem = null;
            foreach (KeyValuePair<AI, FlowControlItem> kvp in tempList)
            {
                if (kvp.Key.Equals(ai))
                {
                    // SetValue mutates the shared item in place. On success the loop falls through
                    // and re-adds it with the new value.
                    ResultChangeParameter change = SetValue(parameter, parameterValue, kvp.Value);
                    if (change.Equals(ResultChangeParameter.WrongParameter) ||
                        change.Equals(ResultChangeParameter.WrongValue))
                    {
                        // On a bad parameter or value the list and the device are rebuilt from the
                        // snapshot.
                        Clear();
                        // SetValue leaves the item untouched on failure. Entries already re-added
                        // before the match are cleared again, so the full snapshot can be re-added
                        // without duplicate keys.
                        foreach (KeyValuePair<AI, FlowControlItem> entry in tempList)
                        {
                            AddToFlowControlList(entry.Key, entry.Value);
                        }
                        return change;
                    }
                }
                AddToFlowControlList(kvp.Key, kvp.Value);
            }

            // This address was not flow controlled before
            if (!tempList.ContainsKey(ai))
            {
                // For an unknown pair, a new item is built from the defaults, changed, and stored
                // inactive. For example, BlockSize 8 is kept until Add(ai) activates it and sends
                // 8.
                fcItem = new FlowControlItem(settings.NetworkLayerSettings.BlockSize, settings.NetworkLayerSettings.SeparationTimeMin);
                ResultChangeParameter change = SetValue(parameter, parameterValue, fcItem);
                if (change.Equals(ResultChangeParameter.WrongParameter) || change.Equals(ResultChangeParameter.WrongValue))
                {
                    // The loop has already re-added every snapshot entry, so this copy restores
                    // the same contents without the new pair.
                    flowControlList = CopyFlowControlList(tempList);
                    return change;
                }
                AddToFlowControlList(ai, fcItem);
            }
        }
        return ResultChangeParameter.Ok;
    }

    private void AddToFlowControlList(AI aI, FlowControlItem flowControlItem)
    {
        // SortedList.Add throws on a duplicate key. Callers therefore only use this on a freshly
        // cleared table.
        flowControlList.Add(aI, flowControlItem);
        if (flowControlItem.IsActivated)
        {
            Rp1210AddFlowControl(aI, flowControlItem);
        }
    }

    private ResultChangeParameter SetValue(Parameter parameter, byte parameterValue, FlowControlItem flowControlItem)
    {
        ResultChangeParameter result = ResultChangeParameter.Ok;
        switch (parameter)
        {
            // Any byte is accepted as a block size. Only STmin is range-checked.
            case Parameter.BlockSize:
                flowControlItem.BlockSize = parameterValue;
                break;
            case Parameter.SeparationTimeMin:
                if (!IsSeparationTimeValueOk(parameterValue))
                {
                    // Returns before any assignment, so the item keeps its old value.
                    return ResultChangeParameter.WrongValue;
                }
                flowControlItem.SeparationTimeMin = parameterValue;
                break;
            default:
                return ResultChangeParameter.WrongParameter;
        }
        return result;
    }

    private static SortedList<AI, FlowControlItem> CopyFlowControlList(SortedList<AI, FlowControlItem> sortedList)
    {
        // Copies keys and item references only. The FlowControlItem objects are shared with the
        // source list.
        SortedList<AI, FlowControlItem> resultFcList = [];
        foreach (KeyValuePair<AI, FlowControlItem> kvp in sortedList)
        {
            resultFcList.Add(kvp.Key, kvp.Value);
        }
        return resultFcList;
    }

    private void Rp1210AddFlowControl(AI ai, FlowControlItem item)
    {
        // Pairs that use an address extension are registered as mixed ISO 15765 addressing, and
        // all other pairs as extended CAN.
        CanType canType = ai.IsExtensionUsed ? CanType.MixedCanIso15765 : CanType.ExtendedCan;
        log.privateLog.Trace("Set FlowControl from:{0:X2}, to:{1:X2}", ai.SA, ai.TA);
        // The incoming side is mapped from the swapped pair, and the outgoing side from the pair
        // as given.
        CreateAddressing(ai.Swap(), out byte[] incommingCanId, out byte incommingAe);
        CreateAddressing(ai, out byte[] outgoingCanId, out byte outgoingAe);
        // Nothing is sent when the carrier offers no message factory.
        if (rp1210info.Carrier is IRp1210MessageFactory factory)
        {
            byte[] data = factory.GetSetFlowcontrolMessage(canType, incommingCanId, incommingAe, outgoingCanId,
                outgoingAe, item);
            short result = Rp1210SendCommand(Command.SetIso15765FlowControl, data);
            // A nonzero RP1210 result is only logged, so callers still mark the item activated.
            if (result != 0)
            {
                log.Error(new Rp1210Exception(Rp1210Function.SendCommand, result, rp1210info.Carrier as IRp1210Connection, rp1210info.Connection?.Adapter));
            }
        }
    }

    private void CreateAddressing(AI ai, out byte[] canId, out byte ae)
    {
        IIso15765AddressConverter converter = settings.NetworkLayerSettings.AddressConverter;
        // The message type follows the extension flag, matching the CAN type choice in
        // Rp1210AddFlowControl.
        MessageType messageType = ai.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics;
        if (!converter.TryGetCanIdFromAI(messageType, ai, out Communication.Iso11898.DatalinkLayer.Identifier identifier, out byte[] aeData))
        {
            throw log.Error(new ArgumentException("The AI cannot be mapped to a CAN identifier.", nameof(ai)));
        }
        canId = identifier.ToArray();
        // Only the first extension byte is used. An empty extension becomes 0x00.
        ae = aeData.Length != 0 ? aeData[0] : (byte)0x00;
    }

    internal short Rp1210SendCommand(Command command)
    {
        return Rp1210SendCommand(command, []);
    }

    internal short Rp1210SendCommand(Command command, byte[] parameters)
    {
        if (rp1210info.Carrier is IRp1210Connection rp1210)
        {
            return rp1210.SendCommand((short)command, parameters, (short)parameters.Length);
        }

        // Returned without sending when the carrier is not RP1210, so it reads as a failure to
        // callers that test for zero.
        return 453;
    }
}
