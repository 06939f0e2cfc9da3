/*
 * Wraps one client opened on a dynamically loaded RP1210 library, and most calls pass this
 * connection's ClientId to the loader. A manual reset event links disconnecting and reading:
 * ClientDisconnect resets it so that new ReadMessage calls wait, and it sets it again in a finally
 * block whether the library call succeeded or threw. When the adapter's version string is "c", a
 * message factory supplies flow-control payloads in the layout built below.
 */
using System;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.GenericRp1210
{
	/// <summary>
	/// The Generic RP1210 Carrier class that defines a Generic RP1210 connected client.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public class GenericRp1210Carrier : Rp1210Connection
	{
		private static BothLogs log = new BothLogs(new DoubleLog(typeof(GenericRp1210Carrier)));
		private readonly Rp1210DynamicLoader rp1210Dll;
		/// <summary>
		/// Starts signaled, so reads run freely until a disconnect begins.
		/// </summary>
		private readonly ManualResetEvent okToCallRead = new ManualResetEvent(true);


		internal GenericRp1210Carrier(short clientId, GenericRp1210Adapter rp1210Adapter, Rp1210DynamicLoader rp1210Dll)
			: base(clientId, rp1210Adapter)
		{
			Check.Require(log, rp1210Dll != null, nameof(rp1210Dll),
						  "There must be a DynamicLoadedDll to create an Generic RP1210 Carrier.");

			this.rp1210Dll = rp1210Dll!;
			
			// The comparison is exact and case-sensitive against lowercase "c"; for any other
			// version MessageFactory is not assigned here.
			if (rp1210Adapter.Rp1210Version.Equals("c"))
			{
				MessageFactory = new GenericRp1210CMessageFactory();
			}
		}

		public override short ClientDisconnect()
		{
			using (log.privateLog.TraceMethod("ClientDisconnect"))
			{
				// Only readers entering ReadMessage after this point are held; a read already
				// inside the library is not interrupted.
				okToCallRead.Reset();
				short status = 0;
				Thread.Sleep(10);
				try
				{
					// A non-zero status is logged as a warning and still returned to the caller.
					status = rp1210Dll.ClientDisconnect(ClientId);
					if (status != (short)ErrorCodes.NO_ERROR)
					{
						log.privateLog.Warn("Client disconnect closed with {0}", status);
					}
				}
				catch (Exception e)
				{
					// The exception is logged and not rethrown, so the method then returns the
					// initial status of 0.
					log.privateLog.Error(e);
				}
				finally
				{
					okToCallRead.Set();
				}

				return status;
			}
		}

		/// <inheritdoc/>
		public override Int16 SendMessage(byte[] clientMessage, int messageSize, Int16 blockOnSend)
		{
			using (log.privateLog.TraceMethod("SendMessage"))
			{
				// messageSize is narrowed to Int16, so callers must keep it within 32767.
				return rp1210Dll.SendMessage(ClientId, clientMessage, (Int16)messageSize, 0, blockOnSend);
			}
		}

		/// <inheritdoc/>
		public override Int32 ReadMessage(byte[] apiMessage, int bufferSize, Int16 blockOnRead)
		{
			using (log.privateLog.TraceMethod("ReadMessage"))
			{
				// Blocks while a disconnect is in progress and passes straight through otherwise.
				okToCallRead.WaitOne();
				return rp1210Dll.ReadMessage(ClientId, apiMessage, (Int16)bufferSize, blockOnRead);
			}
		}

		/// <inheritdoc/>
		public override Int16 ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo)
		{
			var apiVersion = new StringBuilder(17);
			var dllVersion = new StringBuilder(17);
			var fwVersion = new StringBuilder(17);
			short status = rp1210Dll.ReadDetailedVersion(this.ClientId, apiVersion, dllVersion, fwVersion);
			if (status == (short)ErrorCodes.NO_ERROR)
			{
				apiVersionInfo = apiVersion.ToString();
				dllVersionInfo = dllVersion.ToString();
				fwVersionInfo = fwVersion.ToString();
				return status;
			}
			// On any non-zero status all three outputs are null.
			apiVersionInfo = null;
			dllVersionInfo = null;
			fwVersionInfo = null;
			return status;
		}

		/// <inheritdoc/>
		public override Int16 GetHardwareStatus(out byte[] clientInfo, Int16 blockOnRequest)
		{
			clientInfo = new byte[18];
			short status = rp1210Dll.GetHardwareStatus(this.ClientId, clientInfo, 18, blockOnRequest);
			// On failure the 18-byte buffer is replaced by an empty array, so a non-empty
			// clientInfo means success.
			clientInfo = status == (short)ErrorCodes.NO_ERROR ? clientInfo : [];
			return status;
		}

		/// <inheritdoc/>
		public override Int16 SendCommand(Int16 commandNumber, byte[] clientCommand, Int16 messageSize)
		{
			log.privateLog.Trace("Send command:{0}, data:{1}", (Command)commandNumber, new FormattedArray<byte>(clientCommand));
			return rp1210Dll.SendCommand(commandNumber, ClientId, clientCommand, messageSize);
		}

		/// <inheritdoc/>
		public override Int16 GetLastErrorMsg(Int16 errorCode, out Int32 subErrorCode, out string description)
		{
			var lastError = new StringBuilder(160);
			short status = rp1210Dll.GetLastErrorMsg(errorCode, out subErrorCode, lastError, ClientId);
			description = lastError.ToString();
			return status;
		}

		/// <inheritdoc/>
		[Obsolete("This is only enabled for Vocom2 as of now.")]
		public override Int16 Ioctl(Int32 ioctlId, IntPtr input, IntPtr output)
		{
			throw new NotSupportedException("This is only enabled for Vocom2 as of now.");
		}
	}

	internal class GenericRp1210CMessageFactory : IRp1210MessageFactory
	{
		public byte[] GetSetFlowcontrolMessage(CanType canType, byte[] incommingCanId, byte incommingAe, byte[] outgoingCanId, byte outgoingAe, FlowControlItem fc)
		{
			// Builds 15 bytes: CAN type, incoming id, incoming extended address, outgoing id,
			// outgoing extended address, block size, minimum separation time, then two fixed
			// bytes.
			var result = new byte[1 + 4 + 1 + 4 + 1 + 1 + 1 + 1 + 1];
			result[0] = (byte)canType;
			for (int index = 0; index < 4; index++)
			{
				// Copies the first four id bytes in reverse order, so an id of 00 00 07 E8 is
				// written as E8 07 00 00; each id array needs at least four bytes.
				result[index + 1] = incommingCanId[3 - index];
			}
			result[5] = incommingAe;
			for (int index = 0; index < 4; index++)
			{
				result[index + 6] = outgoingCanId[3 - index];
			}
			result[10] = outgoingAe;
			result[11] = fc.BlockSize;
			result[12] = fc.SeparationTimeMin;
			// Both trailing bytes are always 255 and are not taken from the flow-control item.
			result[13] = byte.MaxValue;
			result[14] = byte.MaxValue;
			return result;
		}
	}

	/// <summary>
	/// NamespaceDoc.
	/// </summary>
	internal class NamespaceDoc
	{
		public NamespaceDoc()
		{ }
	}
}
