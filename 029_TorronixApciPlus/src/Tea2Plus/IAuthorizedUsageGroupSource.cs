/*
 * Data source that returns the authorized usage groups for a node as string keys mapped to string
 * lists, filtered by either a test filter or a parameter filter expression.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IAuthorizedUsageGroupSource : IDataSource
{
    IDictionary<string, IList<string>> GetAuthorizedUsageGroups(
        FilterExpression<Architecture.ITestFilter> filter, INode node);

    IDictionary<string, IList<string>> GetAuthorizedUsageGroups(
        FilterExpression<IParameterFilter> filter, INode node);
}
