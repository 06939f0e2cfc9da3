/*
 * Value type contract: its ValueRecordType kind and a method that returns its DataIdentifierType
 * list.
 */
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Value;

public interface IValueType : IEquatable<IValueType>
{
  ValueRecordType Type { get; }

  IReadOnlyList<DataIdentifierType> GetDataIdentifierTypes();
}
