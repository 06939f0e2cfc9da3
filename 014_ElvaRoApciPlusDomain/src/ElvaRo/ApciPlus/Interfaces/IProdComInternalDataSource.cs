namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// The ProdCom name of IElvaRoInternalDataSource.
/// </summary>
public interface IProdComInternalDataSource : IElvaRoInternalDataSource
{
}
