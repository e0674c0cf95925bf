/*
 * Hands out a per-tenant S3 client and bucket name, built from connection settings fetched through
 * the resolver service. Each call finds the current tenant, using "default" when its code is
 * empty. It then waits on that tenant's semaphore in the shared vault, so only one resolution per
 * tenant runs at a time. Settings are cached for a fixed lifetime and kept when a refresh fails.
 * The client is rebuilt only when the resolved settings differ from those the cached client was
 * made from.
 */
using Amazon.S3;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Valrabex.Services;
using Foxel.Storage.Contexts;
using Foxel.Tenants;

namespace Valrabex.Storage.Contexts;

/// <summary>
/// Resolve S3 client connection and shared cache.
/// </summary>
internal class ValrabexStorageContext(IServiceProvider provider, IResolverService service, ILogger<ValrabexStorageContext> logger) : IStorageContext
{
  private readonly ValrabexStorageVault _store = provider.GetRequiredService<ValrabexStorageVault>();

  #region Option
  public async Task<string> GetBucket()
  {
    return (await Resolve()).Option.Bucket;
  }
  #endregion

  #region Client
  public async Task<AmazonS3Client> GetClient()
  {
    return (await Resolve()).Client;
  }

  private async Task<ValrabexStorageVault.ClientEntry> Resolve()
  {
    var tenant = provider.GetRequiredService<ITenant>();
    if (string.IsNullOrEmpty(tenant.TenantCode))
      tenant.TenantCode = "default";

    logger.LogInformation("GetStorageClient {TenantCode}", tenant.TenantCode);

    // The semaphore is created once per tenant code and kept in the singleton vault, so requests
    // from different scopes for one tenant wait on the same gate.
    var semaphore = _store.Semaphores.GetOrAdd(tenant.TenantCode, _ => new SemaphoreSlim(1));
    await semaphore.WaitAsync();

    try
    {
      var option = await ResolveOption(tenant.TenantCode);

      // Records compare by value, so the cached client is reused only while every setting, keys
      // and bucket included, equals the resolved option.
      if (_store.Clients.TryGetValue(tenant.TenantCode, out var cached) && cached.Option == option)
        return cached;

      var entry = new ValrabexStorageVault.ClientEntry(GetStorageClient(option), option);
      _store.Clients[tenant.TenantCode] = entry;
      return entry;
    }
    finally
    {
      semaphore.Release();
    }
  }

  /// <summary>
  /// Returns the tenant's S3 option from the shared cache, refreshing it from
  /// the resolver once it has outlived its refresh lifetime.
  /// </summary>
  private async Task<ValrabexStorageVault.StorageOption> ResolveOption(string tenant)
  {
    _store.Options.TryGetValue(tenant, out var cached);
    if (cached is not null && !cached.Expired)
      return cached.Option;

    try
    {
      var option = await GetOptions(tenant);
      // Expiry is now plus the vault lifetime: a fetch at time t is served from cache until t plus
      // ten minutes.
      _store.Options[tenant] = new ValrabexStorageVault.OptionEntry(option, DateTime.UtcNow.Add(ValrabexStorageVault.OptionLifetime));
      return option;
    }
    catch (Exception ex) when (cached is not null)
    {
      /* keep serving the previously resolved option while the refresh fails */
      logger.LogError(ex, "S3 option refresh failed for tenant {TenantCode}; keeping the previously resolved option", tenant);
      return cached.Option;
    }
  }

  private async Task<ValrabexStorageVault.StorageOption> GetOptions(string tenant)
  {
    try
    {
      var result = await service.GetStorageAsync(tenant);

      // A null reply means the resolver saw a status other than "T"; this exception is rethrown
      // unchanged below rather than wrapped.
      if (result is null || result.Status == "F")
        throw new UncaughtException("S3_OPTIONS_NOT_FOUND", "S3 storage option not found.");

      logger.LogInformation(
        "GetStorageAsync tenant {TenantCode} status {Status} bucket {Bucket} url {Url} granted {IsGranted}",
        tenant, result.Status, result.Bucket, result.Url, result.IsGranted);

      return new ValrabexStorageVault.StorageOption(result.IsGranted, result.Url, result.Access, result.Secret, result.Ssl, result.Bucket);
    }
    catch (UncaughtException)
    {
      throw;
    }
    catch (Exception ex)
    {
      logger.LogError(ex, "GetStorageAsync exception");
      // Other failures are wrapped with the original as the inner exception; either way
      // ResolveOption falls back to an older option when one is cached.
      throw new UncaughtException("S3_OPTIONS_LOOKUP_FAILED", "Failed to fetch S3 client configuration.", ex);
    }
  }

  private static AmazonS3Client GetStorageClient(ValrabexStorageVault.StorageOption option)
  {
    // ForcePathStyle keeps the bucket in the URL path instead of the host name, and plain HTTP is
    // used when SSL is off.
    var config = new AmazonS3Config
    {
      ServiceURL = option.Url,
      ForcePathStyle = true,
      UseHttp = !option.Ssl
    };

    /* A granted option without keys falls back to the instance profile / ambient
       credentials chain. Otherwise the supplied keys are used. */
    var useCredentials = !option.IsGranted || (!string.IsNullOrEmpty(option.Access) && !string.IsNullOrEmpty(option.Secret));

    return useCredentials
      ? new AmazonS3Client(option.Access, option.Secret, config)
      : new AmazonS3Client(config);
  }
  #endregion
}
