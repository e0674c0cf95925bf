/*
 * Returns a MongoDB client, database or collection for the current tenant, building clients from
 * connection options fetched through the resolver service. Clients, options and per-tenant
 * semaphores are kept in a vault taken from the service provider. Under the tenant's semaphore,
 * options come from a cache entry or a refresh, and a new client replaces the cached one only when
 * the option record differs.
 */
using System.Collections.Concurrent;
using Valrabex.LicenseCheck.Apis;
using Valrabex.Services;
using Foxel.Mongo.Contexts;
using Foxel.Mongo.Proxies;
using Foxel.Tenants;
using MongoDB.Driver;
using MongoDB.Driver.Core.Events;

namespace Valrabex.Mongo.Contexts;

/// <summary>
/// The tenant is looked up from the provider on each resolution, so the context follows whichever
/// ITenant the current scope supplies.
/// </summary>
internal class ValrabexMongoContext(IServiceProvider provider, IResolverService service, ILogger<ValrabexMongoContext> logger) : IMongoContext {
    private readonly ValrabexMongoVault _store = provider.GetRequiredService<ValrabexMongoVault>();

    public async Task<IMongoClient> CreateClient() {
        var resolved = await Resolve();

        return resolved.Client;
    }

    public async Task<IMongoCollection<T>> CreateCollection<T>() {
        return await FoxelMongoCollection<T>.Create<T>(this);
    }

    public async Task<IMongoDatabase> CreateDatabase() {
        var entry = await Resolve();

        return entry.Client.GetDatabase(entry.Option.Database);
    }

    private async Task<ValrabexMongoVault.ClientEntry> Resolve() {
        var tenant = provider.GetRequiredService<ITenant>();

        logger.LogInformation("Mongo CreateClient {TenantCode}", tenant.TenantCode);

        // One semaphore per tenant code serializes resolution for that tenant while other tenants
        // proceed in parallel.
        var semaphore = _store.Semaphores.GetOrAdd(tenant.TenantCode, _ => new SemaphoreSlim(1));

        await semaphore.WaitAsync();

        try {
            var option = await ResolveOption(tenant.TenantCode);

            logger.LogInformation("Mongo Options resolved for tenant {TenantCode} db {Database}", tenant.TenantCode, option.Database);

            // Records compare by value, so a refreshed option with the same connection string and
            // database keeps the existing client.
            if (_store.Clients.TryGetValue(tenant.TenantCode, out var cached) && cached.Option == option) return cached;

            var entry = new ValrabexMongoVault.ClientEntry(GetMongoClient(provider, option), option);

            _store.Clients[tenant.TenantCode] = entry;

            return entry;
        } catch (Exception ex) when (ex is not UncaughtException) {
            logger.LogError(ex, "Failed to resolve Mongo options for tenant {TenantCode}", tenant.TenantCode);

            throw new UncaughtException("MONGO_CLIENT_INIT_FAILED", "Failed to initialize MongoDB client.", ex);
        } finally {
            // Releasing in finally keeps a failure from leaving the tenant's semaphore held for
            // later calls.
            semaphore.Release();
        }
    }

    // Options expire on TTL: a change in valrabex (reconfigured URI / new database) becomes
    // visible without restarting every tenant. When a refresh fails but an expired entry
    // exists, the old options are reused rather than failing the request.
    private async Task<ValrabexMongoVault.MongoOption> ResolveOption(string tenant) {
        _store.Options.TryGetValue(tenant, out var cached);

        if (cached is not null && !cached.Expired) return cached.Option;

        try {
            var option = await GetOptions(tenant);

            // The new entry stays valid for OptionLifetime, ten minutes from now.
            _store.Options[tenant] = new ValrabexMongoVault.OptionEntry(option, DateTime.UtcNow.Add(ValrabexMongoVault.OptionLifetime));

            return option;
        } catch (Exception ex) when (cached is not null) {
            logger.LogError(ex, "Mongo option refresh failed for tenant {TenantCode}; keeping the previously resolved option", tenant);

            return cached.Option;
        }
    }

    private async Task<ValrabexMongoVault.MongoOption> GetOptions(string tenant) {
        logger.LogInformation("Mongo GetOptions {TenantCode}", tenant);

        var mongo = await service.GetMongoAsync(tenant);

        if (mongo is null || mongo.Status == "F" || string.IsNullOrEmpty(mongo.ConnectionString) || string.IsNullOrEmpty(mongo.Database)) throw new UncaughtException("MONGO_OPTIONS_NOT_FOUND", "Mongo options not found.");

        return new ValrabexMongoVault.MongoOption(mongo.ConnectionString, mongo.Database);
    }

    private static MongoClient GetMongoClient(IServiceProvider provider, ValrabexMongoVault.MongoOption option) {
        var subscribers = provider.GetServices<IEventSubscriber>();

        var settings = MongoClientSettings.FromConnectionString(option.ConnectionString);

        // Each tenant client gets up to 512 pooled connections and reads from secondaries when one
        // is available.
        settings.MaxConnectionPoolSize = 512;
        settings.ReadPreference = ReadPreference.SecondaryPreferred;

        // Subscribers are resolved once, when the client is built, and every one of them is
        // attached to the new client's cluster events.
        settings.ClusterConfigurator = builder => {
            foreach (var subscriber in subscribers) builder.Subscribe(subscriber);
        };

        return new MongoClient(settings);
    }
}

/// <summary>
/// Holds per-tenant Mongo state keyed by tenant code: cached clients, option entries with expiry,
/// and the locks guarding their updates.
/// </summary>
internal class ValrabexMongoVault {
    public record MongoOption(string ConnectionString, string Database);

    public record OptionEntry(MongoOption Option, DateTime ExpiresAt) {
        /// <summary>
        /// Expiry is checked against the clock on each read, so an entry becomes stale without any
        /// cleanup.
        /// </summary>
        public bool Expired => DateTime.UtcNow >= ExpiresAt;
    }

    public record ClientEntry(IMongoClient Client, MongoOption Option);

    public static readonly TimeSpan OptionLifetime = TimeSpan.FromMinutes(10);

    public readonly ConcurrentDictionary<string, ClientEntry> Clients = new();
    public readonly ConcurrentDictionary<string, SemaphoreSlim> Semaphores = new();
    public readonly ConcurrentDictionary<string, OptionEntry> Options = new();
}
