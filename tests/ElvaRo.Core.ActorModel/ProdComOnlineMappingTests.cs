/*
 * Checks that the MapperService from ElvaRo.Core.ActorModel.Services turns a core J1939 node list
 * into a ProdComOnline NodeInformationRequest. The node's number and its main software and
 * hardware part numbers must carry across. The mapper is built around an IDomainFactory cast from
 * what ConnectCompletesTests.Device.Create returns.
 */
using IDomainFactory = ElvaRo.ApciPlusWrapper.Domain.IDomainFactory;
using ElvaRo.Core.ActorModel.Services;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ProdComOnline.Types.Features.NodeInformation;
using Xunit;
using OnlineNode = ProdComOnline.Types.Domain.Node;

namespace Tests.ActorModel;

public class ProdComOnlineMappingTests
{
    [Fact]
    public void NodeList_WithAJ1939Node_MapsToANodeInformationRequestWithItsSourceAddressAndPartNumbers()
    {
        var mapper = new MapperService((IDomainFactory)ConnectCompletesTests.Device.Create(typeof(IDomainFactory)));
        IReadOnlyList<INode> nodes =
        [
            new J1939Node
            {
                Id = new J1939NodeId(0x0B),
                MainSoftware = new Software { PartNumber = "23456789" },
                MainHardware = new Hardware { PartNumber = "12345678" },
            },
        ];

        var request = mapper.Map<NodeInformationRequest>(nodes);

        // Single fails unless exactly one node comes out, and IsType requires exactly the online
        // J1939Node type, not a subtype.
        var node = Assert.IsType<OnlineNode.J1939Node>(Assert.Single(request.Nodes));
        Assert.Equal(0x0B, node.NodeId.Number);
        Assert.Equal("23456789", node.MainSoftware);
        Assert.Equal("12345678", node.MainHardware);
    }
}
