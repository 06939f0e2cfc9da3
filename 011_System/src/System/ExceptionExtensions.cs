/*
 * Builds a text report of an exception and its whole InnerException chain. CreateReport walks the
 * chain, and AppendExceptionDetails writes one block per level with the source, type, message,
 * Data entries and stack trace, indented by depth.
 */
using System.Text;

namespace System;

public static class ExceptionExtensions
{
   private const String EmptyMarker = "<empty>";
   /// <summary>
   /// Splitting on these characters with RemoveEmptyEntries drops the empty pieces that a CR LF
   /// pair would otherwise leave between trace lines.
   /// </summary>
   private static readonly Char[] CRLF = Environment.NewLine.ToCharArray();

   public static String CreateReport(this Exception exception)
   {
      return CreateReport(exception, null);
   }

   private static String CreateReport(Exception exception, String additionalMessage, params Object[] args)
   {
      StringBuilder logText = new();

      if (!String.IsNullOrEmpty(additionalMessage))
      {
         // additionalMessage is a composite format string filled from args, so its placeholders
         // must match args.
         logText.AppendLine(String.Format(additionalMessage, args));
      }

      int level = 0;
      String indent = String.Empty;

      while (exception is not null)
      {
         AppendExceptionDetails(logText, indent, level, exception);

         exception = exception.InnerException;

         level++;
         // Indentation grows by three spaces per level: the outer exception has none, its inner
         // exception 3 and the next 6.
         indent = new(' ', 3 * level);
      }

      return logText.ToString();
   }

   private static void AppendExceptionDetails(StringBuilder logText, String indent, int level, Exception ex)
   {
      logText.AppendLine();
      logText.AppendLine($"{indent}Level: {level}");
      logText.AppendLine($"{indent}Source: {ex.Source}");
      logText.AppendLine($"{indent}{ex.GetType().Name}: {ex.Message}");

      if (ex.Data.Count > 0)
      {
         logText.AppendLine($"{indent}Data:");

         foreach (Object key in ex.Data.Keys)
         {
            Object value = ex.Data[key];
            // Non-string collections print as their items joined by spaces, so an int array {1, 2}
            // becomes 1 2. Other values use ToString, and a null value prints nothing after the
            // equals sign.
            String data = value is not String && (value as System.Collections.IEnumerable) is { } collection
                ? String.Join(" ", collection.Cast<Object>())
                : value?.ToString();

            logText.AppendLine($"{indent}{key} = {data}");
         }

         logText.AppendLine();
      }

      // No newline follows here: an empty trace ends this line with <empty>, otherwise each trace
      // line is written on its own indented line.
      logText.Append($"{indent}StackTrace:");

      if (String.IsNullOrEmpty(ex.StackTrace))
      {
         logText.AppendLine(EmptyMarker);

         return;
      }

      String[] stackTraceLines = ex.StackTrace.Split(CRLF, StringSplitOptions.RemoveEmptyEntries);

      if (stackTraceLines.Length == 0)
      {
         logText.AppendLine(EmptyMarker);

         return;
      }

      logText.AppendLine();

      foreach (String stackTraceLine in stackTraceLines)
      {
         logText.AppendLine($"{indent}{stackTraceLine}");
      }
   }
}
