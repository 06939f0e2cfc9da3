/*
 * Extends AutoMapper profiles and mappers. The CreateMap variants register an abstract or
 * interface destination whose conversion is forwarded to a map for a concrete class or struct.
 * MergeInto layers several sources onto one destination object by mapping each in turn.
 * CheckAutomaticMapsForPropertiesWithSameName inspects every configured type map and throws when
 * members matched by name have unrelated types, using AreDifferentTypes for that test.
 * MappingExpressionExtensions includes a derived pair together with its concrete class.
 */
using AutoMapper;
using AutoMapper.Internal;

using System.Reflection;
using System.Text;

namespace AutoMapper;

public static class AutoMapperExtensions
{
   /// <summary>
   /// Registers TSource -&gt; TDestination with a converter that asks the runtime mapper for
   /// TSource -&gt; TDestinationClass, so mapping to the abstract type builds the concrete class.
   /// The converter uses the concrete map created on return, so member configuration belongs on the
   /// returned expression.
   /// </summary>
   public static IMappingExpression<TSource, TDestinationClass> CreateMap<TSource, TDestination, TDestinationClass>(this Profile self)
        where TDestinationClass : class, TDestination
   {
      IMappingExpression<TSource, TDestination> apiResource = self.CreateMap<TSource, TDestination>();
      apiResource.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<TSource, TDestinationClass>(src));

      return self.CreateMap<TSource, TDestinationClass>();
   }

   /// <summary>
   /// Same forwarding as CreateMap, but to a struct implementing TDestination, so the mapped value
   /// reaches TDestination callers boxed.
   /// </summary>
   public static IMappingExpression<TSource, TDestinationStruct> CreateStructMap<TSource, TDestination, TDestinationStruct>(this Profile self)
        where TDestinationStruct : struct, TDestination
   {
      IMappingExpression<TSource, TDestination> apiResource = self.CreateMap<TSource, TDestination>();
      apiResource.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<TSource, TDestinationStruct>(src));

      return self.CreateMap<TSource, TDestinationStruct>();
   }

   /// <summary>
   /// Maps item1 into a new TDestination, then maps item2 onto that same instance, so members
   /// mapped from item2 overwrite those from item1.
   /// </summary>
   public static TDestination MergeInto<TSource1, TSource2, TDestination>(this IMapperBase mapper, TSource1 item1, TSource2 item2)
   {
      return mapper.Map(item2, mapper.Map<TSource1, TDestination>(item1));
   }

   /// <summary>
   /// The runtime type of each object picks its map. The first object creates the destination and
   /// each later one is mapped onto that result in order, so with a, b and c a value mapped from c
   /// wins over b and a.
   /// </summary>
   public static TDestination MergeInto<TDestination>(this IMapperBase mapper, params Object[] objects)
   {
      TDestination result = mapper.Map<TDestination>(objects.FirstOrDefault());

      return objects.Skip(1).Aggregate(result, (r, obj) => mapper.Map(obj, r));
   }

   public static void CheckAutomaticMapsForPropertiesWithSameName(this IMapper mapper)
   {
      IConfigurationProvider configuration = mapper.ConfigurationProvider;

      // Reads the configured type maps from the configuration's non-public _configuredMaps field
      // by reflection.
      Dictionary<TypePair, TypeMap>.ValueCollection maps = ((Dictionary<TypePair, TypeMap>)configuration.GetType().GetField("_configuredMaps", BindingFlags.Instance | BindingFlags.NonPublic)
                                                                                                                             .GetValue(configuration)).Values;

      StringBuilder result = new();

      foreach (TypeMap typeMap in maps)
      {
         String mapInformation = typeMap.SourceType.Name + " -> " + typeMap.DestinationType.Name;

         StringBuilder resume = new();
         StringBuilder newMaps = new();

         foreach (PropertyMap propertyMaps in typeMap.PropertyMaps)
         {
            // A property map is reported only when its source type is not primitive, no custom
            // resolver is configured, it has a named source member, and AreDifferentTypes finds
            // the two types unrelated.
            if (!propertyMaps.SourceType.IsPrimitive && !propertyMaps.IsResolveConfigured)
            {
               if (propertyMaps.SourceMember?.Name != null && AreDifferentTypes(propertyMaps.DestinationType, propertyMaps.SourceType))
               {
                  String destinationName = propertyMaps.DestinationType.Name;
                  String sourceName = propertyMaps.SourceType?.Name ?? "Unknown";

                  resume.AppendLine($"\t{propertyMaps.SourceMember?.Name}:{sourceName} -> {propertyMaps.DestinationName}:{destinationName}");

                  // Builds a ready-made ForMember line that maps the destination member from the
                  // same-named source member, for pasting into the profile.
                  newMaps.AppendLine($"\t.ForMember(dest => dest.{propertyMaps.DestinationName}, opt => opt.MapFrom(src => src.{propertyMaps.SourceMember?.Name}))");
               }
            }
         }

         // Only type maps with at least one mismatch appear in the message, each as its header,
         // the mismatches, then the suggested ForMember lines.
         if (resume.Length > 0)
         {
            result.AppendLine(mapInformation);
            result.Append(resume);
            result.Append(newMaps);
         }
      }

      if (result.Length > 0)
      {
         throw new InvalidOperationException(result.ToString());
      }
   }

   /// <summary>
   /// Types count as different unless they are identical or share a generic type definition, so
   /// List&lt;A&gt; against List&lt;B&gt; gives false while List&lt;A&gt; against A[] gives true.
   /// </summary>
   private static Boolean AreDifferentTypes(Type sourceType, Type destinationType)
   {
      if (sourceType == destinationType)
      {
         return false;
      }

      if (!sourceType.IsGenericType || !destinationType.IsGenericType)
      {
         return true;
      }

      Type sourceDefinition = sourceType.GetGenericTypeDefinition();
      Type destinationDefinition = destinationType.GetGenericTypeDefinition();

      return sourceDefinition != destinationDefinition;
   }
}

public static class MappingExpressionExtensions<TSource, TDestination>
{
   /// <summary>
   /// Includes TOtherSource both with TOtherDestination and with its concrete class
   /// TOtherDestinationClass in this map, matching the pairs that CreateMap above registers.
   /// </summary>
   public static IMappingExpression<TSource, TDestination> Include<TOtherSource, TOtherDestination, TOtherDestinationClass>(IMappingExpression<TSource, TDestination> self)
        where TOtherSource : TSource
        where TOtherDestination : TDestination
        where TOtherDestinationClass : class, TOtherDestination
   {
      return self.Include<TOtherSource, TOtherDestination>()
         .Include<TOtherSource, TOtherDestinationClass>();
   }
}
