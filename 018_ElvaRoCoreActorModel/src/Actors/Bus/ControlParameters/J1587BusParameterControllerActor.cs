/*
 * Binds the shared bus parameter controller to J1587 nodes and TEA2 parameter-control responses,
 * with all message handling inherited from the base class.
 */
namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;


internal class J1587BusParameterControllerActor : BusParameterControllerActorBase<IJ1587Node, ITea2ParameterControlResponse>
{
    /// <summary>
    /// The base checks each forwarded service for null and starts the actor in Idle.
    /// </summary>
    public J1587BusParameterControllerActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory, IMapperService mapperService, ILogService logService, ISerializer serializer) 
        : base(apciPlusService, mapperService, logService, serializer)
    {
    }
}
