using System.Net;
using System.Reactive.Linq;
using System.Text;
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Commons.Services;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models;
using AdapterLocate.Windows.Models.Events;
using AdapterLocate.Windows.Services;
using AdapterLocate.Windows.Win32;
using Dordera.ProdCom.Types.Model.Device;
using Xunit;

namespace Tests.AdapterLocateWindows;

/// <summary>
/// The proxy below hands over raw multicast records; each test checks what VocomLocateObservable or
/// VocomLocate makes of them.
/// </summary>
public class VocomLocateTests
{
    [Fact]
    public void ListVocom2Infos_DecodesTheMulticast2RecordsTheLocateLibraryHandsOver()
    {
        // Eleven records do not fit the first buffer (ten records), so the list is asked for twice.
        var records = Enumerable.Range(1, 11).Select(i => Multicast2Record($"SN{i:D7}", i)).ToArray();
        var proxy = new RecordingLocateProxy(records);
        var events = new List<Vocom2InfoEvent>();

        // The subscription is disposed at once, so the asserts hold only if the first listing
        // arrives during Subscribe, well before the one-hour refresh.
        using (new VocomLocateObservable(proxy, new SlpParser()).ListVocom2Infos(TimeSpan.FromHours(1)).Subscribe(events.Add))
        {
        }

        Assert.Equal(2, proxy.Calls);
        Assert.Equal(11, events.Count);
        Assert.All(events, e => Assert.Equal(EventType.Added, e.EventType));

        var info = events[10].Vocom2Info;
        Assert.Equal("SN0000011", info.SerialNumber);
        Assert.Equal(11, info.DeviceId);
        Assert.Equal("Workshop", info.DeviceName);
        Assert.Equal(VocomStatus.Idle, info.DeviceStatus);
        Assert.Equal(Vocom2Type.Tgw, info.DeviceVariant);
        Assert.Equal(Vocom2ConnectionType.Usb, info.ConnectionType);
        Assert.Equal("10.1.2.3", info.IpAddress);
        Assert.True(info.Kl15);
        // The 86400 seconds written at m + 171 are one day past the Unix epoch.
        Assert.Equal("01/02/1970 00:00:00", info.DateTime);
        // The count is read from the "RSSI=42" text at m + 331.
        Assert.Equal(42, info.WlanSignalStrength);
        Assert.Equal(24100, info.KL30mV);
        Assert.Equal(-5, info.Temp);
        Assert.Equal(AuthenticationMethod.Ssl, info.AuthenticationMethod);
        Assert.Equal("VOCOM-AP", info.SSID);
    }

    [Fact]
    public void GetDeviceInfo_AsksTheAdapterForItsStatusAndParsesTheReply()
    {
        // The reply text starts with a status code, followed by bracketed key=value pairs.
        var http = new ReplyingHttpClientProxy("202 (DeviceId=3),(DeviceVariant=1),(SerialNumber=100234)");

        using var locate = new VocomLocate(new SilentObservable(), http, new SlpParser());
        var info = locate.GetDeviceInfo("fe80::1");

        // An IPv6 address is put in brackets in the request URI.
        Assert.Equal(new Uri("http://[fe80::1]/"), http.RequestUri);
        Assert.Equal("GetStatusEx", http.Body);
        Assert.Equal("100234", info.SerialNumber);
        Assert.Equal(3, info.DeviceId);
    }

    [Fact]
    public void GetDeviceInfo_FailsOnAReplyThatIsNot202()
    {
        var http = new ReplyingHttpClientProxy("404 (DeviceId=3),(DeviceVariant=1)");

        using var locate = new VocomLocate(new SilentObservable(), http, new SlpParser());

        // Assert.Throws matches the exact type, so the failure must be a plain Exception and not a
        // subclass.
        Assert.Throws<Exception>(() => locate.GetDeviceInfo("10.1.2.3"));
    }

    [Fact]
    public void GetDeviceListEx_ListsTheAdaptersOfThePollsAfterAFailedOne()
    {
        // The first poll finds one adapter, the second fails with a response code, the later ones find another.
        var proxy = new RecordingLocateProxy([Multicast2Record("SN0000001", 1)], null, [Multicast2Record("SN0000002", 2)]);

        using var locate = new VocomLocate(new VocomLocateObservable(proxy, new SlpParser()), new ReplyingHttpClientProxy(""), new SlpParser());
        var serials = new List<string>();
        // Polling runs in the background, so this retries for up to ten seconds until the list
        // holds only the second adapter.
        for (var end = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < end && !serials.SequenceEqual(["SN0000002"]); Thread.Sleep(100))
        {
            serials = locate.GetDeviceListEx().Cast<IVocom2Info>().Select(i => i.SerialNumber).ToList();
        }

        // SN0000001 from the poll before the failure must not stay in the list.
        Assert.Equal(["SN0000002"], serials);
    }

