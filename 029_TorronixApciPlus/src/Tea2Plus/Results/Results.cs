/*
 * Result types for a vehicle parameter update and for vehicle power-state queries, each of which
 * can Fill an IVehicle. VehicleParameterUpdateResults holds the updated parameters together with
 * the ParameterException errors, both kept by the base class. It offers lookup by parameter id.
 * VehiclePowerStateControlResults wraps parameter control results and turns the first one into a
 * VehiclePowerStateResult. That result holds either a power-state value or an error, and reading
 * the value when an error is set throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results;

public class VehicleParameterUpdateResults : GenericResultsWithErrors<Tea2PlusParameter, ParameterException>, IVehicleParameterUpdateResults
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(VehicleParameterUpdateResults)));

    public VehicleParameterUpdateResults()
        : base(new List<Tea2PlusParameter>())
    {
    }

    public VehicleParameterUpdateResults(IList<Tea2PlusParameter> parameters)
        : base(parameters)
    {
    }

    public VehicleParameterUpdateResults(IList<Tea2PlusParameter> parameters, List<ParameterException> errors)
        : base(parameters, errors)
    {
        // The consistency check runs only in the constructor that also takes errors; the other
        // constructors have no errors to compare against.
        CheckConsistency();
    }

    public Dictionary<INodeId, int> NodeEcuResets { get; internal set; }

    private void CheckConsistency()
    {
        foreach (Tea2PlusParameter pi in list)
        {
            Tea2PlusParameter parameter = pi;
            // Parameters and errors are compared by Id.Code only, so the assertion flags any code
            // reported both as updated and as failed.
            Check.Assert(log, !errors.Any(e => e.ParameterId.Code == parameter.Id.Code), "The parameter {0} also appears in an exception", pi);
        }
    }

    public void Fill(IVehicle vehicle)
    {
        foreach (Tea2PlusParameter pi in list)
        {
            Tea2PlusParameter parameter = pi;
            // Vehicle parameters are matched by Id.Code, and a code missing from the vehicle is
            // skipped through the null-conditional call.
            vehicle.Parameters.FirstOrDefault(p => p.Id.Code == parameter.Id.Code)?.ResetChanged();
        }
    }

    IParameter IVehicleParameterUpdateResults.this[IParameterId parameterId]
    {
        get
        {
            // The interface indexer requires a Tea2PlusParameterId before casting. Matching then
            // uses Equals on the whole id, not only the code as Fill does.
            Check.IsValidType.Require(log, parameterId, typeof(Tea2PlusParameterId), nameof(parameterId));
            return this[(Tea2PlusParameterId)parameterId];
        }
    }

    public Tea2PlusParameter this[Tea2PlusParameterId parameterId]
    {
        get
        {
            Tea2PlusParameter parameter = list.FirstOrDefault(p => p.Id.Equals(parameterId));

            if (parameter != null)
            {
                return parameter;
            }

            // A missing id throws an IndexOutOfRangeException passed through log.Error instead of
            // returning null, so callers can check Contains first.
            throw log.Error(new IndexOutOfRangeException($"{parameterId} not found among results."));
        }
    }

    IParameter IVehicleParameterUpdateResults.this[int index] => base[index];

    bool IVehicleParameterUpdateResults.Contains(IParameterId parameterId)
    {
        return list.FirstOrDefault(t => t.Id.Equals(parameterId)) != null;
    }

    public bool Contains(Tea2PlusParameterId parameterId)
    {
        // This delegates to the explicit interface implementation, so both overloads match by
        // Id.Equals.
        return ((IVehicleParameterUpdateResults)this).Contains(parameterId);
    }

    IEnumerator<IParameter> IEnumerable<IParameter>.GetEnumerator()
    {
        return list.Cast<IParameter>().GetEnumerator();
    }
}

public class VehiclePowerStateControlResults : IResults, IEnumerable<ParameterControlResult>
{
    private readonly ParameterControlResults results;

    public VehiclePowerStateControlResults(ParameterControlResults results)
    {
        this.results = results;
    }

    IEnumerator<ParameterControlResult> IEnumerable<ParameterControlResult>.GetEnumerator()
    {
        return results.GetEnumerator();
    }

    public IEnumerator GetEnumerator()
    {
        return results.GetEnumerator();
    }

    public int Count => results.Count;

    public ParameterControlResult ControlResult
    {
        get
        {
            // ControlResult is the first control result, or null when the collection is empty.
            if (results.Count > 0)
            {
                return results[0];
            }
            else
            {
                return null;
            }
        }
    }


    public void Fill(IVehicle vehicle)
    {
        // Requires at least one result whose CurrentValue is an IEnumRecord. Its Value is narrowed
        // to a byte before the cast to VehiclePowerStateValue, and the new result carries no
        // error.
        VehiclePowerStateResult powerstate = new VehiclePowerStateResult((VehiclePowerStateValue)(byte)(results[0].CurrentValue as IEnumRecord).Value, null);

        vehicle.VehiclePowerState = new VehiclePowerState(powerstate);
    }
}

public class VehiclePowerStateResult : IVehiclePowerStateResult
{
    private VehiclePowerStateValue vehiclePowerStateValue;

    internal VehiclePowerStateResult(VehiclePowerStateValue vehiclePowerStateValue, Exception error)
    {
        this.vehiclePowerStateValue = vehiclePowerStateValue;
        Error = error;
    }

    public VehiclePowerStateValue VehiclePowerStateValue
    {
        get
        {
            if (Error != null)
            {
                // When an error is stored, reading the value throws a VehiclePowerStateException
                // that wraps it.
                throw new VehiclePowerStateException(Error);
            }

            return vehiclePowerStateValue;
        }
    }

    INodeId IVehiclePowerStateResult.RespondingNode => RespondingNode;

    public Tea2PlusNodeId RespondingNode { get; internal set; }

    public void Fill(IVehicle vehicle)
    {
        vehicle.VehiclePowerState = new VehiclePowerState(this);
    }

    public IVehiclePowerState PowerState => new VehiclePowerState(this);

    public Exception Error { get; private set; }

    public override string ToString()
    {
        string value = "VehiclePowerState: ";

        if (Error != null)
        {
            value += Error.Message;
        }
        else
        {
            // The value is read only when Error is null, because the getter would throw otherwise.
            value += VehiclePowerStateValue.ToString();
        }

        return value;
    }

    /// <summary>
    /// This reads the field directly, so it never throws. It is true only for On, even when an
    /// error is set.
    /// </summary>
    public bool ReadyToCommunicate => vehiclePowerStateValue == VehiclePowerStateValue.On;
}
