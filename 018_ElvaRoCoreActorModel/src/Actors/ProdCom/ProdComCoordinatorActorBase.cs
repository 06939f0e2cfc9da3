/*
 * Abstract base for coordinator actors that adds no members to ProdComActorBase.
 */
namespace ElvaRo.Core.ActorModel.Actors.ProdCom;

internal abstract class ProdComCoordinatorActorBase : ProdComActorBase
{
    protected ProdComCoordinatorActorBase() : base() { }
}
