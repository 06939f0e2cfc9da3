namespace ElvaRo.ApciPlusWrapper.Domain;

public interface ILegacyHardwareComponents
{
    bool IsTea2Plus { get; }

    byte[]? MessageData { get; }

    Exception? Exception { get; }
}
