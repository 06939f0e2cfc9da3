/*
 * Checks J1587 mailbox splitting and filtering, equality of MID monitor records, RP1210 hardware
 * status decoding and J1939 traffic detection. Mailbox tests feed raw frames through PutMessage
 * and read one parameter message per GetNextMessage call until it returns null. The detection test
 * runs DetectJ1939Task against a fake adapter whose connection hands out one queued CAN frame. It
 * waits for the task's wake-up callback, then checks the result and that the connection was
 * closed.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tools;
using Xunit;

namespace Tests.ApciPlus;

public class J1587MailboxTests
{
    /// <summary>
    /// Used for every filter field a test does not narrow; the tests rely on it matching any value.
    /// </summary>
    private const ushort Any = 9999;

    /// <summary>
    /// Builds a mailbox with a single filter on the given MID and, when one is passed, the given
    /// PID.
    /// </summary>
    private static Mailbox MailboxFor(ushort mid, ushort pid = Any)
    {
        var mailbox = new Mailbox(10, false, null, 1);
        mailbox.AddFilter(new MailboxFilter(mid, pid, Any, Any, Any));
        return mailbox;
    }

    // The last byte of a received frame is its checksum.
    private static J1587ReceiveMessage Frame(byte csOk, params byte[] bytes) => new(bytes, (byte)bytes.Length, 0, csOk);

    [Fact]
    public void FramesAreSplitPerParameterAndFilteredByMidPidAndChecksum()
    {
        // MID 0x80 carries PID 84 (one data byte) and PID 190 (two data bytes).
        var frame = new byte[] { 0x80, 84, 0x32, 190, 0x10, 0x20, 0xAA };
        // Filtered by MID only, the frame comes out as one message per parameter, each holding the
        // MID, the PID and its data in frame order, with the checksum byte dropped.
        var byMid = MailboxFor(0x80);
        byMid.PutMessage(Frame(1, frame));
        Assert.Equal(new byte[] { 0x80, 84, 0x32 }, byMid.GetNextMessage().Message);
        Assert.Equal(new byte[] { 0x80, 190, 0x10, 0x20 }, byMid.GetNextMessage().Message);
        Assert.Null(byMid.GetNextMessage());

        var byPid = MailboxFor(0x80, 190);
        byPid.PutMessage(Frame(1, frame));
        Assert.Equal(190, byPid.GetNextMessage().Message[1]);
        Assert.Null(byPid.GetNextMessage());

        var otherMid = MailboxFor(0x81);
        otherMid.PutMessage(Frame(1, frame));
        Assert.Null(otherMid.GetNextMessage());

        // A checksum flag of 0 drops the whole frame, even though the MID matches.
        var badChecksum = MailboxFor(0x80);
        badChecksum.PutMessage(Frame(0, frame));
        Assert.Null(badChecksum.GetNextMessage());
    }

    [Fact]
    public void SplitPid192PartsAreJoinedIntoOneMessage()
    {
        // PID 211 with 6 data bytes sent in two PID 192 parts (part byte: last part high nibble, part low nibble).
        var part0 = new byte[] { 0x80, 192, 5, 211, 0x10, 6, 1, 2, 0xAA };
        // The part bytes 0x10 and 0x11 read as last part 1, with parts 0 and 1. The byte after 192
        // counts the bytes that follow it up to the checksum: 5 in the first frame and 6 in the
        // second.
        var part1 = new byte[] { 0x80, 192, 6, 211, 0x11, 3, 4, 5, 6, 0xAA };

        var mailbox = MailboxFor(0x80);
        mailbox.PutMessage(Frame(1, part0));
        // Part 0 alone yields nothing, since its part byte says part 1 is still to come.
        Assert.Null(mailbox.GetNextMessage());
        mailbox.PutMessage(Frame(1, part1));
        // The joined message keeps the total length 6 after PID 211: two data bytes from part 0
        // plus four from part 1.
        Assert.Equal(new byte[] { 0x80, 211, 6, 1, 2, 3, 4, 5, 6 }, mailbox.GetNextMessage().Message);

        // A missing part breaks the chain: parts 0 and 2 of three never join.
        var gap = MailboxFor(0x80);
        gap.PutMessage(Frame(1, 0x80, 192, 5, 211, 0x20, 6, 1, 2, 0xAA));
        gap.PutMessage(Frame(1, 0x80, 192, 6, 211, 0x22, 3, 4, 5, 6, 0xAA));
        Assert.Null(gap.GetNextMessage());
    }

    [Fact]
    public void MidMonitorRecordsWithEqualCountsAreEqual()
    {
        var a = new Apci.MidMonitorStruct { UlMonitoredTime = 5 };
        var b = new Apci.MidMonitorStruct { UlMonitoredTime = 5 };
        // The two records are built apart with the same monitored time and the same count at index
        // 172, and must compare equal with equal hash codes.
        a.UlMIDMessageCount[172] = b.UlMIDMessageCount[172] = 3;

        Assert.Equal(a, b);
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
    }
}

public class J1939Tests
{
    [Fact]
    public void HardwareStatusDecodesTheJ1939AndJ1708LinkPairs()
    {
        var data = new byte[18];
        data[2] = 0x05; data[3] = 2; // J1939: activated, CAN bus off, two clients
        data[4] = 0x03; data[5] = 1; // J1708: activated, recent traffic, one client
        // 0x05 sets bits 0 and 2, and 0x03 sets bits 0 and 1. As the asserts read them, bit 0 is
        // Activated for both links, bit 2 is CAN Bus Off and bit 1 is Recent Traffic.
        var status = new Rp1210HardwareStatus(data);

        Assert.Equal(9, status.Count);
        Assert.Equal(new[] { "Activated", "CAN Bus Off" }, status.SaeJ1939Link.ActiveStatusFlags);
        Assert.Equal(2, status.SaeJ1939Link.ClientCount);
        Assert.Equal(new[] { "Activated", "Recent Traffic" }, status.SaeJ1708Link.ActiveStatusFlags);
        Assert.Equal(1, status.SaeJ1708Link.ClientCount);
    }

    // RP1210 CAN frame: 4 timestamp bytes, type byte, then the 29-bit id big-endian.
    private static byte[] CanFrame(uint id) => [0, 0, 0, 0, 1, (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id, 0x11];

    /// <summary>
    /// Only 0x18FEF100 should count as J1939 traffic: bits 16 to 23 hold 0xFE there, and 0xDA or
    /// 0xDB in the two ISO 15765 ids.
    /// </summary>
    [Theory]
    [InlineData(0x18FEF100u, true)]   // EEC1 broadcast: J1939 traffic
    [InlineData(0x18DA10F1u, false)]  // ISO 15765 physical request only
    [InlineData(0x18DBF1F1u, false)]  // ISO 15765 functional id, same PF mask
    public void DetectJ1939FindsTrafficOutsideTheIso15765Ids(uint id, bool found)
    {
        var adapter = new FakeAdapter();
        // CanFrame puts the id big-endian after the timestamp and type bytes, so 0x18DA10F1
        // becomes 0x18, 0xDA, 0x10, 0xF1, followed by one data byte 0x11.
        adapter.Connection.Frames.Enqueue(CanFrame(id));
        var done = new ManualResetEventSlim();
        var task = new DetectJ1939Task(1, adapter, 250000, null, 0) { WakeUpFcn = done.Set };

        // Execute returns without the result; the test waits up to three seconds on the event that
        // WakeUpFcn sets.
        task.Execute();

        Assert.True(done.Wait(3000));
        // The task wakes its caller before it leaves Busy.
        SpinWait.SpinUntil(() => task.State != TaskState.Busy, 3000);
        Assert.Equal(TaskState.Completed, task.State);
        Assert.Equal(found, task.GetResult() != null);
        // The task closes its client connection when it ends, whether or not J1939 traffic was
        // found.
        Assert.True(adapter.Connection.Disconnected);
    }

    /// <summary>
    /// Every connect path returns the same FakeConnection and pinging reports no error, so the task
    /// connects without hardware.
    /// </summary>
    private sealed class FakeAdapter() : Rp1210Adapter("NSimAdapter", "fake", 1, "fake")
    {
        public readonly FakeConnection Connection = new();
        public override IProtocol[] Protocols => [];
        public override int TimestampWeight => 1;
        public override IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol) => null;
        public override IRp1210Connection ClientConnect(short deviceId, string protocol, int tx, int rx, short packetizing) => Connection;
        internal override Exception TryClientConnect(short deviceId, string protocol, int tx, int rx, short packetizing, out IRp1210Connection connection) { connection = Connection; return null; }
        internal override Exception TryPingAdapter(short deviceId, string protocol, int tx, int rx, short packetizing) => null;
        public override void ReadVersion(out string a, out string b, out string c, out string d) => a = b = c = d = "";
        public override short GetErrorMsg(short errorCode, out string description) { description = ""; return 0; }
    }

    private sealed class FakeConnection : IRp1210Connection
    {
        public readonly ConcurrentQueue<byte[]> Frames = new();
        public bool Disconnected;
        public IRp1210 Rp1210 => null;
        public short ClientId => 1;
        public short ClientDisconnect() { Disconnected = true; return 0; }
        public short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend) => 0;
        public short SendCommand(short commandNumber, byte[] clientCommand, short messageSize) => 0;

        public int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead)
        {
            Thread.Sleep(20); // a blocking read returns only after the task is running
            // An empty queue reads as zero bytes; otherwise one frame is copied to the front of
            // the caller's buffer and its length returned.
            if (!Frames.TryDequeue(out var frame)) return 0;
            frame.CopyTo(apiMessage, 0);
            return frame.Length;
        }

        public short ReadDetailedVersion(out string api, out string dll, out string fw) { api = dll = fw = ""; return 0; }
        public short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest) { clientInfo = []; return 0; }
        public short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description) { subErrorCode = 0; description = ""; return 0; }
        public short Ioctl(int ioctlId, IntPtr input, IntPtr output) => 0;
        public bool Equals(ICarrier other) => ReferenceEquals(this, other);
    }
}
