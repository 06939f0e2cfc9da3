// Stand-in for a SOVD vehicle: written in the SOVD issue.
var app = WebApplication.CreateBuilder(args).Build();
app.Run();
