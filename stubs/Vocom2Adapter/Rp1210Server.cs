// Part of the Vocom2Adapter stand-in (see Program.cs): the adapter's RP1210-over-TCP side. Each TCP connection is
// one ClientConnect of the program (authentication NONE); frames are big-endian: u32 length (header included),
// u16 client id, u32 command, payload. The adapter answers each command and pushes what the bus sends to a
// client unasked, as ReadMessage (command 4) frames.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public static partial class Program
{
    static partial void StartRp1210(IPAddress address, JsonObject vehicle)
    {
        var bus = new Bus(vehicle);
        var listener = new TcpListener(address, 27015);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var socket = listener.AcceptTcpClient();
                new Thread(() => new Rp1210Session(socket, bus).Run()) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }
}

/// <summary>One client of the adapter: the protocol and channel it connected with.</summary>
public sealed class Rp1210Client(Rp1210Session session, int id, string protocol, int channel)
{
    public string Protocol { get; } = protocol;

    public int Channel { get; } = channel;

    /// <summary>The adapter's own address, where the client reached it.</summary>
    public IPAddress Address => session.LocalAddress;

    /// <summary>Hands a received message to the client (ReadMessage, echo off, 4-byte timestamp first).</summary>
    public void Receive(byte[] message)
    {
        var timestamped = new byte[4 + message.Length];
        BinaryPrimitives.WriteUInt32BigEndian(timestamped, (uint)Environment.TickCount64);
        message.CopyTo(timestamped, 4);
        session.Send(id, 4, timestamped);
    }
}

/// <summary>One TCP connection of the program: reads its commands and answers each.</summary>
public sealed class Rp1210Session(TcpClient socket, Bus bus)
{
    private readonly NetworkStream stream = socket.GetStream();
    private readonly Dictionary<int, Rp1210Client> clients = new();

    public IPAddress LocalAddress => ((IPEndPoint)socket.Client.LocalEndPoint!).Address;

    public void Run()
    {
        try
        {
            var header = new byte[10];
            while (true)
            {
                stream.ReadExactly(header);
                var length = (int)BinaryPrimitives.ReadUInt32BigEndian(header);
                var clientId = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(4));
                var command = (int)BinaryPrimitives.ReadUInt32BigEndian(header.AsSpan(6));
                var payload = new byte[length - 10];
                stream.ReadExactly(payload);
                Handle(clientId, command, payload);
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or ObjectDisposedException)
        {
        }
        finally
        {
            foreach (var client in clients.Values) bus.Remove(client);
            socket.Dispose();
        }
    }

    private void Handle(int clientId, int command, byte[] payload)
    {
        clients.TryGetValue(clientId, out var client);
        switch (command)
        {
            case 1: // ClientConnect: u16 packetizing flag, protocol string such as "ISO15765:Baud=500000,Channel=1"
                var protocol = Encoding.Latin1.GetString(payload, 2, payload.Length - 2);
                var channel = protocol.Split(',', ':').Select(p => p.Split('=')).FirstOrDefault(p => p[0] == "Channel")?[1];
                client = new Rp1210Client(this, clientId, protocol.Split(':', ',')[0].ToUpperInvariant(), int.Parse(channel ?? "1"));
                clients[clientId] = client;
                bus.Add(client);
                Send(clientId, command, Status(0));
                break;
            case 2: // ClientDisconnect
                if (client != null) bus.Remove(client);
                clients.Remove(clientId);
                Send(clientId, command, []);
                break;
            case 3: // SendMessage
                Send(clientId, command, Status(client == null ? 129 : 0));
                if (client != null) bus.Send(client, payload);
                break;
            case 5: // ReadDetailedVersion: the firmware version
                Send(clientId, command, Encoding.Latin1.GetBytes(bus.FirmwareVersion));
                break;
            case 6: // SendCommand: u16 number, buffer; the answer carries the buffer back
                var number = BinaryPrimitives.ReadUInt16BigEndian(payload);
                var buffer = payload[2..];
                Send(clientId, command, [.. Status(client == null ? 129 : bus.Command(client, number, buffer)), .. buffer]);
                break;
            case 7: // GetHardwareStatus: 64 bytes, byte pairs; the device located
                var status = new byte[64];
                status[0] = 1;
                Send(clientId, command, status);
                break;
            default: // Ioctl and anything else: not supported
                Send(clientId, command, Status(134));
                break;
        }
    }

    private static byte[] Status(int value)
    {
        var status = new byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(status, (uint)value);
        return status;
    }

    public void Send(int clientId, int command, byte[] payload)
    {
        var frame = new byte[10 + payload.Length];
        BinaryPrimitives.WriteUInt32BigEndian(frame, (uint)frame.Length);
        BinaryPrimitives.WriteUInt16BigEndian(frame.AsSpan(4), (ushort)clientId);
        BinaryPrimitives.WriteUInt32BigEndian(frame.AsSpan(6), (uint)command);
        payload.CopyTo(frame, 10);
        lock (stream)
        {
            try { stream.Write(frame); }
            catch (Exception e) when (e is IOException or ObjectDisposedException) { }
        }
    }
}
