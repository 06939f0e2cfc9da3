/*
 * A product identified by chassis and VIN, together with its node list.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Product
{
    public ProductIdentifier ProductIdentifier { get; set; }

    public IReadOnlyList<INode> NodeList { get; set; }
}
