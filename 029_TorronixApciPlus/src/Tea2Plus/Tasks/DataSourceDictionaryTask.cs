/*
 * Base for data-source tasks whose result is a dictionary keyed by string and filled by the
 * subclass's query. GetResult rethrows the stored exception if the task failed.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
   #region DataSourceDictionaryTask
   abstract class DataSourceDictionaryTask<T>
      : DataSourceTask
   {
      protected IDictionary<string, T> result;
      protected DataSourceDictionaryTask(int priority)
         : base(priority)
      { }
      public IDictionary<string, T> GetResult()
      {
         if (State == TaskState.Failed)
            throw Exception;
         return result;
      }
   }
   #endregion
}
