// Part of the Vocom2Adapter stand-in (see Program.cs): ISO 15765 on the adapter. The adapter segments, so a client
// sends and receives whole messages: sent `type (1 = 29-bit), u32 CAN id, AE, data`; received `status (0 message,
// 1 Confirm), type, u32 CAN id, AE, data`. 29-bit normal fixed addressing: 18DA<target><source> physical,
// 18DB<target><source> functional.
using System.Buffers.Binary;

namespace Vocom2Adapter;

public static class Iso15765
{
    private const byte Message = 0, Confirm = 1, Extended = 1;

    public static void Send(Bus bus, Rp1210Client client, byte[] message)
    {
        var id = BinaryPrimitives.ReadUInt32BigEndian(message.AsSpan(1));
        // The transmission is confirmed first (result 0, OK); the tester's P2 timer starts on it.
        client.Receive([Confirm, .. message.AsSpan(0, 6), 0]);
        var functional = id >> 16 == 0x18DB;
        if (!functional && id >> 16 != 0x18DA) return;
        var target = (byte)(id >> 8);
        var tester = (byte)id;
        foreach (var unit in bus.UdsUnits.Where(u => u.Channel == client.Channel && (functional || u.Address == target)))
        {
            if (unit.Handle(message[6..], functional) is { } response)
            {
                var indication = new byte[7 + response.Length];
                indication[0] = Message;
                indication[1] = Extended;
                BinaryPrimitives.WriteUInt32BigEndian(indication.AsSpan(2), 0x18DA0000u | (uint)tester << 8 | unit.Address);
                response.CopyTo(indication, 7);
                bus.Deliver(client.Protocol, client.Channel, indication);
            }
        }
    }
}
