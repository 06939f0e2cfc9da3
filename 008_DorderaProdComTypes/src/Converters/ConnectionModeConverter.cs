/*
 * Chooses which IConnectionMode class a JSON object becomes, based on its ConnectionModeType. The
 * switch maps the four modes to their classes: TorronixGroup, StandaloneTorronixGroup,
 * NonTorronixGroup and StandaloneNonTorronixGroup. ToObject then deserializes the same JObject
 * into the chosen class. An unlisted mode throws ArgumentOutOfRangeException naming that mode.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Connection;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class ConnectionModeConverter : JsonConverterBase<IConnectionMode>
    {
        protected override IConnectionMode Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            // Unlike the adapter converters, the lookup here gets "Type" as an extra argument to
            // RetrieveEnum.
            var connectionMode = RetrieveEnum<ConnectionModeType>(jObject, memberNames, "Type");

            switch (connectionMode)
            {
                case ConnectionModeType.TorronixGroup:
                    return jObject.ToObject<TorronixGroupConnectionMode>();
                case ConnectionModeType.StandaloneTorronixGroup:
                    return jObject.ToObject<StandaloneTorronixGroupConnectionMode>();
                case ConnectionModeType.NonTorronixGroup:
                    return jObject.ToObject<NonTorronixGroupConnectionMode>();
                case ConnectionModeType.StandaloneNonTorronixGroup:
                    return jObject.ToObject<StandaloneNonTorronixGroupConnectionMode>();
                default:
                    throw new ArgumentOutOfRangeException($"Unsuported Connection Mode: {connectionMode}");
            }
        }
    }
}
