/*
 * Tests, for each of the Mongo, S3 and Keycloak contexts, the behaviour they share around option
 * lookups through an injected FakeResolver. Use resolves a context from a Backend scope and
 * returns what it produces. Expire rewrites tenant acme's cached entry in the matching vault with
 * an ExpiresAt in the past, so the next Use must look up again. The tests count lookups, compare
 * the identity of the products, and check the UncaughtException code for each way a lookup can
 * fail.
 */
using Foxel;
using Foxel.Keycloak.Resolvers;
using Foxel.Mongo.Contexts;
using Foxel.Storage.Contexts;
using Microsoft.Extensions.DependencyInjection;
using Valrabex.Keycloak.Contexts;
using Valrabex.Mongo.Contexts;
using Valrabex.Storage.Contexts;

namespace Valrabex.Tests;

/// <summary>The rules the Mongo, S3 and Keycloak contexts share: option cache, refresh and lookup failures.</summary>
public class ContextRuleTests {
    /// <summary>
    /// Runs each theory once per context key. Use and Expire send any key other than mongo and
    /// storage down the Keycloak path.
    /// </summary>
    public static TheoryData<string> Contexts => new() { "mongo", "storage", "iam" };

    // The context's product: the Mongo or S3 client, or the Keycloak option.
    private static async Task<object> Use(IServiceProvider services, string context) => context switch {
        "mongo" => await services.GetRequiredService<IMongoContext>().CreateClient(),
        "storage" => await services.GetRequiredService<IStorageContext>().GetClient(),
        _ => await services.GetRequiredService<IKeycloakConfigResolver>().GetOptionAsync()
    };

    private static void Expire(IServiceProvider services, string context) {
        switch (context) {
            case "mongo":
                var mongo = services.GetRequiredService<ValrabexMongoVault>().Options;
                // The entries are records, so with copies the entry changing only ExpiresAt.
                // DateTime.MinValue lies before any clock time, so the entry counts as expired.
                mongo["acme"] = mongo["acme"] with { ExpiresAt = DateTime.MinValue };
                break;
            case "storage":
                var storage = services.GetRequiredService<ValrabexStorageVault>().Options;
                storage["acme"] = storage["acme"] with { ExpiresAt = DateTime.MinValue };
                break;
            default:
                var iam = services.GetRequiredService<ValrabexKeycloakVault>().Options;
                iam["acme"] = iam["acme"] with { ExpiresAt = DateTime.MinValue };
                break;
        }
    }

    /// <summary>
    /// A second Use within the lifetime must return the same instance with no second lookup. After
    /// expiry, the failed refresh counts as lookup two, and the test expects the old product to be
    /// kept rather than the exception to surface.
    /// </summary>
    [Theory, MemberData(nameof(Contexts))]
    public async Task AnOptionIsReusedWithinItsLifetimeAndKeptWhenItsRefreshFails(string context) {
        var resolver = new FakeResolver();
        var services = Backend.Scope(resolver: resolver);

        var first = await Use(services, context);

        Assert.Same(first, await Use(services, context));
        Assert.Equal(1, resolver.Lookups);

        Expire(services, context);
        resolver.Failure = new InvalidOperationException("licence service down");

        Assert.Same(first, await Use(services, context));
        Assert.Equal(2, resolver.Lookups);
    }

    /// <summary>
    /// Both replies are changed, so whichever context runs sees a different database or bucket
    /// after expiry. The test expects a new client instead of the cached one.
    /// </summary>
    [Theory, InlineData("mongo"), InlineData("storage")]
    public async Task AChangedOptionGivesANewClient(string context) {
        var resolver = new FakeResolver();
        var services = Backend.Scope(resolver: resolver);

        var first = await Use(services, context);

        Expire(services, context);
        resolver.Mongo!.Database = "acme-2";
        resolver.Storage!.Bucket = "acme-files-2";

        Assert.NotSame(first, await Use(services, context));
    }

    [Theory]
    [InlineData("mongo", "missing", "MONGO_OPTIONS_NOT_FOUND")]
    [InlineData("mongo", "F", "MONGO_OPTIONS_NOT_FOUND")]
    [InlineData("mongo", "empty", "MONGO_OPTIONS_NOT_FOUND")]
    [InlineData("mongo", "throws", "MONGO_CLIENT_INIT_FAILED")]
    [InlineData("storage", "missing", "S3_OPTIONS_NOT_FOUND")]
    [InlineData("storage", "F", "S3_OPTIONS_NOT_FOUND")]
    [InlineData("storage", "throws", "S3_OPTIONS_LOOKUP_FAILED")]
    [InlineData("iam", "missing", "IAM_OPTIONS_NOT_FOUND")]
    [InlineData("iam", "F", "IAM_OPTIONS_NOT_FOUND")]
    [InlineData("iam", "empty", "IAM_OPTIONS_NOT_FOUND")]
    [InlineData("iam", "throws", "IAM_OPTIONS_LOOKUP_FAILED")]
    public async Task AFailedLookupThrowsUncaughtException(string context, string reply, string code) {
        var resolver = new FakeResolver();

        // missing makes every reply null, F marks each reply as not found, empty blanks the Mongo
        // database and the Keycloak secret, and throws makes every lookup fault. Storage has no
        // empty case.
        switch (reply) {
            case "missing":
                (resolver.Mongo, resolver.Storage, resolver.Iam) = (null, null, null);
                break;
            case "F":
                resolver.Mongo!.Status = resolver.Storage!.Status = resolver.Iam!.Status = "F";
                break;
            case "empty":
                resolver.Mongo!.Database = resolver.Iam!.Secret = "";
                break;
            default:
                resolver.Failure = new InvalidOperationException("licence service down");
                break;
        }

        // Each case builds its own back end, so its singleton vaults hold no option cached by
        // another case.
        var exception = await Assert.ThrowsAsync<UncaughtException>(() => Use(Backend.Scope(resolver: resolver), context));

        Assert.Equal(code, exception.Code);
    }

    [Theory, InlineData("storage"), InlineData("iam")]
    public async Task AnEmptyTenantCodeBecomesDefault(string context) {
        var resolver = new FakeResolver();

        await Use(Backend.Scope(tenant: "", resolver: resolver), context);

        // An empty tenant code is expected to reach the resolver as default rather than as an
        // empty string.
        Assert.Equal("default", resolver.LastTenant);
    }
}
