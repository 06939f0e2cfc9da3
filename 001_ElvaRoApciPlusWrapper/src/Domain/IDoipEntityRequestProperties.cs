/*
 * Holds the EntityRequestProperty flags for a DoIP entity request.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDoipEntityRequestProperties
    {
        EntityRequestProperty Flags { get; }
    }
}
