/*
 * Asks an ITextDataSource to fill a caller-owned list of TextPropertyValue items with translated
 * captions, in place. The task's own result is only an empty dictionary, so callers read the
 * translations from the list they passed in, not from the result.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  internal class TranslationTask : DataSourceDictionaryTask<bool>
  {
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TranslationTask)));

    private readonly ITextDataSource source;
    private readonly List<TextPropertyValue> texts;

    public TranslationTask(ITextDataSource source, List<TextPropertyValue> texts, int priority)
      : base(priority)
    {
      Check.NotNull.Require(log, source, "source");
      Check.NotNull.Require(log, texts, "texts");
      
      this.source = source;
      this.texts = texts;
      this.ProgressTracker = new BinaryProgressTracker();
    }

    protected override void Query()
    {
      if (source == null)
      {
        throw log.Fatal(new DataSourceMissingException(typeof(ITextDataSource)));
      }
      // The translations land in the texts list during this call, before the empty result is set.
      FillWithTranslations();
      this.result = new Dictionary<string, bool>();
    }

    private void FillWithTranslations()
    {
      // Any failure from the source is logged and rethrown as a DataSourceQueryException that
      // names the interface and method and keeps the original exception as its inner cause.
      try
      {
        source.FillWithTranslatedCaptions(texts);
      }
      catch (Exception ex)
      {
        throw log.Error(new DataSourceQueryException(source, "ITextDataSource", "FillWithTranslatedCaptions", ex));
      }
    }

    protected override string MeasurementName
    {
      get
      {
        return "TranslationTask";
      }
    }
  }
}
