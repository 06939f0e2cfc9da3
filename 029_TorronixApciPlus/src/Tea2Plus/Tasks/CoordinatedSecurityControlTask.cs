/*
 * Enters or leaves a security level on one node as a sequential task set whose Cliff member is
 * built around Coordinate. Coordinate picks Enter or Leave from the security mode and calls it on
 * the node security for the application layer's connection and the target address. Each call
 * passes the security data, level, fingerprint and data identifiers. Disposal adds a path for a
 * Leave that never ran.
 */
#pragma warning disable 1591
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Architecture.Tasks;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Architecture.Security;
using ati = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication;
using iciDependency = Torronix.ApciPlus.Architecture.Security.ISecurity;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class CoordinatedSecurityControlTask : SequentialTaskSet
	{
		private readonly byte securityLevel;

		private readonly ati.IDiagnosticServices appLayer;

		private readonly ushort sa;

		private readonly ushort ta;

		private readonly TAType taType;

		private readonly bool suppressPositiveResponse;

		private readonly bool isReserved;

		private SecurityMode securityMode;

		private Fingerprint fingerPrint;

		private IEnumerable<DataIdentifier> dids;
		/// <summary>
		/// Passes isReserved as false.
		/// </summary>
		internal CoordinatedSecurityControlTask(ISecurityData securityData,
												ati.IDiagnosticServices appLayer,
												ushort sa,
												ushort ta,
												TAType taType,
												bool suppressPositiveResponse,
												byte securityLevel,
												SecurityMode securityMode,
												Fingerprint fingerprint,
												IEnumerable<DataIdentifier> dids,
												int priority)
			: this(securityData, appLayer, sa, ta, taType, suppressPositiveResponse, securityLevel, securityMode, fingerprint, dids, priority, false)
		{
		}

		internal CoordinatedSecurityControlTask(ISecurityData securityData,
												ati.IDiagnosticServices appLayer,
												ushort sa,
												ushort ta,
												TAType taType,
												bool suppressPositiveResponse,
												byte securityLevel,
												SecurityMode securityMode,
												Fingerprint fingerprint,
												IEnumerable<DataIdentifier> dids,
												int priority,
												bool isReserved)
			: base(priority)
		{
			this.appLayer = appLayer;
			this.sa = sa;
			this.ta = ta;
			this.taType = taType;
			this.suppressPositiveResponse = suppressPositiveResponse;
			this.securityLevel = securityLevel;
			this.isReserved = isReserved;
			this.securityMode = securityMode;
			// SecurityData is settable, and Coordinate reads it when it runs, so a value assigned
			// after construction but before coordination is the one used.
			SecurityData = securityData;
			fingerPrint = fingerprint;
			this.dids = dids;
			base.Add(new Cliff(this, Coordinate));
		}

		/// <summary>
		/// Virtual, so a subclass can replace the choice; any mode other than Enter takes the Leave
		/// path.
		/// </summary>
		internal virtual void Coordinate()
		{
			if (securityMode == SecurityMode.Enter)
			{
				NodeSecurity.Enter(SecurityData, securityLevel, fingerPrint, dids);
			}
			else
			{
				NodeSecurity.Leave(SecurityData, securityLevel, fingerPrint, dids);
			}
		}

		private ISecurity NodeSecurity
		{
			get
			{
				// The node security is indexed first by the connection resolved from the
				// application layer, then by a Tea2PlusNode built from the target address ta.
				ISecurityManager securityManager = Tea2PlusContext.SecurityManager;
				IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
				new Tea2PlusNodeId(ta);
				var node = new Tea2PlusNode(ta);
				return securityManager.NodeSecurities[connection][node];
			}
		}

		public ISecurityData SecurityData { get; set; }

		/// <summary>
		/// A Leave task disposed while still Idle never ran, so security is left at disposal
		/// instead. An Enter task that never ran does nothing here.
		/// </summary>
		public override void Dispose()
		{
			if (State == TaskState.Idle && securityMode == SecurityMode.Leave)
			{
				Coordinate();
			}
			base.Dispose();
		}


        private static readonly DoubleLog log = new DoubleLog(typeof(CoordinatedSecurityControlTask));
    }
}
#pragma warning restore 1591
