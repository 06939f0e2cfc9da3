/*
 * Describes a parameter-listing request for a partner: the parameter inputs and a flag, false by
 * default, for disabling DTC control.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class ListParametersCommand : IListParametersCommand
    {
        /// <summary>
        /// Leaves every property at its default; the public setters let callers fill them in
        /// afterwards.
        /// </summary>
        public ListParametersCommand()
        {
        }

        public ListParametersCommand(string partnerId, IReadOnlyList<IListParameterInput> parameterInputs, bool disableDtcControl = false)
        {
            ParameterInputs = parameterInputs;
            PartnerId = partnerId;
            DisableDtcControl= disableDtcControl;
        }

        public string PartnerId { get; set; }

        public IReadOnlyList<IListParameterInput>? ParameterInputs { get; set; }

        public bool DisableDtcControl { get; set; }
    }
}
