/*
 * Builds the web host, with service registration and endpoint mapping delegated to DaltedorApiHost, and
 * runs it.
 */
using Microsoft.AspNetCore.Builder;
using Daltedor.Api;

var builder = WebApplication.CreateBuilder(args);
DaltedorApiHost.ConfigureServices(builder);
var app = builder.Build();
DaltedorApiHost.MapEndpoints(app);
app.Run();