    /// <summary>
    /// One record as the adapter sends it: the first-generation block after the size field, then
    /// the second-generation fields.
    /// </summary>
    private static byte[] Multicast2Record(string serialNumber, int deviceId)
    {
        // Every byte not written below stays zero.
        var record = new byte[Multicast2.Length];
        // The first-generation offsets count from after the size field at offset 0; the
        // second-generation offsets from 555 on are absolute.
        const int m = 4;

        Text(record, m + 28, serialNumber);
        Text(record, m + 42, "10.1.2.3");
        record[m + 169] = 1;
        BitConverter.GetBytes(86400u).CopyTo(record, m + 171);
        Text(record, m + 175, "Workshop");
        Text(record, m + 240, deviceId.ToString());
        record[m + 270] = 3;
        Text(record, m + 271, "Idle");
        Text(record, m + 301, "Usb");
        Text(record, m + 331, "RSSI=42");
        BitConverter.GetBytes(24100u).CopyTo(record, 555);
        BitConverter.GetBytes(-5).CopyTo(record, 571);
        Text(record, 678, "100.3");
        Text(record, 710, "VOCOM-AP");

        return record;
    }

    /// <summary>
    /// No terminator is written, so each text is followed by the zero bytes of the fresh record.
    /// </summary>
    private static void Text(byte[] record, int offset, string value)
        => Encoding.UTF8.GetBytes(value).CopyTo(record, offset);

    /// <summary>
    /// Serves the records like the locate library, one list a call and the last one again and
    /// again: a buffer too small gets error 122 and the size needed; a null list fails with
    /// response code 5.
    /// </summary>
    private sealed class RecordingLocateProxy(params byte[][]?[] polls) : IVocomLocateProxy
    {
        public int Calls { get; private set; }

        public int GetDeviceList2Ex(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize)
        {
            // Calls is incremented, and past the last poll the index stays on it, so that poll is
            // served on every later call.
            var records = polls[Math.Min(Calls++, polls.Length - 1)];
            if (records == null)
            {
                // The out parameter needs a value even on failure.
                pdwNumEntries = 1;
                return 5;
            }

            // The count is reported before the size check, so a failed call still tells the caller
            // how many records there are.
            pdwNumEntries = (uint)records.Length;
            // For example, eleven records need 11 * Multicast2.Length bytes.
            var needed = (uint)(records.Length * Multicast2.Length);

            if (pulSize < needed)
            {
                // Nothing is copied; the caller has to retry with a buffer of at least this size.
                pulSize = needed;
                return 122;
            }

            for (var i = 0; i < records.Length; i++)
            {
                records[i].CopyTo(multicastData, i * Multicast2.Length);
            }

            return 0;
        }

        public T ByteArrayToStructure<T>(byte[] multicastData) where T : struct
            => VocomLocateWrapper.ByteArrayToStructure<T>(multicastData);

        /// <summary>
        /// The other listing calls throw, so a test fails if the code under test uses them.
        /// </summary>
        public bool GetDeviceList(out uint pdwNumEntries, out nint ppTable) => throw new NotSupportedException();

        public int GetDeviceListEx(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize) => throw new NotSupportedException();

        public bool GetDeviceList2(out uint pdwNumEntries, out nint ppTable) => throw new NotSupportedException();
    }

    private sealed class SilentObservable : IVocomLocateObservable
    {
        /// <summary>
        /// Never emits, so only the HTTP path of VocomLocate is exercised.
        /// </summary>
        public IObservable<Vocom2InfoEvent> ListVocom2Infos(TimeSpan refreshRate) => Observable.Never<Vocom2InfoEvent>();
    }

    private sealed class ReplyingHttpClientProxy(string reply) : IHttpClientProxy
    {
        public Uri? RequestUri { get; private set; }

        public string? Body { get; private set; }

        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content)
        {
            RequestUri = requestUri;
            Body = await content.ReadAsStringAsync();
            // The HTTP status is always OK; the status that is checked is the code at the start of
            // the reply text.
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(reply) };
        }
    }
}
