/*
 * Named descriptor for the ISO 15765 protocol with a name and a description, settable through the
 * two-argument constructor or an object initializer.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765Protocol : IIso15765Protocol
{
    public Iso15765Protocol()
    {
    }

    public Iso15765Protocol(string name, string description)
        : this()
    {
        this.Name = name;
        this.Description = description;
    }

    public string Name { get; set; }

    public string Description { get; set; }
}
