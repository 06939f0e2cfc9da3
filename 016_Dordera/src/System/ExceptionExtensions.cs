/*
 * Formats an exception and its inner-exception chain as readable text. CreateReport follows
 * InnerException from the outermost exception inward and passes each one to AppendExceptionDetails
 * with its level and an indent of three spaces per level, so level 2 gets six spaces. Each block
 * lists the source, type, message, Data entries and stack trace.
 */
using System.Text;
using System.Diagnostics;

namespace System;
internal static class ExceptionExtensions
{
    /// <summary>
    /// These are the characters of the platform newline, so a two-character newline splits on
    /// either one, and RemoveEmptyEntries drops the empty pieces between them.
    /// </summary>
    private static readonly char[] CRLF = Environment.NewLine.ToCharArray();

    private const string EmptyMarker = "<empty>";

    public static string CreateReport(this Exception exception)
    {
        // No extra message is given, so the report opens directly with the level-0 block.
        return CreateReport(exception: exception, null, []);
    }

    private static string CreateReport(Exception exception, string? additionalMessage, params object[] args)
    {
        StringBuilder logText = new();

        if (!string.IsNullOrEmpty(additionalMessage))
            logText.AppendLine(string.Format(additionalMessage, args));

        int level = 0;
        string indent = string.Empty;
        Exception? currentException = exception;

        while (currentException != null)
        {
            AppendExceptionDetails(logText, indent, level, currentException);

            currentException = currentException.InnerException;
            level++;
            indent = new string(' ', 3 * level);
        }

        return logText.ToString();
    }

    private static void AppendExceptionDetails(StringBuilder logText, string indent, int level, Exception ex)
    {
        logText.AppendLine();
        logText.AppendLine($"{indent}Level: {level}");
        logText.AppendLine($"{indent}Source: {ex.Source}");
        logText.AppendLine($"{indent}{ex.GetType().Name}: {ex.Message}");

        if (ex.Data.Count > 0)
        {
            logText.AppendLine($"{indent}Data:");
            foreach (var key in ex.Data.Keys)
            {
                logText.AppendLine($"{indent}{key} = {ex.Data[key]}");
            }

            logText.AppendLine();
        }

        // The label is written without a newline so that the empty marker sits on the same line;
        // otherwise the trace lines start below it.
        logText.Append($"{indent}StackTrace:");

        if (string.IsNullOrEmpty(ex.StackTrace))
        {
            logText.AppendLine(EmptyMarker);
            return;
        }

        string[] lines = ex.StackTrace.Split(CRLF, StringSplitOptions.RemoveEmptyEntries);
        // This case is reached when the trace holds only newline characters.
        if (lines.Length == 0)
        {
            logText.AppendLine(EmptyMarker);
            return;
        }

        logText.AppendLine();

        foreach (string line in lines)
            logText.AppendLine($"{indent}{line}");
    }
}
