/*
 * Builds a single-architecture vehicle, either tea2 or tea2 plus, from a mixed one.
 * GetTypedVehicle copies the nodes of the requested node type and the parameters already of the
 * requested parameter type. A MixedParameter contributes its inner parameter for that
 * architecture. Nodes and parameters are added by reference into a new Vehicle.
 */
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.MixedArchitectures;

public class MixedVehicleSplitter
{
    private readonly IVehicle vehicle;

    public MixedVehicleSplitter(IVehicle vehicle)
    {
        this.vehicle = vehicle;
    }

    private IVehicle GetTypedVehicle<NodeType,ParamterType>() where NodeType:INode
                                                 where ParamterType:IParameter
    {
        var vehicle = new Vehicle();

        foreach (var node in this.vehicle.Nodes.OfType<NodeType>())
        {
            vehicle.Nodes.Add(node);
        }

        foreach (var parameter in this.vehicle.Parameters)
        {
            if (parameter is ParamterType)
            {
                vehicle.Parameters.Add(parameter);
            }
            else
            {
                if (parameter is MixedParameter)
                {
                    var mixedParameter = (MixedParameter)parameter;
                    // The requested type is compared exactly, so a type other than Tea2Parameter
                    // or Tea2PlusParameter adds nothing from a mixed parameter. Parameters that
                    // match neither branch are dropped.
                    if(typeof(ParamterType) == typeof(Tea2Parameter))
                        vehicle.Parameters.Add(mixedParameter.Tea2Parameter);
                    if(typeof(ParamterType) == typeof(Tea2PlusParameter))
                        vehicle.Parameters.Add(mixedParameter.Tea2PlusParameter);
                }
            }
        }

        return vehicle;
    }

    public IVehicle GetTea2PlusVehicle()
    {
        return GetTypedVehicle<Tea2PlusNode, Tea2PlusParameter>();
    }

    public IVehicle GetTea2Vehicle()
    {
        return GetTypedVehicle<Tea2Node, Tea2Parameter>();
    }
}
