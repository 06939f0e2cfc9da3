using System.Text;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// Runs one shielded read per data identifier in order, then a final step that turns the results
/// into node data, node exceptions or parsing exceptions.
/// </summary>
internal class ReadDataToTrailerNodeTask : SequentialTaskSet
{
    public event Action<ITask>? CompletionEvent;

    private readonly IDiagnosticServices _appLayer;
    private readonly ushort _sa;

    private static readonly PrivateLog Log = new(typeof(ReadDataToTrailerNodeTask));
    public Tea2PlusTrailerNode TrailerNode { get; }

    /// <summary>
    /// Reads data from the node. Transport and protocol exceptions are added to the trailer node's exceptions, data parsing exceptions to <see cref="Exceptions"/>.
    /// </summary>
    public ReadDataToTrailerNodeTask(IDiagnosticServices appLayer,
        ushort sa,
        Tea2PlusTrailerNode node,
        List<ushort> dids,
        int priority) : base(priority)
    {
        TrailerNode = node;
        HasNodeResponded = false;
        _appLayer = appLayer;
        _sa = sa;

        foreach (var did in dids)
        {
            var task = AddDidTask([did]);
            // Each read is wrapped so a failure does not stop the set; QuitIfSevereError unshields
            // it only when the failure was not a negative response.
            Add(new Cliff<Shield<ReadDataByIdentifierTask>>(task, QuitIfSevereError));
        }

        // Added last so it runs after every identifier read has finished; a severe failure stops
        // the set before it, and QuitIfSevereError records that failure instead.
        Add(new Cliff(this, ProcessResults));
    }

    /// <summary>
    /// True if we got a reply with a valid response, e.g positive response or negative response from the node. False if we got a timeout.
    /// </summary>
    public bool HasNodeResponded { get; private set; }

    /// <summary>
    /// A negative response means the node answered, so the remaining identifiers are still worth
    /// reading; any other failure, such as a timeout, ends the sequence.
    /// </summary>
    static private bool FailedAndShallQuit(Shield<ReadDataByIdentifierTask> task)
    {
        if (task.Shielded.State != TaskState.Failed)
            return false;
        if (task.Exception is not Iso14229NegativeResponseException)
            return true; // CANOpen Timeout, CAN Timeout etc.

        return false; // Negative response
    }

    private Shield<ReadDataByIdentifierTask> AddDidTask(IEnumerable<ushort> dids)
    {
        var didTask = new Shield<ReadDataByIdentifierTask>(new ReadDataByIdentifierTask(_appLayer, _sa, TrailerNode.GatewayAddress, TAType.Physical, TrailerNode.Address, dids,
                Priority)
        {
            TimeMonitor = TimeMonitor,
        });
        Add(didTask);
        return didTask;
    }

    private void ProcessResults()
    {
        // Only reached when no read stopped the set, so every read has either completed or failed
        // with a negative response.
        foreach (var task in this.TasksOfType<Shield<ReadDataByIdentifierTask>>())
        {
            ProcessResult(task);
        }

        OnCompletion(); // Cliff avoids OnCompletion from being called, ...therefore, call OnCompletion manually!
    }

    private void OnCompletion()
    {
        CompletionEvent?.Invoke(this);
    }

    private void QuitIfSevereError(Shield<ReadDataByIdentifierTask> shield)
    {
        if (FailedAndShallQuit(shield))
        {
            // The set stops here and ProcessResults never runs, so the failure is recorded now.
            TrailerNode.Exceptions.Add(shield.Exception);
            shield.Unshield();
        }
    }

