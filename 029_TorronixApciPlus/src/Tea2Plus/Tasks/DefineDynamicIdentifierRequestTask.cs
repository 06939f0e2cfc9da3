/*
 * Builds a sequence that clears one dynamically defined data identifier on a node and then
 * redefines it from a list of ranged parameters, each defined either by identifier or by memory
 * address. If any parameter needs an access level above zero, it first queues an extended session
 * and a security-data fetch, and a Cliff later calls CliffDoneReadSecurity to queue the
 * per-parameter tasks. Otherwise CliffDoneReadSecurity runs straight from the constructor. Secured
 * parameters are wrapped in security enter and leave tasks, and a default session task closes the
 * sequence when an extended session was opened.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using DefineDynamicDataIdentifierRequest = Torronix.ApciPlus.Tea2Plus.Commands.DefineDynamicDataIdentifierRequest;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class DefineDynamicIdentifierRequestTask : SequentialTaskSet
{
	private readonly IDiagnosticServices appLayer;
	private readonly ushort sa;
	private readonly Tea2PlusNode node;
	private readonly ISecuritySource securitySource;
	private readonly ushort dddid;
	private readonly Fingerprint fingerprint;

	private DynamicDataIdentifierTask clearDddidTask;
	private SecurityDataTask securityDataTask;
	private Vehicle vehicle;
	private Cliff securityCliff;
	private IDictionary<string, LevelSecurityData> securityData;
	private CoordinatedSessionControlTask extendedSessionTask;
	private CoordinatedSessionControlTask diagnosticSessionTask;
	private List<DefineDynamicDataIdentifierRequest.RangedParameter> rangedParameters;

	public DefineDynamicIdentifierRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, ISecuritySource securitySource, ushort dddid, 
		int priority, Fingerprint fingerprint, List<DefineDynamicDataIdentifierRequest.RangedParameter> rangedParameters) : base(priority)
	{
		this.appLayer = appLayer;
		this.sa = sa;
		this.node = node;
		this.securitySource = securitySource;
		this.dddid = dddid;
		this.fingerprint = fingerprint;
		this.rangedParameters = rangedParameters;

		// The clear request always comes first, so the identifier is empty before any define
		// request adds parameters to it.
		clearDddidTask = new DynamicDataIdentifierTask(appLayer, sa, this.node.Id.PhysicalAddress, Priority, DynamicallyDefineDataIdentifierSubFunction.clearDynamicallyDefinedDataIdentifier, this.dddid);
		Add(clearDddidTask);

		AddSecurityTaskIfNeeded();
	}

	private void AddSecurityTaskIfNeeded()
	{
		if (SecurityDataNeeded())
		{
			// This guard prevents a second extended session task if this method runs again.
			if (extendedSessionTask == null)
			{
				AddExtendedSessionTask();
			}

			// Security data is requested for a vehicle that holds only this node.
			vehicle = new Vehicle { Nodes = { node } };
			securityDataTask = new SecurityDataTask(securitySource, vehicle, Priority);
			securityCliff = new Cliff(securityDataTask, CliffDoneReadSecurity);
			Add(securityDataTask);
			Add(securityCliff);
		}
		else
		{
			// No parameter is secured, so securityData becomes null. This is harmless because no
			// enter or leave task, the only readers of that field, is added.
			CliffDoneReadSecurity();
		}
	}

	private void AddDefaultSessionTask()
	{
		diagnosticSessionTask = new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, SessionType.DefaultSession,
			Priority);
		Add(diagnosticSessionTask);
	}

	private void AddExtendedSessionTask()
	{
		extendedSessionTask = new CoordinatedSessionControlTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, false, SessionType.ExtendedDiagnosticSession,
			Priority);
		Add(extendedSessionTask);
	}

	private void CliffDoneReadSecurity()
	{
		securityData = GetSecurityResult();

		// Parameters are defined in list order, each with its own group of tasks.
		foreach (var parameter in rangedParameters)
		{
			AddTasksDefineParameter(parameter);
		}

		// The session is only returned to default when this set switched it to extended.
		if (extendedSessionTask != null)
		{
			AddDefaultSessionTask();
		}
	}

	private void AddTasksDefineParameter(DefineDynamicDataIdentifierRequest.RangedParameter rangedParameter)
	{
		var didBinding = rangedParameter.Parameter.ParameterBinding.GetDIDBinding();
		var addressBinding = rangedParameter.Parameter.ParameterBinding.GetAddressBinding();

		// The DID binding wins when both are present; a parameter with neither binding adds no
		// task.
		if (didBinding != null)
		{
			AddTasksDefineParameter(rangedParameter, didBinding.ReadAccessLevel, DynamicallyDefineDataIdentifierSubFunction.defineByIdentifier);
		}
		else if (addressBinding != null)
		{
			AddTasksDefineParameter(rangedParameter, addressBinding.AccessLevel, DynamicallyDefineDataIdentifierSubFunction.defineByMemoryAddress);
		}
	}

	private void AddTasksDefineParameter(DefineDynamicDataIdentifierRequest.RangedParameter rangedParameter, byte accessLevel, 
		DynamicallyDefineDataIdentifierSubFunction subFunction)
	{
		// An access level of 0 means the define runs without unlocking; any higher level wraps it
		// as enter, define, leave.
		if (accessLevel > 0)
		{
			AddSingleTaskSecurityEnter(accessLevel);
			AddSingleTaskDefineDid(rangedParameter, subFunction);
			AddSingleTaskSecurityLeave(accessLevel);
		}
		else
		{
			AddSingleTaskDefineDid(rangedParameter, subFunction);
		}
	}

	private void AddSingleTaskSecurityEnter(byte level)
	{
		// securityData must contain the node's MswPartnumber, and that entry must hold this level;
		// both are available only when SecurityDataNeeded returned true.
		Add(new CoordinatedSecurityControlTask(securityData[node.MswPartnumber][level], appLayer, sa, node.Id.PhysicalAddress,
			TAType.Physical, false, level, SecurityMode.Enter, fingerprint, new[] { DataIdentifier.applicationDataFingerprint }, Priority));
	}

	private void AddSingleTaskSecurityLeave(byte level)
	{
		Add(new CoordinatedSecurityControlTask(securityData[node.MswPartnumber][level], appLayer, sa, node.Id.PhysicalAddress,
			TAType.Physical, false, level, SecurityMode.Leave, fingerprint, new[] { DataIdentifier.applicationDataFingerprint }, Priority));
	}

	private void AddSingleTaskDefineDid(DefineDynamicDataIdentifierRequest.RangedParameter rangedParameter, 
		DynamicallyDefineDataIdentifierSubFunction subFunction)
	{
		Add(new DynamicDataIdentifierTask(appLayer, sa, node.Id.PhysicalAddress, Priority, subFunction, dddid, rangedParameter));
	}

	private IDictionary<string, LevelSecurityData> GetSecurityResult()
	{
		return securityDataTask?.GetResult();
	}

	private bool SecurityDataNeeded()
	{
		foreach (var rangedParameter in rangedParameters)
		{
			var didBinding = rangedParameter.Parameter.ParameterBinding.GetDIDBinding();
			var addressBinding = rangedParameter.Parameter.ParameterBinding.GetAddressBinding();
			if (didBinding != null && didBinding.ReadAccessLevel > 0)
			{
				return true;
			}
			if (addressBinding != null && addressBinding.AccessLevel > 0)
			{
				return true;
			}
		}
		return false;
	}

	public DefineDynamicDataIdentifierResult GetResult()
	{
		var result = new DefineDynamicDataIdentifierResult();

		// Tasks are checked in order and the first stored exception is rethrown; if none is found,
		// an empty result object is returned.
		foreach (var task in Tasks)
		{
			if (task.Exception != null)
			{
				throw task.Exception;
			}
		}

		return result;
	}

	public override Progress GetProgress()
	{
		if (State == TaskState.Completed)
		{
			return new Progress(100);
		}

		return GetSequentialProgress();
	}

	/// <summary>
	/// Each task counts as two units and the first unfinished task adds one more if it is busy;
	/// tasks after it are ignored. With 5 tasks, 2 completed and the third busy, right is 5 and
	/// progress is 100*5/10 = 50; with 3 tasks, 1 completed and the next waiting, integer division
	/// gives 100*2/6 = 33.
	/// </summary>
	private Progress GetSequentialProgress()
	{
		var total = Tasks.Count;
		// An empty task list reports 100 instead of dividing by zero.
		if (total == 0)
		{
			return new Progress(100);
		}

		var completeCount = 0;
		var state = TaskState.Completed;
		foreach (var task in Tasks)
		{
			if (task.State == TaskState.Completed)
			{
				completeCount++;
			}
			else
			{
				state = task.State;
				break;
			}
		}
		var right = completeCount * 2;
		if (state == TaskState.Busy)
		{
			right++;
		}

		return new Progress(100 * right / (2 * total));
	}
}
