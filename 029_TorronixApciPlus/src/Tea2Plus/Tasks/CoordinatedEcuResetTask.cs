/*
 * Resets a node through a sequential task set whose first member is a Cliff built around
 * Coordinate. Coordinate appends a RobustEcuResetTask with the same priority behind it. Unless
 * forceReset is set, Coordinate first asserts that the sessions on the node's connection are
 * reserved, resolving that connection from the application layer through Tea2PlusContext.
 */
#pragma warning disable 1591
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using drd = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication;
using ati = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class CoordinatedEcuResetTask : SequentialTaskSet
	{
		private readonly byte resetType;

		private readonly IDiagnosticServices appLayer;

		private readonly ushort sa;

		private readonly Tea2PlusNode node;

		private readonly TAType taType;

		private readonly bool suppressPositiveResponse;

		private bool forceReset;

		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(CoordinatedEcuResetTask)));

		internal CoordinatedEcuResetTask(IDiagnosticServices appLayer,
										ushort sa,
										Tea2PlusNode node,
										TAType taType,
										bool suppressPositiveResponse,
										byte resetType,
										bool forceReset,
										int priority)
			: base(priority)
		{
			this.appLayer = appLayer;
			this.sa = sa;
			this.node = node;
			this.taType = taType;
			this.suppressPositiveResponse = suppressPositiveResponse;
			this.resetType = resetType;
			this.forceReset = forceReset;
			base.Add(new Cliff(this, Coordinate));
		}

		internal void Coordinate()
		{
			if (!forceReset)
			{
                EnsureReserved();
			}
			// Added during coordination rather than in the constructor, so the reservation check
			// above comes before the reset task is queued.
			base.Add(new RobustEcuResetTask(appLayer, sa, node, taType, suppressPositiveResponse, resetType, Priority));
		}

		private void EnsureReserved()
		{
			Check.Assert(log, ConnectionSessions.Reserver != null, "Sessions unexpectedly not reserved.");
		}

		private  ISessionCoordinator ConnectionSessions
		{
			get
			{
				// Looks up the session coordinator for the connection that carries this
				// application layer, with a fresh lookup on each read.
				ISessionManager sessionManager = Tea2PlusContext.SessionManager;
				IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
				return sessionManager.SessionCoordinators[connection];
			}
		}
	}
}
#pragma warning restore 1591
