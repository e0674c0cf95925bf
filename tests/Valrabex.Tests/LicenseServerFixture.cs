/*
 * Starts TenantService in-process once per test class, on a loopback port the system picks. It
 * listens with HTTP/2 only, because gRPC without TLS needs it. It reads a temporary tenants file
 * that holds only tenant acme. InitializeAsync writes the file before the server starts, and
 * DisposeAsync stops the server before deleting the file.
 */
extern alias server;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;

namespace Valrabex.Tests;

/// <summary>The licence stand-in's gRPC service on a loopback port, serving a tenants file of the tests' own.</summary>
public sealed class LicenseServerFixture : IAsyncLifetime {
    private const string Tenants = """
        { "acme": {
            "mongo": { "connectionString": "mongodb://127.0.0.1:27017", "database": "acme" },
            "storage": { "isGranted": true, "url": "http://127.0.0.1:9000", "bucket": "acme-files", "access": "key", "secret": "secret" },
            "iam": { "realm": "acme", "client": "acme-api", "secret": "acme-secret" } } }
        """;

    private readonly string _tenants = Path.GetTempFileName();
    private WebApplication? _server;

    public string Url { get; private set; } = "";

    public async Task InitializeAsync() {
        await File.WriteAllTextAsync(_tenants, Tenants);

        var builder = WebApplication.CreateBuilder();
        // The temp path is absolute, so Path.Combine in TenantService keeps it as it is instead of
        // joining it to the base directory.
        builder.Configuration["tenants"] = _tenants;
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0, listen => listen.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();

        _server = builder.Build();
        _server.MapGrpcService<server::Valrabex.LicenseServer.TenantService>();
        await _server.StartAsync();

        // Port 0 asks for any free port, and after start Urls holds the single address actually
        // bound.
        Url = _server.Urls.Single();
    }

    public async Task DisposeAsync() {
        if (_server is not null) await _server.DisposeAsync();

        File.Delete(_tenants);
    }
}
