/*
 * Sends DoIP vehicle identification requests over UDP and collects one entity per responding IP
 * address. The DoipUdpTask base registers HandleUdpResponse, starts the IPv4 and/or IPv6
 * listeners, calls ExecuteRequest, and completes the task when the command timeout expires. Every
 * vehicle identification response received in that window goes into foundEntities, and GetResult
 * hands out that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.DoIP.Tasks;

/// <summary>
/// Represent DoipVehicleIdentification request
/// </summary>
internal class DoipVehicleIdentificationTask : DoipUdpTask
{
	private static DoubleLog log = new DoubleLog(typeof(DoipVehicleIdentificationTask));
	private readonly IDoipAdapter adapter;
	private readonly IDoipFilter filter;
	private readonly List<IPAddress> ipAddresses;
	private List<IDoipEntity> foundEntities = new List<IDoipEntity>();

	/// <summary>
	/// IsIpV4 and IsIpV6 both return true for a null list, so no addresses means listening on both
	/// versions; a list holding only IPv4 addresses listens on IPv4 alone.
	/// </summary>
	public DoipVehicleIdentificationTask(IDoipAdapter adapter, IDoipFilter filter, int commandTimeout,
		int priority, List<IPAddress> ipAddresses)
		: base(
			adapter,
			commandTimeout,
			IsIpV4(ipAddresses),
			IsIpV6(ipAddresses),
			priority)
	{
		this.adapter = adapter;
		this.filter = filter;
		this.ipAddresses = ipAddresses;
	}

	#region Inherited methods

	public override void ExecuteRequest()
	{
		// Without a filter, each given address gets its own request, or each IP version gets one
		// when no addresses are given. With a filter, both IP versions are queried by EID or VIN;
		// any other filter type sends nothing.
		if (filter == null)
		{
			if (ipAddresses != null)
			{
				foreach (IPAddress ipAddress in ipAddresses)
				{
					adapter.RequestVehicleIdentification(ipAddress);
				}
			}
			else
			{
				adapter.RequestVehicleIdentification(Communication.IpVersion.V4);
				adapter.RequestVehicleIdentification(Communication.IpVersion.V6);
			}
		}
		else
		{
			if (filter.FilterType == FilterType.EidFilter)
			{
				adapter.RequestVehicleIdentificationWithEid(Communication.IpVersion.V4, filter.FilterData);
				adapter.RequestVehicleIdentificationWithEid(Communication.IpVersion.V6, filter.FilterData);
			}
			if (filter.FilterType == FilterType.VinFilter)
			{
				// Latin-1 maps each filter byte to exactly one character, so the VIN string has as
				// many characters as FilterData has bytes.
				adapter.RequestVehicleIdentificationWithVin(Communication.IpVersion.V4,
					System.Text.Encoding.Latin1.GetString(filter.FilterData));
				adapter.RequestVehicleIdentificationWithVin(Communication.IpVersion.V6,
					System.Text.Encoding.Latin1.GetString(filter.FilterData));
			}
		}
	}

	/// <summary>
	/// HandleUdpResponse()
	/// </summary>
	public override void HandleUdpResponse(IDoipAdapter sender, DoipReceivedMessage message)
	{
		if (message.ResponseMessage is VehicleIdentificationResponse response)
		{
			var entity = new DoipEntity(response, message.IpAddress);
			// Entities are deduplicated by IP, so the first response from an address is kept and
			// later ones are dropped.
			if (!foundEntities.Any(e => e.Ip.Equals(entity.Ip)))
			{
				foundEntities.Add(entity);
			}
		}
	}

	public IList<IDoipEntity> GetResult()
	{
		// Returns the live list rather than a copy, so a caller reading it before completion can
		// see it grow.
		return foundEntities;
	}

	#endregion
}
