/*
 * Named descriptor for the ISO 13400 protocol, holding a name and a description.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso13400Protocol : IIso13400Protocol
{
    public string Name { get; set; }

    public string Description { get; set; }
}
