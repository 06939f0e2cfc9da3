using System.Reactive.Subjects;
using ElvaRo.SharedKernel.Exceptions;
using Xunit;

namespace Tests.SharedKernel;

public class ExceptionReportTests
{
    [Fact]
    public void ReportListsEachLevelWithDataAndIndent()
    {
        var inner = new InvalidOperationException("adapter gone");
        var outer = new SharedKernelException("listing failed", inner);
        // An array value is listed as its items separated by spaces: "1 2".
        outer.Data["Codes"] = new[] { 1, 2 };

        string report = outer.CreateReport();

        Assert.Contains("Level: 0", report);
        Assert.Contains("SharedKernelException: listing failed", report);
        // The report also lists the exception's own error code and module name.
        Assert.Contains("ErrorCode = 10000", report);
        Assert.Contains("ModuleName = ElvaRo.SharedKernel", report);
        Assert.Contains("Codes = 1 2", report);
        // Each nested level starts on a new line and is indented by three spaces.
        Assert.Contains($"{Environment.NewLine}   Level: 1", report);
        Assert.Contains("   InvalidOperationException: adapter gone", report);
        // The inner exception was never thrown, so it has no stack trace and the report writes
        // <empty>.
        Assert.Contains("   StackTrace:<empty>", report);
    }

    [Fact]
    public async Task ToListAsyncReportsErrorsAndTimeouts()
    {
        var failing = new Subject<int>();
        // Without onError, a source error faults the task with a SharedKernelException that wraps
        // the original.
        Task<List<int>> unhandled = failing.ToListAsync();
        failing.OnNext(1);
        failing.OnError(new IOException("broken"));
        var error = await Assert.ThrowsAsync<SharedKernelException>(() => unhandled);
        Assert.IsType<IOException>(error.InnerException);

        var handledSource = new Subject<int>();
        Exception seen = null;
        // With onError, the error goes to the handler instead, and the task completes with the
        // items received so far.
        Task<List<int>> handled = handledSource.ToListAsync(onError: e => seen = e);
        handledSource.OnNext(1);
        handledSource.OnNext(2);
        handledSource.OnError(new IOException("broken"));
        Assert.Equal([1, 2], await handled);
        Assert.IsType<IOException>(seen);

        var silent = new Subject<int>();
        // A source that neither emits nor completes fails with SharedKernelException once the
        // timeout passes.
        await Assert.ThrowsAsync<SharedKernelException>(() => silent.ToListAsync(TimeSpan.FromMilliseconds(50)));
    }
}
