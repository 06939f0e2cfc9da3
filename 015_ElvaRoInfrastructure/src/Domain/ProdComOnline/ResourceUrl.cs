/*
 * Pairs a file name with the URL found for it.
 */
namespace ElvaRo.Infrastructure.Domain.ProdComOnline;

public class ResourceUrl
{
    public string Url { get; set; }

    public string FileName { get; set; }
}
