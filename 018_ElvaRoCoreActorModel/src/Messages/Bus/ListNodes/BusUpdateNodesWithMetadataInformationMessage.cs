/*
 * Message asking to update nodes with product metadata. It carries the product information and an
 * IsVocom flag.
 */
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusUpdateNodesWithMetadataInformationMessage : MessageBase
    {
        public IProductInformation ProductInformation { get; }

        public bool IsVocom { get; }

        /// <summary>
        /// productInformation must not be null. isVocom is stored as given.
        /// </summary>
        public BusUpdateNodesWithMetadataInformationMessage(IProductInformation productInformation, bool isVocom)
        {
            ArgumentNullException.ThrowIfNull(productInformation);

            ProductInformation = productInformation;
            IsVocom = isVocom;
        }
    }
}
