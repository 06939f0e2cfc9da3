/*
 * List parameter filter that matches a group identifier, with an optional node. GroupId stays null
 * until it is assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class GroupIdFilter : ValueObjectBase<GroupIdFilter, IGroupIdFilter, IListParameterFilter>, IGroupIdFilter
{
    public string GroupId { get; set; } = default!;

    public INode? Node { get; set; }
}
