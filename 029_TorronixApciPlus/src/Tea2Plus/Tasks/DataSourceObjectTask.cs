/*
 * Base for data-source tasks that produce one value of type T. GetResult rethrows the task's
 * exception when the state is Failed, and otherwise returns the field.
 */
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
   #region DataSourceObjectTask
   abstract class DataSourceObjectTask<T>
      : DataSourceTask
   {
      protected T result;
      protected DataSourceObjectTask(int priority)
         : base(priority)
      { }
      public T GetResult()
      {
         if (State == TaskState.Failed)
            throw Exception;
         return result;
      }
   }
   #endregion
}
