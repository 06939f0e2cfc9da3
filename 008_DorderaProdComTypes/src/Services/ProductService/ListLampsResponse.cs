namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Fault;

    /// <summary>
    /// The <see cref="ListLampsResponse"/> class defines the response of listing lamps.
    /// </summary>
    public class ListLampsResponse : IListLampsResponse
    {
        /// <summary>
        /// Constructor of list lamps response.
        /// </summary>
        public ListLampsResponse()
        {
        }

        /// <summary>
        /// Constructor of list lamps response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public ListLampsResponse(uint progress)
            : this()
        {
            // The value is stored unchecked against the 0 to 100 range.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of list lamps response.
        /// </summary>
        /// <param name="lamps">The J1939 lamps.</param>
        /// <param name="progress">The progress in percent.</param>
        public ListLampsResponse(IJ1939Lamps lamps, uint progress)
            : this(progress)
        {
            // Progress is assigned first through the chained constructor.
            this.Lamps = lamps;
        }

        /// <summary>
        /// Gets or sets the list of J1939 lamps.
        /// </summary>
        public IJ1939Lamps? Lamps { get; set; }

        /// <inheritdoc />
        public uint Progress { get; set; }
    }
}
