// Replacement of the product's web API: `dotnet run --project stubs/ZendenixApi -- --urls http://127.0.0.1:PORT DATAFILE`.
using System.Linq;
using ZendenixApi;

string dataFile = args.LastOrDefault(a => !a.StartsWith("--") && a.EndsWith(".json")) ?? System.IO.Path.Combine(System.AppContext.BaseDirectory, "sample-data.json");
var app = ZendenixApiServer.Build(args.Where(a => a != dataFile).ToArray(), ApiState.Load(dataFile));
app.Run();
