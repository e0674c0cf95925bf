/*
 * Builds a request scope of a back end set up by ConfigureValrabex and runs the ResourcePipeline
 * against a DefaultHttpContext. Scope supplies the licence URL, the tenant holder, the JSON
 * serializer and the keyed service_code TEST. Run hands the pipeline an endpoint at /documents
 * whose metadata carries a ResourceAttribute or nothing, and Body reads back the response the
 * pipeline wrote.
 */
using System.Text.Json;
using Foxel.Json;
using Foxel.Tenants;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Valrabex.Middlewares;
using Valrabex.Services;

namespace Valrabex.Tests;

/// <summary>A back end that calls ConfigureValrabex, as the example host does.</summary>
internal static class Backend {
    /// <summary>A request scope of that back end for <paramref name="tenant" />; a resolver given here replaces ResolverService.</summary>
    public static IServiceProvider Scope(string licenseUrl = "", string tenant = "acme", IResolverService? resolver = null) {
        var builder = WebApplication.CreateBuilder();
        builder.Configuration["license:url"] = licenseUrl;
        builder.Services.AddScoped<ITenant, TenantHolder>();
        builder.Services.AddSingleton<IJsonSerializer, TextJsonSerializer>();
        builder.Services.AddKeyedSingleton("service_code", "TEST");
        builder.ConfigureValrabex();

        // Registered after ConfigureValrabex, so resolving a single IResolverService returns this
        // later registration instead of ResolverService.
        if (resolver is not null) builder.Services.AddSingleton(resolver);

        var services = builder.Build().Services.CreateScope().ServiceProvider;
        // TenantHolder is registered scoped, so the code is set on this scope's own instance, the
        // one its contexts resolve.
        services.GetRequiredService<ITenant>().TenantCode = tenant;

        return services;
    }

    /// <summary>Runs the ResourcePipeline in front of <paramref name="endpoint" />, marked [Resource("documents")] or not.</summary>
    public static async Task<HttpContext> Run(IServiceProvider services, RequestDelegate endpoint, bool marked = true, string? idempotencyKey = null) {
        var context = new DefaultHttpContext { RequestServices = services };
        context.Request.Path = "/documents";
        context.Request.Headers["Idempotency-Key"] = idempotencyKey;
        // DefaultHttpContext starts with an empty null stream, so a MemoryStream is needed for
        // Body to read back what was written.
        context.Response.Body = new MemoryStream();

        var metadata = marked ? new EndpointMetadataCollection(new ResourceAttribute("documents")) : EndpointMetadataCollection.Empty;
        context.SetEndpoint(new Endpoint(endpoint, metadata, "documents"));

        // The endpoint is passed as the next delegate, so the pipeline decides whether it runs at
        // all.
        await services.GetRequiredService<ResourcePipeline>().InvokeAsync(context, endpoint);

        return context;
    }

    public static JsonElement Body(HttpContext context) {
        // Parsing starts from the current position, which sits at the end after the pipeline's
        // writes.
        context.Response.Body.Position = 0;

        return JsonDocument.Parse(context.Response.Body).RootElement;
    }
}
