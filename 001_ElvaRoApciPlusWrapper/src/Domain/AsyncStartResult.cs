/*
 * Result of starting an asynchronous test: a TestExecutionStatus and an Output value record.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class AsyncStartResult : IAsyncStartResult
    {
        public TestExecutionStatus Status { get;  set; }
        public IValueRecord Output { get; set; }
    }
}
