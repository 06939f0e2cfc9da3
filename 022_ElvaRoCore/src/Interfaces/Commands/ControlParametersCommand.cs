/*
 * Holds a control request for a partner: a list of parameter inputs and a partner id, both checked
 * before being stored.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class ControlParametersCommand : IControlParametersCommand
{
    public ControlParametersCommand(IReadOnlyList<IControlParameterInput> parameterInputs, string partnerId)
    {
        // Any list flagged by IsNullOrEmpty is rejected, and ArgumentNullException is thrown in
        // that case too.
        if (parameterInputs.IsNullOrEmpty())
        {
            throw new ArgumentNullException(nameof(parameterInputs));
        }

        // A partner id that is null, empty or only whitespace is rejected.
        if (string.IsNullOrWhiteSpace(partnerId))
        {
            throw new ArgumentNullException(nameof(partnerId));
        }

        ParameterInputs = parameterInputs;
        PartnerId = partnerId;
    }

    public IReadOnlyList<IControlParameterInput>? ParameterInputs { get; }

    public string PartnerId { get; }
}
