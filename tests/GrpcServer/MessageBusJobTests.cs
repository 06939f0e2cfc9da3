using System.Text.Json.Nodes;
using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>The message bus through the program, in a network namespace of its own, with the backend stand-in.</summary>
public class MessageBusJobTests
{
    [Fact]
    public void SendMessage_DeviceManagerAnswersOSNotSupported_PackageManagerPreparesOfflineUntilThePlatformKeyRefuses()
    {
        // The test only runs inside its own network namespace; anywhere else it returns at once
        // without asserting.
        if (!NetworkNamespace.Inside(GetType())) return;
        var data = Directory.CreateTempSubdirectory("backend-data-");
        using var backend = RunningProcess.StandIn("BackendApi", "Now listening on", "--urls", "http://127.0.24.1:5080", "--data", data.FullName);
        using var program = ProgramRun.Start("-apiEndpointUrl", "http://127.0.24.1:5080/api");
        List<Message> Send(string service, string type, string payload) =>
            program.Stream<Message>("MessageBusService", "SendMessage", new Message { Id = "7", ServiceId = service, Type = type, Payload = payload });

        // DeviceManager answers with a single message carrying error 30003.
        Assert.Equal(30003, Send("DeviceManager", "getProcessPath", """{"process":"TechToolUi"}""").Single().Error.Code);

        var answers = Send("PackageManager", "prepareOffline", """
            {"header":{"token":"t","userLanguage":"en-GB"},
             "requests":[{"chassisIdentifier":{"series":"FH","number":"123456"},"packageRequests":[{"type":"Operation","displayText":"Faults"}]}]}
            """);

        // The next-to-last answer is the final progress of the preparation, and the last one
        // carries the refusal.
        var progress = JsonNode.Parse(answers[^2].Payload)!;
        Assert.Equal(("Download Metadata", 100), ((string?)progress["currentStepName"], (int)progress["currentProgress"]!));
        Assert.Contains("IPlatformKeyProvider", answers[^1].Error.Message);
        // The metadata step still leaves exactly one offline zip in the backend's filedist folder
        // after the failure.
        Assert.Single(Directory.GetFiles(Path.Combine(data.FullName, "filedist"), "offline-*.zip"));
    }
}
