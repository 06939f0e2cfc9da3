/*
 * Binds the shared bus parameter controller to ISO 15765 CAN nodes and TEA2+ parameter-control
 * responses. All request handling lives in the base class.
 */
namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;


internal class Iso15765BusParameterControllerActor : BusParameterControllerActorBase<IIso15765CanNode, ITea2PlusParameterControlResponse>
{
    /// <summary>
    /// Every dependency is passed straight to the base, which rejects null ones.
    /// </summary>
    public Iso15765BusParameterControllerActor(IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService, ISerializer serializer) 
        : base(apciPlusService, mapperService, logService, serializer)
    {
    }
}
