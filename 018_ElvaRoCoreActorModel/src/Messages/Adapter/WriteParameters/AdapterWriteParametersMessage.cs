/*
 * Request message asking an adapter to write a list of parameters. It carries the reply target, a
 * partner id, product information, the parameter inputs and optional bus actors keyed by
 * connection information, all fixed at construction and read-only.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters
{
    internal class AdapterWriteParametersMessage : MessageBase
    {
        /// <summary>
        /// busActors comes last and defaults to null, so callers that address no bus actors can
        /// leave it out.
        /// </summary>
        public AdapterWriteParametersMessage(Akka.Actor.IActorRef replyTo, string partnerId, IProductInformation productInformation, IReadOnlyList<IWriteParameterInput> writeParameterInputs, IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
        {
            // Each of the four required arguments is null-checked in parameter order before any
            // property is set. For example, if partnerId and writeParameterInputs are both null,
            // the exception names partnerId. An empty input list or empty partner id still passes.
            ArgumentNullException.ThrowIfNull(replyTo);
            ArgumentNullException.ThrowIfNull(partnerId);
            ArgumentNullException.ThrowIfNull(productInformation);
            ArgumentNullException.ThrowIfNull(writeParameterInputs);

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;
            WriteParameterInputs = writeParameterInputs;
            BusActors = busActors;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public string PartnerId { get; }
        public IProductInformation ProductInformation { get; }
        public IReadOnlyList<IWriteParameterInput> WriteParameterInputs { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
    }
}
