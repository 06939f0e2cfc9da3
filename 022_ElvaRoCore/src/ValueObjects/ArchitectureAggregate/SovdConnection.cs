/*
 * Holds a chassis identifier that is fixed at initialization, plus a replaceable SOVD token and
 * access URL; Dispose does nothing.
 */
using System.Security.Authentication;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

internal class SovdConnection : ISovdConnection
{
    public IChassisIdentifier ChassisIdentifier { get; init; }

    public ISovdToken SovdToken { get; set; }

    public string AccessUrl { get; set; }

    public void Dispose()
    {
    }
}
