namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// The data source as the wrapper holds it (the ProdCom name of IElvaRoDataSource).
/// </summary>
public interface IProdComDataSource : IElvaRoDataSource
{
}
