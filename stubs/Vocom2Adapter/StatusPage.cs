// The adapter stand-in's status page (see Program.cs): POST / on port 80 of its address with the body GetStatusEx
// answers "202", one separator and the adapter's "(Key=Value)" pairs, as AdapterLocate.Commons' VocomLocateBase and SlpParser read
// them, from the vehicle file's "adapter" section (DeviceName, PairedTester and SSID hex-encoded, the versions as
// they stand). Any other request is refused.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public static partial class Program
{
    static partial void StartStatusPage(IPAddress address, JsonObject vehicle)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://{address}:80/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                using var reader = new StreamReader(context.Request.InputStream);
                var asked = context.Request.HttpMethod == "POST" && reader.ReadToEnd() == "GetStatusEx";
                context.Response.StatusCode = asked ? 200 : 400;
                if (asked) context.Response.OutputStream.Write(Encoding.ASCII.GetBytes("202 " + Status(address, vehicle["adapter"]!.AsObject())));
                context.Response.Close();
            }
        });
    }

    static string Status(IPAddress address, JsonObject adapter)
    {
        string Hex(string key) => Convert.ToHexString(Encoding.ASCII.GetBytes((string?)adapter[key] ?? ""));
        var pairs = new Dictionary<string, string?>
        {
            ["DeviceName"] = Hex("name"),
            ["SerialNumber"] = (string?)adapter["serial"],
            ["DeviceVariant"] = adapter["variant"]?.ToString(),
            ["DeviceStatus"] = (string?)adapter["status"],
            ["ConnectionType"] = (string?)adapter["connectionType"],
            ["IP"] = address.ToString(),
            ["PairedTester"] = Hex("pairedTester"),
            ["SSID"] = Hex("ssid"),
        };
        foreach (var (key, value) in adapter["versions"]!.AsObject()) pairs[key] = value?.ToString();
        return string.Join(",", pairs.Select(pair => $"({pair.Key}={pair.Value})"));
    }
}
