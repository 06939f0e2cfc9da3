using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Results;
using static Torronix.ApciPlus.Utilities.Extensions;

namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// public Class for accessing the Network Structure of a vehicle.
    /// </summary>
    public class Vehicle : IVehicle
    {
        #region Class Members

		private Commands.NodeRequest.NodeDictionary nodeList = new Commands.NodeRequest.NodeDictionary();
		
		private Commands.Fault.FaultDictionary faultList = new Commands.Fault.FaultDictionary();

        #endregion Class Members

        #region Constructors

        /// <summary>
		/// Default construction of object
		/// </summary>
        public Vehicle()
        {
        }

		/// <summary>
		/// Copy constructor. (Only copies the structure from the other vehicle, not the parameter objects)
		/// </summary>
		/// <param name="other">The vehicle instance to copy the structure from</param>
		public Vehicle(Vehicle other)
		{
			// Nodes and faults are copied into new dictionaries. Parameters, Name, VehicleMode,
			// VehiclePowerState, FaultCount and ParameterContext are not carried over.
			nodeList = new Commands.NodeRequest.NodeDictionary(other.nodeList);
			faultList = new Commands.Fault.FaultDictionary(other.faultList);
        }

        #endregion Constructors

        #region IVehicle Members

        /// <summary>
        /// Current vehicle Id
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Returns the node list
        /// </summary>
        public IList<INode> Nodes
        {
            // Returns the live dictionary, so changes made through this list change the vehicle.
            get { return this.nodeList; }
        }

        public IList<IFault> Faults
        {
            get { return faultList; }
        }

        public IList<IParameter> Parameters
        {
            get { return parameterList; }
        }

		public IVehicleMode VehicleMode
		{
			get;
			set;
		}

		public IVehiclePowerState VehiclePowerState { get; set; }

		#endregion IVehicle Members

		#region ICloneable Members

		/// <summary>
		/// Creates a copy of the vehicle structure
		/// </summary>
		/// <returns></returns>
		public Object Clone()
		{
			return new Vehicle(this);
		}

		#endregion ICloneable Members

		#region IUpdatable Members

		/// <summary>
		/// Updates a vehicle with information from results.
		/// Allows a calculation tree to reference to the newly fetched
		/// information instead of the old.
		/// </summary>
		/// <param name="results">the new information used to update the vehicle</param>
		public void Fill(IResults results)
		{
			// The results object decides what is written into this vehicle.
			results.Fill(this);
		}

		public void Load(INodeResults nodeResults)
		{
			// Replaces the nodes completely. Faults and parameters are untouched.
			nodeList.Clear();
			foreach (INode node in nodeResults)
			{
				this.Nodes.Add(node);
			}
        }

        #endregion IUpdatable Members

        #region Parameter functionality (On demand fetching)
        ParameterDictionary parameterList = new ParameterDictionary();

        public void Add(IParameter param)
        {
            parameterList.Add(param);
        }

        public void Remove(IParameter param)
        {
            parameterList.Remove(param);
        }
        #endregion

		#region IEditable Members

		/// <summary>
		/// Clears the node list in preparation for a new number of nodes
		/// </summary>
		public void Clear()
		{
			// Only nodes are cleared. Faults and registered parameters remain.
			nodeList.Clear();
        }

        /// <summary>
        /// Returns a new list, so the caller can keep it after CommitChanges resets the flags. Call
        /// this before CommitChanges, because that call clears every Changed flag.
        /// </summary>
        public IList<IParameter> GetChanges()
        {
            List<IParameter> changes = new List<IParameter>();
            foreach (IParameter param in parameterList)
            {
                if (param.Changed)
                {
                    changes.Add(param);
                }
            }
            return changes;
        }

        /// <summary>
        /// Resets the flag on every registered parameter, not just on those returned by GetChanges.
        /// </summary>
        public void CommitChanges()
        {
            foreach (IParameter param in parameterList)
            {
                param.ResetChanged();
            }
        }

        #endregion

        public uint FaultCount { get; set; }

		/// <summary>
		/// Returns the name of the vehicle.
		/// </summary>
		/// <returns>The name of the vehicle</returns>
		public override string ToString()
		{
            if (!string.IsNullOrEmpty(Name))
            {
				return Name;
			}
			return "Unnamed vehicle";
		}
        public ParameterContext ParameterContext { get; set; }
    }
}
