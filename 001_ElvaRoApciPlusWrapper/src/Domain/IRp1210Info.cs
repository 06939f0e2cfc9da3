namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IRp1210Info
{
    bool IsConnected { get; }

    string Description { get; }

    IConnection Connection { get; }

    ICarrier Carrier { get; }
}
