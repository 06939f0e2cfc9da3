// Stand-in for the FIDO file server (-fidoEndpointUrl): written in the files issue.
var app = WebApplication.CreateBuilder(args).Build();
app.Run();
