// Stand-in for the licence/tenant gRPC service tenant.Tenant (see TenantService).
using Valrabex.LicenseServer;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddGrpc();

var app = builder.Build();

app.MapGrpcService<TenantService>();

app.Run();
