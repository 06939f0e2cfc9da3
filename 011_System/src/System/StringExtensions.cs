/*
 * Turns free text into names built from runs of ASCII letters and digits, matched
 * case-insensitively.
 */
using System.Text.RegularExpressions;

namespace System;

public static class StringExtensions
{
   private static readonly Regex ActorNameRegex = new("[a-z0-9]+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

   /// <summary>
   /// Joins the runs with underscores and keeps their case: "My Actor-1!" gives My_Actor_1, and
   /// blank input gives an empty string.
   /// </summary>
   public static String CleanUpAsActorName(this String self)
   {
      if (String.IsNullOrWhiteSpace(self))
      {
         return String.Empty;
      }

      return String.Join("_",
          ActorNameRegex
          .Matches(self)
          .Cast<Match>()
          .Where(m => !String.IsNullOrWhiteSpace(m.Value))
          .Select(m => m.Value))
          .Trim('_');
   }

   /// <summary>
   /// Joins the same runs with nothing between them: "My Actor-1!" gives MyActor1.
   /// </summary>
   public static String CleanUpAsActorSystemName(this String self)
   {
      if (String.IsNullOrWhiteSpace(self))
      {
         return String.Empty;
      }

      return String.Join("",
          ActorNameRegex
          .Matches(self)
          .Cast<Match>()
          .Where(m => !String.IsNullOrWhiteSpace(m.Value))
          .Select(m => m.Value))
          .Trim('_');
   }
}
