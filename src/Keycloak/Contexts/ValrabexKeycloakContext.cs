using System.Collections.Concurrent;
using Valrabex.Services;
using Foxel;
using Foxel.Keycloak;
using Foxel.Keycloak.Resolvers;
using Foxel.Tenants;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Valrabex.Keycloak.Contexts;

/// <summary>
/// Resolves the current tenant's Keycloak realm, client and secret from the resolver service. The
/// result is cached per tenant code in ValrabexKeycloakVault for OptionLifetime.
/// </summary>
internal class ValrabexKeycloakContext : IKeycloakConfigResolver
{
    private readonly IServiceProvider provider;
    private readonly IResolverService resolver;
    private readonly ILogger<ValrabexKeycloakContext> logger;
    private readonly ValrabexKeycloakVault _store;

    public ValrabexKeycloakContext(IServiceProvider provider, IResolverService service, ILogger<ValrabexKeycloakContext> logger)
    {
        this.provider = provider;
        resolver = service;
        this.logger = logger;
        _store = provider.GetRequiredService<ValrabexKeycloakVault>();
    }

    /// <exception cref="UncaughtException">
    ///     Thrown if the IAM configuration cannot be retrieved for the current tenant, or if the
    ///     service fails while fetching it.
    /// </exception>
    public async Task<KeycloakOption> GetOptionAsync()
    {
        var tenant = provider.GetRequiredService<ITenant>();
        // A blank or whitespace tenant code is written back as "default" on the ITenant itself.
        // Anything reading that instance later in the request sees "default" too.
        if (string.IsNullOrWhiteSpace(tenant.TenantCode)) tenant.TenantCode = "default";

        logger.LogInformation($"Get Keycloak {tenant.TenantCode}");

        // There is one semaphore per tenant code, so only one request at a time resolves or
        // refreshes a given tenant, and tenants don't block one another. Semaphores are never
        // removed.
        var semaphore = _store.Semaphores.GetOrAdd(tenant.TenantCode, _ => new SemaphoreSlim(1));
        await semaphore.WaitAsync();
        try
        {
            var option = await ResolveOption(tenant.TenantCode);
            logger.LogInformation($"Found Options {option.Realm} >> {option.Client}");
            return option;
        }
        catch (Exception ex) when (ex is not UncaughtException)
        {
            logger.LogError(ex, "Failed to resolve IAM options for tenant {TenantCode}", tenant.TenantCode);
            throw new UncaughtException("IAM_OPTIONS_LOOKUP_FAILED", "Failed to fetch IAM configuration.", ex);
        }
        finally
        {
            // Released in finally so that a failed lookup never leaves the tenant's semaphore held
            // for every later request.
            semaphore.Release();
        }
    }


    /// <exception cref="UncaughtException">
    ///     Thrown if the keycloak configuration cannot be retrieved for the current
    ///     tenant, or if the service fails while fetching it.
    /// </exception>
    private async Task<KeycloakOption> ResolveOption(string tenant)
    {
        _store.Options.TryGetValue(tenant, out var cached);
        if (cached is not null && !cached.Expired)
            return cached.Option;

        // This point is reached only with no entry or an expired one. The catch filter below takes
        // every exception type, so an expired entry is also kept when the reply is "not found".
        // With no entry at all, the exception propagates.
        try
        {
            var option = await GetOptions(tenant);
            // An option fetched at time t is reused until t + 10 minutes.
            _store.Options[tenant] = new ValrabexKeycloakVault.OptionEntry(option,
                DateTime.UtcNow.Add(ValrabexKeycloakVault.OptionLifetime));
            return option;
        }
        catch (Exception ex) when (cached is not null)
        {
            // Refresh failed: keep the previously resolved option (and its old expiry) so the
            // next request retries instead of failing on a stale empty entry.
            logger.LogError(ex, "IAM option refresh failed for tenant {TenantCode}; keeping the previously resolved option", tenant);
            return cached.Option;
        }
    }

    /// <exception cref="UncaughtException">
    ///     Thrown if keycloak options cannot be retrieved for the provided tenant, if
    ///     the service becomes unavailable, or if the response is incomplete.
    /// </exception>
    private async Task<KeycloakOption> GetOptions(string tenant)
    {
        logger.LogInformation("Try Get Options " + tenant);
        var response = await resolver.GetIamAsync(tenant);
        // Any of these rejects the reply: a null reply, Status "F", or an empty Realm, Client or
        // Secret. Whitespace-only values pass this check.
        if (response is null || response.Status == "F" || string.IsNullOrEmpty(response.Realm) ||
            string.IsNullOrEmpty(response.Client) || string.IsNullOrEmpty(response.Secret))
            throw new UncaughtException("IAM_OPTIONS_NOT_FOUND", "IAM options not found.");
        return new KeycloakOption
        {
            Realm = response.Realm,
            Client = response.Client,
            Secret = response.Secret
        };
    }

}


/// <summary>
/// Per-tenant caches keyed by tenant code. No entry is ever removed.
/// </summary>
internal class ValrabexKeycloakVault
{
    public readonly ConcurrentDictionary<string, OptionEntry> Options = new();
    public readonly ConcurrentDictionary<string, SemaphoreSlim> Semaphores = new();

    /// <summary>
    ///     How long a resolved keycloak option is reused before it is refetched.
    /// </summary>
    public static readonly TimeSpan OptionLifetime = TimeSpan.FromMinutes(10);

    public record OptionEntry(KeycloakOption Option, DateTime ExpiresAt)
    {
        /// <summary>
        /// The comparison is against UtcNow, so ExpiresAt must be UTC. ExpiresAt =
        /// DateTime.MinValue makes an entry expired at once.
        /// </summary>
        public bool Expired => DateTime.UtcNow >= ExpiresAt;
    }
}
