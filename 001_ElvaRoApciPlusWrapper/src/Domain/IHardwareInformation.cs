/*
 * Maximum reset times and DoIP support, the same two values that IDataSource looks up.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IHardwareInformation
    {
        IMaximumResetTimes MaximumResetTimes { get; }

        bool IsDoipSupported { get; }
    }
}
