/*
 * Progress response for Tea2Plus, carrying the list of Doip entities.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;

public interface ITea2PlusDoipEntityResponse : IProgressResponse
{
    IReadOnlyList<IDoipEntity> DoipEntities { get; }
}
