/*
 * Sends one WriteDataByIdentifier request for a single data identifier and its data record, using
 * the request and confirm handling of ServiceTask. A confirm is accepted only when it echoes the
 * same identifier. Otherwise the task records an InvalidNodeResponseException.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Checking.Check;
using WriteDataByIdentifier = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	internal class WriteDataByIdentifierTask : ServiceTask
	{
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(WriteDataByIdentifierTask)));

		/// <summary>
		/// The application layer and source address are wrapped in an ApplicationLayerProvider, and
		/// then the provider constructor is used.
		/// </summary>
		internal WriteDataByIdentifierTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse, ushort did, byte[] data, int priority) : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, suppressPositiveResponse, did, data, priority) { }

		internal WriteDataByIdentifierTask(IApplicationLayerProvider provider, ushort ta, TAType taType, bool suppressPositiveResponse, ushort did, byte[] data, int priority) : base(provider, (byte)ServiceIdentifier.WriteDataByIdentifier, ta, taType, suppressPositiveResponse, priority)
		{
			Did = did;
			Data = data;
		}

		protected override string LocalToString(int nestingLevel)
		{
			// The identifier is printed as four lowercase hex digits. For example, 0x12 prints as
			// 0012.
			return $"{base.LocalToString(nestingLevel)}, DID={Did:x4}";
		}

		public ushort Did { get; }

		/// <summary>
		/// This is settable, so the record can be replaced until ExecuteRequest copies it into the
		/// request.
		/// </summary>
		public byte[] Data { get; set; }

		protected override void ExecuteRequest()
		{
			var serviceParams = new WriteDataByIdentifier.RequestParams()
			{
				AddressInfo = new AI(sa, ta, taType),
				DataIdentifier = Did,
				DataRecord = Data,
				SuppressPositiveResponse = suppressPositiveResponse,
			};

			// BeforeSendingRequest is passed along as the service's callback, ahead of sending.
			AppLayer.WriteDataByIdentifier.Request(serviceParams, BeforeSendingRequest);
		}

		/// <summary>
		/// The confirm is cast with as, so a confirm of another type becomes null and fails the
		/// NotNull assertion. A mismatched identifier sets the logged error and returns false. A
		/// matching one returns true.
		/// </summary>
		protected override bool HandleConfirm(BaseConfirmParams parameters)
		{
			var confirm = parameters as WriteDataByIdentifier.ConfirmParams;

			NotNull.Assert(log, confirm, "WriteDataByIdentifier.ConfirmParams is null.");

			if (confirm.DataIdentifier != Did)
			{
				Set(log.Error(new InvalidNodeResponseException($"WriteDataByIdentifier expected Did:{Did}, got:{confirm.DataIdentifier}")));
				return false;
			}

			return true;
		}
	}
}
