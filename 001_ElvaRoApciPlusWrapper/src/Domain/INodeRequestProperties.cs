/*
 * Marker interface for node request properties; it declares no members.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface INodeRequestProperties
{
}
