/*
 * SOVD command choosing the update package to execute by its string id.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public interface ISovdVehicleUpdateExecuteCommand : ICommand
{
  string UpdatePackageId { get; }
}
