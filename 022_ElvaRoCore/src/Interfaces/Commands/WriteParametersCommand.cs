namespace ElvaRo.Core.Interfaces.Commands
{
    using System.Collections.Generic;
    using ElvaRo.Core.ValueObjects.ParameterAggregate;

    /// <summary>
    /// Write parameters command.
    /// </summary>
    public class WriteParametersCommand : IWriteParametersCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteParametersCommand"/> class.
        /// </summary>
        /// <param name="parameterInputs">List of write Parameter.</param>
        /// <param name="partnerId">The unique identifier of the partner.</param>
        public WriteParametersCommand(
            IReadOnlyList<IWriteParameterInput> parameterInputs,
            string partnerId)
        {
            // An empty list is rejected the same way as null, so callers always see
            // ArgumentNullException even for zero inputs; a command never carries nothing to
            // write.
            if (parameterInputs.IsNullOrEmpty())
            {
                throw new System.ArgumentNullException(nameof(parameterInputs));
            }

            // Whitespace-only partner ids are rejected too, so PartnerId is always non-blank once
            // the command exists.
            if (string.IsNullOrWhiteSpace(partnerId))
            {
                throw new System.ArgumentNullException(nameof(partnerId));
            }

            // The list is stored as given, not copied.
            ParameterInputs = parameterInputs;
            PartnerId = partnerId;
        }

        /// <summary>
        /// Gets the command parameters inputs.
        /// </summary>
        public IReadOnlyList<IWriteParameterInput> ParameterInputs { get; }

        /// <summary>
        /// Gets the unique identifier of the partner.
        /// </summary>
        public string PartnerId { get; }
    }
}
