/*
 * Holds faults read from nodes together with the errors met while reading them, and copies the
 * faults into a vehicle. Fill copies nothing if any error was collected, and stops at the first
 * fault the vehicle already holds.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2;

public class FaultResults : GenericResultsWithErrors<Fault, Error.FaultException>, IFaultResults
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(FaultResults)));
    internal FaultResults(List<Fault> faultList, List<Error.FaultException> errorlist) : base(faultList)
    {
        this.errors = errorlist;
    }

    /// <summary>
    /// Faults added before a duplicate is found stay in the vehicle; the ArgumentException is
    /// thrown at the duplicate itself.
    /// </summary>
    public void Fill(IVehicle vehicle)
    {
        CheckStatus();

        foreach (Fault fault in list)
        {
            if (vehicle.Faults.Contains(fault))
            {
                string msg = $"Fault {fault} already exists in vehicle {vehicle}.";
                throw log.Error(new ArgumentException(msg));
            }
            vehicle.Faults.Add(fault);
        }
    }

    /// <summary>
    /// All collected errors are raised together in one FillException.
    /// </summary>
    void CheckStatus()
    {
        if (errors.Count > 0)
        {
           throw log.Error(new Error.FillException(errors.Cast<Exception>()));
        }
    }

    /// <summary>
    /// Always throws NotSupportedException.
    /// </summary>
    public void Fill(INode node)
    {
        throw new NotSupportedException();
    }

    [Obsolete("Not Supported,implemented due to interface")]
    public IFault this[string doid] => throw new NotSupportedException("Not Supported,implemented due to interface");

    IFault IFaultResults.this[int index] => list[index];

    /// <summary>
    /// True when any fault's NodeId equals the given id; an empty list gives false.
    /// </summary>
    public bool Contains(INodeId nodeId)
    {
        Fault? result = list.FirstOrDefault(f => f.NodeId.Equals(nodeId));
        return result != null;
    }
    IEnumerator<IFault> IEnumerable<IFault>.GetEnumerator()
    {
        return list.Cast<IFault>().GetEnumerator();
    }

}
