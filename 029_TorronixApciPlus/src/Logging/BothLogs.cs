/*
 * Mirrors each log call to a private log and a public logger wrapper, both taken from one
 * DoubleLog. Exceptions go to the private log as objects, while the public log receives only their
 * Message. Fatal and Error return whatever the private log returns, which lets a caller write
 * throw Log.Error(...). State and API format their arguments through PrivateLog.Formatter before
 * writing at the public Info level. TryLog runs a logging action and sends any exception it throws
 * to a static fallback log instead of letting it propagate.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Logging
{
	internal class BothLogs
	{
		public readonly IPrivateLog privateLog;
		public readonly IPublicLoggerWrapper publicLog;
		/// <summary>
		/// This static fallback is used only by TryLog, so reporting a failed action never depends
		/// on an instance's own logs.
		/// </summary>
		private static readonly PrivateLog PrivateLog2 = new PrivateLog(typeof(BothLogs));

		internal BothLogs(DoubleLog doubleLog)
		{
			privateLog = doubleLog.Private;
			publicLog = doubleLog.Public;
		}

		public Exception Fatal(Exception exception)
		{
			publicLog.Fatal(exception.Message);
			// Returns the private log's result, so callers can throw the exception right after it
			// has been logged.
			return privateLog.Fatal(exception);
		}

		public Exception Error(Exception exception)
		{
			publicLog.Error(exception.Message);
			return privateLog.Error(exception);
		}

		public void Error(string format, params object[] args)
		{
			publicLog.Error(format, args);
			privateLog.Error(format, args);
		}

		public void Warn(Exception exception)
		{
			publicLog.Warn(exception.Message);
			privateLog.Warn(exception);
		}

		public void Warn(string warning)
		{
			privateLog.Warn(warning);
			publicLog.Warn(warning);
		}

		public void Traffic(ILogTraffic traffic)
		{
			switch(traffic)
			{
				case Iso157652MessageSend isoMessage:
					// Each traffic object is rebuilt twice. The private copy uses the module log's
					// TruncateTransferDataRequests flag and the public copy uses the application
					// log's flag. The two logs can therefore show transfer-data requests
					// differently.
					privateLog.Traffic(new Iso157652MessageSend(isoMessage, ModuleLog.Instance.TruncateTransferDataRequests).ToString());
					publicLog.Info(new Iso157652MessageSend(isoMessage, ApplicationLog.Instance.TruncateTransferDataRequests).ToString());
					break;
				case DoipSendMessage sendMessage:
					privateLog.Traffic(new DoipSendMessage(sendMessage, ModuleLog.Instance.TruncateTransferDataRequests).ToString());
					publicLog.Info(new DoipSendMessage(sendMessage, ApplicationLog.Instance.TruncateTransferDataRequests).ToString());
					break;
				case DoipSocketRcvMessage socketReceiveMessage:
					privateLog.Traffic(new DoipSocketRcvMessage(socketReceiveMessage, ModuleLog.Instance.TruncateTransferDataRequests).ToString());
					publicLog.Info(new DoipSocketRcvMessage(socketReceiveMessage, ApplicationLog.Instance.TruncateTransferDataRequests).ToString());
					break;
				case DoipRp1210RcvMessage rp1210ReceiveMessage:
					privateLog.Traffic(new DoipRp1210RcvMessage(rp1210ReceiveMessage, ModuleLog.Instance.TruncateTransferDataRequests).ToString());
					publicLog.Info(new DoipRp1210RcvMessage(rp1210ReceiveMessage, ApplicationLog.Instance.TruncateTransferDataRequests).ToString());
					break;
				case DoipSocketNegativeAck negativeAck:
					privateLog.Traffic(new DoipSocketNegativeAck(negativeAck, ModuleLog.Instance.TruncateTransferDataRequests).ToString());
					publicLog.Info(new DoipSocketNegativeAck(negativeAck, ApplicationLog.Instance.TruncateTransferDataRequests).ToString());
					break;
				default:
					// Traffic types not matched above throw, rather than being logged as plain
					// text.
					throw new ArgumentException("Invalid log object for traffic", nameof(traffic));
			}
		}

		public void Traffic(string traffic)
		{
			privateLog.Traffic(traffic);
			// Plain-text traffic goes to the public log at Info level, because only the private
			// side has a Traffic level here.
			publicLog.Info(traffic);
		}

		public void State(string format, params object[] args)
		{
			privateLog.State(format, args);
			// The public wrapper is given a string that is already formatted, not the format and
			// its arguments.
			var message = new PrivateLog.Formatter(format, args);
			publicLog.Info(message.ToString());
		}

		internal static void TryLog(Action logAction)
		{
			try
			{
				logAction();
			}
			catch(Exception ex)
			{
				// An exception thrown by the logging action is logged here and swallowed.
				PrivateLog2.Error(ex);
			}
		}

		public void API(string format, params object[] args)
		{
			privateLog.API(format, args);
			var message = new PrivateLog.Formatter(format, args);
			publicLog.Info(message.ToString());
		}

		public void Debug(string debug)
		{
			privateLog.Debug(debug);
			publicLog.Debug(debug);
		}

		public void Trace(string format, params object[] args)
		{
			privateLog.Trace(format, args);
			// Unlike State and API, Trace passes the format and arguments unformatted to both
			// sides.
			publicLog.Trace(format, args);
		}
	}
}
