// Part of the Vocom2Adapter stand-in (see Program.cs): the truck's buses behind the adapter. It keeps the
// adapter's clients and the simulated units, hands what a client sends to the units of its protocol and channel,
// and what the units send to every client listening there.
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed class Bus
{
    private readonly List<Rp1210Client> clients = new();

    public Bus(JsonObject vehicle)
    {
        FirmwareVersion = (string?)vehicle["adapter"]?["versions"]?["VersionAppImage"] ?? "1.0.0";
        if (vehicle["uds"] is JsonObject uds) UdsUnits.Add(new UdsUnit(uds));
        if (vehicle["j1939"] is JsonObject j1939) J1939Units.Add(new J1939Unit(j1939, this));
        if (vehicle["j1587"] is JsonObject j1587) J1587Units.Add(new J1587Unit(j1587, this));
    }

    public string FirmwareVersion { get; }

    public List<UdsUnit> UdsUnits { get; } = new();

    public List<J1939Unit> J1939Units { get; } = new();

    public List<J1587Unit> J1587Units { get; } = new();

    public void Add(Rp1210Client client)
    {
        lock (clients) clients.Add(client);
    }

    public void Remove(Rp1210Client client)
    {
        lock (clients) clients.Remove(client);
    }

    /// <summary>The bit rate of a channel, that of the units on it; 0 where no unit is.</summary>
    public int Speed(int channel) =>
        UdsUnits.Where(u => u.Channel == channel).Select(u => u.Baud)
            .Concat(J1939Units.Where(u => u.Channel == channel).Select(u => u.Baud)).FirstOrDefault();

    /// <summary>SendCommand: 45 gives the auto-detected bus speed as text; the others are accepted as they are.</summary>
    public int Command(Rp1210Client client, int number, byte[] buffer)
    {
        if (number == Doip.GetConfiguration) return Doip.ConfigurationA;
        if (number == 45 && Speed(client.Channel) is var speed and > 0)
        {
            var text = System.Text.Encoding.Latin1.GetBytes(speed.ToString());
            text.AsSpan(0, Math.Min(text.Length, buffer.Length)).CopyTo(buffer);
        }
        return 0;
    }

    /// <summary>A message the client sends on its protocol.</summary>
    public void Send(Rp1210Client client, byte[] message)
    {
        switch (client.Protocol)
        {
            case "ISO15765":
                Iso15765.Send(this, client, message);
                break;
            case "ISO13400_UDP" or "ISO13400_TCP":
                Doip.Send(this, client, message);
                break;
            case "J1939":
                foreach (var unit in J1939Units.Where(u => u.Channel == client.Channel)) unit.Receive(J1939Message.FromClient(message));
                break;
            case "J1708":
                foreach (var unit in J1587Units) unit.Receive(message);
                break;
        }
    }

    /// <summary>Hands a message to every client of the protocol on the channel.</summary>
    public void Deliver(string protocol, int channel, byte[] message)
    {
        Rp1210Client[] listeners;
        lock (clients) listeners = clients.Where(c => c.Protocol == protocol && c.Channel == channel).ToArray();
        foreach (var client in listeners) client.Receive(message);
    }
}
