/*
 * Declares no properties of its own. It fills the J1939 slot of NodeInformationResponse.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Features.NodeInformation;

public class J1939Information :
	ValueObjectBase<J1939Information, IJ1939Information>, IJ1939Information
{
}
