/*
 * J1587 node: specializes the generic node with J1587 identifier and connection speed types, and
 * adds a downloader plus three extra software lists for sub data, sub software and sub
 * complementary software.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IJ1587Node : INode<IJ1587NodeIdentifier, IJ1587ConnectionSpeed>, IEquatable<IJ1587Node>
    {
        public ISoftware Downloader { get; }

        public IReadOnlyList<ISoftware> SubDataList { get; }

        public IReadOnlyList<ISoftware> SubSoftwareList { get; }

        public IReadOnlyList<ISoftware> SubComplementarySoftwareList { get; }
    }
}
