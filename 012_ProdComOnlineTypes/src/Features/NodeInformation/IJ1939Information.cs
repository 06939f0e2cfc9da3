using System;

namespace ProdComOnline.Types.Features.NodeInformation
{
    /// <summary>
    /// J1939 data for the requested nodes; it carries no members.
    /// </summary>
    public interface IJ1939Information : IEquatable<IJ1939Information>
    {
    }
}
