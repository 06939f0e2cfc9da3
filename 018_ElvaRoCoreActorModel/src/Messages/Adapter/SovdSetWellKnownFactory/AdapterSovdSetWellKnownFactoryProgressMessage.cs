/*
 * Progress report for the set-well-known-factory operation, typed to ISetWellKnownFactoryResult.
 * Its three constructors report bare progress, progress with a result, or progress with an
 * ExceptionBase failure, and each forwards its arguments unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory
{
    internal class AdapterSovdSetWellKnownFactoryProgressMessage : ProgressMessageBase<ISetWellKnownFactoryResult>
    {
        public AdapterSovdSetWellKnownFactoryProgressMessage(IProgress progress) : base(progress) { }
        public AdapterSovdSetWellKnownFactoryProgressMessage(IProgress progress, ISetWellKnownFactoryResult result) : base(progress, result) { }
        public AdapterSovdSetWellKnownFactoryProgressMessage(IProgress progress, ExceptionBase exception) : base(progress, exception) { }
    }
}
