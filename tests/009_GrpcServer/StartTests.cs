using System.Diagnostics;
using Google.Protobuf;
using System.Net;
using System.Net.Sockets;
using Dordera.ProdCom.Proto;
using Grpc.Core;
using Xunit;

namespace Tests.GrpcServer;

using Process = System.Diagnostics.Process;

public class StartTests
{
    [Fact]
    public void Program_StartsOnGivenPort_AnswersACall_AndStopsOnStopGrpcServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var workFolder = Directory.CreateTempSubdirectory("grpcserver-");

        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        foreach (var argument in new[] { Path.Combine(AppContext.BaseDirectory, "GrpcServer.dll"), "-grpcPort", port.ToString(), "-workFolder", workFolder.FullName })
        {
            start.ArgumentList.Add(argument);
        }

        using var process = Process.Start(start)!;
        var output = new System.Text.StringBuilder();
        var started = new ManualResetEventSlim();
        process.OutputDataReceived += (_, e) =>
        {
            lock (output) output.AppendLine(e.Data);
            if (e.Data?.Contains("StopGrpcServer") == true) started.Set();
        };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        try
        {
            Assert.True(started.Wait(TimeSpan.FromSeconds(90)), $"server did not start: {output}");

            var channel = new Channel("localhost", port, ChannelCredentials.Insecure);
            // 016 generates the services' server side only, so the call is made through the channel's invoker.
            var method = new Method<GetRemovableDisksRequest, GetRemovableDisksResponse>(
                MethodType.Unary, "services.DiskManagerService", "GetRemovableDisks",
                Marshallers.Create((GetRemovableDisksRequest r) => r.ToByteArray(), GetRemovableDisksRequest.Parser.ParseFrom),
                Marshallers.Create((GetRemovableDisksResponse r) => r.ToByteArray(), GetRemovableDisksResponse.Parser.ParseFrom));
            var response = new DefaultCallInvoker(channel).BlockingUnaryCall(
                method, null, new CallOptions(deadline: DateTime.UtcNow.AddSeconds(30)), new GetRemovableDisksRequest());
            Assert.NotNull(response);
            channel.ShutdownAsync().Wait();

            process.StandardInput.WriteLine("StopGrpcServer");
            Assert.True(process.WaitForExit(30_000), "server did not stop");
            Assert.Equal(0, process.ExitCode);
            lock (output)
            {
                // The version table names the product service's class and the stack's Apci.
                Assert.Matches(@"ProdComService\s+: ", output.ToString());
                Assert.Matches(@"Apci\s+: ", output.ToString());
            }
        }
        finally
        {
            if (!process.HasExited) process.Kill(true);
        }
    }
}
