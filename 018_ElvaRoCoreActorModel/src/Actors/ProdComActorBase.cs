/*
 * Base class for the product-communication actors. It lets subclasses switch behaviour using
 * expression-form handlers and stash messages. Its HandleError overloads all funnel into one
 * routine: that routine marks an IProgress as errored and sends an ErroredMessage to the
 * requester, and also to the parent if that is a different actor. GetProtocolType maps a node's
 * interface to a ProtocolType.
 */
using System.Linq.Expressions;
using Akka.Actor;
using Akka.Dispatch;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors;

internal abstract class ProdComActorBase : ReceiveActor, ElvaRo.Core.ActorModel.Interfaces.IActor, IWithUnboundedStash, ILogReceive {
   private string state = string.Empty;

   protected ProdComActorBase() { }

   /// <summary>
   /// Akka.NET fills this in for actors that implement IWithUnboundedStash; the null! initializer
   /// only silences the nullable warning.
   /// </summary>
   public IStash Stash { get; set; } = null!;

   /// <summary>
   /// The actor that created this one.
   /// </summary>
   protected static IActorRef Parent => Context.Parent;

   /// <summary>
   /// Compiles the expression tree on every call, then hands the delegate to ReceiveActor.Become,
   /// which replaces the current handlers rather than stacking them.
   /// </summary>
   protected void Become(Expression<Action> configure) {
      Action action = configure.Compile();
      base.Become(action);
   }

   /// <summary>
   /// Sends one ErroredMessage, with self as sender, to replyTo. It sends a second copy only when a
   /// parent is given and is not the same actor as replyTo, so a parent that is also the requester
   /// is told once.
   /// </summary>
   protected static void HandleError(IProgress progress, ExceptionBase exceptionBase, IActorRef replyTo, IActorRef self, IActorRef? parent = null) {
      ArgumentNullException.ThrowIfNull(progress);
      ArgumentNullException.ThrowIfNull(exceptionBase);
      ArgumentNullException.ThrowIfNull(replyTo);

      progress.MarkAsErrored();
      ErroredMessage erroredMessage = new(exceptionBase, progress);
      replyTo.Tell(erroredMessage, self);

      if (parent is not null && !replyTo.Equals(parent)) {
         parent.Tell(erroredMessage, self);
      }
   }

   /// <summary>
   /// Maps a raw exception to ExceptionBase through mapperService, then delegates to the routine
   /// above, which also marks the progress and sends the message.
   /// </summary>
   protected static void HandleError(IProgress progress, Exception exception, IMapperService mapperService, IActorRef replyTo, IActorRef self, IActorRef? parent = null) {
      ArgumentNullException.ThrowIfNull(progress);
      ArgumentNullException.ThrowIfNull(exception);
      ArgumentNullException.ThrowIfNull(mapperService);
      ArgumentNullException.ThrowIfNull(replyTo);

      progress.MarkAsErrored();
      ExceptionBase exceptionBase = mapperService.Map<ExceptionBase>(exception);
      HandleError(progress, exceptionBase, replyTo, self, parent);
   }

   /// <summary>
   /// For callers without progress tracking: supplies a fresh SingleProgress so the error path
   /// stays the same.
   /// </summary>
   protected static void HandleError(ExceptionBase exceptionBase, IActorRef replyTo, IActorRef self, IActorRef? parent = null) {
      HandleError(new SingleProgress(), exceptionBase, replyTo, self, parent);
   }

   protected static void HandleError(Exception exception, IMapperService mapperService, IActorRef replyTo, IActorRef self, IActorRef? parent = null) {
      HandleError(new SingleProgress(), exception, mapperService, replyTo, self, parent);
   }

   /// <summary>
   /// Switch arms are tested top to bottom, so a node implementing several of these interfaces gets
   /// the first match. Any other node type throws ArgumentOutOfRangeException.
   /// </summary>
   protected virtual ProtocolType GetProtocolType(INode node) {
      ArgumentNullException.ThrowIfNull(node);

      return node switch {
         IIso15765CanNode => ProtocolType.Iso15765,
         IIso15765SovdNode => ProtocolType.Sovd,
         IJ1587Node => ProtocolType.J1587,
         IJ1939Node => ProtocolType.J1939,
         _ => throw new ArgumentOutOfRangeException(node.GetType().Name + " is NOT supported.")
      };
   }
}
