/*
 * Communication settings extended with a DoIP IP address held as a string.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDoipDirectCommunicationSetting : ICommunicationSettings
    {
        string IpAddress { get; }
    }
}
