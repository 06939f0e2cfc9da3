/*
 * Runs a DoIP vehicle identification over UDP and then, depending on the requested properties,
 * queues entity-status and diagnostic power-mode requests for the entities it found, combining
 * everything into one result. The constructor queues the identification task followed by a Cliff
 * that is handed AddPropertyDependantTasks. The follow-up tasks are only built in that callback,
 * after the identification result has been read, so they target the entities actually found.
 * GetResult then joins the found list with the two optional per-address dictionaries.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Log = Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Tasks;

/// <summary>
/// Task Sequence Set for handling DoIP Entity Request command
/// </summary>
internal class DoipEntityRequestTask : SequentialTaskSet
{
	private readonly IDoipAdapter adapter;
	private readonly IDoipFilter filter;
	private readonly DoipEntityRequestProperties properties;
	private readonly int commandTimeout;

	private DoipVehicleIdentificationTask vehicleIdentificationTask;
	private IList<IDoipEntity> foundDoipEntities;
	private RequestDoipEntityStatusesTask entityStatusesTask;
	private RequestDoipDiagnosticPowerModeTask powerModeTask;

	/// <summary>
	/// Uses Iso13400UdpIPv4Settings.DoIP_Control as the command timeout for every request in the
	/// set.
	/// </summary>
	public DoipEntityRequestTask(IDoipAdapter adapter, IDoipFilter filter, DoipEntityRequestProperties properties,
		int priority, List<System.Net.IPAddress> ipAddresses)
		: this(adapter, filter, properties, Iso13400UdpIPv4Settings.DoIP_Control, priority, ipAddresses)
	{
	}

	public DoipEntityRequestTask(IDoipAdapter adapter, IDoipFilter filter, DoipEntityRequestProperties properties,
		int commandTimeout, int priority, List<System.Net.IPAddress> ipAddresses)
		: base(priority)
	{
		this.adapter = adapter;
		this.filter = filter;
		this.properties = properties;
		this.commandTimeout = commandTimeout;
		vehicleIdentificationTask = new DoipVehicleIdentificationTask(adapter, filter, commandTimeout, priority, ipAddresses);
		Add(vehicleIdentificationTask);
		// The Cliff sits directly behind the identification task in this sequential set, and its
		// callback appends further tasks to the same set.
		Add(new Cliff<DoipVehicleIdentificationTask>(vehicleIdentificationTask, AddPropertyDependantTasks));
	}

	private void AddPropertyDependantTasks(DoipVehicleIdentificationTask task)
	{
		// The list may be empty when nothing answered; the follow-up tasks are still created with
		// it.
		foundDoipEntities = vehicleIdentificationTask.GetResult();

		// When both flags are set, the status task runs before the power-mode task because it is
		// added first.
		if (properties.HasFlag(EntityRequestProperty.EntityStatus))
		{
			entityStatusesTask = new RequestDoipEntityStatusesTask(adapter, commandTimeout, foundDoipEntities, Priority);
			Add(entityStatusesTask);
		}

		if (properties.HasFlag(EntityRequestProperty.PowerMode))
		{
			powerModeTask = new RequestDoipDiagnosticPowerModeTask(adapter, commandTimeout, foundDoipEntities, Priority);
			Add(powerModeTask);
		}
	}

	public DoipEntityResult GetResult()
	{
		if (State == TaskState.Failed)
		{
			throw GetFirstException();
		}
		// A dictionary is null when its flag was not requested, because the corresponding task
		// field was never assigned.
		return new DoipEntityResult(foundDoipEntities, GetEntityStatusesOrNull(), GetPowerModesOrNull());
	}

	private IDictionary<System.Net.IPAddress, DoipEntityStatusResponse> GetEntityStatusesOrNull()
	{
		return entityStatusesTask?.GetResult();
	}

	private IDictionary<System.Net.IPAddress, DiagnosticPowerModeInformationResponse> GetPowerModesOrNull()
	{
		return powerModeTask?.GetResult();
	}
}
