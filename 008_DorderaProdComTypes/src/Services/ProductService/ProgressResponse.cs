namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="ProgressResponse"/> class defines the progress response type.
    /// </summary>
    public class ProgressResponse : ValueObjectBase<ProgressResponse, IResponse, IResponse>, IResponse
    {
        /// <summary>
        /// Constructor of progress response.
        /// </summary>
        public ProgressResponse()
        {
        }

        /// <summary>
        /// Constructor of progress response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public ProgressResponse(uint progress)
            : this()
        {
            // This response carries only progress, so value equality compares that single number.
            this.Progress = progress;
        }

        /// <inheritdoc/>
        public uint Progress { get; set; }
    }
}
