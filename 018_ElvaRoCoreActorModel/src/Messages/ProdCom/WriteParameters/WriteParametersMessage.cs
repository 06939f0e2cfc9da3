/*
 * Write-parameters request sent with an observer for the result; it holds the partner id and the
 * list of parameter inputs.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters
{
    internal class WriteParametersMessage : RequestMessageBase<IWriteParametersResult>
    {
        public WriteParametersMessage(IObserver<IWriteParametersResult> observer, string partnerId, IReadOnlyList<IWriteParameterInput> writeParameterInputs)
            : base(observer)
        {
            // Only null is rejected here, so an empty partner id or an empty input list is
            // accepted.
            ArgumentNullException.ThrowIfNull(partnerId);
            ArgumentNullException.ThrowIfNull(writeParameterInputs);

            PartnerId = partnerId;
            WriteParameterInputs = writeParameterInputs;
        }

        public string PartnerId { get; }

        public IReadOnlyList<IWriteParameterInput> WriteParameterInputs { get; }
    }
}
