using System.Net;
using System.Net.Sockets;
using System.Text;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.AuthService.Token;
using Xunit;

namespace Tests.AuthService;

public class RequestAuthServiceTests
{
    private static (HttpListener listener, Uri uri) Listen()
    {
        // HttpListener needs a concrete port, so a TcpListener on port 0 takes a free one from the
        // system and releases it for the prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        // HttpListener prefixes must end with '/'.
        listener.Prefixes.Add($"http://localhost:{port}/auth/");
        listener.Start();
        return (listener, new Uri($"http://localhost:{port}/auth/"));
    }

    private static async Task<string> Answer(HttpListener listener, int status, string body)
    {
        var context = await listener.GetContextAsync();
        string request;
        using (var reader = new StreamReader(context.Request.InputStream))
        {
            // The result is the request path, a space, then the body, so a test can check both in
            // one string.
            request = $"{context.Request.Url!.AbsolutePath} {await reader.ReadToEndAsync()}";
        }
        context.Response.StatusCode = status;
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        await context.Response.OutputStream.WriteAsync(bytes);
        context.Response.Close();
        return request;
    }

    [Fact]
    public async Task RequestPostsTheMessageFieldsAndReadsTheResponse()
    {
        var (listener, uri) = Listen();
        using (listener)
        {
            var service = new RequestAuthService(new RequestAuthServiceAdapter(uri));
            // Answer is already waiting for a context before the request goes out.
            var server = Answer(listener, 200, """{"header":{"version":1,"type":3,"length":40},"signature":"AQI=","nonce":7,"status":0,"current_time":99}""");

            var request = new AuthReqMsg1 { header = new AuthMsgHeader { version = 1, type = 1 }, nonce = 7, signature = [1, 2] };
            // Request blocks, so it runs on the pool, which keeps the test's context free for the
            // Answer continuations it waits on.
            AuthRespMsg response = await Task.Run(() => service.Request(request));

            string posted = await server;
            Assert.StartsWith("/auth/request ", posted);
            Assert.Contains("\"nonce\":7", posted);
            // Byte arrays go out as base64: [1, 2] is "AQI=".
            Assert.Contains("\"signature\":\"AQI=\"", posted);
            Assert.Equal(3, response.header.type);
            Assert.Equal([1, 2], response.signature);
            Assert.Equal(7u, response.nonce);
            Assert.Equal(99ul, response.current_time);
        }
    }

    [Fact]
    public async Task NonOkReplyComesBackAsHttpRequestException()
    {
        var (listener, uri) = Listen();
        using (listener)
        {
            var service = new RequestAuthService(new RequestAuthServiceAdapter(uri));
            // Only 200 counts as success, so 204 with an empty body still throws.
            var server = Answer(listener, 204, "");

            await Assert.ThrowsAsync<HttpRequestException>(() => Task.Run(() => service.Request(new byte[] { 1 })));
            // Awaiting the server lets the listener finish its reply before it is disposed.
            await server;
        }
    }

    [Fact]
    public void TokenRequestHeadEndsWithAnEmptyLine()
    {
        var service = new TokenAuthService(new TokenAuthServiceAdapter(null, () => Task.FromResult("t0k")));

        string head = Encoding.ASCII.GetString(service.HttpMessageBuilder("t0k", "10.0.0.5"));

        // The head takes the host from the second argument, carries the token as a bearer and
        // closes with an empty line (CRLF CRLF); no body follows.
        Assert.Equal("POST / HTTP/1.1\r\nHost: 10.0.0.5\r\nAuthorization: Bearer t0k\r\n\r\n", head);
    }
}
