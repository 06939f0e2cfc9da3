/*
 * Vendor adapter contract whose only member is a logout operation.
 */
namespace ElvaRo.ApciPlus.Interfaces;

public interface IVendorAdapter
{
    void Logout();
}
