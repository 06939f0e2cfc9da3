using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    ///     Queries the specified adapter for existing DoIP entities, that is, any ECU connected to
    ///     the local, wired Ethernet network.
    /// </summary>
    public class Tea2PlusDoipEntityRequest : IRequest<ITea2PlusDoipEntityResponse>
    {
        /// <summary>
        ///     Gets or sets the adapter providing a communication route to DoIP entities.
        /// </summary>
        public IAdapter Adapter { get; set; }

        /// <summary>
        ///     Gets or sets the properties that will be decorated.
        /// </summary>
        public IDoipEntityRequestProperties Properties { get; set; }
    }
}
