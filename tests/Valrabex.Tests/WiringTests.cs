using Foxel.Keycloak.Resolvers;
using Foxel.Mongo.Contexts;
using Foxel.Storage.Contexts;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Valrabex.Keycloak.Contexts;
using Valrabex.Middlewares;
using Valrabex.Mongo.Contexts;
using Valrabex.Services;
using Valrabex.Storage.Contexts;

namespace Valrabex.Tests;

public class WiringTests {
    [Fact]
    public void ConfigureValrabexRegistersTheProjectsServices() {
        var builder = WebApplication.CreateBuilder();
        builder.Configuration["license:url"] = "http://127.0.0.1:5081";
        builder.ConfigureValrabex();

        using var app = builder.Build();
        using var scope = app.Services.CreateScope();
        var services = scope.ServiceProvider;

        Assert.IsType<ResolverService>(services.GetRequiredService<IResolverService>());
        Assert.IsType<ValrabexMongoContext>(services.GetRequiredService<IMongoContext>());
        Assert.IsType<ValrabexStorageContext>(services.GetRequiredService<IStorageContext>());
        Assert.IsType<ValrabexKeycloakContext>(services.GetRequiredService<IKeycloakConfigResolver>());
        Assert.IsType<ResourcePipeline>(services.GetRequiredService<ResourcePipeline>());
    }
}
