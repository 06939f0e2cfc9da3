/*
 * Intermediate progress of a control-parameters run, typed to IControlParametersResult. The three
 * constructors pass ProgressMessageBase either the progress alone, the progress with one result,
 * or the progress with an ExceptionBase error, so one message carries at most one of a value or an
 * error.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Adapter;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters
{
    internal class BusControlParametersProgressMessage : ProgressMessageBase<IControlParametersResult>
    {
        public BusControlParametersProgressMessage(
            Interfaces.IProgress progressAggregate
            ) : base(progressAggregate)
        {
        }

        public BusControlParametersProgressMessage(
            Interfaces.IProgress progressAggregate,
            IControlParametersResult value
            ) : base(progressAggregate, value)
        {
        }

        public BusControlParametersProgressMessage(
            Interfaces.IProgress progressAggregate,
            ExceptionBase error
            ) : base(progressAggregate, error)
        {
        }
    }
}
