/*
 * Write-node command bundling a single write input with a partner id and a request header.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IWriteNodeCommand : ICommand
{
  IWriteNodeInput WriteNodeInput { get; }
  string PartnerId { get; }
  IHeader Header { get; }
}
