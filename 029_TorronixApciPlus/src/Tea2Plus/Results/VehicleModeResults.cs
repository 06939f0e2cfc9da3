/*
 * Collects the vehicle mode results of several nodes, lets callers find one by node id, and stores
 * them on a vehicle as a new VehicleMode built from this collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
	public class VehicleModeResults : GenericResults<VehicleModeResult>, IResults
	{
		public VehicleModeResults(IList<VehicleModeResult> results)
			: base(results)
		{
		}

		/// <summary>
		/// Appends without checking for node ids that are already present; lookups by id then
		/// return the earliest entry.
		/// </summary>
		internal void Add(IList<VehicleModeResult> vehicleModeResults)
		{
			foreach (VehicleModeResult vehicleModeResult in vehicleModeResults)
			{
				list.Add(vehicleModeResult);
			}
		}
		
		public void Fill(IVehicle vehicle)
		{
			// Replaces whatever mode the vehicle held before with one built from this collection.
			vehicle.VehicleMode = new VehicleMode(this);
		}

		public VehicleModeResult this[Tea2PlusNodeId nodeId]
		{
			get
			{
				var result = list.FirstOrDefault(result => result.NodeId.Equals(nodeId));
				if (result != null)
				{
					return result;
				}
				else
				{
					// A missing node id throws here, while Contains returns false for the same
					// case.
					throw new IndexOutOfRangeException($"{nodeId} not found among results.");
				}
			}
		}

		public bool Contains(Tea2PlusNodeId nodeId)
		{
			return (list.FirstOrDefault(r => r.NodeId.Equals(nodeId)) != null);
		}
	}
}
