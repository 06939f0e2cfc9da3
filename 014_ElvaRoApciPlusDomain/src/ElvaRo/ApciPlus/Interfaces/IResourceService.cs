/*
 * Loads a named resource as text or as JSON read into TResult.
 */
namespace ElvaRo.ApciPlus.Interfaces;

public interface IResourceService
{
    string LoadResource(string resourceName);
    TResult LoadResourceFromJson<TResult>(string resourceName);
}
