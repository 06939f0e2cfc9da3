using ElvaRo.Facade.Services;
using Xunit;
using Xunit.Abstractions;
namespace Tests.Facade;
public class Probe(ITestOutputHelper o)
{
    [Fact]
    public void P()
    {
        var m = new MapperService();
        try { m.AssertConfigurationIsValid(); } catch (Exception e) { o.WriteLine(e.Message.Length > 6000 ? e.Message[..6000] : e.Message); }
    }
}
