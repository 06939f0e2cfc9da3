/*
 * Actor derived from ProdComActorBase whose constructor registers no receive handlers.
 */
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Actors;

internal class ProductConnectionServiceActor : ProdComActorBase {
   public ProductConnectionServiceActor() {

   }
}
