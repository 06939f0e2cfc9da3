using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

public class StartTests
{
    [Fact]
    public void Program_StartsOnGivenPort_AnswersACall_AndStopsOnStopGrpcServer()
    {
        using var program = ProgramRun.Start();

        Assert.NotNull(program.Call<GetRemovableDisksResponse>("DiskManagerService", "GetRemovableDisks", new GetRemovableDisksRequest()));

        Assert.Equal(0, program.Stop());
        // The version table names the product service's class and the stack's Apci.
        Assert.Matches(@"ProdComService\s+: ", program.Output);
        Assert.Matches(@"Apci\s+: ", program.Output);
    }
}
