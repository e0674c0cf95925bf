/*
 * Registers the license service address, a resolver, the resource pipeline and a gRPC client for
 * the tenant service, then chains Mongo, storage and Keycloak setup onto the same builder.
 */
using Valrabex.Keycloak;
using Valrabex.LicenseCheck.Apis;
using Valrabex.Middlewares;
using Valrabex.Mongo;
using Valrabex.Services;
using Valrabex.Storage;
using Foxel.Tenants.Pipelines;
using Grpc.Net.ClientFactory;

namespace Valrabex;

public static class ValrabexExtensions
{
    public static WebApplicationBuilder ConfigureValrabex(this WebApplicationBuilder builder)
    {
        return ValrabexUtils.ConfigureValrabex(builder);
    }
}

internal static class ValrabexUtils
{
    internal static WebApplicationBuilder ConfigureValrabex(WebApplicationBuilder builder)
    {
        // A missing license:url becomes an empty string, which is exposed under the key
        // "license__url"; the gRPC client's Uri is built from this same value when a client is
        // created.
        var licenseUrl = builder.Configuration.GetValue<string>("license:url") ?? string.Empty;
        builder.Services.AddKeyedSingleton("license__url", licenseUrl);

        builder.Services.AddSingleton<IResolverService, ResolverService>();

        builder.Services.AddTransient<ResourcePipeline>();
        builder.Services.AddSingleton<IPipelineRegistration, PipelineRegistration<ResourcePipeline>>();

        builder.Services.AddGrpcClient<Tenant.TenantClient>(options => options.Address = new Uri(licenseUrl))
            .ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler());

        // Each call returns the builder, so the three setups run in this order on one builder.
        builder.ConfigureValrabexMongo().ConfigureValrabexStorage().ConfigureValrabexKeycloak();
        return builder;
    }
}
