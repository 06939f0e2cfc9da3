/*
 * Records the vehicle mode read from one node, or the exception that stopped it. Reading
 * VehicleModeValue throws a VehicleModeException wrapping that error when one is set. Equality
 * compares the node id, the error and the raw value.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
	public class VehicleModeResult : INodable
	{
		private VehicleModeValue vehicleModeValue;

		INodeId INodable.NodeId => NodeId;
		public Tea2PlusNodeId NodeId { get; private set; }
		public VehicleModeValue VehicleModeValue
		{
			get
			{
				// A stored mode value is never returned while an error is present, even if one was
				// passed in.
				if (Error != null)
				{
					throw new VehicleModeException(Error);
				}

				return vehicleModeValue;
			}
			private set => vehicleModeValue = value;
		}
		public Exception Error { get; private set; }

		internal VehicleModeResult(Tea2PlusNodeId nodeId, VehicleModeValue vehicleMode, Exception error)
		{
			NodeId = nodeId;
			VehicleModeValue = vehicleMode;
			Error = error;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as VehicleModeResult);
		}

		public bool Equals(VehicleModeResult other)
		{
			if (other == null) { return false; }

			// Uses the backing field rather than the property so that comparing a failed result
			// does not throw.
			return NodeId.Equals(other.NodeId)
				   && EqualsWithNull(Error, other.Error)
				   && vehicleModeValue == other.vehicleModeValue;
		}

		private static bool EqualsWithNull(object object1, object object2)
		{
			if (object1 == null)
			{
				return object2 == null;
			}
			else
			{
				return object1.Equals(object2);
			}
		}

		public override int GetHashCode()
		{
			// Error is left out of the hash; results that are equal still share a node id and a
			// value, so their hashes match.
			return NodeId.GetHashCode() ^ vehicleModeValue.GetHashCode();
		}

		public override string ToString()
		{
			var output = $"Vehicle mode result: NodeId={NodeId} VehicleMode={vehicleModeValue}";
			if (Error != null)
			{
				output += $" Error={Error.Message}]";
			}

			return output;
		}
	}
}
