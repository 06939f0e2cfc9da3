/*
 * Builds an IVocom2V3 from a name, a description, an IP address and whether to use SSL.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDomainFactory
    {
        IVocom2V3 CreateVocom2V3(string name, string description, string ipAddress, bool useSsl);
    }
}