    private void ProcessResult(Shield<ReadDataByIdentifierTask> shield)
    {
        var task = shield.Shielded;
        if (task.State == TaskState.Completed)
        {
            HasNodeResponded = true;
            // A completed read with no data record counts as a response but adds no identification
            // data and no missing-identifier exceptions.
            if (task.SinglePositiveConfirm.DataRecord != null)
            {
                List<DataIdentifier> parsedDids = SetDidsFromMessageData(task.SinglePositiveConfirm.DataRecord);
                AddNodeIdentificationExceptions(task, parsedDids);
            }
        }
        else
        {
            Exception e =
                task.Exception;
            // Only negative responses set HasNodeResponded; timeouts and transport errors keep it
            // false.
            if (task.Exception is Iso14229NegativeResponseException negativeResponseException)
            {
                HasNodeResponded = true;
                StringBuilder didString = new();
                // Builds a list such as " 0x1234, 0x5678" for the message, with no comma after the
                // last identifier.
                for (var i = 0; i < task.RequestParameters.DataIdentifier.Length; i++)
                {
                    didString.AppendFormat(" 0x{0:X4}", task.RequestParameters.DataIdentifier[i]);
                    if (i < task.RequestParameters.DataIdentifier.Length - 1)
                        didString.Append(',');
                }

                e = new ReadDataByIdentifierException(
                    task.RequestParameters.DataIdentifier,
                    (NegativeResponseCode)negativeResponseException.Nrc,
                    $"Negative response received from node 0x{TrailerNode.Address:x2} (gateway 0x{TrailerNode.GatewayAddress:X2}) when trying to read data identifier(s){didString}",
                    negativeResponseException);
            }

            TrailerNode.Exceptions.Add(e);
        }
    }

    private List<DataIdentifier> SetDidsFromMessageData(byte[] messageData)
    {
        // Fewer than two bytes cannot hold the identifier, so nothing is parsed and every
        // requested identifier will be reported missing.
        if (messageData.Length < 2) return [];
        DataIdentifier did = (DataIdentifier)GetDid(messageData);

        // Remove did from messageData
        messageData = messageData.Skip(2).ToArray();

        try
        {
            switch (did)
            {
                case DataIdentifier.VIN:
                    TrailerNode.VIN = new(messageData, 0);
                    return [did];

                case DataIdentifier.systemNameOrEngineTypeDataIdentification:
                    TrailerNode.SystemNameOrEngineType = messageData;
                    // The raw bytes are kept even when the string is null because they are not
                    // printable Latin-1.
                    TrailerNode.SystemNameOrEngineTypeString = ParseLatin1String(messageData);
                    return [did];

                case DataIdentifier.brakesAndRunningGearTrailerRemoteAddress:
                    TrailerNode.BrakesAndRunningGearTrailerRemoteAddress = messageData;
                    TrailerNode.BrakesAndRunningGearTrailerRemoteAddressString = ParseLatin1String(messageData);
                    return [did];

                default:
                    string message = $"Unknown did in data (0x{did:X4}).";
                    // Unknown identifiers go to this task's exceptions, not the node's, and are
                    // then also reported as missing from the response.
                    Exceptions.Add(new UnexpectedDidException(did, messageData, 0, message));
                    return [];
            }
        }
        catch (Exception e)
        {
            Exceptions.Add(new DidDataException((ushort)did, messageData, 0,
                $"Exception when parsing response.", e));
            return [];
        }
    }

    private static string? ParseLatin1String(byte[] messageData)
    {
        if (!IsLatin1String(messageData))
            return null;

        return Encoding.Latin1.GetString(messageData);
    }

    private static bool IsLatin1String(byte[] data)
    {
        // Check if all characters are printable Latin-1 characters
        // Latin-1 characters map directly to Unicode characters 0x00-0xFF
        return data.All(b => b is >= (byte)' ' and (< 127 or >= 160));
    }

    public List<Exception> Exceptions { get; } = [];

    private static ushort GetDid(byte[] data)
    {
        // Big-endian: bytes 0x12, 0x34 give 0x1234.
        return (ushort)((data[0] << 8) + data[1]);
    }

    void AddNodeIdentificationExceptions(ReadDataByIdentifierTask task, List<DataIdentifier> identifiedDids)
    {
        // Every requested identifier that was not parsed from the reply becomes a node exception,
        // so one reply with one identifier flags all the others.
        foreach (ushort did in task.Dids)
        {
            if (!identifiedDids.Contains((DataIdentifier)did))
            {
                Exception exception = Log.Error(new ReadDataByIdentifierDidNotInResponseException(task.Dids, did));
                TrailerNode.Exceptions.Add(exception);
            }
        }
    }
}
