/*
 * Factory producing IProductConnectionService instances through a parameterless Create.
 */
namespace ElvaRo.Core.Interfaces;

public interface IProductConnectionServiceFactory
{
  IProductConnectionService Create();
}
