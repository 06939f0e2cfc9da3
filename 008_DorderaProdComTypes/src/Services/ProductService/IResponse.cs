/*
 * Base for the product service responses here, exposing Progress as an unsigned integer.
 */
namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IResponse
{
    public uint Progress { get; }
}
