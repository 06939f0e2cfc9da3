// Stand-in for the online backend that the program reaches through -apiEndpointUrl. It is no product code:
// each answer is computed from the request and the files of its data folder (data/ beside the program, or
// --data FOLDER).
//   dotnet stubs/BackendApi/bin/Debug/net10.0/BackendApi.dll --urls http://127.0.0.1:5080 [--data FOLDER]
// and the server started with -apiEndpointUrl http://127.0.0.1:5080/api.
namespace BackendApi;

public static partial class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var dataFolder = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data");
        var api = app.MapGroup("/api");

        MapProdCom(api, dataFolder);
        MapFileDist(api, dataFolder);
        MapOffiser(api, dataFolder);
        MapSovdOperations(api, dataFolder);

        app.Run();
    }

    /// <summary>prodcom/v3: concepts, node information, key calculation, resource URLs.</summary>
    static partial void MapProdCom(RouteGroupBuilder api, string dataFolder);

    /// <summary>filedist/v1: file metadata and download URLs.</summary>
    static partial void MapFileDist(RouteGroupBuilder api, string dataFolder);

    /// <summary>offiser/v1/offline: offline package preparation.</summary>
    static partial void MapOffiser(RouteGroupBuilder api, string dataFolder);

    /// <summary>sovd-operations/v1/api: SOVD token, time and certificates.</summary>
    static partial void MapSovdOperations(RouteGroupBuilder api, string dataFolder);
}
