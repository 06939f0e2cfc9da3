/*
 * Extension methods on IServiceCollection that return the collection for chaining and pass null
 * through unchanged; RemoveDescriptor strips registrations by service type.
 */
using Microsoft.Extensions.DependencyInjection;

using System.Diagnostics.CodeAnalysis;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
   /// <summary>
   /// Returns the collection as given so it can sit in a registration chain; null comes back as
   /// null.
   /// </summary>
   [return: NotNullIfNotNull(nameof(self))]
   public static IServiceCollection AddElvaRoSharedKernel(this IServiceCollection self)
   {
      if (self is null)
      {
         return default;
      }

      return self;
   }

   [return: NotNullIfNotNull(nameof(self))]
   public static IServiceCollection RemoveDescriptor<T>(this IServiceCollection self)
   {
      if (self is null)
      {
         return default;
      }

      return RemoveDescriptor(self, typeof(T));
   }

   [return: NotNullIfNotNull(nameof(self))]
   public static IServiceCollection RemoveDescriptor(this IServiceCollection self, Type type)
   {
      if (self is null)
      {
         return default;
      }

      // Matches by assignability, so removing typeof(IFoo) also drops registrations whose service
      // type implements or derives from IFoo. The matches are copied into a list first because
      // removing from the collection while enumerating it would throw.
      List<ServiceDescriptor> descriptors = [.. self.Where(descriptor => type.IsAssignableFrom(descriptor.ServiceType))];
      if (descriptors is null || !descriptors.Any())
      {
         return self;
      }

      foreach (ServiceDescriptor descriptor in descriptors)
      {
         self.Remove(descriptor);
      }

      return self;
   }
}
