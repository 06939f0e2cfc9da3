using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Grpc.Core;

namespace Tests.GrpcServer;

using Process = System.Diagnostics.Process;

/// <summary>A process of the build's output (the program or a stand-in), its output collected, stopped on dispose.</summary>
public class RunningProcess : IDisposable
{
    private readonly StringBuilder output = new();
    private readonly Process process;

    public RunningProcess(string dll, IEnumerable<string> arguments, string readyText, string? workingDirectory = null)
    {
        // The program and the stand-ins send mDNS on every interface that is up: loopback alone may be.
        if (!NetworkNamespace.LoopbackOnly)
            throw new InvalidOperationException("run the tests in a network namespace of their own, as .ci/run does (README)");
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = workingDirectory ?? Path.GetDirectoryName(dll)!,
        };
        start.ArgumentList.Add(dll);
        foreach (var argument in arguments) start.ArgumentList.Add(argument);
        using var ready = new ManualResetEventSlim();
        process = Process.Start(start)!;
        DataReceivedEventHandler collect = (_, e) =>
        {
            lock (output) output.AppendLine(e.Data);
            if (e.Data?.Contains(readyText) == true) ready.Set();
        };
        process.OutputDataReceived += collect;
        process.ErrorDataReceived += collect;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (!ready.Wait(TimeSpan.FromSeconds(90)) || process.HasExited)
        {
            Dispose();
            throw new InvalidOperationException($"{Path.GetFileName(dll)} did not start: {Output}");
        }
    }

    public string Output { get { lock (output) return output.ToString(); } }

    public Process Process => process;

    /// <summary>Closes the process's standard input (a stand-in stops on it) and ends it if it is still running.</summary>
    public virtual void Dispose()
    {
        try { process.StandardInput.Close(); } catch (IOException) { }
        if (!process.WaitForExit(10_000)) process.Kill(true);
        process.Dispose();
    }

    /// <summary>The folder that holds the solution, found upwards from the test's output.</summary>
    public static string SolutionFolder
    {
        get
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "VehicleDiagnostics.sln"))) folder = folder.Parent!;
            return folder.FullName;
        }
    }

    /// <summary>Starts a stand-in of stubs/ from its build output, in the configuration the tests run in.</summary>
    public static RunningProcess StandIn(string name, string readyText, params string[] arguments)
    {
        var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;
        var dll = Path.Combine(SolutionFolder, "stubs", name, "bin", configuration, "net10.0", name + ".dll");
        return new RunningProcess(dll, arguments, readyText);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// The program started as the README says (GrpcServer.dll on a free port, its own work folder), and calls on it
/// as its clients make them: by service and method name, through the channel's invoker (Dordera.ProdCom.Proto generates the
/// services' server side only).
/// </summary>
public sealed class ProgramRun : RunningProcess
{
    private readonly Channel channel;

    private ProgramRun(int port, DirectoryInfo workFolder, string[] arguments, string? workingDirectory = null)
        : base(Path.Combine(AppContext.BaseDirectory, "GrpcServer.dll"),
               new[] { "-grpcPort", port.ToString(), "-workFolder", workFolder.FullName }.Concat(arguments), "StopGrpcServer", workingDirectory)
    {
        Port = port;
        WorkFolder = workFolder;
        channel = new Channel("localhost", port, ChannelCredentials.Insecure);
    }

    public int Port { get; }

    public DirectoryInfo WorkFolder { get; }

    /// <summary>Starts the program with the given options besides its port and work folder.</summary>
    public static ProgramRun Start(params string[] arguments) =>
        new(FreePort(), Directory.CreateTempSubdirectory("grpcserver-"), arguments);

    /// <summary>Starts the program with the given folder as its work folder and its current folder.</summary>
    public static ProgramRun StartIn(DirectoryInfo folder, params string[] arguments) =>
        new(FreePort(), folder, arguments, folder.FullName);

    public TResponse Call<TResponse>(string service, string method, IMessage request, int seconds = 60)
        where TResponse : class, IMessage<TResponse>, new() =>
        new DefaultCallInvoker(channel).BlockingUnaryCall(
            Method<TResponse>(service, method, request, MethodType.Unary), null,
            new CallOptions(deadline: DateTime.UtcNow.AddSeconds(seconds)), request);

    /// <summary>Reads a server stream to its end, or until <paramref name="until"/> holds for a response.</summary>
    public List<TResponse> Stream<TResponse>(string service, string method, IMessage request, int seconds = 60, Func<TResponse, bool>? until = null)
        where TResponse : class, IMessage<TResponse>, new()
    {
        var responses = new List<TResponse>();
        using var call = new DefaultCallInvoker(channel).AsyncServerStreamingCall(
            Method<TResponse>(service, method, request, MethodType.ServerStreaming), null,
            new CallOptions(deadline: DateTime.UtcNow.AddSeconds(seconds)), request);
        while (call.ResponseStream.MoveNext(CancellationToken.None).GetAwaiter().GetResult())
        {
            responses.Add(call.ResponseStream.Current);
            if (until?.Invoke(call.ResponseStream.Current) == true) break;
        }
        return responses;
    }

    /// <summary>
    /// A client-and-server stream (MonitorParameters, ExecuteRoutine): sends the request, reads responses until
    /// <paramref name="until"/> holds for one, then completes the request stream.
    /// </summary>
    public List<TResponse> Duplex<TResponse>(string service, string method, IMessage request, Func<TResponse, bool> until, int seconds = 60)
        where TResponse : class, IMessage<TResponse>, new()
    {
        var responses = new List<TResponse>();
        using var call = new DefaultCallInvoker(channel).AsyncDuplexStreamingCall(
            Method<TResponse>(service, method, request, MethodType.DuplexStreaming), null,
            new CallOptions(deadline: DateTime.UtcNow.AddSeconds(seconds)));
        call.RequestStream.WriteAsync(request).Wait();
        while (call.ResponseStream.MoveNext(CancellationToken.None).GetAwaiter().GetResult())
        {
            responses.Add(call.ResponseStream.Current);
            if (until(call.ResponseStream.Current)) break;
        }
        call.RequestStream.CompleteAsync().Wait();
        return responses;
    }

    private static Method<IMessage, TResponse> Method<TResponse>(string service, string method, IMessage request, MethodType type)
        where TResponse : class, IMessage<TResponse>, new() =>
        new(type, "services." + service, method,
            Marshallers.Create<IMessage>(r => r.ToByteArray(), b => request.Descriptor.Parser.ParseFrom(b)),
            Marshallers.Create(r => r.ToByteArray(), b => new MessageParser<TResponse>(() => new TResponse()).ParseFrom(b)));

    /// <summary>Stops the program as its operator does, with StopGrpcServer on its input.</summary>
    public int Stop()
    {
        channel.ShutdownAsync().Wait();
        Process.StandardInput.WriteLine("StopGrpcServer");
        return Process.WaitForExit(30_000) ? Process.ExitCode : -1;
    }

    public override void Dispose()
    {
        if (!Process.HasExited) Stop();
        base.Dispose();
    }
}
