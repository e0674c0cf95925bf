// The host's part that a Foxel back end does for Valrabex, and one endpoint a job.
using Foxel.Json;
using Foxel.Keycloak.Resolvers;
using Foxel.Mongo.Contexts;
using Foxel.Storage.Contexts;
using Foxel.Tenants;
using Foxel.Tenants.Pipelines;
using MongoDB.Bson;
using Valrabex;
using Valrabex.Middlewares;

// Builds a Valrabex web host. A scoped tenant, a JSON serializer and a keyed service code are
// registered before Valrabex's own setup. Each request gets its tenant code from a header, then
// passes through the registered pipeline middlewares. Endpoints report the resolved Mongo, storage
// and Keycloak settings, or accept a resource-tagged POST.
var builder = WebApplication.CreateBuilder(args);

builder.Services.AddScoped<ITenant, TenantHolder>();
builder.Services.AddSingleton<IJsonSerializer, TextJsonSerializer>();
builder.Services.AddKeyedSingleton("service_code", "EXAMPLE");
builder.ConfigureValrabex();

var app = builder.Build();

// Added before the pipeline middlewares so they and the endpoints see the tenant code; a missing
// X-Tenant header sets it to an empty string.
app.Use((context, next) => {
    context.RequestServices.GetRequiredService<ITenant>().TenantCode = context.Request.Headers["X-Tenant"].ToString();

    return next(context);
});

// Middlewares are added in the order the container returns the registrations.
foreach (var registration in app.Services.GetServices<IPipelineRegistration>()) app.UseMiddleware(registration.MiddlewareType);

app.MapGet("/mongo", async (IMongoContext mongo) => new {
    Collection = (await mongo.CreateCollection<BsonDocument>()).CollectionNamespace.FullName,
    Server = (await mongo.CreateClient()).Settings.Server.ToString()
});

app.MapGet("/storage", async (IStorageContext storage) => new {
    Bucket = await storage.GetBucket(),
    ServiceUrl = (await storage.GetClient()).Config.ServiceURL
});

app.MapGet("/iam", async (IKeycloakConfigResolver keycloak) => {
    var option = await keycloak.GetOptionAsync();

    return new { option.Realm, option.Client };
});

// Answers 201 with no body or location.
app.MapPost("/documents", [Resource("documents")] () => Results.Created());

app.Run();
