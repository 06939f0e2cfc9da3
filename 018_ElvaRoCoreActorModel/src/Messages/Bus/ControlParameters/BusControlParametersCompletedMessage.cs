/*
 * Completion reply for a control-parameters run, carrying the collected list of results.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters
{
    internal class BusControlParametersCompletedMessage : CompletedMessage
    {
        public List<ControlParametersResult> Results { get; }

        //Composition
        public BusControlParametersCompletedMessage(
            Interfaces.IProgress progress,
            List<ControlParametersResult> results
            ) : base(progress)
        {
            // A null list is swapped for an empty one, so Results is never null and receivers can
            // iterate it without a check.
            Results = results ?? new List<ControlParametersResult>();
        }
    }
}
