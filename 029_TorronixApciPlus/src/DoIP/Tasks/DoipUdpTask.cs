using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Logging;
using Log = Torronix.ApciPlus.Logging;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;

namespace Torronix.ApciPlus.DoIP.Tasks;

/// <summary>
/// Base class for DoIP UDP requests
/// </summary>
internal abstract class DoipUdpTask : Task
{
	private static readonly BothLogs Log = new(new Logging.DoubleLog(typeof(DoipUdpTask)));

	private readonly IDoipAdapter adapter;
	private readonly bool listenToIpV4;
	private readonly bool listenToIpV6;

	private TimingTimer CommandCompletionTimer;

	public DoipUdpTask(IDoipAdapter adapter, int commandTimeout, bool listenToIpV4, bool listenToIpV6, int priority)
		: base(priority)
	{
		this.adapter = adapter;
		this.listenToIpV4 = listenToIpV4;
		this.listenToIpV6 = listenToIpV6;
		this.CommandCompletionTimer = new TimingTimer(CommandComplete, commandTimeout, false, false, "DoipUdpTask CommandCompletionTimer");
	}

	/// <summary>
	/// ExecuteRequest() is where the actual command of the task is built
	/// </summary>
	public abstract void ExecuteRequest();

	/// <summary>
	/// HandleUdpResponse() reads the response and should be overloaded
	/// </summary>
	public abstract void HandleUdpResponse(IDoipAdapter sender, DoipReceivedMessage message);

	#region Inherited functions

	/// <summary>
	/// Checks if IPv4 is among the provided IP addresses
	/// </summary>
	/// <param name="ipAddresses"></param>
	/// <returns></returns>
	protected static bool IsIpV4(IEnumerable<IPAddress> ipAddresses)
	{
		return IsIpVersion(ipAddresses, AddressFamily.InterNetwork);
	}

	/// <summary>
	/// Checks if IPv6 is among the provided IP addresses
	/// </summary>
	/// <param name="ipAddresses"></param>
	/// <returns></returns>
	protected static bool IsIpV6(IEnumerable<IPAddress> ipAddresses)
	{
		return IsIpVersion(ipAddresses, AddressFamily.InterNetworkV6);
	}

	/// <summary>
	/// Checks if provided family is among the provided IP addresses
	/// </summary>
	/// <param name="ipAddresses"></param>
	/// <param name="addressFamily"></param>
	/// <returns></returns>
	private static bool IsIpVersion(IEnumerable<IPAddress> ipAddresses, AddressFamily addressFamily)
	{
		// A null list means no restriction, so both IPv4 and IPv6 are treated as present.
		return (ipAddresses == null) || ipAddresses.Any(i => i.AddressFamily == addressFamily);
	}

	/// <summary>
	/// CommandComplete() - is run as a callback after a specific time
	/// </summary>
	private void CommandComplete(object o)
	{
		// The handler is unregistered and the socket closed before marking completion, so no late
		// reply is handled after results are read.
		Cleanup();
		this.Set(TaskState.Completed);
	}

	/// <summary>
	/// Cleanup()
	/// - closes/unregisters all open resources from this task
	/// </summary>
	private void Cleanup()
	{
		UnregisterResponseHandler();
		adapter.CloseUdp();
	}

	#endregion

	#region Overloadable functions

	/// <summary>
	/// Execute() - starts request and waits for response - overloads Task.Execute()
	/// </summary>
	public override void Execute()
	{
		try
		{
			// The handler and listeners are set up before the request is sent so that early
			// replies are not lost.
			RegisterResponseHandler();
			if (listenToIpV4)
			{
				StartUdpListener(IpVersion.V4);
			}
			if (listenToIpV6)
			{
				StartUdpListener(IpVersion.V6);
			}
			Set(TaskState.Busy);
			ExecuteRequest();
			// The timer starts only after all requests are sent, so the full timeout is available
			// for replies.
			StartCommandCompletionTimer();
		}
		catch (System.Exception e)
		{
			// Any failure during setup or sending releases the handler and socket before the task
			// is set to failed.
			Cleanup();
			Set(Log.Error(e));
		}
	}

	/// <summary>
	/// Start UDP Listener for Doip entities on specified IP version.
	/// </summary>
	/// <param name="ipVersion"></param>
	private void StartUdpListener(IpVersion ipVersion)
	{
		IConnection connection = adapter.StartUdpListener(ipVersion);
		LogDoipConfiguration(connection);
	}

	private void LogDoipConfiguration(IConnection connection)
	{
		DoipConfiguration doipConfiguration = adapter.GetDoipConfiguration(connection);
		CreateLog(connection).Traffic($"{nameof(DoipConfiguration)}={doipConfiguration}");
	}

	private static BothLogs CreateLog(IConnection connection)
	{
		return new BothLogs(new DoubleLog(ApplicationLog.GetDoipCommunicationLoggerName(connection)));
	}

	/// <summary>
	/// RegisterResponsehandler() registers a callback to handle DoIP messages
	/// </summary>
	private void RegisterResponseHandler()
	{
		adapter.UdpReceived += HandleUdpResponse;
	}

	/// <summary>
	/// UnregisterResponseHandler() unregisters this classes callback to handle DoIP messages
	/// </summary>
	private void UnregisterResponseHandler()
	{
		adapter.UdpReceived -= HandleUdpResponse;
	}

	private void StartCommandCompletionTimer()
	{
		this.CommandCompletionTimer.Start();
	}

	#endregion
}
