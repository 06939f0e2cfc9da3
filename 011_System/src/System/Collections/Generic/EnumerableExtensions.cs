/*
 * Null-tolerant helpers for sequences.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Collections.Generic;

public static class EnumerableExtensions
{
   /// <summary>
   /// True for null, for empty, or when every item is null or matches the predicate: [null, null]
   /// gives true, ["a", null] gives false.
   /// </summary>
   public static Boolean IsNullOrEmpty<TSource>([NotNullWhen(false)] this IEnumerable<TSource> self, Predicate<TSource> nullOrEmptyPredicate = null)
   {
      if (self is null || !self.Any())
      {
         return true;
      }
      else
      {
         return self.All(x => nullOrEmptyPredicate is not null ? nullOrEmptyPredicate(x) : x is null);
      }
   }

   [return: NotNull]
   public static IEnumerable<TSource> ToEmptyIfNull<TSource>([NotNull] this IEnumerable<TSource> self)
   {
      // Assigns only the local parameter, so the caller's variable stays null and receives an
      // empty array.
      return self ??= [];
   }
}
