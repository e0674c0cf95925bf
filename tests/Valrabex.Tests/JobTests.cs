/*
 * Checks, against a real TenantService served over gRPC by LicenseServerFixture, that the services
 * ConfigureValrabex registers each do their job end to end. Every test builds a fresh Backend
 * scope for tenant acme pointed at the fixture's URL, so the expected database, bucket, URL and
 * Keycloak values are the ones in the fixture's tenants file. The quota test relies on
 * TenantService refusing every reservation, and the last test relies on it answering status F for
 * a tenant not in the file.
 */
using Foxel.Keycloak.Resolvers;
using Foxel.Mongo.Contexts;
using Foxel.Storage.Contexts;
using Foxel.Tenants.Pipelines;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using Valrabex.Keycloak.Contexts;
using Valrabex.Middlewares;
using Valrabex.Mongo.Contexts;
using Valrabex.Services;
using Valrabex.Storage.Contexts;

namespace Valrabex.Tests;

/// <summary>One test a job, through the services as ConfigureValrabex registers them, against the licence stand-in.</summary>
public class JobTests(LicenseServerFixture licenseServer) : IClassFixture<LicenseServerFixture> {
    [Fact]
    public void ConfigureValrabexRegistersTheProjectsServices() {
        var services = Backend.Scope(licenseServer.Url);

        Assert.IsType<ResolverService>(services.GetRequiredService<IResolverService>());
        Assert.IsType<ValrabexMongoContext>(services.GetRequiredService<IMongoContext>());
        Assert.IsType<ValrabexStorageContext>(services.GetRequiredService<IStorageContext>());
        Assert.IsType<ValrabexKeycloakContext>(services.GetRequiredService<IKeycloakConfigResolver>());
        Assert.IsType<ResourcePipeline>(services.GetRequiredService<ResourcePipeline>());
        // Exactly one pipeline registration is expected, and it must name ResourcePipeline as the
        // middleware the host adds.
        Assert.Equal(typeof(ResourcePipeline), Assert.Single(services.GetServices<IPipelineRegistration>()).MiddlewareType);
    }

    [Fact]
    public async Task MongoContextGivesTheTenantsDatabaseAndServer() {
        var mongo = Backend.Scope(licenseServer.Url).GetRequiredService<IMongoContext>();

        // The expected namespace joins the tenant's database acme to the document type name:
        // acme.BsonDocument.
        Assert.Equal("acme.BsonDocument", (await mongo.CreateCollection<BsonDocument>()).CollectionNamespace.FullName);
        // Creating a MongoClient does not connect, so no Mongo server has to run; the test only
        // reads the settings.
        Assert.Equal("127.0.0.1:27017", (await mongo.CreateClient()).Settings.Server.ToString());
    }

    [Fact]
    public async Task StorageContextGivesTheTenantsBucketAndServiceUrl() {
        var storage = Backend.Scope(licenseServer.Url).GetRequiredService<IStorageContext>();

        Assert.Equal("acme-files", await storage.GetBucket());
        Assert.Equal("http://127.0.0.1:9000/", (await storage.GetClient()).Config.ServiceURL);
    }

    [Fact]
    public async Task KeycloakResolverGivesTheTenantsRealmClientAndSecret() {
        var option = await Backend.Scope(licenseServer.Url).GetRequiredService<IKeycloakConfigResolver>().GetOptionAsync();

        Assert.Equal(("acme", "acme-api", "acme-secret"), (option.Realm, option.Client, option.Secret));
    }

    [Fact]
    public async Task QuotaGateAnswers402WhenRefusedAndPassesAnUnmarkedEndpoint() {
        var services = Backend.Scope(licenseServer.Url);

        // TenantService refuses every reservation, so the endpoint throws to fail the test if it
        // is ever run.
        var refused = await Backend.Run(services, _ => throw new InvalidOperationException("a refused endpoint must not run"));
        var body = Backend.Body(refused);

        Assert.Equal(402, refused.Response.StatusCode);
        Assert.Equal("application/json", refused.Response.ContentType);
        // TenantService reports acme:documents as exceeded. The expected code starts with the TEST
        // service code set in Backend.Scope, and the message names the resource.
        Assert.Equal("TEST-QUOTA-B-RESOURCE_EXCEEDED", body.GetProperty("code").GetString());
        Assert.Equal("Resource limit exceeded: documents", body.GetProperty("message").GetString());
        Assert.Equal("/documents", body.GetProperty("path").GetString());

        // Without ResourceAttribute metadata, the request passes straight through, so the
        // endpoint's 204 stands and nothing is written to the body.
        var passed = await Backend.Run(services, context => { context.Response.StatusCode = 204; return Task.CompletedTask; }, marked: false);

        Assert.Equal(204, passed.Response.StatusCode);
        Assert.Equal(0, passed.Response.Body.Length);
    }

    [Fact]
    public async Task ResolverServiceAnswersNullForATenantNotInTheFile() {
        var resolver = Backend.Scope(licenseServer.Url).GetRequiredService<IResolverService>();

        // nobody is not in the file, so TenantService answers status F, which the resolver is
        // expected to turn into null.
        Assert.Null(await resolver.GetMongoAsync("nobody"));
        Assert.Null(await resolver.GetStorageAsync("nobody"));
        Assert.Null(await resolver.GetIamAsync("nobody"));
    }
}
