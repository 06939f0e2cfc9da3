/*
 * Enters and leaves security access on one node on behalf of a service task, and records in
 * HasLeftSecurity whether access was last left. Each call looks up the node's ISecurity again,
 * through the connection that the broker returns for the task's application layer.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class BusyRepeatRequestHandler
{
	public bool HasLeftSecurity { get; private set; }

	private readonly ServiceTask task;

	private readonly Tea2PlusNode node;

	private readonly byte accessLevel;

	private readonly ISecurityData? securityData;

	private readonly Fingerprint? fingerprint;

	private static IEnumerable<DataIdentifier> FingerprintDids => new DataIdentifier[1] { DataIdentifier.applicationDataFingerprint };

	private ISecurity NodeSecurity => Tea2PlusContext.SecurityManager.NodeSecurities[Tea2PlusContext.CommunicationBroker.GetConnection(task.AppLayer)][node];

	public BusyRepeatRequestHandler(ServiceTask task, Tea2PlusNode node, byte accessLevel, ISecurityData? securityData, Fingerprint? fingerprint)
	{
		HasLeftSecurity = false;
		this.task = task;
		this.node = node;
		this.accessLevel = accessLevel;
		this.securityData = securityData;
		this.fingerprint = fingerprint;
	}

	public void EnterSecurity()
	{
		NodeSecurity.Enter(securityData, accessLevel, fingerprint, FingerprintDids);
		// The flag is cleared only after Enter returns, so if Enter throws, the flag keeps its
		// previous value.
		HasLeftSecurity = false;
	}

	public void LeaveSecurity()
	{
		// Leave gets only the access level; security data, fingerprint and fingerprint identifiers
		// are passed as null.
		NodeSecurity.Leave(null, accessLevel, null, null);
		HasLeftSecurity = true;
	}
}
