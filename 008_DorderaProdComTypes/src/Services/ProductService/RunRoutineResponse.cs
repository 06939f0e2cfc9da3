namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Value;

    /// <summary>
    /// The <see cref="RunRoutineResponse"/> class defines a execute routine response.
    /// </summary>
    public class RunRoutineResponse : IExecuteRoutineResponse
    {
        /// <inheritdoc/>
        public IValue? Value { get; set; }

        /// <inheritdoc/>
        public uint Progress { get; set; }

        /// <inheritdoc/>
        public byte? StatusByte { get; set; }
    }
}
