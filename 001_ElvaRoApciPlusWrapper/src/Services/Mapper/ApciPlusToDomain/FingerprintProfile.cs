/*
 * Sets up AutoMapper conversions from the Torronix ApciPlus fingerprint types to the wrapper's
 * domain responses and fingerprints, for both Tea2 and Tea2Plus. In-progress reports and finished
 * results both become fingerprint responses. Fingerprint collections are copied element by element
 * through a base fingerprint map, which picks a variant-specific map based on the source's runtime
 * type.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain
{
	public partial class FingerprintProfile : Profile
	{
		public FingerprintProfile()
		{
			// The progress value comes from ProgressPercentage, and Cancelled is always false.
			// Fingerprints and Error are ignored here, so the mapping leaves them at whatever
			// value the constructed destination starts with.
			CreateMap < FingerprintRequestProgress, ITea2FingerprintResponse, Tea2FingerprintResponse>()
				.ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
				.ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
				.ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
				.ForMember(dest => dest.Error, opt => opt.Ignore());

			CreateMap<FingerprintRequestProgress, ITea2PlusFingerprintResponse, Tea2PlusFingerprintResponse>()
				.ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
				.ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
				.ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
				.ForMember(dest => dest.Error, opt => opt.Ignore());

			// A results object means the request has finished, so Progress is fixed at 100 instead
			// of being read from the source.
			CreateMap<IFingerprintResults, ITea2FingerprintResponse, Tea2FingerprintResponse> ()
				.ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
				.ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
				.ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
				.ForMember(dest => dest.Error, opt => opt.Ignore());

			CreateMap<IFingerprintResults, ITea2PlusFingerprintResponse, Tea2PlusFingerprintResponse>()
				.ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
				.ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
				.ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
				.ForMember(dest => dest.Error, opt => opt.Ignore());

			// Each item in FingerprintList is converted through the IFingerprint map below.
			CreateMap<Torronix.ApciPlus.Architecture.Entities.IFingerprints, Domain.IFingerprints, Domain.Fingerprints>()
				.ForMember(dest => dest.FingerprintList, opt => opt.MapFrom(src => src.FingerprintList));

			// Include makes AutoMapper choose the Tea2 or Tea2Plus map based on the source
			// object's runtime type.
			CreateMap<Torronix.ApciPlus.Architecture.Entities.IFingerprint, Domain.IFingerprint>()
				.Include<Torronix.ApciPlus.Tea2.Fingerprint, ITea2Fingerprint>()
				.Include<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint, ITea2PlusFingerprint>();
          
			// ConstructUsing passes the whole source fingerprint to the domain type's constructor.
			var tea2FingerprintMap = CreateMap<Torronix.ApciPlus.Tea2.Fingerprint, ITea2Fingerprint, Tea2Fingerprint>()
              .ConstructUsing(src => new Tea2Fingerprint(src));

			var tea2PlusFingerprintMap = CreateMap < Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint, ITea2PlusFingerprint, Tea2PlusFingerprint>()
              .ConstructUsing(src => new Tea2PlusFingerprint(src));
		}
	}
}
