using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// Runs a test in a network namespace of its own, where loopback is the only interface and carries multicast: the
/// program's adapter locate (and the stand-ins' announcements) send mDNS on the interfaces that are up, which must
/// be loopback only. Outside one, the test runs itself again under <c>unshare -n</c> (as root) and passes when
/// that run passes.
/// </summary>
public static class NetworkNamespace
{
    private const string Marker = "TESTS_IN_NETWORK_NAMESPACE";

    /// <summary>True where loopback is the only interface that is up (.ci/run runs the tests so).</summary>
    public static bool LoopbackOnly => System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().All(i =>
        i.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback
        || i.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up);

    /// <summary>True inside the namespace, where the test goes on; outside, runs it there and asserts it passed.</summary>
    public static bool Inside(Type testClass, [CallerMemberName] string test = "")
    {
        if (Environment.GetEnvironmentVariable(Marker) == "1") return true;

        var start = new ProcessStartInfo("unshare") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var argument in new[] { "-n", "sh", "-c",
            "ip link set lo up && ip route add 224.0.0.0/4 dev lo && exec dotnet test \"$0\" --filter \"FullyQualifiedName=$1\"",
            testClass.Assembly.Location, $"{testClass.FullName}.{test}" }) start.ArgumentList.Add(argument);
        start.Environment[Marker] = "1";
        using var process = Process.Start(start)!;
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd() + error.Result;
        process.WaitForExit();
        Assert.True(process.ExitCode == 0 && Regex.IsMatch(output, @"Passed: +1\b"), output);
        return false;
    }
}
