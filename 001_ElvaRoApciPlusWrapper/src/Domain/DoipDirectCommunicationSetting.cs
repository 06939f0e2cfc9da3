/*
 * Holds an IP address string and the adapter protocol for a direct Doip setting.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DoipDirectCommunicationSetting : IDoipDirectCommunicationSetting
    {
        public string IpAddress { get; set; }
        public IProtocol AdapterProtocol { get; set; }
    }
}
