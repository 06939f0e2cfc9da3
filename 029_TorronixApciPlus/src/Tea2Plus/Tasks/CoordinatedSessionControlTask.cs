/*
 * Switches a node's diagnostic session, either through the session manager or by queuing a direct
 * DiagnosticSessionControlTask. The constructors funnel into the last one, which stores the
 * settings and queues a Cliff built around Coordinate. When the session manager is in use and
 * addressing is physical, Coordinate lets the node session handle Enter for the extended session
 * and Leave for the default session. Every other case asserts that the connection's sessions are
 * reserved and appends the direct task. The Exception property falls back to GetFirstException
 * when the base reports none.
 */
#pragma warning disable 1591
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Architecture.Tasks;
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using drd = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication;
using ati = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class CoordinatedSessionControlTask : SequentialTaskSet
	{
		private readonly IApplicationLayerProvider provider;

		private readonly ushort ta;

		private readonly Torronix.ApciPlus.Utilities.TAType taType;

		private readonly bool suppressPositiveResponse;

		/// <summary>
		/// Handed only to NodeSession.Enter; the shorter constructors pass null.
		/// </summary>
		private object reserver;

		#region region internal
		internal Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType SessionType { get; set; }

        private const bool useSessionManagerDefault = true;

        /// <summary>
        /// Set only by the constructor that takes it, after the chained constructor has run.
        /// Otherwise it keeps its default and is passed as such to DiagnosticSessionControlTask.
        /// </summary>
        private MaximumResetTimes maximumResetTimes;

        internal CoordinatedSessionControlTask(ati.IDiagnosticServices appLayer, ushort sa,
			ushort ta,
			Torronix.ApciPlus.Utilities.TAType taType,
			bool suppressPositiveResponse,
			Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType sessionType,
			int priority)
			: this(appLayer, sa, ta, taType, suppressPositiveResponse, sessionType, priority, null, useSessionManagerDefault)
		{
		}

		internal CoordinatedSessionControlTask(ati.IDiagnosticServices appLayer, ushort sa,
			ushort ta,
			Torronix.ApciPlus.Utilities.TAType taType,
			bool suppressPositiveResponse,
			Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType sessionType,
			int priority,
			object reserver,
			bool useSessionManager)
			: this(new ApplicationLayerProvider(appLayer, sa),
				   ta,
				   taType,
				   suppressPositiveResponse,
				   sessionType,
				   priority,
				   reserver,
				   useSessionManager)
		{
		}

		internal CoordinatedSessionControlTask(IApplicationLayerProvider provider,
			ushort ta,
			Torronix.ApciPlus.Utilities.TAType taType,
			bool suppressPositiveResponse,
			Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType sessionType,
			MaximumResetTimes maximumResetTimes,
			int priority)
			: this(provider,
				   ta,
				   taType,
				   suppressPositiveResponse,
				   sessionType,
				   priority,
				   null,
				   useSessionManagerDefault)
		{
			this.maximumResetTimes = maximumResetTimes;
		}

		#endregion
		/// <summary>
		/// The initializer runs before any constructor body, and the final constructor overwrites
		/// it with the passed value.
		/// </summary>
		private bool useSessionManager = useSessionManagerDefault;
		internal CoordinatedSessionControlTask(IApplicationLayerProvider provider,
			ushort ta,
			Torronix.ApciPlus.Utilities.TAType taType,
			bool suppressPositiveResponse,
			Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType sessionType,
			int priority,
			object reserver,
			bool useSessionManager)
			: base(priority)
		{
			this.provider = provider;
			this.ta = ta;
			this.taType = taType;
			this.suppressPositiveResponse = suppressPositiveResponse;
			SessionType = sessionType;
			this.reserver = reserver;
			this.useSessionManager = useSessionManager;
			base.Add(new Cliff(this, Coordinate));
        }

		internal void Coordinate()
		{
			// Example: physical addressing with the extended session calls Enter and returns
			// without queuing anything. Functional addressing with the same session skips both
			// branches and queues the direct task after the reservation check. Session types other
			// than extended and default also go direct.
			if (useSessionManager && taType == Torronix.ApciPlus.Utilities.TAType.Physical)
			{
				if (SessionType == Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType.ExtendedDiagnosticSession)
				{
					NodeSession.Enter(Priority, reserver);
					return;
				}
				if (SessionType == Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType.DefaultSession)
				{
					NodeSession.Leave(Priority);
					return;
				}
			}
			EnsureReserved();
			base.Add(new DiagnosticSessionControlTask(provider, ta, taType, suppressPositiveResponse, SessionType, maximumResetTimes, Priority));
		}

		private void EnsureReserved()
		{
			Check.Assert(log, ConnectionSessions.Reserver != null, "Sessions unexpectedly not reserved.");
		}

		private ISession NodeSession
		{
			get
			{
				ISessionManager sessionManager = Tea2PlusContext.SessionManager;
				IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(AppLayer);
				// Node sessions are keyed by a Tea2PlusNodeId built from the target address,
				// inside the coordinator for the connection resolved from the application layer.
				var node = new Tea2PlusNodeId(ta);
				return sessionManager.SessionCoordinators[connection].NodeSessions[node];
			}
		}
		private ISessionCoordinator ConnectionSessions
		{
			get
			{
				ISessionManager sessionManager = Tea2PlusContext.SessionManager;
				IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(AppLayer);
				return sessionManager.SessionCoordinators[connection];
			}
		}

		public override Exception Exception
		{
			get
			{
				// A base exception wins; otherwise the result of GetFirstException is returned.
				return base.Exception ?? GetFirstException();
			}
		}

		private IDiagnosticServices AppLayer
		{
			get
			{
				return provider.ApplicationLayer;
			}
		}

	    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(CoordinatedSessionControlTask)));
		}
}
#pragma warning restore 1591
