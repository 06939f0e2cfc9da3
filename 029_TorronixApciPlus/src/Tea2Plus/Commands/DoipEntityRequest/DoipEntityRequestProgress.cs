/*
 * Immutable progress report that carries a percentage, stored exactly as given with no range
 * check.
 */
using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest
{
  public class DoipEntityRequestProgress : IProgressReport
  {
    public int ProgressPercentage { get; }

    public DoipEntityRequestProgress(int progressPercentage)
    {
      ProgressPercentage = progressPercentage;
    }
  }
}
