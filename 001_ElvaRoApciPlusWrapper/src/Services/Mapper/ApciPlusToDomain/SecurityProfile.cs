/*
 * Registers conversions from vendor security data and per-level security collections into domain
 * objects exposed through their interfaces. A single entry is wrapped around the vendor object,
 * while a level collection is rebuilt entry by entry through ctx.Mapper, so it depends on the
 * single-entry map.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using System.Collections.Generic;
using System.Linq;
using ApciLevelSecurityData = Torronix.ApciPlus.Tea2Plus.LevelSecurityData;
using ApciSecurityData = Torronix.ApciPlus.Tea2Plus.ISecurityData;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain {
    public class SecurityProfile : Profile {
        public SecurityProfile() {

            this.CreateMap<ApciSecurityData, ISecurityData, SecurityData>()
                .ConvertUsing(ConvertSecurityData);
            this.CreateMap<ApciLevelSecurityData, ILevelSecurityData, LevelSecurityData>()
                .ConvertUsing(ConvertLevelSecurityData);
        }

        /// <summary>
        /// Returns dest when src is null; otherwise the domain object is constructed directly
        /// around the vendor instance.
        /// </summary>
        private SecurityData ConvertSecurityData(ApciSecurityData src, SecurityData dest, ResolutionContext ctx) {
            if(src is null) {
                return dest;
            }

            return new SecurityData(src);
        }

        static private LevelSecurityData ConvertLevelSecurityData(ApciLevelSecurityData src, LevelSecurityData dest, ResolutionContext ctx) {
            if(src is null) {
                return dest;
            }

            // Each vendor entry becomes a pair of its AccessLevel byte and the mapped domain
            // security data, which is then added to a new LevelSecurityData in source order.
            List<(byte key, ISecurityData value)> list = src.Select(sd => (sd.AccessLevel, ctx.Mapper.Map<ISecurityData>(sd))).ToList();
            LevelSecurityData lsd = new LevelSecurityData();
            list.ForEach(sd => lsd.Add(sd.key, sd.value));
            return lsd;
        }
    }
}
